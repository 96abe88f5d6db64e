/*
 * Covers the frames of SPJS01ACmd, product code 0D, where the first argument goes in the target
 * slot and the second in the local slot. Each write here uses the read code plus 0x20, and the
 * parsers return dictionaries keyed by names the caller passes. Timing parameters are sent as
 * hundredths and come back as floats divided by 100.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_JS01A 页面：计数参数、方向计数值、复位状态、距离设置、RF设置（SPJS01ACmd）
/// 页面以 (App.DeviceLocalAddress, App.DeviceTargetAddress) 作为 (TargetAddress, LocalAddress)，这里取 1、2
/// </summary>
public class SP_JS01ATests
{
    private readonly SPJS01ACmd cmd = new SPJS01ACmd();

    [Fact]
    public void ReadAndWriteCountParam()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 0D 51 00 01 0B A7"), cmd.GetReadCountParamCmd(1, 2));
        // Step, delay and close go out unscaled as two bytes each: 0x0096 = 150 and 0x00FA = 250.
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 0D 71 00 07 0B 00 05 00 96 00 FA 62"), cmd.GetWriteCountParamCmd(1, 2, 5, 150, 250));
        var r = cmd.HandleReadCountParamResponse(cmd.HexStringToByte("2A 00 02 00 01 0D 51 00 07 0B 00 05 00 96 00 FA 32"), "step", "delay", "close");
        Assert.Equal(5f, r["step"]);
        // 150 / 100 = 1.5 and 250 / 100 = 2.5.
        Assert.Equal(1.5f, r["delay"]);
        Assert.Equal(2.5f, r["close"]);
    }

    [Fact]
    public void ReadAndWriteDirectionValue()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 0D 43 00 01 01 8F"), cmd.GetReadDirectionValueCmd(1, 2));
        // After sub-code 01, the two counts take four big-endian bytes each.
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 0D 63 00 09 01 00 00 00 64 00 00 00 C8 E3"), cmd.GetWriteDirectionValueCmd(1, 2, 1, 100, 200));
        var r = cmd.HandleReadDirectionValueResponse(cmd.HexStringToByte("2A 00 02 00 01 0D 43 00 09 01 00 01 23 45 00 00 00 07 F7"), "in", "out");
        // 00 01 23 45 reads as 0x12345.
        Assert.Equal(0x12345u, r["in"]);
        Assert.Equal(7u, r["out"]);
    }

    [Fact]
    public void ReadReactionStatus()
    {
        // The third argument becomes the sub-code byte 01.
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 0D 49 00 01 01 95"), cmd.GetReadReactionStatusCmd(1, 2, 1));
        Assert.Equal(1u, cmd.HandleReadReactionStatusResponse(cmd.HexStringToByte("2A 00 02 00 01 0D 49 00 02 01 01 87"), "s")["s"]);
    }

    [Fact]
    public void ReadAndWriteDistance()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 0D 50 00 01 01 9C"), cmd.GetReadDeviceParamCmd(1, 2));
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 0D 70 00 02 01 02 BF"), cmd.GetWriteDeviceParamCmd(1, 2, 2));
        Assert.Equal(2u, cmd.HandleReadDeviceParamResponse(cmd.HexStringToByte("2A 00 02 00 01 0D 50 00 02 01 02 8F"), "d")["d"]);
    }

    [Fact]
    public void ReadAndWriteRF()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 0D 50 00 01 07 A2"), cmd.GetReadDeviceWiFiParamCmd(1, 2));
        // Three single bytes follow sub-code 07.
        Assert.Equal(cmd.HexStringToByte("3A 00 01 00 02 0D 70 00 04 07 01 03 05 CE"), cmd.GetWriteDeviceWiFiParamCmd(1, 2, 1, 3, 5));
        var r = cmd.HandleReadDeviceWiFiParamResponse(cmd.HexStringToByte("2A 00 02 00 01 0D 50 00 04 07 01 03 05 9E"), "sw", "ch", "pw");
        Assert.Equal(new[] { 1u, 3u, 5u }, new[] { r["sw"], r["ch"], r["pw"] });
    }

    [Theory]
    [InlineData("2A 00 02", "数据长度不匹配")]
    [InlineData("3A 00 02 00 01 0D 49 00 02 01 01 87", "数据首字节不为0x2A")]
    [InlineData("2A 00 02 00 01 0D 43 00 02 01 01 81", "功能码不匹配")]
    [InlineData("2A 00 02 00 01 0D 49 00 02 01 01 88", "校验和不匹配")]
    public void RejectsBadReplies(string hex, string reason)
    {
        var data = cmd.HexStringToByte(hex);
        // The header case carries the checksum of the valid 2A frame, so the header is checked
        // before the checksum. The 0x43 case has a checksum that is correct for its bytes.
        Assert.Null(cmd.HandleReadReactionStatusResponse(data, "s"));
        Assert.StartsWith(reason, cmd.CheckReceiceData(data, (byte)SPJS01ACmd.ACTION_READ_REACTION_STATUS)["DataNotCorrectReason"]);
    }
}
