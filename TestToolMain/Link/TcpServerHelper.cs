using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace TestToolMain
{
    /// <summary>
    /// 本程序的TCP服务端：接受设备连接（会话），向选中的会话发送，收到的数据连同对方地址交出
    /// </summary>
    public class TcpServerHelper : IDisposable
    {
        private TcpListener listener;
        /// <summary>
        /// Keyed by remote endpoint. Accessed from the accept loop, the read loops and the UI
        /// thread.
        /// </summary>
        private readonly ConcurrentDictionary<IPEndPoint, TcpClient> sessions = new ConcurrentDictionary<IPEndPoint, TcpClient>();

        /// <summary>
        /// 选中的会话，发送数据的对象
        /// </summary>
        public IPEndPoint SelectedSession { get; set; }

        /// <summary>
        /// Raised on the session's read thread, not the UI thread.
        /// </summary>
        public event Action<IPEndPoint, byte[]> DataReceived;

        /// <summary>
        /// 收发的每一帧（"发送"/"接收"与会话地址，数据），供日志使用
        /// </summary>
        public event Action<string, byte[]> Traffic;

        /// <summary>
        /// 会话建立或断开
        /// </summary>
        public event Action SessionsChanged;

        /// <summary>
        /// A new list on every call, so a bound ComboBox sees a new ItemsSource.
        /// </summary>
        public List<IPEndPoint> Sessions => sessions.Keys.ToList();

        public bool HasSession => !sessions.IsEmpty;

        /// <summary>
        /// Reports the port actually bound, including one assigned when Start was given 0. Throws
        /// if Start has not run.
        /// </summary>
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            _ = Task.Run(AcceptLoop);
        }

        private async Task AcceptLoop()
        {
            try
            {
                while (true)
                {
                    // Throws once the listener is stopped, which ends the loop.
                    var client = await listener.AcceptTcpClientAsync();
                    var endPoint = (IPEndPoint)client.Client.RemoteEndPoint;
                    sessions[endPoint] = client;
                    // The first session becomes the send target automatically.
                    if (SelectedSession == null)
                        SelectedSession = endPoint;
                    SessionsChanged?.Invoke();
                    _ = Task.Run(() => ReadLoop(endPoint, client));
                }
            }
            catch (Exception)
            {
                //服务已停止
            }
        }

        private async Task ReadLoop(IPEndPoint endPoint, TcpClient client)
        {
            var buf = new byte[4096];
            try
            {
                var stream = client.GetStream();
                int count;
                while ((count = await stream.ReadAsync(buf, 0, buf.Length)) > 0)
                {
                    var frame = buf.Take(count).ToArray();
                    Traffic?.Invoke("接收 " + endPoint, frame);
                    DataReceived?.Invoke(endPoint, frame);
                }
            }
            catch (Exception)
            {
                //会话已断开
            }
            // Cleanup runs both when the peer closes (read returns 0) and when the read fails.
            sessions.TryRemove(endPoint, out _);
            client.Close();
            // If the removed session was selected, any remaining session is selected, or null when
            // none remain.
            if (Equals(SelectedSession, endPoint))
                SelectedSession = sessions.Keys.FirstOrDefault();
            SessionsChanged?.Invoke();
        }

        /// <summary>
        /// 向选中的会话发送数据
        /// </summary>
        public void SendData(byte[] data)
        {
            var endPoint = SelectedSession;
            // With no selected session, or one already removed, the data is silently not sent.
            if (endPoint == null || !sessions.TryGetValue(endPoint, out var client))
                return;
            client.GetStream().Write(data, 0, data.Length);
            Traffic?.Invoke("发送 " + endPoint, data);
        }

        public void Stop()
        {
            listener?.Stop();
            // Closing each client makes its read loop fail and run its own cleanup.
            foreach (var client in sessions.Values)
                client.Close();
            sessions.Clear();
            SelectedSession = null;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
