/*
 * Tests that SPMCWZSPACmd uses five-byte frames: start byte, address, function, one data byte and
 * a sum checksum, for example 3A+FF+41+01 = 0x17B, whose low 8 bits are 7B. Writes use the read
 * function with bit 0x20 set (41 to 61, 4F to 6F).
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_RENLAZA_TELSATRO 页面：读/写地址、读/写状态（SPMCWZSPACmd）
/// </summary>
public class SP_RENLAZA_TELSATROTests
{
    private readonly SPMCWZSPACmd cmd = new SPMCWZSPACmd();

    [Fact]
    public void ReadAndWriteAddress()
    {
        // The address read puts FF in the address slot, and its argument 1 becomes the data byte.
        Assert.Equal(cmd.HexStringToByte("3A FF 41 01 7B"), cmd.GetReadAddressCmd(1));
        // Of the three arguments, only 9 shows up in the frame.
        Assert.Equal(cmd.HexStringToByte("3A FF 61 09 A3"), cmd.GetWriteAddressCmd(9, 0, 1));
        var reply = cmd.HandleReadAddressResponse(cmd.HexStringToByte("2A 09 41 09 7D"), "local");
        Assert.Equal(9u, reply["local"]);
    }

    [Fact]
    public void ReadAndWriteState()
    {
        Assert.Equal(cmd.HexStringToByte("3A 05 4F 01 8F"), cmd.GetReadStateCmd(5));
        Assert.Equal(cmd.HexStringToByte("3A 05 6F 03 B1"), cmd.GetWriteStateCmd(5, 3));
        // The single data byte 02 is returned as an unsigned 2.
        Assert.Equal(2u, cmd.HandleReadStateResponse(cmd.HexStringToByte("2A 05 4F 02 80"), "state")["state"]);
    }

    [Theory]
    [InlineData("2A 05 4F", "数据长度不匹配")]
    [InlineData("3A 05 4F 02 80", "数据首字节不为0x2A")]
    [InlineData("2A 05 6F 02 A0", "功能码不匹配")]
    [InlineData("2A 05 4F 02 81", "校验和不匹配")]
    public void CheckReceiceData_RejectsBadReplies(string hex, string reason)
    {
        // The third row's 6F is the write function, which a state read must reject.
        Assert.Null(cmd.HandleReadStateResponse(cmd.HexStringToByte(hex), "state"));
        Assert.StartsWith(reason, cmd.CheckReceiceData(cmd.HexStringToByte(hex), SPMCWZSPACmd.ACTION_READ_STATE)["DataNotCorrectReason"]);
    }
}
