/*
 * Tests that SP_LORASNCmd builds request frames and parses replies for channel, air rate, reset,
 * flash save, serial parameters, timed restart and config mode, with local address 0x0105 and
 * target 2. Each expected request starts with 3A, then 01 05 and 00 02, a 0C byte, a function
 * byte, a two-byte length and a port byte. The last byte is the low 8 bits of the sum of all
 * earlier bytes: 3A+01+05+02+0C+50+01+03 = 0xA2. Replies start with 2A and carry the two address
 * pairs in the opposite order.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_LORASN 页面（SP_LORASNCmd），地址按页面的传法：帧 [1..2] 为 DeviceLocalAddress
/// </summary>
public class SP_LORASNTests
{
    /// <summary>
    /// One shared instance is enough here because every test only calls its build and parse
    /// methods.
    /// </summary>
    private readonly SP_LORASNCmd cmd = new SP_LORASNCmd();
    /// <summary>
    /// Expected frames are produced by the class's own HexStringToByte, so these tests assume that
    /// parser is correct.
    /// </summary>
    private byte[] Hex(string s) => cmd.HexStringToByte(s);

    [Fact]
    public void ReadAndWriteChannel()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0C 50 00 01 03 A2"), cmd.GetRouteParamCmd(0x0105, 2));
        // The reply payload after port 03 is 00 64, which is read as a big-endian word: 0x0064 =
        // 100, and it comes back as the string "100".
        Assert.Equal("100", cmd.HandleReadRouteParamCmdResponse(Hex("2A 00 02 01 05 0C 50 00 03 03 00 64 F8")));
        // On write the value goes out as the single byte 0x64, so the length field is 02 (port
        // plus value).
        Assert.Equal(Hex("3A 01 05 00 02 0C 70 00 02 03 64 27"), cmd.HandWriteRouteCmdResponse(0x0105, 2, 100));
    }

    [Fact]
    public void ReadAndWriteAirRate()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0C 50 00 01 0D AC"), cmd.GetRateParamCmd(0x0105, 2));
        Assert.Equal("4", cmd.HandleReadRateParamCmdResponse(Hex("2A 00 02 01 05 0C 50 00 03 0D 00 04 A2")));
        Assert.Equal(Hex("3A 01 05 00 02 0C 70 00 02 0D 04 D1"), cmd.HandWriteRateCmdResponse(0x0105, 2, 4));
    }

    [Fact]
    public void FactoryResetAndSaveToFlash()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0C 70 00 01 02 C1"), cmd.HandWriteResetCmdResponse(0x0105, 2));
        Assert.Equal(Hex("3A 01 05 00 02 0C 70 00 01 01 C0"), cmd.WriteFlashParamCmd(0x0105, 2));
    }

    [Fact]
    public void ReadAndWriteSerialParams()
    {
        // 页面以 (DeviceTargetAddress, DeviceLocalAddress) 调用读串口参数
        Assert.Equal(Hex("3A 01 05 00 02 0C 48 00 01 00 97"), cmd.GetReadSerialParamCmd(2, 0x0105));
        // The length 04 covers port 00 plus three bytes, 03 01 00, which come back in the same
        // order as a list of ints.
        Assert.Equal(new List<int> { 3, 1, 0 }, cmd.HandleReadSerialParamCmdResponse(Hex("2A 00 02 01 05 0C 48 00 04 00 03 01 00 8E")));
        Assert.Equal(Hex("3A 01 05 00 02 0C 47 00 04 00 03 01 00 9D"), cmd.HandWriteSerialRateCmdResponse(0x0105, 2, 3, 1, 0));
    }

    [Fact]
    public void ReadAndWriteTimedRestart()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0C 53 00 01 00 A2"), cmd.HandReadRestartCmdResponse(0x0105, 2));
        // The result is the raw payload after port 00 with the checksum dropped, not decoded
        // numbers.
        Assert.Equal(Hex("03 1E 00 00"), cmd.HandleReadRestartParamCmdResponse(Hex("2A 00 02 01 05 0C 53 00 05 00 03 1E 00 00 B7")));
        // The four arguments 3, 30, 0, 0 map one byte each to 03 1E 00 00, the same bytes the read
        // above returns.
        Assert.Equal(Hex("3A 01 05 00 02 0C 73 00 05 00 03 1E 00 00 E7"), cmd.HandWriteRestartCmdResponse(0x0105, 2, 3, 30, 0, 0));
    }

    [Fact]
    public void EnterConfigMode()
    {
        // Like the serial read, GoCollocate takes the target first and the local address second,
        // yet it yields the same 01 05 00 02 header.
        Assert.Equal(Hex("3A 01 05 00 02 0C 52 00 01 00 A1"), cmd.GoCollocate(2, 0x0105));
    }

    [Theory]
    [InlineData("2A 00 02", "数据长度不匹配")]
    [InlineData("3A 00 02 01 05 0C 50 00 03 03 00 64 F8", "数据首字节不为0x2A")]
    [InlineData("2A 00 02 01 05 0C 70 00 03 03 00 64 18", "功能码不匹配")]
    [InlineData("2A 00 02 01 05 0C 50 00 03 03 00 64 F9", "校验和不匹配")]
    public void BadReplies(string hex, string reason)
    {
        Assert.Null(cmd.HandleReadRouteParamCmdResponse(Hex(hex)));
        // Each row breaks one property of a valid 0x50 reply: it is too short, starts with 3A, has
        // function 0x70, or has a checksum off by one. The expected text only has to be a prefix
        // of the reason.
        Assert.StartsWith(reason, cmd.CheckReceiceData(Hex(hex), SP_LORASNCmd.ACTION_READ_BASIC_FIVE)["DataNotCorrectReason"]);
    }
}
