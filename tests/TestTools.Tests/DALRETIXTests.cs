/*
 * Checks DALRETIXCmd frames. Each frame holds a two-byte target address, a two-byte source
 * address, product byte 0A, 50 for reads or 70 for writes, a two-byte length, a configuration code
 * with its data, and a byte-sum checksum. Requests put device address 0x0105 first. Replies swap
 * the two addresses and follow the echoed configuration code with a status byte before the values.
 * The length counts the configuration code plus its data, for example 00 0E for the fourteen bytes
 * of the module information reply.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// DALRETIX（SP-MLORA）页面（DALRETIXCmd）：3A 目标地址(2) 原地址(2) 0A 50/70 00 长度 配置码 数据 和；
/// 页面以 (App.DeviceLocalAddress, App.DeviceTargetAddress) 调用，此处设备地址 0x0105、上位机地址 0x0002
/// </summary>
public class DALRETIXTests
{
    private readonly DALRETIXCmd cmd = new DALRETIXCmd();
    private byte[] Hex(string s) => cmd.HexStringToByte(s);

    [Fact]
    public void ReadModuleInfo()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0A 50 00 01 01 9E"), cmd.GetReadModuleCmd(0x0105, 2));
        Assert.Equal(new List<string> { "123", "456", "1", "0" },
            cmd.HandleReadModuleParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 0E 01 00 01 02 03 04 05 06 00 00 00 00 01 00 B1")));
    }

    [Fact]
    public void WriteLampDeviceModeAndBaud()
    {
        // The lamp, device-mode and baud-rate writes differ only in configuration code 10, 11 or
        // 02, each followed by one value byte.
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 02 10 01 CF"), cmd.WriteLampCmd(0x0105, 2, 1));
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 02 11 01 D0"), cmd.WriteDeviceCmd(0x0105, 2, 1));
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 02 02 03 C3"), cmd.WriteBaudCmd(0x0105, 2, 3));
    }

    [Fact]
    public void ReadAndWriteRFParams()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0A 50 00 01 03 A0"), cmd.GetRFParamCmd(0x0105, 2));
        Assert.Equal(new List<string> { "7", "8", "1", "0", "1", "1" },
            cmd.HandleReadRFParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 08 03 00 07 08 01 00 01 01 A9")));
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 07 04 07 08 01 00 01 01 D9"), cmd.WriteRFCmd(0x0105, 2, 7, 8, 1, 0, 1, 1));
    }

    [Fact]
    public void ReadAndWriteTxPower()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0A 50 00 01 05 A2"), cmd.GetEIRPParamCmd(0x0105, 2));
        // After configuration code 05 and status 00, the bytes 14 and 64 become the decimal
        // strings "20" and "100".
        Assert.Equal(new List<string> { "20", "100" }, cmd.HandleReadEIRPParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 04 05 00 14 64 0D")));
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 03 06 14 64 3D"), cmd.WriteEIRPCmd(0x0105, 2, 20, 100));
    }

    [Fact]
    public void WriteChannelAndSaveToFlash()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 02 07 64 29"), cmd.HandWriteRouteCmdResponse(0x0105, 2, 100));
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 01 14 D1"), cmd.WriteFlashParamCmd(0x0105, 2));
    }

    [Fact]
    public void ReadTxRxStateAndBufferLengths()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0A 50 00 01 08 A5"), cmd.GetSRStateParamCmd(0x0105, 2));
        // The last data byte comes back as eight binary digits, so A5 becomes "10100101".
        Assert.Equal(new List<string> { "10", "20", "3", "1", "10100101" },
            cmd.HandleReadSRStateParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 07 08 00 0A 14 03 01 A5 62")));
        Assert.Equal(Hex("3A 01 05 00 02 0A 50 00 01 09 A6"), cmd.GetSRLENGTHParamCmd(0x0105, 2));
        Assert.Equal(new List<string> { "100", "50" }, cmd.HandleReadSRLengthParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 04 09 00 64 32 2F")));
    }

    [Fact]
    public void ReceiveAndSendData()
    {
        // The arguments 20 and 15 are sent as the single bytes 14 and 0F after configuration code
        // 0A.
        Assert.Equal(Hex("3A 01 05 00 02 0A 50 00 03 0A 14 0F CC"), cmd.GetRLENGTHParamCmd(0x0105, 2, 20, 15));
        Assert.Equal("AABB", cmd.HandleReadRLengthParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 04 0A 00 AA BB FF")));
        Assert.Null(cmd.HandleReadRLengthParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 04 0A 01 AA BB 00")));   // 状态字节非0
        // The hex text "AABB" becomes two raw bytes after configuration code 0B and the byte 0F,
        // which makes the length 4.
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 04 0B 0F AA BB 3F"), cmd.GetSdataParamCmd(0x0105, 2, "AABB", 15));
    }

    [Fact]
    public void ReadAndWriteHoppingAndCentreFrequency()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0A 50 00 01 0C A9"), cmd.GetFrequentParamCmd(0x0105, 2));
        // Frequencies travel as a big-endian four-byte count of hertz: 433 becomes 433,000,000 =
        // 0x19CF0E40, and 470 becomes 0x1C03A180.
        Assert.Equal(433, cmd.HandleReadFrequentParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 06 0C 00 19 CF 0E 40 D4")));
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 05 0D 19 CF 0E 40 04"), cmd.WriteFrequentParamCmd(0x0105, 2, 433));
        Assert.Equal(Hex("3A 01 05 00 02 0A 50 00 01 0E AB"), cmd.GetCenterFrequentParamCmd(0x0105, 2));
        Assert.Equal(470, cmd.HandleReadCenterFrequentParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 06 0E 00 1C 03 A1 80 E0")));
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 05 0F 1C 03 A1 80 10"), cmd.WriteCenterFrequentParamCmd(0x0105, 2, 470));
    }

    [Fact]
    public void ReadAndWriteMac()
    {
        Assert.Equal(Hex("3A 01 05 00 02 0A 50 00 01 12 AF"), cmd.GetMacParamCmd(0x0105, 2));
        // The six MAC bytes come back as upper-case hex text, compared here character by
        // character.
        Assert.Equal("0102030A0BFF".ToList(), cmd.HandleReadMacParamCmdResponse(Hex("2A 00 02 01 05 0A 50 00 08 12 00 01 02 03 0A 0B FF C0")));
        Assert.Equal(Hex("3A 01 05 00 02 0A 70 00 07 13 01 02 03 0A 0B FF F0"), cmd.WriteMacParamCmd(0x0105, 2, "0102030A0BFF"));
    }

    /// <summary>
    /// The wrong-function reply keeps a valid checksum (0D plus 0x20 gives 2D), so it fails only on
    /// the function code. The last reply differs from a valid one only in its checksum.
    /// </summary>
    [Theory]
    [InlineData("2A 00 02 01 05", "数据长度不匹配")]
    [InlineData("3A 00 02 01 05 0A 50 00 04 05 00 14 64 0D", "数据首字节不为0x2A")]
    [InlineData("2A 00 02 01 05 0A 70 00 04 05 00 14 64 2D", "功能码不匹配")]
    [InlineData("2A 00 02 01 05 0A 50 00 04 05 00 14 64 0E", "校验和不匹配")]
    public void RejectsBadReplies(string hex, string reason)
    {
        Assert.Null(cmd.HandleReadEIRPParamCmdResponse(Hex(hex)));
        Assert.StartsWith(reason, cmd.CheckReceiceData(Hex(hex), DALRETIXCmd.ACTION_READ_BASIC_FIVE)["DataNotCorrectReason"]);
    }
}
