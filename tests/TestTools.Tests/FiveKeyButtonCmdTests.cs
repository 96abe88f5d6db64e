/*
 * Checks FiveKeyButtonCmd frames for button key, button rate, button state, wireless test and test
 * gate, and the rejection reasons from CheckReceiceData. Requests put target 2 before source 1,
 * with product byte 05. Replies swap the two addresses, echo the configuration code and parse each
 * value into a uint under the caller's key.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// FiveKeyButtonCmd（无页面，公开调用即其功能）：按键、速率、状态、无线测试、测试网关
/// </summary>
public class FiveKeyButtonCmdTests
{
    private readonly FiveKeyButtonCmd cmd = new FiveKeyButtonCmd();

    private byte[] Hex(string hex) => cmd.HexStringToByte(hex);

    [Fact]
    public void ReadAndWriteButtonKey()
    {
        Assert.Equal(Hex("3A 00 02 00 01 05 50 00 01 01 94"), cmd.GetReadButtonKeyCmd(2, 1));
        Assert.Equal(Hex("3A 00 02 00 01 05 70 00 03 01 03 01 BA"), cmd.GetWriteButtonKeyCmd(2, 1, 3, 1));
        var key = cmd.HandleReadButtonKeyResponse(Hex("2A 00 01 00 02 05 50 00 03 01 03 01 8A"), "key", "enable");
        Assert.Equal((3u, 1u), (key["key"], key["enable"]));
    }

    [Fact]
    public void ReadAndWriteButtonRate()
    {
        Assert.Equal(Hex("3A 00 02 00 01 05 50 00 01 07 9A"), cmd.GetButtonRateCmd(2, 1));
        Assert.Equal(Hex("3A 00 02 00 01 05 70 00 04 07 01 02 03 C3"), cmd.GetWriteButtonRateCmd(2, 1, 1, 2, 3));
        var rate = cmd.HandleButtonRateResponse(Hex("2A 00 01 00 02 05 50 00 04 07 01 02 03 93"), "kg", "pl", "gl");
        Assert.Equal((1u, 2u, 3u), (rate["kg"], rate["pl"], rate["gl"]));
    }

    [Fact]
    public void ReadButtonState()
    {
        // State is requested with configuration code FF, and the five reply bytes after it map in
        // order to the five keys.
        Assert.Equal(Hex("3A 00 02 00 01 05 53 00 01 FF 95"), cmd.GetReadButtonStateCmd(2, 1));
        var state = cmd.HandleReadButtonStateResponse(Hex("2A 00 01 00 02 05 53 00 06 FF 01 00 01 00 01 8D"), "1", "2", "3", "4", "5");
        Assert.Equal(new uint[] { 1, 0, 1, 0, 1 }, new[] { "1", "2", "3", "4", "5" }.Select(k => state[k]));
    }

    [Fact]
    public void WirelessTestAndTestGate()
    {
        Assert.Equal(Hex("3A 00 02 00 01 05 44 00 01 01 88"), cmd.GetReadButtonWirelesssTestCmd(2, 1));
        Assert.Equal(1u, cmd.HandleButtonWirelesssTestResponse(Hex("2A 00 01 00 02 05 44 00 01 01 78"), "r")["r"]);
        Assert.Equal(Hex("3A 00 02 00 01 05 3F 00 01 01 83"), cmd.GetReadTestGateCmd(2, 1));
        // 测试网关的应答功能码为 0x21
        Assert.Equal(1u, cmd.HandleTestGateResponse(Hex("2A 00 01 00 02 05 21 00 01 01 55"), "r")["r"]);
    }

    /// <summary>
    /// A null product skips the product check, while 0x05 against a reply carrying 07 gives the
    /// product mismatch. The function and product cases keep valid checksums (8A plus 3 and 8A plus
    /// 2), so only that check fails.
    /// </summary>
    [Theory]
    [InlineData("2A 00 01", null, "数据长度不匹配")]
    [InlineData("2A 00 01 00 02 05", null, "数据长度不匹配")]
    [InlineData("2A 00 01 00 02 05 53 00 03 01 03 01 8D", null, "功能码不匹配")]
    [InlineData("2A 00 01 00 02 07 50 00 03 01 03 01 8C", (byte)0x05, "产品标识符不匹配")]
    [InlineData("2A 00 01 00 02 05 50 00 03 01 03 01 8B", null, "校验和不匹配")]
    public void CheckReceiceData_RejectsBadReplies(string hex, byte? product, string reason)
    {
        var result = cmd.CheckReceiceData(Hex(hex), FiveKeyButtonCmd.ACTION_READ_BUTTON_KEY, product);
        Assert.Equal("false", result["DataCorrect"]);
        Assert.StartsWith(reason, result["DataNotCorrectReason"]);
    }
}
