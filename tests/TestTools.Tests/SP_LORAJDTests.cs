/*
 * Exercises SP_LORAJDCmd, which builds and parses each command either as a 3A frame with product
 * code 09 or as a Modbus RTU frame, chosen by the final bool. Modbus frames start with 05, the low
 * byte of the first address argument. They use function 03 to read registers and 10 to write them,
 * and end with a CRC-16 sent low byte first. Both forms are expected to give the same values,
 * except where the register layout packs the bytes differently.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_LORAJD 页面（SP_LORAJDCmd）：3A 协议与 Modbus（Sendway）两种报文
/// </summary>
public class SP_LORAJDTests
{
    private readonly SP_LORAJDCmd cmd = new SP_LORAJDCmd();
    private byte[] Hex(string s) => cmd.HexStringToByte(s);

    [Fact]
    public void ReadEquipment_BothProtocols()
    {
        var frame = cmd.GetReadEquipmentCmd(0x0105, 2, false);
        Assert.Equal(Hex("3A 01 05 00 02 09 47 00 01 00 93"), frame);
        // PRODUCT_CODE has to equal byte 5 of the 3A frame.
        Assert.Equal(frame[5], cmd.PRODUCT_CODE);   // GetProductCode 与报文产品码一致
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14" },
            cmd.HandleReadEquipmentParamCmdResponse(Hex("2A 00 02 01 05 09 47 00 0F 00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E FA"), false));

        // This is a Modbus read of 8 registers, starting at register 0.
        Assert.Equal(Hex("05 03 00 00 00 08 45 88"), cmd.GetReadEquipmentCmd(0x0105, 2, true));
        // The 16 data bytes give twelve single-byte values, then two 16-bit registers: 01 02 = 258
        // and 03 04 = 772.
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "258", "772" },
            cmd.HandleReadEquipmentParamCmdResponse(Hex("05 03 10 01 02 03 04 05 06 07 08 09 0A 0B 0C 01 02 03 04 45 FE"), true));
        // Function 0x83 is 03 with the high bit set, a Modbus exception reply, and it parses as
        // null.
        Assert.Null(cmd.HandleReadEquipmentParamCmdResponse(Hex("05 83 02 81 30"), true));   // Modbus 异常应答
    }

    [Fact]
    public void WriteEquipment_BothProtocols()
    {
        var values = Enumerable.Range(1, 12).Select(i => (uint)i).ToList();
        // The 3A write puts 00 before the twelve values.
        Assert.Equal(Hex("3A 01 05 00 02 09 42 00 0D 00 01 02 03 04 05 06 07 08 09 0A 0B 0C E8"),
            cmd.HandWriteEquipmentParamCmdResponse(0x0105, 2, values, false));
        // The Modbus write sends the twelve values to registers 0 to 5 with byte count 0C, two
        // values per register.
        Assert.Equal(Hex("05 10 00 00 00 06 0C 01 02 03 04 05 06 07 08 09 0A 0B 0C AD B1"),
            cmd.HandWriteEquipmentParamCmdResponse(0x0105, 2, values, true));
    }

    [Fact]
    public void WriteChannelAndRate()
    {
        // The channel goes in 3A function 0x43 or Modbus register 6, and the rate in 0x44 or
        // register 7, each as a two-byte value.
        Assert.Equal(Hex("3A 01 05 00 02 09 43 00 02 00 64 F4"), cmd.HandWriteRouteCmdResponse(0x0105, 2, 100, false));
        Assert.Equal(Hex("05 10 00 06 00 01 02 00 64 95 1D"), cmd.HandWriteRouteCmdResponse(0x0105, 2, 100, true));
        Assert.Equal(Hex("3A 01 05 00 02 09 44 00 02 00 07 98"), cmd.HandWriteRateCmdResponse(0x0105, 2, 7, false));
        Assert.Equal(Hex("05 10 00 07 00 01 02 00 07 D4 E5"), cmd.HandWriteRateCmdResponse(0x0105, 2, 7, true));
    }

    [Fact]
    public void ReadVersion_BothProtocols()
    {
        Assert.Equal(Hex("3A 01 05 00 02 09 56 00 01 00 A2"), cmd.GetReadVersionCmd(0x0105, 2, false));
        Assert.Equal(new[] { "V1.2", "V3.4" }, cmd.HandleReadVersionParamCmdResponse(Hex("2A 00 02 01 05 09 56 00 05 00 01 02 03 04 A0"), false));
        // The version is read as two registers, starting at register 8.
        Assert.Equal(Hex("05 03 00 08 00 02 44 4D"), cmd.GetReadVersionCmd(0x0105, 2, true));
        Assert.Equal(new[] { "V1.2", "V3.4" }, cmd.HandleReadVersionParamCmdResponse(Hex("05 03 04 01 02 03 04 1E FC"), true));
    }

    [Fact]
    public void ReadAndWriteSlaveAddress_BothProtocols()
    {
        Assert.Equal(Hex("3A 01 05 00 02 09 45 00 01 00 91"), cmd.GetReadAddressCmd(0x0105, 2, false));
        // In the 3A reply, 00 01 2C 07 gives 300 and 7.
        Assert.Equal(new[] { "300", "7" }, cmd.HandleReadAddressParamCmdResponse(Hex("2A 00 02 01 05 09 45 00 04 00 01 2C 07 B8"), false));
        Assert.Equal(Hex("05 03 00 0A 00 01 A5 8C"), cmd.GetReadAddressCmd(0x0105, 2, true));
        // The Modbus reply carries only the register 01 2C, so the second value is its low byte,
        // 0x2C = 44.
        Assert.Equal(new[] { "300", "44" }, cmd.HandleReadAddressParamCmdResponse(Hex("05 03 02 01 2C 49 C9"), true));
        Assert.Equal(Hex("3A 01 05 00 02 09 46 00 03 00 01 2C C1"), cmd.HandWriteAddressParamCmdResponse(0x0105, 2, 300, false));
        // The address write goes to register 0x0A.
        Assert.Equal(Hex("05 10 00 0A 00 01 02 01 2C 94 77"), cmd.HandWriteAddressParamCmdResponse(0x0105, 2, 300, true));
    }

    [Theory]
    [InlineData("3A 00 02 01 05 09 56 00 05 00 01 02 03 04 A0", false)]  // 首字节不为 2A
    [InlineData("2A 00 02 01 05 09 45 00 05 00 01 02 03 04 8F", false)]  // 功能码不符
    [InlineData("2A 00 02 01 05 09 56 00 05 00 01 02 03 04 A1", false)]  // 校验和错误
    [InlineData("05 03 04 01 02 03 04 1E FD", true)]                     // Modbus CRC 错误
    public void ReadVersion_RejectsBadReplies(string hex, bool modbus)
    {
        // A wrong header, a wrong function code with a correct checksum, a wrong checksum and a
        // wrong Modbus CRC all return null.
        Assert.Null(cmd.HandleReadVersionParamCmdResponse(Hex(hex), modbus));
    }
}
