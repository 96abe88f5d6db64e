/*
 * Pins the exact request bytes SOLLEVEXCmd builds and the values its handlers parse from device
 * replies, one test per device function. Request frames are 0x3A, two 2-byte addresses, a product
 * code byte, a function code, a 2-byte length, an index byte, data and a one-byte checksum.
 * Replies have the same shape but start with 0x2A and carry the address pair swapped. Every
 * expected frame is written as spaced hex text and turned into bytes by B, with Z supplying runs
 * of zero bytes, so any change in a builder or parser shows up as a byte mismatch.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SOLLEVEX 页面：SOLLEVEXCmd 的各项作业。设备地址 5（App.DeviceLocalAddress），目标地址 2（App.DeviceTargetAddress）
/// </summary>
public class SOLLEVEXTests
{
    /// <summary>
    /// xUnit creates a new test-class instance for every test, so each test gets its own
    /// SOLLEVEXCmd.
    /// </summary>
    private readonly SOLLEVEXCmd cmd = new SOLLEVEXCmd();
    /// <summary>
    /// Dev and Host are the two address values passed to the builders; they appear in frames as 00
    /// 05 and 00 02.
    /// </summary>
    private const uint Dev = 5, Host = 2;

    /// <summary>
    /// Convert.FromHexString throws on odd length or non-hex characters, so a typo in an expected
    /// frame fails the test instead of being skipped.
    /// </summary>
    private static byte[] B(string hex) => Convert.FromHexString(hex.Replace(" ", ""));
    /// <summary>
    /// Each zero byte carries its own leading space so the result can be appended straight after
    /// another hex group; Z(32) yields 32 bytes.
    /// </summary>
    private static string Z(int n) => string.Concat(Enumerable.Repeat(" 00", n));

    [Fact]
    public void RestoreDefaults()
    {
        // Length 0x21 = 33 counts the index byte plus eight 4-byte counts; an all-zero array gives
        // 32 zero data bytes.
        Assert.Equal(B("3A 00 05 00 01 03 71 00 21 09" + Z(32) + " DE"), cmd.GetWriteCountCmd(Dev, 1, 9, new uint[8]));
        // Count parameters are three 2-byte big-endian fields per channel, the two doubles scaled
        // by 100: channel 1 sends 1, then 0.29 as 0x001D and 0.01 as 0x0001, and length 0x31 = 1 +
        // 8 × 6.
        Assert.Equal(B("3A 00 05 00 01 03 71 00 31 13 00 01 00 1D 00 01" + string.Concat(Enumerable.Repeat(" 00 01 00 01 00 01", 7)) + " 2C"),
            cmd.GetWriteCountParamCmd(Dev, 1, 19, Enumerable.Repeat(1u, 8).ToArray(), new[] { 0.29 }.Concat(Enumerable.Repeat(0.01, 7)).ToArray(), Enumerable.Repeat(0.01, 8).ToArray()));
        // Output states are one byte per channel, so eight channels give length 9.
        Assert.Equal(B("3A 00 05 00 01 03 6F 00 09 09 01 01 01 01 01 01 01 01 CC"), cmd.GetWriteOutputStateCmd(Dev, 1, 9, Enumerable.Repeat(1u, 8).ToArray()));
        // Output parameters are three single bytes per channel, with the two doubles scaled by 10,
        // so 0.1 becomes 01.
        Assert.Equal(B("3A 00 05 00 01 03 6F 00 19 13" + string.Concat(Enumerable.Repeat(" 00 01 01", 8)) + " EE"),
            cmd.GetWriteOutputParamCmd(Dev, 1, 19, new uint[8], Enumerable.Repeat(0.1, 8).ToArray(), Enumerable.Repeat(0.1, 8).ToArray()));
    }

    [Fact]
    public void OneKeyTest_SingleChannelFrames()
    {
        // A single-channel write uses that channel's own index (5) with one data byte, so the
        // length is 2.
        Assert.Equal(B("3A 00 05 00 01 03 6F 00 02 05 01 BA"), cmd.GetWriteOutputStateCmd(Dev, 1, 5, new uint[] { 1 }));
        // The checksum is the low byte of the sum of every preceding byte: 3A+05+01+03+49+01+01 =
        // 0x8E.
        Assert.Equal(B("3A 00 05 00 01 03 49 00 01 01 8E"), cmd.GetReadInputStateCmd(Dev, 1, 1));
        Assert.Equal(B("3A 00 05 00 01 03 51 00 01 01 96"), cmd.GetReadCountParamCmd(Dev, 1, 1));
        // The reply checksum also covers the leading 0x2A: 2A+01+05+03+51+05+01+01+2C = 0xB7.
        var reply = B("2A 00 01 00 05 03 51 00 05 01 00 00 01 2C B7");
        Assert.Equal("true", cmd.CheckReceiceData(reply)["DataCorrect"]);
        // The count sits at bytes 10 to 13, big-endian: 0x0000012C = 300.
        Assert.Equal(300u, cmd.BytesToUInt(reply[10], reply[11], reply[12], reply[13]));
    }

    [Fact]
    public void CountsAndCountParams()
    {
        // These are eight big-endian 4-byte counts; the first four show each byte position as 1,
        // 256, 65536 and 16777216.
        const string values = " 00 00 00 01 00 00 01 00 00 01 00 00 01 00 00 00 00 00 00 00 00 00 00 0A 00 00 00 64 00 00 03 E8";
        Assert.Equal(B("3A 00 05 00 01 03 51 00 01 09 9E"), cmd.GetReadCountParamCmd(Dev, 1, 9));
        // The handler joins the parsed counts with commas under the caller's key.
        Assert.Equal("1,256,65536,16777216,0,10,100,1000", cmd.HandleReadCountResponse(B("2A 00 01 00 05 03 51 00 21 09" + values + " 0B"), "k")["k"]);
        Assert.Equal(B("3A 00 05 00 01 03 71 00 21 09" + values + " 3B"), cmd.GetWriteCountCmd(Dev, 1, 9, new uint[] { 1, 256, 65536, 16777216, 0, 10, 100, 1000 }));

        Assert.Equal(B("3A 00 05 00 01 03 51 00 01 13 A8"), cmd.GetReadCountParamCmd(Dev, 1, 19));
        // Seven channels carry 1, 100, 5 and the last carries 2, 10, 150; the second and third
        // fields are divided by 100, giving 1, 0.05 and then 0.1, 1.5.
        var p = cmd.HandleReadCountParamResponse(B("2A 00 01 00 05 03 51 00 31 13" + string.Concat(Enumerable.Repeat(" 00 01 00 64 00 05", 7)) + " 00 02 00 0A 00 96 50"), "s", "d", "c");
        Assert.Equal("1,1,1,1,1,1,1,2", p["s"]);
        Assert.Equal("1,1,1,1,1,1,1,0.1", p["d"]);
        Assert.Equal("0.05,0.05,0.05,0.05,0.05,0.05,0.05,1.5", p["c"]);
    }

    [Fact]
    public void ReadInputs()
    {
        // Index 17 (0x11) selects the 16-input read.
        Assert.Equal(B("3A 00 05 00 01 03 49 00 01 11 9E"), cmd.GetReadInputStateCmd(Dev, 1, 17));
        // 页面自第10字节取16路状态
        Assert.Equal("true", cmd.CheckReceiceData(B("2A 00 01 00 05 03 49 00 11 11" + string.Concat(Enumerable.Repeat(" 01 00", 8)) + " A6"))["DataCorrect"]);
    }

    [Fact]
    public void OutputsAndOutputParams()
    {
        Assert.Equal(B("3A 00 05 00 01 03 4F 00 01 09 9C"), cmd.GetReadOutputStateParamCmd(Dev, 1, 9));
        // Output states come back one byte per channel and are joined as raw numbers, so a value
        // of 2 passes through unchanged.
        Assert.Equal("1,0,2,1,0,0,1,1", cmd.HandleReadOutputStateCmdResponse(B("2A 00 01 00 05 03 4F 00 09 09 01 00 02 01 00 00 01 01 9A"), "k")["k"]);
        // 点第3路的圆：当前关 → 开
        Assert.Equal(B("3A 00 05 00 01 03 6F 00 02 03 01 B8"), cmd.GetWriteOutputStateCmd(Dev, 1, 3, new uint[] { 1 }));

        Assert.Equal(B("3A 00 05 00 01 03 4F 00 01 13 A6"), cmd.GetReadOutputStateParamCmd(Dev, 1, 19));
        // Channel 1 is 01 05 02: flag 1, on 5 → 0.5, off 2 → 0.2, the single-byte values divided
        // by 10.
        var p = cmd.HandleReadOutputParamCmdResponse(B("2A 00 01 00 05 03 4F 00 19 13 01 05 02" + string.Concat(Enumerable.Repeat(" 00 01 01", 7)) + " C4"), "f", "on", "off");
        Assert.Equal("1,0,0,0,0,0,0,0", p["f"]);
        Assert.Equal("0.5,0.1,0.1,0.1,0.1,0.1,0.1,0.1", p["on"]);
        Assert.Equal("0.2,0.1,0.1,0.1,0.1,0.1,0.1,0.1", p["off"]);
    }

    [Fact]
    public void PortTest()
    {
        // The port test uses function 0x21 with index 2.
        Assert.Equal(B("3A 00 05 00 01 03 21 00 01 02 67"), cmd.GetReadTestCmd(Dev, 1, 2));
        // A data byte of 00 maps to true and 01 maps to false.
        Assert.True(cmd.HandleReadTestCmdResponse(B("2A 00 01 00 05 03 21 00 02 02 00 58"), "k")["k"]);
        Assert.False(cmd.HandleReadTestCmdResponse(B("2A 00 01 00 05 03 21 00 02 02 01 59"), "k")["k"]);
    }

    [Fact]
    public void ReadAndWriteRF()
    {
        // GetReadRFParamCmd takes no index argument and always sends index 7.
        Assert.Equal(B("3A 00 05 00 01 03 50 00 01 07 9B"), cmd.GetReadRFParamCmd(Dev, 1));
        // The three RF bytes are joined in order, and the write frame carries the same three bytes
        // under function 0x70.
        Assert.Equal("1,5,3", cmd.HandleReadRFParamCmdResponse(B("2A 00 01 00 05 03 50 00 04 07 01 05 03 97"), "k")["k"]);
        Assert.Equal(B("3A 00 05 00 01 03 70 00 04 07 01 05 03 C7"), cmd.GetWriteRFParamCmd(Dev, 1, 1, 5, 3));
    }

    [Fact]
    public void ReadCard()
    {
        Assert.Equal(B("3A 00 05 00 01 03 44 00 01 01 89"), cmd.GetReadCardCmd(Dev, 1, 1));
        // The four card bytes are read as one big-endian number: 0x12345678 = 305419896.
        Assert.Equal("305419896", cmd.HandleReadCardCmdResponse(B("2A 00 01 00 05 03 44 00 05 01 12 34 56 78 91"), "k")["k"]);
        // 扫描枪（序号3）为8字节
        Assert.Equal("4328719365", cmd.HandleReadCardCmdResponse(B("2A 00 01 00 05 03 44 00 09 03 00 00 00 01 02 03 04 05 92"), "k")["k"]);
    }

    [Fact]
    public void ReadAndWriteMount()
    {
        const string data = " 01 32 0A 02 03 01 00 05 0A 03 00 08 01";
        Assert.Equal(B("3A 00 05 00 01 03 50 00 01 08 9C"), cmd.GetReadMountCmd(Dev, 1));
        // Length 0x0E is 13 data bytes plus the index. CycleTime 0x32 = 50, PollDelay 5 and
        // PollReceive 10 are divided by 10, giving 5, 0.5 and 1; the other fields are taken as
        // single bytes.
        var m = cmd.HandleReadMountCmdResponse(B("2A 00 01 00 05 03 50 00 0E 08" + data + " F7"), "k")["k"];
        Assert.Equal((1u, 5f, 10u, 2u, 3u, 1u, 0u, 0.5f, 1f, 3u, 0u, 8u, 1u),
            (m.Protocol, m.CycleTime, m.EqupmentFlag, m.EqupmentVersion, m.EqupmentNums, m.CommInterface, m.CommMothed, m.PollDelay, m.PollReceive, m.BaudRate, m.CheckDigit, m.DataBits, m.StopBits));
        // Writing the parsed object back reproduces the same 13 data bytes under function 0x70, so
        // for these values parse and build are inverses.
        Assert.Equal(B("3A 00 05 00 01 03 70 00 0E 08" + data + " 27"), cmd.GetWriteMountCmd(Dev, 1, m));
    }

    [Theory]
    [InlineData("2A 00 01 00 05 03 50 00 0E 08 01 32 0A 02 03 01 00 05 0A 03 00 08 01 00")] // 校验和错
    [InlineData("2A 00 01 00 05 03 70 00 0E 08 01 32 0A 02 03 01 00 05 0A 03 00 08 01 17")] // 功能码错
    [InlineData("2A 00 01")]                                                                 // 帧过短
    [InlineData("2A 00 01 00 05 03 50 00 0C 08 01 32 0A 02 03 01 00 05 0A 03 00 EC")]       // 数据不足（连校验和不足13字节）
    public void HandleReadMountCmdResponse_RejectsBadReplies(string hex)
    {
        // Each malformed reply yields null, not a partly filled object.
        Assert.Null(cmd.HandleReadMountCmdResponse(B(hex), "k"));
    }

    [Fact]
    public void ReadAndWriteSensors()
    {
        // Sensor entries differ in width. Most are id, poll flag, start and end bytes, some take
        // two bytes, DianAddress takes six bytes ending in 12 34, and 24 zero bytes precede the
        // BinPeopleCounter entry. The 75 data bytes plus the index give length 0x4C.
        const string data = " 1A 01 03 05 2A 07 3A 00 00 00 4A 01 0A 0C 5A 00 6A 00 00 00 7A 00 00 00 8A 00 00 00 9A 00 00 00 AA 01 14 15"
            + " 00 00 00 00 12 34" + " 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00" + " AB 00 00 00 00 01 05 0A 32";
        var sp = new SensorParameter();
        Assert.Equal(B("3A 00 02 00 05 03 50 00 01 09 9E"), cmd.GetReadSensorAddress(Host, Dev));
        // The reply comes from address 00 05 to 00 02, the reverse of the request.
        var r = cmd.DisposeReturnSensorInstruct(B("2A 00 05 00 02 03 50 00 4C 09" + data + " 31"));
        // PollMode is the second byte of the entry read as a flag (01 → true); the start and end
        // addresses are the third and fourth bytes.
        Assert.Equal((0x1AL, true, 3L, 5L), (r[sp.BothwayPeople].idNumber, r[sp.BothwayPeople].PollMode, r[sp.BothwayPeople].ChildStartAddress, r[sp.BothwayPeople].ChildEndAddress));
        Assert.Equal(7L, r[sp.ToiletSensor].ChildStartAddress);
        // The DianAddress id is read from its six-byte field, here 0x1234.
        Assert.Equal(0x1234L, r[sp.DianAddress].idNumber);
        Assert.Equal((1L, 5L, 10L, 50L), (r[sp.Commod].ChildStartAddress, r[sp.Commod].ChildEndAddress, r[sp.Commod].DianAddress4, r[sp.Commod].DianAddress5));

        // 页面写入时的参数表，长度字段为真实长度 00 4C
        DistChild D(long id, bool poll = false, long s = 0, long e = 0) => new DistChild { idNumber = id, PollMode = poll, ChildStartAddress = s, ChildEndAddress = e };
        // The table lists every entry parsed above, so the write frame reproduces the read data
        // byte for byte.
        var dic = new Dictionary<string, DistChild>
        {
            [sp.BothwayPeople] = D(0x1A, true, 3, 5), [sp.ToiletSensor] = D(0x2A, s: 7), [sp.WuSensor] = D(0x3A), [sp.SanSensor] = D(0x4A, true, 10, 12),
            [sp.ElectricDoorLock] = D(0x5A), [sp.JGSensor] = D(0x6A), [sp.ToiletStateScreen] = D(0x7A), [sp.CollectionBox] = D(0x8A), [sp.Shui] = D(0x9A),
            [sp.Dian] = D(0xAA, true, 20, 21), [sp.DianAddress] = D(0x1234), [sp.BinPeopleCounter] = D(0xAB),
            [sp.Commod] = new DistChild { idNumber = 0, ChildStartAddress = 1, ChildEndAddress = 5, DianAddress4 = 10, DianAddress5 = 50 },
        };
        // GetReadSensorAddress(Host, Dev) and GetWriteSensorAddress(Dev, Host, …) both produce 00
        // 02 00 05, so the two builders place their address arguments in opposite order.
        Assert.Equal(B("3A 00 02 00 05 03 70 00 4C 09" + data + " 61"), cmd.GetWriteSensorAddress(Dev, Host, dic));
    }

    [Fact]
    public void DoorLockModeAndAddresses()
    {
        // These builders take int and put their second argument (Host, 2) first in the frame.
        Assert.Equal(B("3A 00 02 00 05 03 4D 00 01 01 93"), cmd.ReadDoorLockCacheModelByte((int)Dev, (int)Host));
        Assert.Equal(B("3A 00 02 00 05 03 6D 00 02 01 03 B7"), cmd.WriteDoorLockCacheModelByte((int)Dev, (int)Host, 3));
        Assert.Equal(B("3A 00 02 00 05 03 63 00 01 01 A9"), cmd.ClearDoorLockCacheByte((int)Dev, (int)Host));
        Assert.Equal(B("3A 00 02 00 05 03 44 00 01 01 8A"), cmd.ReadDoorLockCacheByte((int)Dev, (int)Host));
        // The cache string is hex text: 30 groups of 8 hex digits become 120 bytes, so with the
        // index byte the length is 0x79 = 121.
        Assert.Equal(B("3A 00 02 00 05 03 64 00 79 01 00 00 12 34" + Z(116) + " 68"),
            cmd.WriteDoorLockCacheByte((int)Dev, (int)Host, "00001234" + string.Concat(Enumerable.Repeat("00000000", 29))));
        var reply = B("2A 00 05 00 02 03 44 00 79 01 00 00 12 34" + Z(116) + " 38");
        // On a valid reply the handler returns the very array it was given, not a copy.
        Assert.Same(reply, cmd.HandleReadCacheCmdResponse(reply));
        // Flipping every bit of the checksum byte makes the sum check fail.
        reply[^1] ^= 0xFF;
        Assert.Null(cmd.HandleReadCacheCmdResponse(reply));
    }

    [Fact]
    public void Version_UploadProtocol_FiveInOneType()
    {
        // GetReadVersionCmd puts its first argument (1) first in the frame.
        Assert.Equal(B("3A 00 01 00 05 03 56 00 01 01 9B"), cmd.GetReadVersionCmd(1, Dev));
        Assert.Equal(B("3A 00 05 00 02 03 50 00 01 0A 9F"), cmd.GetReadUploadTcpCmd(Dev, Host));
        Assert.Equal(B("3A 00 05 00 02 03 70 00 02 0A 01 C1"), cmd.GetWriteUploadTcpCmd(Dev, Host, 1));
        Assert.Equal(B("3A 00 05 00 02 03 46 00 01 0A 95"), cmd.GetReadWuTypeCmd(Dev, Host));
        Assert.Equal(B("3A 00 05 00 02 03 66 00 02 0A 01 B7"), cmd.GetWriteWuTypeCmd(Dev, Host, 1));
    }

    [Fact]
    public void Lora()
    {
        Assert.Equal(B("3A 00 05 00 02 03 4C 00 01 09 9A"), cmd.GetReadLoraPatternCmd(Dev, Host));
        Assert.Equal(B("3A 00 05 00 02 03 6C 00 03 09 01 01 BE"), cmd.GetWriteLoraPatternCmd(Dev, Host, 1, 1));
        // Lora module frames use product code 0x0C instead of 0x03.
        Assert.Equal(B("3A 00 01 00 05 0C 50 00 01 03 A0"), cmd.GetReadLoraInformationCmd(1, Dev));
        // 433MHz → 信道值 (433-410)*2 = 46
        Assert.Equal(B("3A 00 01 00 05 0C 70 00 02 03 2E EF"), cmd.GetWriteLoraInforamtionCmd(1, Dev, 46));
        Assert.Equal(B("3A 00 01 00 05 0C 50 00 01 0D AA"), cmd.GetReadLoraRateCmd(1, Dev));
        Assert.Equal(B("3A 00 01 00 05 0C 70 00 02 0D 05 D0"), cmd.GetWriteLoraRateCmd(1, Dev, 5));
        // The recover and data writes send only an index byte (02 or 01) under function 0x70, so
        // the length is 1.
        Assert.Equal(B("3A 00 01 00 05 0C 70 00 01 02 BF"), cmd.GetWriteLoraRecoverCmd(1, Dev));
        Assert.Equal(B("3A 00 01 00 05 0C 70 00 01 01 BE"), cmd.GetWriteLoraDataCmd(1, Dev));
    }
}
