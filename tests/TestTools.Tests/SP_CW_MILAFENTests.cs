/*
 * Pins the byte frames that SP_CW_MILAFENCmd builds and parses by comparing them with fixed hex
 * strings. Each test builds a request with a Get...Cmd method, parses a matching reply with a
 * Handle... method and checks the decoded values, so a change to the frame layout breaks both
 * halves. A request reads 3A, then the target address (2 bytes), the local address (2), product
 * code 0E, the function code, the data length (2), the data and a checksum. A reply starts with 2A
 * and carries the two addresses in swapped order. The closing theory checks that malformed replies
 * are rejected and which reason is reported.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_CW_MILAFEN 页面（SP_CW_MILAFENCmd），页面按 (App.DeviceLocalAddress, App.DeviceTargetAddress) 传地址；
/// 应答 2A 本机 目标 0E 功能码 长度(2) 数据.. 校验和，页面按 ExeFunCode 分发
/// </summary>
public class SP_CW_MILAFENTests
{
    /// <summary>
    /// One command object serves every test, and the tests only call its frame-building and parsing
    /// methods.
    /// </summary>
    private readonly SP_CW_MILAFENCmd cmd = new SP_CW_MILAFENCmd();
    /// <summary>
    /// Turns space-separated hex text into bytes with the command's own parser, so expected frames
    /// can be written as they look on a serial trace.
    /// </summary>
    private byte[] Hex(string s) => cmd.HexStringToByte(s);
    /// <summary>
    /// T is the target address, sent as 01 05, and L is the local address, sent as 00 02.
    /// </summary>
    private const uint T = 0x0105, L = 2;

    [Fact]
    public void ResetAndLink()
    {
        // 复位：页面以 (DeviceLocalAddress, 1) 调用
        Assert.Equal(Hex("3A 01 05 00 01 0E 52 00 01 01 A3"), cmd.GetWriteDeviceResetCmd(T, 1));
        // Worked checksum: 3A+01+05+00+02+0E+3F+00+01+01 adds up to 0x91, so the last byte is the
        // low byte of the sum of every byte before it.
        Assert.Equal(Hex("3A 01 05 00 02 0E 3F 00 01 01 91"), cmd.GetReadCountParamCmd(T, L));
        // The reply puts the local address 00 02 before the target 01 05, the reverse of the
        // request.
        var reply = Hex("2A 00 02 01 05 0E 21 00 01 01 63");
        // Without an expected function code, a reply with function 0x21 to a 0x3F request still
        // counts as correct.
        Assert.Equal("true", cmd.CheckReceiceData(reply)["DataCorrect"]);
        // Byte 6 of a reply is its function code, and here it equals ExeFunCode.COUNT.
        Assert.Equal((byte)SP_CW_MILAFENCmd.ExeFunCode.COUNT, reply[6]);
    }

    [Fact]
    public void ReadDeviceInfo()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 56 00 01 03 AA"), cmd.GetReadInfoCmd(T, L));
        // The data length 7 is one leading byte 03 plus six text bytes, which come back as the
        // string stored under the given key.
        Assert.Equal("SPCW01", cmd.HandleReadInfoResponse(Hex("2A 00 02 01 05 0E 56 00 07 03 53 50 43 57 30 31 3E"), "k")["k"]);
    }

    [Fact]
    public void ReadStateLamp()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 43 00 01 01 95"), cmd.GetReadDeviceStateCmd(T, L));
        // The state is the data byte after the leading 01, returned as an unsigned value.
        Assert.Equal(1u, cmd.HandleReadStateResponse(Hex("2A 00 02 01 05 0E 43 00 02 01 01 87"), "s")["s"]);
    }

    [Fact]
    public void ReadDeviceContent()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 44 00 01 01 96"), cmd.GetReadDeviceContentCmd(T, L));
        // A data length of 8 is a leading 01 followed by seven single-byte values, which go to the
        // seven keys in argument order.
        var r = cmd.HandleReadDeviceContentResponse(Hex("2A 00 02 01 05 0E 44 00 08 01 01 02 03 04 05 06 07 A9"), "1", "2", "3", "4", "5", "6", "7");
        Assert.Equal("1234567", string.Concat(r["1"], r["2"], r["3"], r["4"], r["5"], r["6"], r["7"]));
    }

    [Fact]
    public void ReadAndWriteLearningMode_StartLearning()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 4D 00 01 01 9F"), cmd.GetReadModelCmd(T, L));
        // Returns the mode byte as an int; the bad-reply theory below shows that a rejected frame
        // yields -1.
        Assert.Equal(1, cmd.HandleReadModelResponse(Hex("2A 00 02 01 05 0E 4D 00 02 01 01 91")));
        // The write code 0x6D is the read code 0x4D plus 0x20, and its data is the leading 01
        // followed by the mode value.
        Assert.Equal(Hex("3A 01 05 00 02 0E 6D 00 02 01 01 C1"), cmd.GetWriteModelCmd(T, L, 1));
        Assert.Equal(Hex("3A 01 05 00 02 0E 4F 00 01 01 A1"), cmd.GetStartModelCmd(T, L));
    }

    [Fact]
    public void SetFrequencyAndSave()
    {
        // 高频 900 = 0x09（低频 868 = 0x0A）
        Assert.Equal(Hex("5A 06 03 09 00 00"), cmd.GetSetFrequencyCmd(0x09));
        // Both of these frames start with 5A instead of 3A, and their second byte equals the total
        // frame length: 6 for the frequency frame and 4 for this one.
        Assert.Equal(Hex("5A 04 11 00"), cmd.GetSaveSetCmd());
    }

    [Fact]
    public void ReadAndWriteSerialSettings()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 48 00 01 00 99"), cmd.GetDeviceBaudRateCmd(T, L));
        // In the data 00 02 00 00, the three bytes after the leading 00 go to the keys b, d and o
        // in order.
        var r = cmd.HandDeviceBaudRateResponse(Hex("2A 00 02 01 05 0E 48 00 04 00 02 00 00 8E"), "b", "d", "o");
        Assert.Equal((2, 0, 0), (r["b"], r["d"], r["o"]));
        // The write uses function 0x47 rather than the read code 0x48 plus 0x20, and sends the
        // same four data bytes that the reply carried.
        Assert.Equal(Hex("3A 01 05 00 02 0E 47 00 04 00 02 00 00 9D"), cmd.GetWriteDeviceBaudRateCmd(T, L, 2, 0, 0));
    }

    [Fact]
    public void ReadAndWriteRangeText()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 53 00 01 01 A5"), cmd.GetRangeTextCmd(T, L));
        // Four single-byte values follow the leading 01, so 0A decodes as 10.
        var r = cmd.HandleReadRangeTextResponse(Hex("2A 00 02 01 05 0E 53 00 05 01 0A 05 01 03 AC"), "1", "2", "3", "4");
        Assert.Equal((10, 5, 1, 3), (r["1"], r["2"], r["3"], r["4"]));
        Assert.Equal(Hex("3A 01 05 00 02 0E 73 00 05 01 0A 05 01 03 DC"), cmd.GetWriteRangeTextCmd(T, L, 10, 5, 1, 3));
    }

    [Fact]
    public void ReadAndWriteDetectionReference()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 58 00 01 01 AA"), cmd.GetDetectionRangeCmd(T, L));
        // The two bytes 01 F4 after the leading 01 are read big-endian: 0x01F4 = 500.
        Assert.Equal(500, cmd.HandDetectionRangeResponse(Hex("2A 00 02 01 05 0E 58 00 03 01 01 F4 91")));
        Assert.Equal(Hex("3A 01 05 00 02 0E 78 00 03 01 01 F4 C1"), cmd.GetWriteDetectionRangeCmd(T, L, 500));
    }

    [Fact]
    public void LiveDistance()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 59 00 01 01 AB"), cmd.GetCurrentDetectionRangeCmd(T, L));
        // 00 C8 decodes big-endian to 200.
        Assert.Equal(200, cmd.HandCurrentDetectionRangeResponse(Hex("2A 00 02 01 05 0E 59 00 03 01 00 C8 65")));
    }

    [Fact]
    public void ReadAndWriteWirelessChannel()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 42 00 01 00 93"), cmd.GetWirelessCommuniationCmd(T, L));
        // The channel is the single byte 0x14 = 20 after the leading 00.
        Assert.Equal(20, cmd.HandleReadWirelessCommuniationResponse(Hex("2A 00 02 01 05 0E 42 00 02 00 14 98")));
        // The channel write uses 0x54, which is not the read code plus 0x20.
        Assert.Equal(Hex("3A 01 05 00 02 0E 54 00 02 00 14 BA"), cmd.GetWriteCommunicationCmd(T, L, 20));
    }

    [Fact]
    public void ReadAndWriteWirelessRate()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 49 00 01 00 9A"), cmd.GetWirelssCommuniationRateCmd(T, L));
        Assert.Equal(3, cmd.HandleReadWirelessCommuniationRateResponse(Hex("2A 00 02 01 05 0E 49 00 02 00 03 8E")));
        // GetWriteWriteWirelessRateCmd2 writes the rate with function 0x4C.
        Assert.Equal(Hex("3A 01 05 00 02 0E 4C 00 02 00 03 A1"), cmd.GetWriteWriteWirelessRateCmd2(T, L, 3));
    }

    [Fact]
    public void FirmwareVersion()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 50 00 01 00 A1"), cmd.GetReadVersionCmd(T, L));
        // Bytes 01 02 become the hw string V1.2 and bytes 03 04 become the sw string V3.4.
        var r = cmd.HandleReadVersionResponse(Hex("2A 00 02 01 05 0E 50 00 05 00 01 02 03 04 9F"), "hw", "sw");
        Assert.Equal("V3.4", r["sw"]);   // 固件版本框显示软件版本
        Assert.Equal("V1.2", r["hw"]);
    }

    [Fact]
    public void ReadAndWriteAddressHighPart()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 45 00 01 00 96"), cmd.GetReadAddressCmd(T, L));
        // The bytes 01 02 join big-endian into 0x0102 and come back as the decimal text 258.
        Assert.Equal("258", cmd.HandleReadAddress2Response(Hex("2A 00 02 01 05 0E 45 00 03 00 01 02 8B"), "a", "b")["a"]);
        // Here GetWriteWriteWirelessRateCmd writes the address with function 0x46, splitting
        // 0x0102 into 01 02.
        Assert.Equal(Hex("3A 01 05 00 02 0E 46 00 03 00 01 02 9C"), cmd.GetWriteWriteWirelessRateCmd(T, L, 0x0102));
    }

    [Fact]
    public void FactoryReset()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 4A 00 01 00 9B"), cmd.GetFactoryDataResetCmd(T, L));
    }

    [Fact]
    public void ReadAndWriteTimedRestart()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 4E 00 01 00 9F"), cmd.GetReadRestartTimeRangeCmd(T, L));
        // 1E decodes as 30, and each of the four values is a single byte.
        var r = cmd.HandleReadRestartTimeResponse(Hex("2A 00 02 01 05 0E 4E 00 05 00 03 1E 00 00 B4"), "1", "2", "3", "4");
        Assert.Equal((3, 30, 0, 0), (r["1"], r["2"], r["3"], r["4"]));
        Assert.Equal(Hex("3A 01 05 00 02 0E 6E 00 05 00 03 1E 00 00 E4"), cmd.GetWriteRestartTimeRangeCmd(T, L, 3, 30, 0, 0));
    }

    [Fact]
    public void ReadAndWriteSensitivity()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 57 00 01 01 A9"), cmd.GetReadSensitivityeCmd(T, L));
        var r = cmd.HandleReadSensitivityeResponse(Hex("2A 00 02 01 05 0E 57 00 03 01 05 06 A6"), "t", "r");
        Assert.Equal((5, 6), (r["t"], r["r"]));
        Assert.Equal(Hex("3A 01 05 00 02 0E 77 00 03 01 05 06 D6"), cmd.GetWriteSensitivityeCmd(T, L, 5, 6));
    }

    [Fact]
    public void LoRaRssi()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0E 76 00 01 00 C7"), cmd.GetReadLoRaRssiCmd(T, L));
        // 0x28 after the leading 00 comes back as 40.
        Assert.Equal(40, cmd.HandleReadLoRaRssiResponse(Hex("2A 00 02 01 05 0E 76 00 02 00 28 E0"), "k")["k"]);
    }

    /// <summary>
    /// Each case breaks one field of an otherwise valid 0x4D reply, and the expected reason only
    /// has to be a prefix of the reported one.
    /// </summary>
    [Theory]
    [InlineData("2A 00 02", "数据长度不匹配")]
    [InlineData("3A 00 02 01 05 0E 4D 00 02 01 01 91", "数据首字节不为0x2A")]
    [InlineData("2A 00 02 01 05 0E 6D 00 02 01 01 B1", "功能码不匹配")]
    [InlineData("2A 00 02 01 05 0E 4D 00 02 01 01 92", "校验和不匹配")]
    public void BadReplies(string hex, string reason)
    {
        // Every bad reply makes the parser return -1 instead of a mode value.
        Assert.Equal(-1, cmd.HandleReadModelResponse(Hex(hex)));
        // The 3A-header case also carries a checksum that is 0x10 too low, yet the header reason
        // is reported, so the header is checked before the checksum. The 0x6D case has a checksum
        // that is correct for its bytes, so only its function code fails.
        Assert.StartsWith(reason, cmd.CheckReceiceData(Hex(hex), SP_CW_MILAFENCmd.ACTION_READ_LEARING_MODEL)["DataNotCorrectReason"]);
    }
}
