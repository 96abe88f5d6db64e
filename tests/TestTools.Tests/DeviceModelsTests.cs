/*
 * Checks SPJD01CCmd requests and reply parsing for wireless mode, RF433 and LoRa settings, device
 * configuration, version, line resistance and calibration, compensation, work status and offset.
 * Expected bytes are decoded with Convert.FromHexString, not the command class, so they do not
 * depend on the code under test. Device frames carry product byte 0A with local address 5 before
 * target 1. LoRa frames carry 0C, put 00 01 first and take only the local address. Parsed values
 * land in dictionaries under the caller's keys, and several fields are scaled down by 100.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_JD01C 页面（程序集 DeviceModels，SPJD01CCmd）：页面按 (App.DeviceLocalAddress=5, App.DeviceTargetAddress=1) 调用，
/// 读设备配置/工作状态按 (DeviceLocalAddress, 1)，LoRa 帧只带 DeviceLocalAddress
/// </summary>
public class DeviceModelsTests
{
    private readonly SPJD01CCmd cmd = new SPJD01CCmd();

    /// <summary>
    /// Spaces are stripped first because Convert.FromHexString accepts only an unbroken run of hex
    /// digits.
    /// </summary>
    private static byte[] H(string hex) => Convert.FromHexString(hex.Replace(" ", ""));

    [Fact]
    public void WirelessMode()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 01 9C"), cmd.GetReadWrilessParamCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 02 01 02 BF"), cmd.GetWriteWrilessParamCmd(5, 1, 2));
        Assert.Equal(2u, cmd.HandleReadWrilessResponse(H("2A 00 01 00 05 0A 50 00 02 01 02 8F"), "k")["k"]);
    }

    [Fact]
    public void Rf433Param()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 02 9D"), cmd.GetReadRF433ParamCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 03 02 03 00 C2"), cmd.GetWriteRF433ParamCmd(5, 1, 3));
        Assert.Equal(3u, cmd.HandleReadRF433ParamResponse(H("2A 00 01 00 05 0A 50 00 03 02 03 00 92"), "k", "k1")["k"]);
    }

    [Fact]
    public void LoraChannelAndRate()
    {
        Assert.Equal(H("3A 00 01 00 05 0C 50 00 01 03 A0"), cmd.GetReadLoraRParamCmd(5));
        // The channel is sent as half-megahertz steps above 410, so 433.5 becomes (433.5 - 410) *
        // 2 = 47 = 0x2F.
        Assert.Equal(H("3A 00 01 00 05 0C 70 00 02 03 2F F0"), cmd.GetWriteLoraRCmd(5, (uint)((433.5 - 410) * 2)));
        Assert.Equal(47u, cmd.HandleReadLoraRResponse(H("2A 00 05 00 01 0C 50 00 03 03 00 2F C1"), "k")["k"]);
        Assert.Equal(H("3A 00 01 00 05 0C 50 00 01 0D AA"), cmd.GetReadLoraSParamCmd(5));
        Assert.Equal(H("3A 00 01 00 05 0C 70 00 02 0D 11 DC"), cmd.GetWriteLoraSCmd(5, 17));
        Assert.Equal(17u, cmd.HandleReadLoraSResponse(H("2A 00 05 00 01 0C 50 00 03 0D 00 11 AD"), "k")["k"]);
    }

    [Fact]
    public void LoraSaveAndFactoryReset()
    {
        Assert.Equal(H("3A 00 01 00 05 0C 70 00 01 01 BE"), cmd.GetSCmd(5));
        Assert.Equal(H("3A 00 01 00 05 0C 70 00 01 02 BF"), cmd.GetRCmd(5));
    }

    [Fact]
    public void DeviceConfig_LimitsDetectionPhotoelectricAlarmTime()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 50 00 01 03 9E"), cmd.GetReadDeviceParamCmd(5, 1));
        // 页面：上限 10.00、下限 1.00（×100），检测类型 SelectedIndex 1 → 2，光电类型 1，报警时间 30
        Assert.Equal(H("3A 00 05 00 01 0A 70 00 09 03 03 E8 00 64 02 01 1E 00 36"),
            cmd.GetWriteDeviceParamCmd(5, 1, new List<uint> { 1000, 100, 2, 1, 30 }));
        var t = cmd.HandleReadDeviceParamResponse(H("2A 00 01 00 05 0A 50 00 08 03 03 E8 00 64 02 01 1E 05"),
            new List<string> { "k1", "k2", "k3", "k4", "k5" });
        // Both limits are divided by 100, so 1000 and 100 read back as 10 and 1.
        Assert.Equal(new[] { 10f, 1f, 2f, 1f, 30f }, new[] { t["k1"], t["k2"], t["k3"], t["k4"], t["k5"] });
    }

    [Fact]
    public void Version()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 56 00 01 01 A2"), cmd.GetReadVersionCmd(5, 1));
        var t = cmd.HandleReadVersionResponse(H("2A 00 01 00 05 0A 56 00 05 01 01 02 02 03 9E"), "k", "k1");
        Assert.Equal(("V1.2", "V2.3"), (t["k"], t["k1"]));
    }

    [Fact]
    public void LineResistanceAnd5And100OhmCalibration()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 01 8F"), cmd.GetReadXRCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 01 01 AF"), cmd.GetQueryXRCmd(5, 1));
        // The reply bytes 01 F4 make 500, which reads as 5.0 after dividing by 100. Likewise 27 10
        // is 10000, giving 100.0.
        Assert.Equal(5.0, cmd.HandleReadXRResponse(H("2A 00 01 00 05 0A 43 00 03 01 01 F4 76"), "k")["k"]);
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 02 90"), cmd.GetRead5RCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 01 02 B0"), cmd.GetV5RCmd(5, 1));
        Assert.Equal(5.0, cmd.HandleRead5RResponse(H("2A 00 01 00 05 0A 43 00 03 02 01 F4 77"), "k")["k"]);
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 03 91"), cmd.GetRead100RCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 01 03 B1"), cmd.GetV100RCmd(5, 1));
        Assert.Equal(100.0, cmd.HandleRead100RResponse(H("2A 00 01 00 05 0A 43 00 03 03 27 10 BA"), "k")["k"]);
    }

    [Fact]
    public void Compensation()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 04 92"), cmd.GetReadVFCmd(5, 1));
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 02 04 01 B4"), cmd.GetOpenBCmd(5, 1, true));
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 02 04 00 B3"), cmd.GetOpenBCmd(5, 1, false));
        var t = cmd.HandleReadVFResponse(H("2A 00 01 00 05 0A 43 00 04 04 01 00 7B 01"), "k", "k2");
        // The flag byte 01 gives 1.0, and the following 00 7B is 123, scaled to 1.23.
        Assert.Equal((1.0, 1.23), (t["k"], t["k2"]));
    }

    [Fact]
    public void WorkStatus()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 52 00 01 01 9E"), cmd.GetReadDeviceStatusCmd(5, 1));
        var t = cmd.HandleReadDeviceStatusResponse(H("2A 00 01 00 05 0A 52 00 04 01 02 30 39 FC"), "k", "k1");
        // The status byte 02 and the big-endian 30 39 = 12345 come back as integers.
        Assert.Equal((2, 12345), (t["k"], t["k1"]));
    }

    [Fact]
    public void Offset()
    {
        Assert.Equal(H("3A 00 05 00 01 0A 43 00 01 05 93"), cmd.GetReadOffsetParamCmd(5, 1));
        // 页面把 -1.00 编成 "FF9C"（+1.15 编成 "0073"）后交给 Cmd
        Assert.Equal(H("3A 00 05 00 01 0A 63 00 03 05 FF 9C 50"), cmd.GetWriteOffsetParamCmd(5, 1, "FF9C"));
        // FF 9C is read as the signed 16-bit value -100 and scaled to -1.0.
        Assert.Equal(-1.0f, cmd.HandleReadOffsetResponse(H("2A 00 01 00 05 0A 43 00 03 05 FF 9C 20")));
    }

    [Theory]
    [InlineData("3A 00 01 00 05 0A 52 00 04 01 02 30 39 FC", "数据首字节不为0x2A")]
    [InlineData("2A 00 01", "数据长度不匹配")]
    [InlineData("2A 00 01 00 05 0A 50 00 04 01 02 30 39 FA", "功能码不匹配")]
    [InlineData("2A 00 01 00 05 0A 52 00 04 01 02 30 39 FD", "校验和不匹配")]
    public void BadReplies_AreRejected(string hex, string reason)
    {
        Assert.Null(cmd.HandleReadDeviceStatusResponse(H(hex), "k", "k1"));
        Assert.StartsWith(reason, cmd.CheckReceiceData(H(hex), SPJD01CCmd.ACTION_READ_DEVICE_STATUS)["DataNotCorrectReason"]);
    }
}
