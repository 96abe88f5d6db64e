/*
 * Tests the frames of SPJD02CCmd. Configuration, status and test commands use product code 0A with
 * the device as target. The LoRa commands use product code 0C and take the address arguments in
 * the other order. A configuration reply holds either 7 or 11 values, and the parser picks the
 * layout from the frame. Scaled readings come back as decimal text divided by 100.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_JD02C 页面（SPJD02CCmd : SOLLEVEXCmd）。设备地址取 0x0102：
/// 配置/状态/测试按 (App.DeviceLocalAddress, 1 或 App.DeviceTargetAddress) 传地址，LoRa 指令按 (1, App.DeviceLocalAddress)
/// </summary>
public class SP_JD02CTests
{
    private readonly SPJD02CCmd cmd = new SPJD02CCmd();
    private byte[] Hex(string s) => cmd.HexStringToByte(s);
    /// <summary>
    /// Eleven keys cover the longer configuration layout, and values come back in key order.
    /// </summary>
    private static readonly List<string> Keys = new() { "k1", "k2", "k3", "k4", "k5", "k6", "k7", "k8", "k9", "k10", "k11" };

    [Fact]
    public void ReadWriteConfiguration()
    {
        Assert.Equal(Hex("3A 01 02 00 01 0A 50 00 01 07 A0"), cmd.GetReadConfigurationParamCmd(0x0102, 1));
        // 无光电的设备：7 项
        var r = cmd.HandleReadConfigurationParamCmdResponse(Hex("2A 00 01 01 02 0A 50 00 0C 07 02 05 00 27 10 13 88 4E 20 27 10 19"), Keys);
        // The reply holds three single bytes, then four two-byte values divided by 100: 0x2710 =
        // 10000 gives 100, 0x1388 gives 50 and 0x4E20 gives 200.
        Assert.Equal(new[] { "2", "5", "0", "100", "50", "200", "100" }, r.Values);
        // 带两路光电开关与报警触发时间：11 项
        r = cmd.HandleReadConfigurationParamCmdResponse(Hex("2A 00 01 01 02 0A 50 00 10 07 01 03 00 27 10 13 88 4E 20 27 10 01 05 00 0A 2A"), Keys);
        // A data length of 0x10 adds four single bytes (01 05 00 0A) after the same first seven
        // values.
        Assert.Equal(new[] { "1", "3", "0", "100", "50", "200", "100", "1", "5", "0", "10" }, r.Values);
        // A 0x50 reply with a status-shaped payload (length 7, first data byte 01) yields null.
        Assert.Null(cmd.HandleReadConfigurationParamCmdResponse(Hex("2A 00 01 01 02 0A 50 00 07 01 00 00 64 01 04 D2 CB"), Keys));

        // The write takes values that are already multiplied by 100 and sends each as two bytes,
        // without scaling.
        Assert.Equal(Hex("3A 01 02 00 01 0A 70 00 0C 07 02 05 00 27 10 13 88 4E 20 27 10 49"),
            cmd.GetWriteConfigurationParamCmd(0x0102, 1, new List<uint> { 2, 5, 0, 10000, 5000, 20000, 10000 }));
        Assert.Equal(Hex("3A 01 02 00 01 0A 70 00 10 07 01 03 00 27 10 13 88 4E 20 27 10 01 05 00 0A 5A"),
            cmd.GetWriteConfigurationParamCmd(0x0102, 1, new List<uint> { 1, 3, 0, 10000, 5000, 20000, 10000, 1, 5, 0, 10 }));
    }

    [Fact]
    public void ReadStatus()
    {
        Assert.Equal(Hex("3A 01 02 00 01 0A 52 00 01 01 9C"), cmd.GetReadElectrostaticMonitorCmd(0x0102, 1));
        var r = cmd.HandleReadElectrostaticMonitorCmdResponse(Hex("2A 00 01 01 02 0A 52 00 07 01 00 00 64 01 04 D2 CD"), "s1", "r1", "s2", "r2");
        // After the 01 come a state byte, a two-byte value divided by 100, another state byte and
        // a second value. 0x0064 shows as 1 and 0x04D2 as 12.34, with no trailing zeros.
        Assert.Equal(("0", "1", "1", "12.34"), (r["s1"], r["r1"], r["s2"], r["r2"]));
    }

    [Fact]
    public void Test()
    {
        Assert.Equal(Hex("3A 01 02 00 01 0A 21 00 01 03 6D"), cmd.GetTestCmd(0x0102, 1));
    }

    [Fact]
    public void LoraChannelAndRate()
    {
        // Here the target is 00 01 and the local address is 01 02, because the LoRa calls take the
        // device address as their second argument.
        Assert.Equal(Hex("3A 00 01 01 02 0C 50 00 01 03 9E"), cmd.GetReadLoraInformationCmd(1, 0x0102));
        // 433.5 MHz -> 信道 (433.5 - 410) * 2 = 47
        Assert.Equal(Hex("3A 00 01 01 02 0C 70 00 02 03 2F EE"), cmd.GetWriteLoraInforamtionCmd(1, 0x0102, 47));
        // Channel and rate share functions 0x50 and 0x70 and differ only by sub-code: 03 for the
        // channel and 0D for the rate.
        Assert.Equal(Hex("3A 00 01 01 02 0C 50 00 01 0D A8"), cmd.GetReadLoraRateCmd(1, 0x0102));
        Assert.Equal(Hex("3A 00 01 01 02 0C 70 00 02 0D 05 CE"), cmd.GetWriteLoraRateCmd(1, 0x0102, 5));
    }

    [Fact]
    public void LoraFactoryResetAndSave()
    {
        // Recover is sub-code 02 and save is sub-code 01, and both are one-byte writes.
        Assert.Equal(Hex("3A 00 01 01 02 0C 70 00 01 02 BD"), cmd.GetWriteLoraRecoverCmd(1, 0x0102));
        Assert.Equal(Hex("3A 00 01 01 02 0C 70 00 01 01 BC"), cmd.GetWriteLoraDataCmd(1, 0x0102));
    }

    [Theory]
    [InlineData("2A 00 01 01 02 0A 52 00 07 01 00 00 64 01 04 D2 CE")] // 校验和错
    [InlineData("2A 00 01 01 02 0A 50 00 07 01 00 00 64 01 04 D2 CB")] // 功能码不是 0x52
    [InlineData("2A 00 01 01 02 0A 52 00 04 01 00 00 64 F3")]          // 帧太短
    public void BadStatusReplies(string hex)
    {
        // A bad checksum, a correct checksum under function 0x50, and a length field too short for
        // the status layout all return null.
        Assert.Null(cmd.HandleReadElectrostaticMonitorCmdResponse(Hex(hex), "s1", "r1", "s2", "r2"));
    }
}
