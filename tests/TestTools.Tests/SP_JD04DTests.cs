/*
 * Checks the frames of SPJD04DCmd with target 5 and local address 1. Configuration reads use
 * function 0x50 and writes use 0x70. Resistance reads use 0x43 and calibration uses 0x63. A
 * sub-code byte after the length selects the item. LoRa commands use product code 0C and swap the
 * address slots, so 00 01 becomes the target. Parsers return tuples or arrays, and several
 * resistance and status values are divided by 100.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_JD04D 页面（SPJD04DCmd）：页面以 (App.DeviceLocalAddress, App.DeviceTargetAddress) 调用，此处为 (5, 1)
/// </summary>
public class SP_JD04DTests
{
    private readonly SPJD04DCmd cmd = new SPJD04DCmd();

    private byte[] H(string hex) => cmd.HexStringToByte(hex);

    [Fact]
    public void WirelessMode_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 01 9C"), cmd.GetReadDeviceParamCmd(5, 1));
        // The write code is the read code plus 0x20, and the value follows sub-code 01.
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 02 01 02 BF"), cmd.GetWriteDeviceParamCmd(5, 1, 2));
        // Item1 holds the mode byte 02.
        Assert.Equal(2, cmd.HandleReadWuXianStateResponse(H("2A 00 01 00 05 0A 50 00 02 01 02 8F")).Item1);
    }

    [Fact]
    public void Rf433Param_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 02 9D"), cmd.GetReadRS485ParamCmd(5, 1));
        // The value 5 is followed by a 00 byte, so the write data is three bytes long while the
        // reply carries only 02 05.
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 03 02 05 00 C4"), cmd.GetWriteRS485ParamCmd(5, 1, 5));
        Assert.Equal(5, cmd.HandleReadRS485ParamResponse(H("2A 00 01 00 05 0A 50 00 02 02 05 93")).Item1);
    }

    [Fact]
    public void LoRaChannel_ReadWrite()
    {
        // LoRa frames use product code 0C and put the second argument, 1, in the target slot.
        Assert.Equal(H("3A 00 01 00 05 0C 50 00 01 03 A0"), cmd.GetReadRLoRaCmd(5, 1));
        // 433.5 MHz -> 信道 47 (0x2F)
        Assert.Equal(H("3A 00 01 00 05 0C 70 00 02 03 2F F0"), cmd.WriteLoRaCmd(5, 1, 47));
        // The channel comes back as the two big-endian bytes 00 2F, although it is written as one
        // byte.
        Assert.Equal(47u, cmd.HandleXinDaoResponse(H("2A 00 01 00 05 0C 50 00 03 03 00 2F C1")).Item1);
    }

    [Fact]
    public void LoRaRate_ReadWrite()
    {
        Assert.Equal(H("3A 00 01 00 05 0C 50 00 01 0D AA"), cmd.GetReadRLoRaSpeedCmd(5, 1));
        Assert.Equal(H("3A 00 01 00 05 0C 70 00 02 0D 03 CE"), cmd.GetWriteRLoRaSpeedCmd(5, 1, 3));
        Assert.Equal(3u, cmd.HandleLoraSpeedResponse(H("2A 00 01 00 05 0C 50 00 03 0D 00 03 9F")).Item1);
    }

    [Fact]
    public void LoRaResetAndSave()
    {
        Assert.Equal(H("3A 00 01 00 05 0C 70 00 01 02 BF"), cmd.GetResetCmd(5, 1));
        Assert.Equal(H("3A 00 01 00 05 0C 70 00 01 01 BE"), cmd.SaveValueCmd(5, 1));
        // The data byte 00 after sub-code 02 parses as true.
        Assert.True(cmd.HandleReadRecoverResponse(H("2A 00 01 00 05 0C 70 00 02 02 00 B0")).Item1);
    }

    [Fact]
    public void LineResistance_ReadCalibrate()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 01 8F"), cmd.GetTimeCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 01 01 AF"), cmd.SendXianCmd(5, 1));
        // This parser returns the value directly instead of a tuple: 01 F4 = 500.
        Assert.Equal(500u, cmd.HandleReadDeviceTimeResponse(H("2A 00 01 00 05 0A 43 00 03 01 01 F4 76")));
    }

    [Fact]
    public void FiveAndHundredOhm_ReadCalibrate()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 02 90"), cmd.GetFiveOuMuValue(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 01 02 B0"), cmd.GetFiveXiaoZhunValue(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 03 91"), cmd.GetHunderOuMuValue(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 01 03 B1"), cmd.GetHunderXiaoZhunValue(5, 1));
        Assert.Equal(500u, cmd.HandleReadWuOuMuResponse(H("2A 00 01 00 05 0A 43 00 03 02 01 F4 77")).Item1);
        // 27 10 decodes as 10000.
        Assert.Equal(10000u, cmd.HandleReadHunderOuMuResponse(H("2A 00 01 00 05 0A 43 00 03 03 27 10 BA")).Item1);
    }

    [Fact]
    public void CompensationModeAndGain()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 04 92"), cmd.GetReadIRDistanceCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 02 04 01 B4"), cmd.GetWriteIRDistanceCmd(5, 1, 1));
        // After sub-code 04 come the mode byte 01 and then the gain as two bytes, 03 E8 = 1000.
        var r = cmd.HandleBuChangResponse(H("2A 00 01 00 05 0A 43 00 04 04 01 03 E8 71"));
        Assert.Equal(1u, r.Item1);
        Assert.Equal(1000u, r.Item2);
    }

    [Fact]
    public void GroundWireChannelAndAlarm_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 04 9F"), cmd.GetReadRAlarmCmd(5, 1));
        // Channel 01 and the value 500 (01 F4) are followed by two zero bytes, which makes the
        // length 6.
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 06 04 01 01 F4 00 00 BA"), cmd.GetWriteRAlarmCmd(5, 1, 1, 500));
        var r = cmd.HandleReadRAlarmResponse(H("2A 00 01 00 05 0A 50 00 04 04 01 01 F4 88"));
        Assert.Equal(1, r.Item1);
        // The alarm value comes back unscaled, as a decimal.
        Assert.Equal(500m, r.Item2);
    }

    [Fact]
    public void SystemInfo_Read()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 56 00 01 01 A2"), cmd.GetReadSystemInfoCmd(5, 1));
        var r = cmd.HandleSystemInfoResponse(H("2A 00 01 00 05 0A 56 00 05 01 01 02 01 05 9F"));
        // Each two-byte pair is printed as four hex digits.
        Assert.Equal(("0102", "0105"), (r.Item1, r.Item2));
    }

    [Fact]
    public void WristStrapLimits_ReadWrite()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 03 9E"), cmd.GetReadRRangeCmd(5, 1));
        var range = new uint[][] { new uint[] { 1000, 100 }, new uint[] { 2000, 200 }, new uint[] { 3000, 300 }, new uint[] { 4000, 400 } };
        // Four rows of two values, each value two big-endian bytes, give 1 + 4 × 2 × 2 = 17 = 0x11
        // data bytes.
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 11 03 03 E8 00 64 07 D0 00 C8 0B B8 01 2C 0F A0 01 90 EC"), cmd.GetWriteRRangeCmd(5, 1, range));
        // The reply parser returns the same rows, so the write layout and the read layout match.
        Assert.Equal(range, cmd.HandleReadRRangeResponse(H("2A 00 01 00 05 0A 50 00 11 03 03 E8 00 64 07 D0 00 C8 0B B8 01 2C 0F A0 01 90 BC")));
    }

    [Fact]
    public void WorkStatus_Read()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 52 00 01 01 9E"), cmd.GetReadWorkInfoCmd(5, 1));
        // After the 01 come state 00, the signed two-byte value FF 9C = -100, and then four pairs
        // of a state byte and a two-byte value. All values are divided by 100.
        var r = cmd.HandleWorkInfoResponse(H("2A 00 01 00 05 0A 52 00 10 01 00 FF 9C 01 01 F4 00 00 64 01 03 E8 00 00 00 7E"));
        Assert.Equal(0, r.Item1);
        // -100 divided by 100 gives -1.00.
        Assert.Equal(-1.00m, r.Item2);
        // 01 F4 = 500 gives 5, 00 64 gives 1 and 03 E8 gives 10.
        Assert.Equal(new[] { new[] { 1m, 5m }, new[] { 0m, 1m }, new[] { 1m, 10m }, new[] { 0m, 0m } }, r.Item3);
    }

    [Theory]
    [InlineData("2A 00 01", "数据长度不匹配")]
    [InlineData("3A 00 01 00 05 0A 50 00 02 01 02 8F", "数据首字节不为0x2A")]
    [InlineData("2A 00 01 00 05 0A 70 00 02 01 02 AF", "功能码不匹配")]
    [InlineData("2A 00 01 00 05 0A 50 00 02 01 02 90", "校验和不匹配")]
    public void BadReplies_AreRejected(string hex, string reason)
    {
        Assert.Null(cmd.HandleReadWuXianStateResponse(H(hex)));
        // 0x50 is the expected function code. The 0x70 case has a checksum that is correct for its
        // bytes, so only its code fails.
        Assert.StartsWith(reason, cmd.CheckReceiceData(H(hex), 0x50)["DataNotCorrectReason"]);
    }
}
