/*
 * Tests that SPMPT2RS485Cmd builds frames for device reset, online, device info,
 * temperature/humidity, AD correction and AD readout, and decodes the matching replies. The calls
 * use target 5 and local 1, which appear in the frames as 00 05 00 01. Every frame ends in a
 * one-byte sum checksum: 3A+05+01+01+52+01+01 = 0x95. CheckReceiceData is compared against an
 * action constant, which stands for the function byte the reply must carry. Malformed AD replies
 * must give null and a matching reason.
 */
using System.Text;
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_MPT2RS485 页面（SPMPT2RS485Cmd）。页面以 (App.DeviceLocalAddress, 1) 作为 (TargetAddress, LocalAddress)，这里取 5、1
/// </summary>
public class SP_MPT2RS485Tests
{
    private readonly SPMPT2RS485Cmd cmd = new SPMPT2RS485Cmd();

    [Fact]
    public void DeviceResetAndOnline()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 05 00 01 01 52 00 01 01 95"), cmd.GetWriteDeviceResetCmd(5, 1));
        // The reset reply repeats function 0x52 with the address pairs swapped, and its sum is
        // 2A+01+05+01+52+01+01 = 0x85.
        Assert.Equal("true", cmd.CheckReceiceData(cmd.HexStringToByte("2A 00 01 00 05 01 52 00 01 01 85"), (byte)SPMPT2RS485Cmd.ACTION_WRITE_DEVICE_RESET)["DataCorrect"]);
        Assert.Equal(cmd.HexStringToByte("3A 00 05 00 01 01 3F 00 01 01 82"), cmd.GetWriteDeviceOnlineCmd(5, 1));
        // The online request uses function 0x3F, but the reply it is checked against carries 0x21,
        // so it is validated with a different action constant.
        Assert.Equal("true", cmd.CheckReceiceData(cmd.HexStringToByte("2A 00 01 00 05 01 21 00 01 01 54"), (byte)SPMPT2RS485Cmd.ACTION_RESPONSE_DEVICE_LINK)["DataCorrect"]);
    }

    [Fact]
    public void ReadDeviceInfo()
    {
        // The provider is registered for the whole process, which lets the info decoder get a
        // code-page encoding on .NET Core.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); // gb2312
        Assert.Equal(cmd.HexStringToByte("3A 00 05 00 01 01 56 00 01 01 99"), cmd.GetReadDeviceInfoCmd(5, 1, 1));
        // The payload after port 01 is 56 31 2E 32, and it is decoded as the text "V1.2".
        Assert.Equal("V1.2", cmd.HandleReadDeviceInfoResponse(cmd.HexStringToByte("2A 00 01 00 05 01 56 00 05 01 56 31 2E 32 74"), "info")["info"]);
    }

    [Fact]
    public void ReadTHValue()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 05 00 01 01 48 00 01 03 8D"), cmd.GetReadTHValueCmd(5, 1, 3));
        // Three big-endian signed words follow port 03: 0x00FD = 253, 0x025D = 605, and 0xFFF4 =
        // -12.
        var r = cmd.HandleReadTHValueResponse(cmd.HexStringToByte("2A 00 01 00 05 01 48 00 07 03 00 FD 02 5D FF F4 D2"), "t", "h", "t2");
        Assert.Equal(new[] { 253, 605, -12 }, new[] { r["t"], r["h"], r["t2"] });
    }

    [Fact]
    public void ADCorrect()
    {
        // The write carries port 01 followed by a fixed AA byte, so the length is 02.
        Assert.Equal(cmd.HexStringToByte("3A 00 05 00 01 01 69 00 02 01 AA 57"), cmd.GetWriteADCmd(5, 1, 1));
        Assert.Equal("true", cmd.CheckReceiceData(cmd.HexStringToByte("2A 00 01 00 05 01 69 00 02 01 00 9D"), (byte)SPMPT2RS485Cmd.ACTION_WRITE_AD_CORRECT)["DataCorrect"]);
    }

    [Fact]
    public void ReadADValue()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 05 00 01 01 49 00 01 06 91"), cmd.GetReadADValueCmd(5, 1, 6));
        // With port 06 the reply holds two words: 0x007B = 123 and 0x01C8 = 456.
        var r6 = cmd.HandleReadADValueResponse(cmd.HexStringToByte("2A 00 01 00 05 01 49 00 05 06 00 7B 01 C8 C9"), "v", "v2");
        Assert.Equal(new short[] { 123, 456 }, new[] { r6["v"], r6["v2"] });
        // With port 01 only one word is present, and the second key is still returned, set to 0.
        var r1 = cmd.HandleReadADValueResponse(cmd.HexStringToByte("2A 00 01 00 05 01 49 00 03 01 00 7B F9"), "v", "v2");
        Assert.Equal(new short[] { 123, 0 }, new[] { r1["v"], r1["v2"] });
    }

    [Theory]
    [InlineData("2A 00 01 00 05", "数据长度不匹配")]
    [InlineData("3A 00 01 00 05 01 49 00 03 01 00 7B F9", "数据首字节不为0x2A")]
    [InlineData("2A 00 01 00 05 01 48 00 03 01 00 7B F8", "功能码不匹配")]
    [InlineData("2A 00 01 00 05 01 49 00 03 01 00 7B FA", "校验和不匹配")]
    public void RejectsBadReplies(string hex, string reason)
    {
        var data = cmd.HexStringToByte(hex);
        // The third row changes the function byte to 0x48, and the fourth raises the checksum from
        // F9 to FA.
        Assert.Null(cmd.HandleReadADValueResponse(data, "v", "v2"));
        Assert.StartsWith(reason, cmd.CheckReceiceData(data, (byte)SPMPT2RS485Cmd.ACTION_READ_AD_VALUE)["DataNotCorrectReason"]);
    }
}
