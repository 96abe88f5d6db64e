/*
 * Checks the host's connection classes against loopback peers, and its menu file loader. TcpHelper
 * is tested with automatic reading, where a reply arrives through DataReceived, and with it
 * stopped, where SendAndReceviceData returns the reply or null. TcpServerHelper is tested for
 * session tracking, for sending to the selected session and for reporting incoming data with its
 * sender. The menu tests load a sample file and the shipped Menu.txt, whose assemblies must all be
 * projects of the solution.
 */
using System.Net;
using System.Net.Sockets;
using TestToolMain;
using TestToolMain.Model;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// 宿主的连接类与菜单文件；设备端是测试里的回环TcpListener/TcpClient
/// </summary>
public class HostTests
{
    private static readonly byte[] Request = { 0x3A, 0x05, 0x4F, 0x01, 0x8F };
    private static readonly byte[] Reply = { 0x2A, 0x05, 0x4F, 0x02, 0x80 };

    /// <summary>
    /// 回环上的设备：收到一帧后回一帧应答，次数有限
    /// </summary>
    private static async Task Device(TcpListener listener, int replies)
    {
        // Only one connection is accepted, and each read must hold the whole five-byte request.
        using var client = await listener.AcceptTcpClientAsync();
        var stream = client.GetStream();
        var buf = new byte[64];
        for (int i = 0; i < replies; i++)
        {
            var n = await stream.ReadAsync(buf);
            Assert.Equal(Request, buf.Take(n).ToArray());
            await stream.WriteAsync(Reply);
        }
        // This last read keeps the connection open until the client closes it, so awaiting this
        // task ends only after the helper is disposed.
        await stream.ReadAsync(buf);
    }

    [Fact]
    public async Task TcpHelper_AutoReadHandsReplyOn_ThenSendAndReceviceData()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var device = Device(listener, 2);
        using var helper = new TcpHelper();
        var received = new TaskCompletionSource<byte[]>();
        helper.DataReceived += bytes => received.TrySetResult(bytes);
        await helper.ConnectAsync("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);

        helper.SendDataSync(Request);
        Assert.Equal(Reply, await received.Task.WaitAsync(TimeSpan.FromSeconds(5)));

        // The fresh completion source must stay incomplete while automatic reading is stopped.
        // That shows SendAndReceviceData took the reply itself instead of DataReceived.
        received = new TaskCompletionSource<byte[]>();
        Assert.True(await helper.StopAutoRead());
        Assert.Equal(Reply, await helper.SendAndReceviceData(Request));
        Assert.True(await helper.StartAutoRead());
        Assert.False(received.Task.IsCompleted);
        helper.Dispose();
        await device.WaitAsync(TimeSpan.FromSeconds(5));
        listener.Stop();
    }

    [Fact]
    public async Task TcpHelper_SendAndReceviceData_NullWhenNoReply()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var device = Device(listener, 0);
        // The device never replies, so SendAndReceviceData gives up after ReceiveTimeout and
        // returns null.
        using var helper = new TcpHelper { ReceiveTimeout = 200 };
        await helper.ConnectAsync("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        Assert.Null(await helper.SendAndReceviceData(Request));
        helper.Dispose();
        await device.WaitAsync(TimeSpan.FromSeconds(5));
        listener.Stop();
    }

    [Fact]
    public async Task TcpServer_AcceptsSession_SendsToIt_HandsOnItsData()
    {
        using var server = new TcpServerHelper();
        var received = new TaskCompletionSource<(IPEndPoint, byte[])>();
        server.DataReceived += (endPoint, bytes) => received.TrySetResult((endPoint, bytes));
        var sessionsChanged = new TaskCompletionSource<bool>();
        server.SessionsChanged += () => sessionsChanged.TrySetResult(true);
        server.Start(0);
        Assert.False(server.HasSession);

        using var device = new TcpClient();
        await device.ConnectAsync(IPAddress.Loopback, server.Port);
        await sessionsChanged.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.True(server.HasSession);
        // SelectedSession is the endpoint of the one connected client, matched by that client's
        // local port.
        Assert.Equal(((IPEndPoint)device.Client.LocalEndPoint).Port, server.SelectedSession.Port);

        server.SendData(Request);
        var buf = new byte[64];
        var n = await device.GetStream().ReadAsync(buf);
        Assert.Equal(Request, buf.Take(n).ToArray());

        await device.GetStream().WriteAsync(Reply);
        var (from, bytes) = await received.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(server.SelectedSession, from);
        Assert.Equal(Reply, bytes);
    }

    [Fact]
    public void MenuFile_IsReadIntoMenuNodes()
    {
        var path = Path.GetTempFileName();
        File.WriteAllLines(path, new[]
        {
            "# 注释",
            "Top|Asm|Asm.Page",
            "[LoRa]",
            "SP-RENLAZA-TELSATRO|SP_RENLAZA_TELSATRO|SP_RENLAZA_TELSATRO.MainPage|TabForm",
            "SP_DP100|SP_DP100|SP_DP100.MainPage|NewForm"
        });
        var nodes = MenuNode.Load(path);
        File.Delete(path);

        // The comment line is skipped, and a bracketed line starts a group named without its
        // brackets. A three-field line becomes a top-level node with OpenType TabForm.
        Assert.Equal(new[] { "Top", "LoRa" }, nodes.Select(n => n.Name));
        var page = nodes[1].Children[0];
        Assert.Equal(("SP_RENLAZA_TELSATRO", "SP_RENLAZA_TELSATRO.MainPage", OpenType.TabForm), (page.AssemblyName, page.ClassName, page.OpenType));
        Assert.Equal(OpenType.NewForm, nodes[1].Children[1].OpenType);
        Assert.Equal(OpenType.TabForm, nodes[0].OpenType);
    }

    [Fact]
    public void ShippedMenu_NamesAssembliesOfTheSolution()
    {
        var root = AppContext.BaseDirectory;
        // Walks up from the test output folder until it reaches the directory holding
        // TestTools.sln.
        while (!File.Exists(Path.Combine(root, "TestTools.sln")))
            root = Path.GetDirectoryName(root);
        var sln = File.ReadAllText(Path.Combine(root, "TestTools.sln"));
        var nodes = MenuNode.Load(Path.Combine(root, "TestToolMain/Menu.txt"));
        // Groups contribute their children, and childless top nodes contribute themselves. Each
        // assembly must appear in the solution as a quoted backslash path ending in its .csproj
        // name.
        foreach (var node in nodes.SelectMany(n => n.Children.Count > 0 ? n.Children : new List<MenuNode> { n }))
            Assert.Contains("\\" + node.AssemblyName + ".csproj\"", sln);
    }
}
