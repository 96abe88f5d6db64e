/*
 * Tests that SPSBJD02CCmd handles address, configuration, channel switches, RS485, version,
 * status, wireless and RF433 frames, which end in two CRC bytes. Its LoRa channel, rate, reset and
 * save frames end in one sum byte instead. Multi-value parsers take a list of keys and fill them
 * in frame order. The last tests show that a bad CRC, a bad sum or a too-short status reply gives
 * null.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_SBJD02C 页面（SPSBJD02CCmd）：页面以 (App.DeviceLocalAddress, App.DeviceTargetAddress) 调用，此处为 (5, 1)；
/// 0x0A 帧为 CRC16 校验，0x0C（LoRa 模块）帧为累加和校验
/// </summary>
public class SP_SBJD02CTests
{
    private readonly SPSBJD02CCmd cmd = new SPSBJD02CCmd();

    private byte[] H(string hex) => cmd.HexStringToByte(hex);
    /// <summary>
    /// Keys(n) gives "k1" through "kn" in order, so k1 always matches the first field a parser
    /// decodes.
    /// </summary>
    private static List<string> Keys(int n) => Enumerable.Range(1, n).Select(i => "k" + i).ToList();

    [Fact]
    public void DeviceAddress_ReadWrite()
    {
        // The address read needs no arguments and sends FF FF FF FF in both address slots, with
        // port 00.
        Assert.Equal(H("3A FF FF FF FF 0A 41 00 01 00 CC 85"), cmd.GetReadDeviceAddressCmd());
        // 写入文本框中的 (目标地址, 本机地址)
        Assert.Equal(H("3A FF FF FF FF 0A 61 00 05 00 00 05 00 01 FC E4"), cmd.GetWriteDeviceAddressCmd(5, 1));
        // The reply reuses the FF FF FF FF header, and its payload words 00 05 and 00 01 become k1
        // = 5 and k2 = 1.
        var r = cmd.HandleReadDeviceAddressResponse(H("2A FF FF FF FF 0A 41 00 05 00 00 05 00 01 EF 2C"), Keys(2));
        Assert.Equal((5u, 1u), (r["k1"], r["k2"]));
    }

    [Fact]
    public void DeviceConfig_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 03 59 A6"), cmd.GetReadDeviceParamCmd(5, 1));
        // Fields are packed at mixed widths: 1000 becomes 03 E8 and 30 becomes the single byte 1E.
        // Fifteen values plus the port come to 25 = 0x19 bytes.
        var args = new List<uint> { 1000, 100, 50, 30, 20, 2000, 200, 0, 50, 10, 10000, 0, 100, 40, 5 };
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 19 03 03 E8 00 64 00 32 1E 14 07 D0 00 C8 00 00 32 0A 27 10 00 00 00 64 28 05 F5 F8"),
            cmd.GetWriteDeviceParamCmd(5, 1, args));
        // Every field is divided by 100, and the third is read as signed: FF CE = -50 gives -0.5f,
        // and 03 E8 gives 10f.
        var r = cmd.HandleReadDeviceParamResponse(H("2A 00 01 00 05 0A 50 00 19 03 03 E8 00 64 FF CE 1E 14 07 D0 00 C8 00 00 32 0A 27 10 00 00 00 64 28 05 C8 47"), Keys(15));
        Assert.Equal(new[] { 10f, 1f, -0.5f, 0.3f, 0.2f, 20f, 2f, 0f, 0.5f, 0.1f, 100f, 0f, 1f, 0.4f, 0.05f }, Keys(15).Select(k => r[k]));
    }

    [Fact]
    public void ChannelSwitches_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 04 18 64"), cmd.GetReadDeviceChannelCmd(5, 1));
        // Each of the six switches takes one byte after port 04, so the length is 07.
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 07 04 01 00 01 01 01 00 A3 2D"), cmd.GetWriteDeviceChannelCmd(5, 1, new List<uint> { 1, 0, 1, 1, 1, 0 }));
        var r = cmd.HandleReadDeviceChannelResponse(H("2A 00 01 00 05 0A 50 00 07 04 01 00 01 01 01 00 5B 80"), Keys(6));
        Assert.Equal(new uint[] { 1, 0, 1, 1, 1, 0 }, Keys(6).Select(k => r[k]));
    }

    [Fact]
    public void RS485_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 05 D9 A4"), cmd.GetReadRS485ParamCmd(5, 1));
        // The two RS485 values go out as single bytes, 03 01, after port 05.
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 03 05 03 01 9D C3"), cmd.GetWriteRS485ParamCmd(5, 1, new List<uint> { 3, 1 }));
        var r = cmd.HandleReadRS485ParamResponse(H("2A 00 01 00 05 0A 50 00 03 05 03 01 1B 7A"), Keys(2));
        Assert.Equal((3u, 1u), (r["k1"], r["k2"]));
    }

    [Fact]
    public void Version_Read()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 56 00 01 01 D8 EF"), cmd.GetReadVersionCmd(5, 1));
        // Here versions are formatted with two digits each, so 01 02 gives "V01.02", unlike the
        // single-digit format in SP_SBJD01.
        var r = cmd.HandleReadVersionResponse(H("2A 00 01 00 05 0A 56 00 05 01 01 02 03 04 0A 14"), Keys(2));
        Assert.Equal("V01.02", r["k1"]); // 软件版本
        Assert.Equal("V03.04", r["k2"]); // 硬件版本
    }

    [Fact]
    public void WorkStatus_Read()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 03 5D 22"), cmd.GetReadDeviceStatusCmd(5, 1));
        // The 24 payload bytes decode into 15 floats of mixed width, for example 01 F4 = 500 gives
        // 5f and the trailing 00 32 = 50 gives 0.5f.
        var r = cmd.HandleReadDeviceStatusResponse(H("2A 00 01 00 05 0A 43 00 19 03 00 01 F4 01 00 0A 00 14 03 03 E8 00 00 00 00 00 04 00 00 02 00 00 00 32 C9 7E"), Keys(15));
        Assert.Equal(new[] { 0f, 5f, 1f, 0.1f, 0.2f, 3f, 10f, 0f, 0f, 0f, 4f, 0f, 2f, 0f, 0.5f }, Keys(15).Select(k => r[k]));
    }

    [Fact]
    public void WirelessMode_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 01 D8 67"), cmd.GetReadWrilessParamCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 02 01 02 97 5C"), cmd.GetWriteWrilessParamCmd(5, 1, 2));
        Assert.Equal(2u, cmd.HandleReadWrilessResponse(H("2A 00 01 00 05 0A 50 00 02 01 02 35 5B"), "k")["k"]);
    }

    [Fact]
    public void RF433Channel_ReadWrite()
    {
        // 读 RF433 参数为端口 02（与写入及页面的应答 case 2 一致）
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 02 98 66"), cmd.GetReadRF433ParamCmd(5, 1));
        // The channel byte 05 is followed by a 00 byte, which makes the length 03.
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 03 02 05 00 EE 62"), cmd.GetWriteRF433ParamCmd(5, 1, 5));
        // 页面以 HandleReadRS485ParamResponse 解析端口 02 应答，k1 为信道
        Assert.Equal(5u, cmd.HandleReadRS485ParamResponse(H("2A 00 01 00 05 0A 50 00 03 02 05 00 68 DB"), Keys(2))["k1"]);
    }

    [Fact]
    public void LoraChannel_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0C 50 00 01 03 A0"), cmd.GetReadLoraChannelCmd(5, 1));
        // These LoRa frames keep the 00 05 00 01 address order that comes from (5, 1), together
        // with the one-byte sum 0xF0.
        Assert.Equal(H("3A 00 05 00 01 0C 70 00 02 03 2F F0"), cmd.GetWriteLoraChannelCmd(5, 1, 47));
        Assert.Equal(47u, cmd.HandleReadLoraChannelResponse(H("2A 00 01 00 05 0C 50 00 03 03 00 2F C1"), "k")["k"]);
    }

    [Fact]
    public void LoraRate_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0C 50 00 01 0D AA"), cmd.GetReadLoraMbpsCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0C 70 00 02 0D 03 CE"), cmd.GetWriteLoraMbpsCmd(5, 1, 3));
        // The rate parser takes two keys, and the rate itself lands in k2.
        Assert.Equal(3u, cmd.HandleReadLoraMbpsResponse(H("2A 00 01 00 05 0C 50 00 03 0D 00 03 9F"), Keys(2))["k2"]);
    }

    [Fact]
    public void LoraResetAndSave()
    {
        // The reset uses port 02 and the save uses port 01, the same split the SBJD01 LoRa frames
        // use.
        Assert.Equal(H("3A 00 05 00 01 0C 70 00 01 02 BF"), cmd.GetLoraResetmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0C 70 00 01 01 BE"), cmd.GetSaveParamCmd(5, 1));
    }

    [Theory]
    [InlineData("2A 00 01", "数据长度不匹配")]
    [InlineData("3A 00 01 00 05 0A 50 00 02 01 02 35 5B", "数据首字节不为0x2A")]
    [InlineData("2A 00 01 00 05 0A 50 00 02 01 02 35 5C", "CRC校验不匹配")]
    public void BadCrcReplies_AreRejected(string hex, string reason)
    {
        Assert.Null(cmd.HandleReadWrilessResponse(H(hex), "k"));
        // Only the last byte differs from the valid wireless reply, 5C instead of 5B, which is
        // enough to fail the CRC check.
        Assert.StartsWith(reason, cmd.CRC_Check_ReceiceData(H(hex))["DataNotCorrectReason"]);
    }

    [Fact]
    public void ShortStatusAndBadLoraSum_AreRejected()
    {
        // The length 02 gives the status reply far fewer bytes than 15 fields need, so it is
        // rejected rather than partly decoded.
        Assert.Null(cmd.HandleReadDeviceStatusResponse(H("2A 00 01 00 05 0A 43 00 02 03 00 30 39"), Keys(15)));
        // The sum byte C2 is one more than the correct C1.
        Assert.Null(cmd.HandleReadLoraChannelResponse(H("2A 00 01 00 05 0C 50 00 03 03 00 2F C2"), "k"));
    }
}
