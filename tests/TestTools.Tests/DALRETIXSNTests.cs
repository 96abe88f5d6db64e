/*
 * Checks the short frames of DALRETIXSNCmd for channel, rate, version, slave address, serial
 * settings, factory reset and switch/control parameters. A request is 3A, the device address, a
 * function code, a payload and a checksum. The checksum is the low byte of the sum of all earlier
 * bytes, for example 3A+05+42+01 = 82. Replies start with 2A and are parsed into strings or
 * integer lists.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// DALRETIXSN 页面（DALRETIXSNCmd，原名 SPMCWZSPALORACmd）：3A 地址 功能码 数据 和 / 2A 地址 功能码 数据 和
/// </summary>
public class DALRETIXSNTests
{
    private readonly DALRETIXSNCmd cmd = new DALRETIXSNCmd();
    private byte[] Hex(string s) => cmd.HexStringToByte(s);

    [Fact]
    public void ReadAndWriteChannel()
    {
        // Read requests carry the single payload byte 01, and the write sends channel 100 as the
        // one byte 0x64.
        Assert.Equal(Hex("3A 05 42 01 82"), cmd.GetRouteParamCmd(5));
        Assert.Equal(Hex("3A 05 43 64 E6"), cmd.HandWriteRouteCmdResponse(5, 100));
        Assert.Equal("100", cmd.HandleReadRouteParamCmdResponse(Hex("2A 05 42 64 D5")));
    }

    [Fact]
    public void ReadAndWriteRate()
    {
        Assert.Equal(Hex("3A 05 49 01 89"), cmd.GetRateParamCmd(5));
        Assert.Equal(Hex("3A 05 44 03 86"), cmd.HandWriteRateCmdResponse(5, 3));
        Assert.Equal("3", cmd.HandleReadRateParamCmdResponse(Hex("2A 05 49 03 7B")));
    }

    [Fact]
    public void ReadVersion()
    {
        Assert.Equal(Hex("3A 05 56 01 96"), cmd.GetVersionParamCmd(5));
        Assert.Equal(new List<int> { 1, 2, 3, 4 }, cmd.HandleReadVersionParamCmdResponse(Hex("2A 05 56 01 02 03 04 8F")));
    }

    [Fact]
    public void ReadAndWriteSlaveAddress()
    {
        Assert.Equal(Hex("3A 05 45 01 85"), cmd.GetSlaveAddressParamCmd(5));
        Assert.Equal(Hex("3A 05 46 07 8C"), cmd.WriteSlaveAddressCmdResponse(5, 7));
        // Each of the two reply bytes comes back as a decimal string, so 0x11 reads as "17".
        Assert.Equal(new List<string> { "7", "17" }, cmd.HandleReadSlaveAddressParamCmdResponse(Hex("2A 05 45 07 11 8C")));
    }

    [Fact]
    public void ReadAndWriteSerialParams()
    {
        Assert.Equal(Hex("3A 05 48 01 88"), cmd.GetSerialParamCmd(5));
        var value = new List<uint> { 3, 1, 2 };   // 页面：波特率、数据位、奇偶校验的 SelectedIndex
        // The three selected indexes are narrowed to bytes and sent in order after function code
        // 47.
        Assert.Equal(Hex("3A 05 47 03 01 02 8C"), cmd.WriteSerialCmdResponse(5, value.ConvertAll(x => (byte)x).ToArray()));
        Assert.Equal(new List<int> { 3, 1, 2 }, cmd.HandleReadSerialParamCmdResponse(Hex("2A 05 48 03 01 02 7D")));
    }

    [Fact]
    public void FactoryReset()
    {
        Assert.Equal(Hex("3A 05 4A 01 8A"), cmd.ResetParamCmd(5));
    }

    [Fact]
    public void ReadSwitchParamsAndSetControl()
    {
        Assert.Equal(Hex("3A 05 4B 01 8B"), cmd.GetModuleParamCmd(5));
        Assert.Equal(new List<int> { 0, 1, 1, 0, 2, 1, 1, 0, 1, 0, 1, 1 },
            cmd.HandleReadModuleParamCmdResponse(Hex("2A 05 4B 00 01 01 00 02 01 01 00 01 00 01 01 83")));
        Assert.Equal(Hex("3A 05 4C 01 00 02 01 8F"), cmd.HandWriteControlCmdResponse(5, new List<uint> { 1, 0, 2, 1 }));
    }

    /// <summary>
    /// The wrong-header and wrong-function frames still carry checksums valid for their own bytes
    /// (3A+05+42+64 = E5, 2A+05+49+64 = DC), so only the intended check fails. The four-byte frame
    /// is rejected on its length.
    /// </summary>
    [Theory]
    [InlineData("2A 05 42 71", "数据长度不匹配")]
    [InlineData("3A 05 42 64 E5", "数据首字节不为0x2A")]
    [InlineData("2A 05 49 64 DC", "功能码不匹配")]
    [InlineData("2A 05 42 64 D6", "校验和不匹配")]
    public void RejectsBadReplies(string hex, string reason)
    {
        Assert.Null(cmd.HandleReadRouteParamCmdResponse(Hex(hex)));
        Assert.StartsWith(reason, cmd.CheckReceiceData(Hex(hex), DALRETIXSNCmd.ACTION_READ_ROUTE_PARAM)["DataNotCorrectReason"]);
    }
}
