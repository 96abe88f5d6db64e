/*
 * Checks SP_CANCmd's frames, each carrying product code 0x14, which the class exposes as
 * PRODUCT_CODE. The checksum is the low byte of the sum of every byte before it, for example
 * 3A+01+02+03+04+14+50+01+01 = 0xAA for the state read. CheckReceiceData returns a dictionary with
 * "DataCorrect" and, on failure, a reason string.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_CAN 页面：读/写CAN节点参数、重启设备、查询版本（SP_CANCmd）
/// </summary>
public class SP_CANTests
{
    private readonly SP_CANCmd cmd = new SP_CANCmd();

    /// <summary>
    /// Convert.FromHexString throws on malformed text, so a bad expected frame fails loudly.
    /// </summary>
    private static byte[] B(string hex) => Convert.FromHexString(hex.Replace(" ", ""));

    [Fact]
    public void ReadAndWriteCanState()
    {
        var read = cmd.GetReadCANStateCmd(0x0102, 0x0304);
        Assert.Equal(B("3A 01 02 03 04 14 50 00 01 01 AA"), read);
        Assert.Equal(read[5], cmd.PRODUCT_CODE);
        // 页面写入：停止位下标+1、数据位下标+8
        Assert.Equal(B("3A 01 02 03 04 14 70 00 08 01 03 01 02 08 02 08 01 EA"), cmd.GetWriteCANStateCmd(0x0102, 0x0304, 3, 1, 2, 8, 2, 8, 1));
        // 设备回复18字节，页面取第10~16字节
        Assert.Equal("true", cmd.CheckReceiceData(B("2A 03 04 01 02 14 50 00 08 01 03 01 02 08 02 08 01 BA"))["DataCorrect"]);
    }

    [Fact]
    public void RestartDevice()
    {
        Assert.Equal(B("3A 01 02 03 04 14 52 00 01 01 AC"), cmd.GetRestartDeviceCmd(0x0102, 0x0304));
    }

    [Fact]
    public void SelectVersion()
    {
        Assert.Equal(B("3A 01 02 03 04 14 56 00 01 01 B0"), cmd.GetSelectVersionCmd(0x0102, 0x0304));
        // The version reply carries two data bytes after the index, so its length is 3.
        Assert.Equal("true", cmd.CheckReceiceData(B("2A 03 04 01 02 14 56 00 03 01 01 02 A5"))["DataCorrect"]);
    }

    [Theory]
    [InlineData("2A 03 04 01 02 14 56 00 03 01 01 02 A6", "校验和不匹配")]
    [InlineData("3A 03 04 01 02 14 56 00 03 01 01 02 B5", "数据首字节不为0x2A")]
    [InlineData("2A 03 04", "数据长度不匹配")]
    public void CheckReceiceData_RejectsBadReplies(string hex, string reason)
    {
        var result = cmd.CheckReceiceData(B(hex));
        // Failure is reported as the string "false", not a bool.
        Assert.Equal("false", result["DataCorrect"]);
        Assert.StartsWith(reason, result["DataNotCorrectReason"]);
    }
}
