/*
 * Exercises the frame layer shared by the page command classes: reply checks in CheckReceiceData,
 * the Modbus-style CRC16, and building and parsing the broadcast read-address and write-address
 * frames. Expected frames are hex text parsed with the class's own HexStringToByte. Each
 * sum-checked frame ends with the low byte of the sum of every earlier byte, header included, for
 * example 2A+01+02+05+41+04+12+34+07 = C4.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// BaseCmd：各页面共用的帧检查、CRC、读/写地址
/// </summary>
public class BaseCmdTests
{
    private readonly BaseCmd cmd = new BaseCmd();

    [Fact]
    public void CheckReceiceData_GoodFrame()
    {
        var result = cmd.CheckReceiceData(cmd.HexStringToByte("2A 00 01 00 02 05 41 00 04 00 12 34 00 07 C4"), 0x41);
        Assert.Equal("true", result[BaseCmd.KEY_DATA_IS_CORRECT]);
    }

    /// <summary>
    /// Most bad frames keep a checksum that matches their bytes, so only the named check can fail.
    /// 3A in place of 2A adds 0x10 to the sum, giving D4. 61 in place of 41 adds 0x20, giving E4.
    /// </summary>
    [Theory]
    [InlineData("", "数据为空")]
    [InlineData("3A 00 01 00 02 05 41 00 04 00 12 34 00 07 D4", "数据首字节不为0x2A")]
    [InlineData("2A 00 01", "数据长度不匹配，数据长度不小于6")]
    [InlineData("2A 00 01 00 02 05", "数据长度不匹配")]
    [InlineData("2A 00 01 00 02 05 61 00 04 00 12 34 00 07 E4", "功能码不匹配")]
    [InlineData("2A 00 01 00 02 05 41 00 04 00 12 34 00 07 C5", "校验和不匹配")]
    public void CheckReceiceData_RejectsBadFrames(string hex, string reason)
    {
        var result = cmd.CheckReceiceData(cmd.HexStringToByte(hex), 0x41);
        Assert.Equal("false", result[BaseCmd.KEY_DATA_IS_CORRECT]);
        Assert.StartsWith(reason, result[BaseCmd.KEY_DATA_NOT_CORRECT_REASON]);
    }

    [Fact]
    public void Crc16_OfModbusReadRequest()
    {
        // 01 03 00 00 00 01 的CRC在帧中为 84 0A（低字节在前），Crc16 返回高字节在前
        Assert.Equal(new byte[] { 0x0A, 0x84 }, cmd.Crc16(cmd.HexStringToByte("010300000001")));
    }

    [Fact]
    public void CRC_Check_ReceiceData_GoodAndBad()
    {
        var good = cmd.HexStringToByte("2A 00 01 00 02 05 41 00 01 00");
        var crc = cmd.Crc16(good);
        // Crc16 returns the high byte first, so the two bytes are swapped to put the low byte
        // first in the frame.
        var frame = good.Concat(new[] { crc[1], crc[0] }).ToArray();
        Assert.Equal("true", cmd.CRC_Check_ReceiceData(frame, 0x41)[BaseCmd.KEY_DATA_IS_CORRECT]);
        // Flipping every bit of the last CRC byte breaks only the CRC and leaves the header and
        // function code intact.
        frame[^1] ^= 0xFF;
        var bad = cmd.CRC_Check_ReceiceData(frame, 0x41);
        Assert.Equal("false", bad[BaseCmd.KEY_DATA_IS_CORRECT]);
        Assert.StartsWith("CRC校验不匹配", bad[BaseCmd.KEY_DATA_NOT_CORRECT_REASON]);
    }

    [Fact]
    public void ReadAndWriteAddress()
    {
        Assert.Equal(cmd.HexStringToByte("3A FF FF FF FF FF 41 00 01 00 77"), cmd.GetReadAddressCmd(0x05));
        Assert.Equal(cmd.HexStringToByte("3A FF FF FF FF FF 61 00 05 07 00 02 00 03 A7"), cmd.GetWriteAddressCmd(2, 3, 0x05, 0x07));

        // The reply bytes 12 34 and 00 07 are read big-endian as target address 0x1234 and local
        // address 7, stored under the keys the caller passes.
        var address = cmd.HandleReadAddressResponse(cmd.HexStringToByte("2A 00 01 00 02 05 41 00 04 00 12 34 00 07 C4"), "target", "local");
        Assert.Equal(0x1234u, address["target"]);
        Assert.Equal(7u, address["local"]);
        Assert.Null(cmd.HandleReadAddressResponse(cmd.HexStringToByte("2A 00 01 00 02 05 41 00 04 00 12 34 00 07 C5"), "target", "local"));
    }
}
