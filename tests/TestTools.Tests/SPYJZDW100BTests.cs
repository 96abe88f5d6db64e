/*
 * Pins frames and parsed values for SPYJZDW100BCmd, called with local address 0x0102 and target 1
 * or 3. Frames share the 0x3A/0x2A layout: two 2-byte addresses, product code 03, function code, a
 * 2-byte length counting the index byte, index, data, and a checksum over all previous bytes.
 * Replies are parsed into comma-joined strings under the caller's keys. Bad replies to the
 * directional count read return null.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SPYJZDW100B 页面（SPYJZDW100BCmd : SPWG200ACmd）：页面以本机地址 0x0102 与目标 1（或目标地址 3）调用
/// </summary>
public class SPYJZDW100BTests
{
    private readonly SPYJZDW100BCmd cmd = new SPYJZDW100BCmd();
    /// <summary>
    /// Expected frames go through the command class's own HexStringToByte, which accepts spaced
    /// hex.
    /// </summary>
    private byte[] Hex(string s) => cmd.HexStringToByte(s);

    [Fact]
    public void RestoreDefaults_Frames()
    {
        // 恢复默认（ReductThread）：计数清零、计数参数(1, 0.01, 0.01)、全部输出开、输出参数(0, 0.1, 0.1)、AD采集模式
        Assert.Equal(Hex("3A 01 02 00 01 03 71 00 21 09" + string.Concat(Enumerable.Repeat(" 00", 32)) + " DC"),
            cmd.GetWriteCountCmd(0x0102, 1, 9, new uint[8]));
        // Only the checksum differs from the SOLLEVEX frame, 0x2A against 0x2C, because local
        // address 01 02 sums 2 less than 00 05.
        Assert.Equal(Hex("3A 01 02 00 01 03 71 00 31 13 00 01 00 1D 00 01" + string.Concat(Enumerable.Repeat(" 00 01 00 01 00 01", 7)) + " 2A"),
            cmd.GetWriteCountParamCmd(0x0102, 1, 19, Enumerable.Repeat(1u, 8).ToArray(), new[] { 0.29 }.Concat(Enumerable.Repeat(0.01, 7)).ToArray(), Enumerable.Repeat(0.01, 8).ToArray()));
        Assert.Equal(Hex("3A 01 02 00 01 03 6F 00 09 09 01 01 01 01 01 01 01 01 CA"),
            cmd.GetWriteOutputStateCmd(0x0102, 1, 9, Enumerable.Repeat(1u, 8).ToArray()));
        Assert.Equal(Hex("3A 01 02 00 01 03 6F 00 19 13" + string.Concat(Enumerable.Repeat(" 00 01 01", 8)) + " EC"),
            cmd.GetWriteOutputParamCmd(0x0102, 1, 19, new uint[8], Enumerable.Repeat(0.1, 8).ToArray(), Enumerable.Repeat(0.1, 8).ToArray()));
        // This is the AD mode write: index 35 (0x23) with one data byte 0, sent to target 3.
        Assert.Equal(Hex("3A 01 02 00 03 03 75 00 02 23 00 DD"), cmd.GetWriteADCmd(0x0102, 3, 35, 0));
    }

    [Fact]
    public void OneKeyTest_SingleChannelFrames()
    {
        // 一键测试：单路写输出（同椭圆点击）、单路读输入、单路读计数
        Assert.Equal(Hex("3A 01 02 00 01 03 6F 00 02 03 01 B6"), cmd.GetWriteOutputStateCmd(0x0102, 1, 3, new uint[] { 1 }));
        Assert.Equal(Hex("3A 01 02 00 01 03 49 00 01 01 8C"), cmd.GetReadInputStateCmd(0x0102, 1, 1));
        Assert.Equal(Hex("3A 01 02 00 01 03 51 00 01 01 94"), cmd.GetReadCountParamCmd(0x0102, 1, 1));
        // The single count 0x0000012C is returned as "300".
        Assert.Equal("300", cmd.HandleReadCountResponse(Hex("2A 00 01 01 02 03 51 00 05 01 00 00 01 2C B5"), "k")["k"]);
    }

    [Fact]
    public void ReadCountsAndCountParams()
    {
        Assert.Equal(Hex("3A 01 02 00 01 03 51 00 01 09 9C"), cmd.GetReadCountParamCmd(0x0102, 1, 9));
        // The last count 01 02 03 04 shows big-endian order: 0x01020304 = 16909060.
        Assert.Equal("1,2,3,4,5,6,7,16909060", cmd.HandleReadCountResponse(Hex(
            "2A 00 01 01 02 03 51 00 21 09 00 00 00 01 00 00 00 02 00 00 00 03 00 00 00 04 00 00 00 05 00 00 00 06 00 00 00 07 01 02 03 04 D2"), "k")["k"]);

        Assert.Equal(Hex("3A 01 02 00 01 03 51 00 01 13 A6"), cmd.GetReadCountParamCmd(0x0102, 1, 19));
        // Each channel holds s, d × 100 and c × 100 as 2-byte values, so 00 01 00 64 00 19 gives
        // 1, 1 and 0.25.
        var p = cmd.HandleReadCountParamResponse(Hex("2A 00 01 01 02 03 51 00 31 13 00 01 00 64 00 19 00 02 00 C8 00 19 00 03 01 2C 00 19 00 04 01 90 00 19 " +
            "00 05 01 F4 00 19 00 06 02 58 00 19 00 07 02 BC 00 19 00 08 03 20 00 19 CC"), "s", "d", "c");
        Assert.Equal("1,2,3,4,5,6,7,8", p["s"]);
        Assert.Equal("1,2,3,4,5,6,7,8", p["d"]);
        // The expected text is built with 0.25.ToString(), so it follows the current culture's
        // decimal separator.
        Assert.Equal(string.Join(",", Enumerable.Repeat(0.25.ToString(), 8)), p["c"]);
    }

    [Fact]
    public void ReadAndWriteDirectionalCount()
    {
        Assert.Equal(Hex("3A 01 02 00 03 03 43 00 01 02 89"), cmd.GetReadFxCountCmd(0x0102, 3, 2));
        // The reply holds two big-endian 4-byte counts: 00 00 03 E8 = 1000 under the first key and
        // 00 00 00 07 = 7 under the second.
        var r = cmd.HandleReadFxCountResponse(Hex("2A 00 03 01 02 03 43 00 09 02 00 00 03 E8 00 00 00 07 73"), "jin", "chu");
        Assert.Equal(("1000", "7"), (r["jin"], r["chu"]));
        // Writing the same counts reproduces those data bytes under function 0x63, against 0x43
        // for the read.
        Assert.Equal(Hex("3A 01 02 00 03 03 63 00 09 02 00 00 03 E8 00 00 00 07 A3"), cmd.GetWriteFxCountCmd(0x0102, 3, 2, 1000, 7));
    }

    [Fact]
    public void ReadInputs()
    {
        Assert.Equal(Hex("3A 01 02 00 01 03 49 00 01 11 9C"), cmd.GetReadInputStateCmd(0x0102, 1, 17));
    }

    [Fact]
    public void ReadOutputsAndOutputParams()
    {
        Assert.Equal(Hex("3A 01 02 00 01 03 4F 00 01 09 9A"), cmd.GetReadOutputStateParamCmd(0x0102, 1, 9));
        Assert.Equal("1,0,2,1,0,0,1,1", cmd.HandleReadOutputStateCmdResponse(Hex("2A 00 01 01 02 03 4F 00 09 09 01 00 02 01 00 00 01 01 98"), "k")["k"]);

        Assert.Equal(Hex("3A 01 02 00 01 03 4F 00 01 13 A4"), cmd.GetReadOutputStateParamCmd(0x0102, 1, 19));
        // Each channel is three single bytes: state, on ÷ 10 and off ÷ 10, so 01 05 0A gives 1,
        // 0.5 and 1.
        var p = cmd.HandleReadOutputParamCmdResponse(Hex("2A 00 01 01 02 03 4F 00 19 13 01 05 0A 00 05 14 01 05 1E 00 05 28 01 05 32 00 05 3C 01 05 46 00 05 50 40"), "s", "on", "off");
        Assert.Equal("1,0,1,0,1,0,1,0", p["s"]);
        Assert.Equal(string.Join(",", Enumerable.Repeat(0.5.ToString(), 8)), p["on"]);
        Assert.Equal("1,2,3,4,5,6,7,8", p["off"]);
    }

    [Fact]
    public void ReadADAndADMode()
    {
        Assert.Equal(Hex("3A 01 02 00 03 03 55 00 01 11 AA"), cmd.GetReadADCmd(0x0102, 3, 17));
        // Index 17 returns four 2-byte big-endian readings: 00 64 = 100, 01 00 = 256, 0F FF = 4095
        // and 00 00 = 0.
        Assert.Equal("100,256,4095,0", cmd.HandleReadADResponse(Hex("2A 00 03 01 02 03 55 00 09 11 00 64 01 00 0F FF 00 00 15"), "k")["k"]);
        Assert.Equal(Hex("3A 01 02 00 03 03 55 00 01 23 BC"), cmd.GetReadADCmd(0x0102, 3, 35));
        // Index 35 returns the single AD mode byte.
        Assert.Equal("1", cmd.HandleReadADResponse(Hex("2A 00 03 01 02 03 55 00 02 23 01 AE"), "k")["k"]);
    }

    [Fact]
    public void ReadAndWriteRF()
    {
        Assert.Equal(Hex("3A 01 02 00 01 03 50 00 01 07 99"), cmd.GetReadRFParamCmd(0x0102, 1));
        Assert.Equal("1,6,2", cmd.HandleReadRFParamCmdResponse(Hex("2A 00 01 01 02 03 50 00 04 07 01 06 02 95"), "k")["k"]);
        Assert.Equal(Hex("3A 01 02 00 01 03 70 00 04 07 01 06 02 C5"), cmd.GetWriteRFParamCmd(0x0102, 1, 1, 6, 2));
    }

    [Theory]
    [InlineData(1, "3A 01 02 00 01 03 44 00 01 01 87", "2A 00 01 01 02 03 44 00 05 01 00 BC 61 4E E6", "12345678")]                   // ID卡：4字节
    [InlineData(3, "3A 01 02 00 01 03 44 00 01 03 89", "2A 00 01 01 02 03 44 00 09 03 00 00 01 02 03 04 05 06 96", "1108152157446")]  // SC卡：8字节
    public void ReadCard(uint xh, string frame, string reply, string card)
    {
        // Card width follows the index, each read as one big-endian number: index 1 reads 4 bytes
        // (0x00BC614E = 12345678) and index 3 reads 8 bytes (0x010203040506 = 1108152157446).
        Assert.Equal(Hex(frame), cmd.GetReadCardCmd(0x0102, 1, xh));
        Assert.Equal(card, cmd.HandleReadCardCmdResponse(Hex(reply), "k")["k"]);
    }

    [Theory]
    [InlineData("2A 00 03 01 02 03 43 00 09 02 00 00 03 E8 00 00 00 07 74")]  // 校验和错误
    [InlineData("2A 00 03 01 02 03 51 00 09 02 00 00 03 E8 00 00 00 07 81")]  // 功能码不符（计数应答 0x51）
    [InlineData("2A 00 03 01 02 03 43 00 05 02 00 00 03 E8 68")]              // 数据不足8字节
    public void ReadDirectionalCount_RejectsBadReplies(string hex)
    {
        // Each case fails exactly one check (checksum, function code or data length) and yields
        // null.
        Assert.Null(cmd.HandleReadFxCountResponse(Hex(hex), "jin", "chu"));
    }
}
