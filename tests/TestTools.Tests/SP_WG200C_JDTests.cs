/*
 * Tests that SOLLEVEX_JD_Cmd builds and parses RF, LoRa mode, LoRa channel and rate, recover/save,
 * ESD polling and mount frames, with local 0x0102 and target 3. These appear as 01 02 00 03 in
 * requests and 00 03 01 02 in replies. Type byte 03 marks device frames and 0C marks LoRa frames,
 * and both end with a sum byte: 3A+01+02+03+03+50+01+07 = 0x9B. Text parsers join the decoded
 * bytes with commas, and the polling and mount parsers return objects that can be written straight
 * back.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_WG200C_JD 页面（SOLLEVEX_JD_Cmd）：页面以 (本机地址, 目标地址) = (0x0102, 3) 调用
/// </summary>
public class SP_WG200C_JDTests
{
    private readonly SOLLEVEX_JD_Cmd cmd = new SOLLEVEX_JD_Cmd();
    private byte[] Hex(string s) => cmd.HexStringToByte(s);

    [Fact]
    public void ReadAndWriteRF()
    {
        Assert.Equal(Hex("3A 01 02 00 03 03 50 00 01 07 9B"), cmd.GetReadRFParamCmd(0x0102, 3));
        // The three bytes after port 07 are joined in order as "1,5,3".
        Assert.Equal("1,5,3", cmd.HandleReadRFParamCmdResponse(Hex("2A 00 03 01 02 03 50 00 04 07 01 05 03 97"), "k")["k"]);
        Assert.Equal(Hex("3A 01 02 00 03 03 70 00 04 07 01 05 03 C7"), cmd.GetWriteRFParamCmd(0x0102, 3, 1, 5, 3));
    }

    [Fact]
    public void ReadAndWriteLoraModel()
    {
        Assert.Equal(Hex("3A 01 02 00 03 03 4C 00 01 09 99"), cmd.GetReadLoraModelCmd(0x0102, 3));
        Assert.Equal("1,0", cmd.HandleReadLoraModelCmdResponse(Hex("2A 00 03 01 02 03 4C 00 03 09 01 00 8C"), "k")["k"]);
        Assert.Equal(Hex("3A 01 02 00 03 03 6C 00 03 09 01 00 BC"), cmd.GetWriteLoraModelCmd(0x0102, 3, 1, 0));
    }

    [Fact]
    public void ReadAndWriteLoraChannel()
    {
        Assert.Equal(Hex("3A 01 02 00 03 0C 50 00 01 03 A0"), cmd.GetReadLoraChannelCmd(0x0102, 3));
        // 页面：信道 433MHz → (433 - 410) * 2 = 46
        Assert.Equal(Hex("3A 01 02 00 03 0C 70 00 02 03 2E EF"), cmd.GetWriteLoraChannelCmd(0x0102, 3, (433 - 410) * 2));
    }

    [Fact]
    public void ReadAndWriteLoraRate()
    {
        Assert.Equal(Hex("3A 01 02 00 03 0C 50 00 01 0D AA"), cmd.GetReadLoraRateCmd(0x0102, 3));
        // The rate 5 is sent as a single byte after port 0D.
        Assert.Equal(Hex("3A 01 02 00 03 0C 70 00 02 0D 05 D0"), cmd.GetWriteLoraRateCmd(0x0102, 3, 5));
    }

    [Fact]
    public void LoraRecoverAndSave()
    {
        Assert.Equal(Hex("3A 01 02 00 03 0C 70 00 01 02 BF"), cmd.GetWriteRecoverLoraDataCmd(0x0102, 3));
        Assert.Equal(Hex("3A 01 02 00 03 0C 70 00 01 01 BE"), cmd.GetWriteSaveLoraDataCmd(0x0102, 3));
    }

    [Fact]
    public void ReadAndWriteEsdDevicePolling()
    {
        Assert.Equal(Hex("3A 01 02 00 03 03 4A 00 01 01 8F"), cmd.GetReadEsdDeviceParamCmd(0x0102, 3));
        // After port 01 come five three-byte groups, one per polling entry: type, start address
        // and end address.
        var list = cmd.HandleReadEsdDeviceParamCmdResponse(
            Hex("2A 00 03 01 02 03 4A 00 10 01 01 01 0A 00 0B 14 01 15 1E 00 1F 28 01 29 32 90"), "k")["k"];
        Assert.Equal(new[] { (1u, 1u, 10u), (0u, 11u, 20u), (1u, 21u, 30u), (0u, 31u, 40u), (1u, 41u, 50u) },
            list.Select(p => (p.PollingType, p.PollingStartAddress, p.PollingEndAddress)));
        // Writing the parsed list back gives the same payload under function 0x6A, so entries and
        // their field order survive the round trip.
        Assert.Equal(Hex("3A 01 02 00 03 03 6A 00 10 01 01 01 0A 00 0B 14 01 15 1E 00 1F 28 01 29 32 C0"),
            cmd.GetWriteEsdDeviceParamCmd(0x0102, 3, list));
    }

    [Fact]
    public void ReadAndWriteMount()
    {
        Assert.Equal(Hex("3A 01 02 00 03 03 50 00 01 08 9C"), cmd.GetReadMountCmd(0x0102, 3));
        // Byte 0x19 = 25 becomes a CycleTime of 2.5 (divided by 10), while 0x32 = 50 becomes a
        // PollDelay of 0.5 and 0x19 becomes a PollReceive of 0.25 (divided by 100). The remaining
        // bytes map directly.
        var m = cmd.HandleReadMountCmdResponse(Hex("2A 00 03 01 02 03 50 00 0B 08 01 19 02 01 32 19 03 00 08 01 0A"), "k")["k"];
        Assert.Equal((1u, 2.5f, 2u, 1u, 0.5f, 0.25f, 3u, 0u, 8u, 1u),
            (m.Protocol, m.CycleTime, m.CommInterface, m.CommMothed, m.PollDelay, m.PollReceive, m.BaudRate, m.CheckDigit, m.DataBits, m.StopBits));
        // 页面写挂载时本机地址固定为 1；键入的 0.53 应发 53 (0x35)
        m.PollDelay = 0.53f;
        // Only the PollDelay byte changes, to 35, and the local address 1 appears as 00 01, so the
        // checksum moves to 3B.
        Assert.Equal(Hex("3A 01 02 00 01 03 70 00 0B 08 01 19 02 01 35 19 03 00 08 01 3B"), cmd.GetWriteMountCmd(0x0102, 1, m));
    }

    [Theory]
    [InlineData("2A 00 03 01 02 03 50 00 04 07 01 05 03 98")]  // 校验和错误
    [InlineData("2A 00 03 01 02 03 4C 00 04 07 01 05 03 93")]  // 功能码不符
    [InlineData("2A 00 03 01 02 03 50 00 02 07 01 8D")]        // 数据不足3字节（含校验仅2字节）
    public void ReadRF_RejectsBadReplies(string hex)
    {
        // The rows cover a checksum one too high, the wrong function 0x4C, and a payload of only
        // port plus one byte.
        Assert.Null(cmd.HandleReadRFParamCmdResponse(Hex(hex), "k"));
    }
}
