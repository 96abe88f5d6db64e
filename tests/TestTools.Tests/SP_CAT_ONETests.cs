/*
 * Pins SP_CAT_ONECmd's frames, which use product code 0x12 with target address 1 and local address
 * 2 in the header, and the handlers that parse replies into dictionaries, lists or booleans. The
 * builders differ in argument order: GetReadSlaveAddressCmd(1, 2) and GetReadSetInfoCmd(2, 1) both
 * produce 00 01 00 02. WriteNTPTestCmd is separate from the framed commands and returns a bare
 * 48-byte NTP request. Bad replies give null from HandleReadStateCmdResponse and a reason from
 * CheckReceiceData.
 */
using System.Text;
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_CAT_ONE 页面（SP_CAT_ONECmd）。帧中目的地址 1、本机地址 2
/// </summary>
public class SP_CAT_ONETests
{
    private readonly SP_CAT_ONECmd cmd = new SP_CAT_ONECmd();

    [Fact]
    public void ReadAndWriteSlaveAddress()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 45 00 01 00 95"), cmd.GetReadSlaveAddressCmd(1, 2));
        // The slave addresses are written as two 2-byte big-endian values after index 00: 10 → 00
        // 0A and 11 → 00 0B.
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 46 00 05 00 00 0A 00 0B AF"), cmd.GetWriteSlaveAddressCmd(1, 2, 10, 11));
        var r = cmd.HandleReadSlaveAddressResponse(cmd.HexStringToByte("2A 00 02 00 01 12 45 00 05 00 00 0A 00 0B 9E"), "local", "target");
        Assert.Equal(10u, r["local"]);
        Assert.Equal(11u, r["target"]);
        // Data byte 00 returns true and 01 returns false.
        Assert.True(cmd.HandleWriteSlaveAddressResponse(cmd.HexStringToByte("2A 00 02 00 01 12 46 00 01 00 00 86")));
        Assert.False(cmd.HandleWriteSlaveAddressResponse(cmd.HexStringToByte("2A 00 02 00 01 12 46 00 01 00 01 87")));
    }

    [Fact]
    public void ReadAndWriteSerialPortParam()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 48 00 01 00 98"), cmd.GetReadSerialPortParamCmd(1, 2));
        // The write uses function 0x47 and the read uses 0x48; three one-byte values plus the
        // index give length 4.
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 47 00 04 00 02 00 01 9D"), cmd.GetWriteSerialPortParamCmd(1, 2, new List<uint> { 2, 0, 1 }));
        // Values come back as floats, assigned to the keys in list order.
        var r = cmd.HandleReadSerialPortParamCmdResponse(cmd.HexStringToByte("2A 00 02 00 01 12 48 00 04 00 02 00 01 8E"), new List<string> { "k1", "k2", "k3" });
        Assert.Equal(new[] { 2f, 0f, 1f }, new[] { r["k1"], r["k2"], r["k3"] });
    }

    [Fact]
    public void ReadAndWriteRestart()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 58 00 01 00 A8"), cmd.GetReadRestartCmd(1, 2));
        // The restart settings are four single bytes: 3, 30 (0x1E), 4 and 15 (0x0F).
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 73 00 05 00 03 1E 04 0F FB"), cmd.GetWriteRestartCmd(1, 2, new List<uint> { 3, 30, 4, 15 }));
        var r = cmd.HandleReadRestartCmdResponse(cmd.HexStringToByte("2A 00 02 00 01 12 58 00 05 00 03 1E 04 0F D0"), new List<string> { "k1", "k2", "k3", "k4" });
        Assert.Equal(new[] { 3f, 30f, 4f, 15f }, new[] { r["k1"], r["k2"], r["k3"], r["k4"] });
    }

    [Fact]
    public void WriteIPAndPort()
    {
        // 页面调用 WriteIPCmd(DeviceTargetAddress, DeviceLocalAddress, ...)，参数顺序为 (localAddress, targetAddress)
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 54 00 08 04 02 7F 00 00 01 1F 90 E0"), cmd.WriteIPCmd(2, 1, 2, 127, 0, 0, 1, 8080));
        // The WriteIPCmd frame above puts mode 02, IP 7F 00 00 01 and port 8080 as big-endian 1F
        // 90 after index 04, so its length is 8; the reply's status byte 00 comes back in a
        // one-element list.
        Assert.Equal(new List<int> { 0 }, cmd.HandWriteIPCmdResponse(cmd.HexStringToByte("2A 00 02 00 01 12 54 00 02 04 00 99")));
    }

    [Fact]
    public void ReadSetInfo()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 56 00 01 05 AB"), cmd.GetReadSetInfoCmd(2, 1));
        // Length 0x40 is the index plus 63 data bytes, in this order: version text zero-padded to
        // 16 bytes, 2 module bytes, a 15-digit IMEI, a 20-digit ICCID, then soft 2, signal 1, mode
        // 1, IP 4 and port 2 bytes.
        var reply = cmd.HexStringToByte("2A 00 02 00 01 12 56 00 40 05 43 41 54 31 2D 56 31 2E 30 2E 30 00 00 00 00 00 01 02 38 36 31 32 33 34 35 36 37 38 39 30 31 32 33 38 39 38 36 30 34 31 32 33 34 35 36 37 38 39 30 31 32 33 34 03 04 1E 02 7F 00 00 01 1F 90 D7");
        var keys = new List<string> { "ver", "module", "imei", "soft", "signal", "mode", "ip", "port", "iccid" };
        // In the frame the ICCID bytes follow the IMEI, but their key is last in the list, so the
        // keys are not assigned in frame order.
        var r = cmd.HandleReadSetInfoResponse(reply, keys);
        // The version field keeps its zero padding, so the test trims it.
        Assert.Equal("CAT1-V1.0.0", Encoding.UTF8.GetString(r["ver"]).TrimEnd('\0'));
        Assert.Equal(new byte[] { 1, 2 }, r["module"]);
        Assert.Equal("861234567890123", Encoding.UTF8.GetString(r["imei"]));
        Assert.Equal("89860412345678901234", Encoding.UTF8.GetString(r["iccid"]));
        Assert.Equal(new byte[] { 3, 4 }, r["soft"]);
        Assert.Equal(new byte[] { 0x1E }, r["signal"]);
        Assert.Equal(new byte[] { 2 }, r["mode"]);
        Assert.Equal(new byte[] { 127, 0, 0, 1 }, r["ip"]);
        Assert.Equal(new byte[] { 0x1F, 0x90 }, r["port"]);
    }

    [Fact]
    public void ReadModuleState()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 53 00 01 03 A6"), cmd.GetPeopleStateCmd(2, 1));
        // The reply data is 00 03, and the returned list holds only the second byte.
        Assert.Equal(new List<int> { 3 }, cmd.HandleReadStateCmdResponse(cmd.HexStringToByte("2A 00 02 00 01 12 53 00 03 03 00 03 9B")));
    }

    [Fact]
    public void SaveFlashAndFactoryReset()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 70 00 01 01 C1"), cmd.WriteFlashCmd(2, 1));
        // The flash and reset replies return the index (1 or 2) followed by the status byte.
        Assert.Equal(new List<int> { 1, 0 }, cmd.HandleWriteFlashCmdResponse(cmd.HexStringToByte("2A 00 02 00 01 12 70 00 02 01 00 B2")));
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 12 70 00 01 02 C2"), cmd.WriteResetCmd(2, 1));
        Assert.Equal(new List<int> { 2, 0 }, cmd.HandleWriteResetCmdResponse(cmd.HexStringToByte("2A 00 02 00 01 12 70 00 02 02 00 B3")));
    }

    [Fact]
    public void NTPTest()
    {
        // The first of 40 bytes is 0x23 (NTP version 4, client mode) and the other 39 are zeros;
        // then come a fixed 4-byte transmit-seconds value and 4 zero fraction bytes, 48 bytes in
        // all.
        var expected = "23" + string.Concat(Enumerable.Repeat("00", 39)) + "BC18BFD3" + "00000000";
        Assert.Equal(cmd.HexStringToByte(expected), cmd.WriteNTPTestCmd());
    }

    [Theory]
    [InlineData("2A 00 02 00", "数据长度不匹配")]
    [InlineData("2A 00 02 00 01 12", "数据长度不匹配")]
    [InlineData("3A 00 02 00 01 12 53 00 03 03 00 03 9B", "数据首字节不为0x2A")]
    [InlineData("2A 00 02 00 01 12 54 00 03 03 00 03 9C", "功能码不匹配")]
    [InlineData("2A 00 02 00 01 12 53 00 03 03 00 03 9A", "校验和不匹配")]
    public void RejectsBadReplies(string hex, string reason)
    {
        var data = cmd.HexStringToByte(hex);
        // Both short inputs, 4 and 6 bytes, are reported as a length mismatch.
        Assert.Null(cmd.HandleReadStateCmdResponse(data));
        Assert.StartsWith(reason, cmd.CheckReceiceData(data, (byte)SP_CAT_ONECmd.ACTION_READ_STATE_PARAM)["DataNotCorrectReason"]);
    }
}
