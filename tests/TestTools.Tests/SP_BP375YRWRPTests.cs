/*
 * Tests SPBP375YRWRPCmd's two protocols. Protocol 1 uses short frames: 0x3A request or 0x2A reply,
 * address, function, optional length and data, and a checksum over the bytes between the header
 * and the trailing 0x0A. Protocol 2 uses Modbus RTU frames with CRC-16. Failures come back as
 * sentinel values: 9999 for protocol 1, and 99991 to 99993 for address, function and CRC errors in
 * protocol 2.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_BP375YRWRP 页面：读/写本机与目的地址，读/写蹲位状态（协议1；协议2 为 Modbus RTU）（SPBP375YRWRPCmd）
/// </summary>
public class SP_BP375YRWRPTests
{
    private readonly SPBP375YRWRPCmd cmd = new SPBP375YRWRPCmd();

    [Fact]
    public void ReadAndWriteAddress()
    {
        // 写地址帧由页面自己拼成，这里只测应答
        Assert.Equal(new List<uint> { 5, 7 }, cmd.HandleReadOldAddressResponse(cmd.HexStringToByte("2A 05 5A 07 66 0A")));
        // The write reply 7A with data 00 passes when checked against ACTION_WRITE_OLD_ADDRESS;
        // its checksum is 05+7A+00 = 0x7F.
        Assert.Equal("true", cmd.CheckReceiceData(cmd.HexStringToByte("2A 05 7A 00 7F 0A"), (byte)SPBP375YRWRPCmd.ACTION_WRITE_OLD_ADDRESS)["DataCorrect"]);
    }

    [Fact]
    public void ReadAndWriteStatus_Protocol1()
    {
        // The checksum leaves out the 0x3A header: 05+43 = 0x48.
        Assert.Equal(cmd.HexStringToByte("3A 05 43 48 0A"), cmd.GetReadStatusCmd(5));
        Assert.Equal(cmd.HexStringToByte("3A 05 63 02 01 01 6C 0A"), cmd.GetWriteStatusCmd(5, 1));
        Assert.Equal(1u, cmd.HandleReadStatusResponse(cmd.HexStringToByte("2A 05 43 01 01 4A 0A")));
    }

    [Fact]
    public void ReadAndWriteState_Protocol2Modbus()
    {
        // The read asks for holding register 0, count 1, with function 03; the write uses function
        // 06 with value 1.
        Assert.Equal(cmd.HexStringToByte("05 03 00 00 00 01 85 8E"), cmd.GetReadStateCmd(5));
        Assert.Equal(cmd.HexStringToByte("05 06 00 00 00 01 49 8E"), cmd.GetWriteStateCmd(5, 1));
        // The second argument is the expected slave address, checked against the reply's first
        // byte.
        Assert.Equal(1u, cmd.HandleReadStateResponse(cmd.HexStringToByte("05 03 02 00 01 88 44"), 5));
    }

    [Theory]
    [InlineData("2A 05 43 01")]          // 长度不足
    [InlineData("3A 05 43 01 01 4A 0A")] // 首字节
    [InlineData("2A 05 63 01 01 6A 0A")] // 功能码
    [InlineData("2A 05 43 01 01 4B 0A")] // 校验和
    public void Protocol1_RejectsBadReplies(string hex)
    {
        Assert.Equal(9999u, cmd.HandleReadStatusResponse(cmd.HexStringToByte(hex)));
    }

    [Theory]
    [InlineData("06 03 02 00 01 88 44", 99991u)] // 地址码
    [InlineData("05 04 02 00 01 88 44", 99992u)] // 功能码
    [InlineData("05 03 02 00 01 84 0A", 99993u)] // CRC
    public void Protocol2_RejectsBadReplies(string hex, uint code)
    {
        Assert.Equal(code, cmd.HandleReadStateResponse(cmd.HexStringToByte(hex), 5));
    }
}
