/*
 * Covers SP_ANWG_LORA100ACmd's request frames, which carry product code 05 (0x0A for the channel
 * write), and its reply parsers, which return string arrays, state integers or check dictionaries.
 * HandStateCmdResponse maps a valid reply to a state or a negative status and returns -3 when the
 * reply fails a check. CheckReceiceData names the failed check in a reason string.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_ANWG_LORA100A 页面（SP_ANWG_LORA100ACmd），页面按 (App.DeviceLocalAddress, App.DeviceTargetAddress) 传地址
/// </summary>
public class SP_ANWG_LORA100ATests
{
    private readonly SP_ANWG_LORA100ACmd cmd = new SP_ANWG_LORA100ACmd();
    private byte[] Hex(string s) => cmd.HexStringToByte(s);

    [Fact]
    public void ReadDeviceInfo()
    {
        Assert.Equal(Hex("3A 01 02 00 03 05 56 00 01 01 9D"), cmd.GetReadEquipmentCmd(0x0102, 3));
        // Each of the six data bytes is returned as its decimal string, for example 0x11 → "17".
        Assert.Equal(new[] { "17", "18", "33", "34", "49", "50" },
            cmd.HandleReadEquipmentParamCmdResponse(Hex("2A 00 03 01 02 05 56 00 07 01 11 12 21 22 31 32 5C")));
    }

    [Fact]
    public void OnlineTest()
    {
        Assert.Equal(Hex("3A 01 02 00 03 05 3F 00 01 01 86"), cmd.GetReadOnLineCmd(0x0102, 3));
        // The online reply carries function 0x21 although the request used 0x3F; CheckReceiceData
        // without an action argument accepts it.
        Assert.Equal("true", cmd.CheckReceiceData(Hex("2A 00 03 01 02 05 21 00 01 01 58"))["DataCorrect"]);
    }

    [Theory]
    [InlineData("2A 00 03 01 02 05 4F 00 02 01 03 8A", 3)]   // 白
    [InlineData("2A 00 03 01 02 05 4F 00 02 00 FF 85", -1)]  // 警灯关闭
    [InlineData("2A 00 03 01 02 05 4F 00 02 00 FE 84", -2)]  // 网关没收到返回
    public void ReadState(string reply, int state)
    {
        Assert.Equal(Hex("3A 01 02 00 03 05 4F 00 01 01 96"), cmd.GetReadStateCmd(0x0102, 3));
        // Data 01 03 yields state 3, 00 FF yields -1 and 00 FE yields -2.
        Assert.Equal(state, cmd.HandStateCmdResponse(Hex(reply)));
    }

    [Fact]
    public void WriteState_SingleAndCyclic()
    {
        // This checksum BA equals that of the cyclic frame for address 7 with value 0xFF, since
        // 01+02+03 = 0x06 and 07+FF = 0x106 share a low byte.
        Assert.Equal(Hex("3A 01 02 00 03 05 6F 00 02 01 03 BA"), cmd.HandWriteStateCmdResponse(0x0102, 3, 3));
        // 循环写：本地地址范围内逐个地址发送，彩虹 0xFF
        Assert.Equal(Hex("3A 00 07 00 03 05 6F 00 02 01 FF BA"), cmd.HandWriteStateCmdResponse(7, 3, 0xFF));
    }

    [Fact]
    public void ReadSerialAddresses()
    {
        Assert.Equal(Hex("3A 01 02 00 03 05 50 00 01 01 97"), cmd.GetReadDeviceAddressCmd(0x0102, 3));
        // The reply holds six 2-byte big-endian addresses, for example 01 2C = 300 and 01 F4 =
        // 500.
        Assert.Equal(new[] { "1", "10", "11", "20", "300", "500" },
            cmd.HandleReadDeviceAddressCmdResponse(Hex("2A 00 03 01 02 05 50 00 0D 01 00 01 00 0A 00 0B 00 14 01 2C 01 F4 DF")));
    }

    /// <summary>
    /// The channel write uses product code 0x0A and sends 100 as the single byte 0x64; the
    /// three-range address write packs six 2-byte values, so its length is 0x0D.
    /// </summary>
    [Fact]
    public void WriteConfigCommands()
    {
        // 三段串口地址
        Assert.Equal(Hex("3A 01 02 00 03 05 70 00 0D 01 00 01 00 0A 00 0B 00 14 01 2C 01 F4 0F"),
            cmd.HandWriteDeviceAddressCmdResponse(0x0102, 3, 1, 10, 11, 20, 300, 500));
        // 单串口写 / 进入配置模式
        Assert.Equal(Hex("3A 01 02 00 03 05 70 00 02 02 05 BE"), cmd.HandWriteSingleDeviceAddressCmdResponse(0x0102, 3, 5));
        // 修改信道
        Assert.Equal(Hex("3A 01 02 00 03 0A 70 00 02 07 64 27"), cmd.HandWriteRouteCmdResponse(0x0102, 3, 100));
        // 退出配置模式
        Assert.Equal(Hex("3A 01 02 00 03 05 70 00 02 03 01 BB"), cmd.HandWriteOverDeviceAddressCmdResponse(0x0102, 3));
    }

    [Theory]
    [InlineData("2A 00 03", "数据长度不匹配")]
    [InlineData("3A 00 03 01 02 05 4F 00 02 01 03 8A", "数据首字节不为0x2A")]
    [InlineData("2A 00 03 01 02 05 50 00 02 01 03 8B", "功能码不匹配")]
    [InlineData("2A 00 03 01 02 05 4F 00 02 01 03 8B", "校验和不匹配")]
    public void BadReplies(string hex, string reason)
    {
        // Every failure class maps to the same -3.
        Assert.Equal(-3, cmd.HandStateCmdResponse(Hex(hex)));
        Assert.StartsWith(reason, cmd.CheckReceiceData(Hex(hex), SP_ANWG_LORA100ACmd.ACTION_READ_STATE_PARAM)["DataNotCorrectReason"]);
    }
}
