/*
 * Checks SPAD433ABoxCmd's short frames. Each frame is 0x3A, address, function code, length, data,
 * a checksum and a trailing 0x0A. The checksum is the low byte of the sum of the bytes between
 * 0x3A and itself, for example 03+9A+01+04 = 0xA2.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SPAD433ABoxCmd（无页面，公开调用即其功能）：读/写盒子地址、读/写参数、读/写Modbus地址
/// </summary>
public class SPAD433ABoxCmdTests
{
    private readonly SPAD433ABoxCmd cmd = new SPAD433ABoxCmd();

    [Fact]
    public void ReadAndWriteBoxAddress()
    {
        Assert.Equal(cmd.HexStringToByte("3A FF FF 5A 58 0A"), cmd.GetReadAdressCmd());
        // GetWriteAdressCmd(3, 4) writes 04 before 03; the checksum is FF+FF+7A+02+04+03 = 0x281,
        // whose low byte is 81.
        Assert.Equal(cmd.HexStringToByte("3A FF FF 7A 02 04 03 81 0A"), cmd.GetWriteAdressCmd(3, 4));
    }

    [Fact]
    public void ReadAndWriteParameters()
    {
        Assert.Equal(cmd.HexStringToByte("3A 03 9A 01 04 A2 0A"), cmd.GetReadParaCmd(3, 4));
        Assert.Equal(cmd.HexStringToByte("3A 03 8A 04 04 05 01 00 9B 0A"), cmd.GetWriteParaCmd(3, 4, 5, 1, 0));
    }

    [Fact]
    public void ReadAndWriteModbusAddress()
    {
        Assert.Equal(cmd.HexStringToByte("3A 03 BA 01 04 C2 0A"), cmd.GetReadModnusAdressCmd(3, 4));
        // The Modbus address value 0x0102 is written big-endian after the bytes 04 01 07, and the
        // length 5 counts these five data bytes.
        Assert.Equal(cmd.HexStringToByte("3A 03 AA 05 04 01 07 01 02 C1 0A"), cmd.GetWriteModnusAdressCmd(3, 4, 1, 7, 0x0102));
    }

    [Fact]
    public void GetModbusCrc16_OfModbusReadRequest()
    {
        // This is the standard Modbus CRC-16 of the read request 01 03 00 00 00 01, returned low
        // byte first as 84 0A.
        Assert.Equal(new byte[] { 0x84, 0x0A }, cmd.GetModbusCrc16(cmd.HexStringToByte("010300000001")));
    }
}
