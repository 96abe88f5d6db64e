/*
 * Fixes the frames of SPGWJ100ACmd, product code 03, for a device with numbered channels and
 * parameter blocks. Many reads and writes return a list of frames, one per channel or block, with
 * a sub-code byte after the data length that counts up. Frames turns such a list into hex strings
 * so that a whole batch is compared at once. Replies are parsed into strings under keys the caller
 * chooses, and scaled values are shown as decimals. A call request sent by the device is answered
 * by building a frame from the request's own addresses.
 */
using CommandHelper;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_GWJ100A 页面（SPGWJ100ACmd），页面按 (App.DeviceLocalAddress, 1) 传地址；设备地址取 0x0102
/// </summary>
public class SP_GWJ100ATests
{
    private readonly SPGWJ100ACmd cmd = new SPGWJ100ACmd();
    private byte[] Hex(string s) => cmd.HexStringToByte(s);
    /// <summary>
    /// ByteToHexString produces hex without spaces, which is why expected frames pass through H to
    /// drop theirs.
    /// </summary>
    private string[] Frames(List<byte[]> list) => list.Select(BaseCmd.ByteToHexString).ToArray();
    private string H(string s) => s.Replace(" ", "");

    [Theory]
    [InlineData("2A 00 01 01 02 03 44 00 09 03 11 22 33 44 55 66 77 88 E5", "1122334455667788")] // IC卡
    [InlineData("2A 00 01 01 02 03 44 00 05 01 AA BB CC DD 89", "AABBCCDD")]                   // 感应卡
    [InlineData("2A 00 01 01 02 03 44 00 05 05 00 00 01 00 80", "256")]                        // 其他（计数值）
    public void ReadWriteCard(string reply, string card)
    {
        Assert.Equal(Hex("3A 01 02 00 01 03 44 00 01 04 8A"), cmd.GetReadCardContentCmd(0x0102, 1, 4));
        // The type byte after the length picks the decoding: 03 gives eight bytes as hex, 01 gives
        // four bytes as hex, and 05 gives four bytes as a big-endian number, so 00 00 01 00
        // becomes 256.
        Assert.Equal(card, cmd.HandleReadCardContentResponse(Hex(reply), "k")["k"]);
        // Type 5 is written first, followed by 1000 as the four big-endian bytes 00 00 03 E8.
        Assert.Equal(Hex("3A 01 02 00 01 03 64 00 05 05 00 00 03 E8 9A"), cmd.GetWriteCardContentCmd(0x0102, 1, 1000, 5));
    }

    [Fact]
    public void ReadAndWriteCounts()
    {
        // Reading the counts sends two frames, with sub-codes 01 and 02.
        Assert.Equal(new[] { H("3A 01 02 00 01 03 51 00 01 01 94"), H("3A 01 02 00 01 03 51 00 01 02 95") },
            Frames(cmd.GetReadCountContentCmd(0x0102, 1)));
        // Sub-code 02 comes back as t, and 00 01 E2 40 decodes as 123456.
        var r = cmd.HandleReadCountContentResponse(Hex("2A 00 01 01 02 03 51 00 05 02 00 01 E2 40 AC"), "t", "v");
        Assert.Equal(("2", "123456"), (r["t"], r["v"]));
        // Each list element gets its own frame, numbered from 01, with the value in four bytes, so
        // 300 becomes 00 00 01 2C.
        Assert.Equal(new[] { H("3A 01 02 00 01 03 71 00 05 01 00 00 00 07 BF"), H("3A 01 02 00 01 03 71 00 05 02 00 00 01 2C E6") },
            Frames(cmd.GetWriteCountContentCmd(0x0102, 1, new List<uint> { 7, 300 })));
    }

    [Fact]
    public void ReadWriteCountParams()
    {
        // The parameters sit in blocks 0B and 0C. The write takes element i of each of its three
        // lists into block 0B + i, sending the values unscaled as two bytes each.
        Assert.Equal(new[] { H("3A 01 02 00 01 03 51 00 01 0B 9E"), H("3A 01 02 00 01 03 51 00 01 0C 9F") },
            Frames(cmd.GetReadJiShuParamsCmd(0x0102, 1)));
        // Three two-byte values follow sub-code 0C. The last two are divided by 100 and shown with
        // two decimals, so 0x96 gives 1.50 and 0x012C gives 3.00.
        var r = cmd.HandleReadJiShuParamsResponse(Hex("2A 00 01 01 02 03 51 00 07 0C 00 05 00 96 01 2C 5D"), "t", "s", "j", "b");
        Assert.Equal(("12", "5", "1.50", "3.00"), (r["t"], r["s"], r["j"], r["b"]));
        // 步长 2/3，间隔 1.50/0.25，闭合 3.00/0.05（页面已×100）
        Assert.Equal(new[] { H("3A 01 02 00 01 03 71 00 07 0B 00 02 00 96 01 2C 89"), H("3A 01 02 00 01 03 71 00 07 0C 00 03 00 19 00 05 E6") },
            Frames(cmd.GetWriteJiShuParamsCmd(0x0102, 1, new List<uint> { 2, 3 }, new List<uint> { 150, 25 }, new List<uint> { 300, 5 })));
    }

    [Fact]
    public void ReadWriteOutputState()
    {
        var read = Frames(cmd.GetReadShuChuStateCmd(0x0102, 1));
        // Four output channels mean four read frames, with sub-codes 01 to 04.
        Assert.Equal(4, read.Length);
        Assert.Equal((H("3A 01 02 00 01 03 4F 00 01 01 92"), H("3A 01 02 00 01 03 4F 00 01 04 95")), (read[0], read[3]));
        // The two data bytes are the channel (3) and its state (2), returned as text.
        var r = cmd.HandleReadShuChuStateResponse(Hex("2A 00 01 01 02 03 4F 00 02 03 02 87"), "t", "o");
        Assert.Equal(("3", "2"), (r["t"], r["o"]));
        // The write list holds one state per channel, in channel order.
        Assert.Equal(new[] { H("3A 01 02 00 01 03 6F 00 02 01 01 B4"), H("3A 01 02 00 01 03 6F 00 02 02 00 B4"),
                             H("3A 01 02 00 01 03 6F 00 02 03 01 B6"), H("3A 01 02 00 01 03 6F 00 02 04 00 B6") },
            Frames(cmd.GetWriteShuChuStateCmd(0x0102, 1, new List<uint> { 1, 0, 1, 0 })));
        // 循环写与点击圆点：单路
        Assert.Equal(Hex("3A 01 02 00 01 03 6F 00 02 04 01 B7"), cmd.GetWriteShuChuStateOneCmd(0x0102, 1, 4, 1));
    }

    [Fact]
    public void ReadWriteOutputParams()
    {
        var read = Frames(cmd.GetReadShuChuParamsCmd(0x0102, 1));
        // Output parameters sit in blocks 0B to 0E, one block per channel.
        Assert.Equal(4, read.Length);
        Assert.Equal((H("3A 01 02 00 01 03 4F 00 01 0B 9C"), H("3A 01 02 00 01 03 4F 00 01 0E 9F")), (read[0], read[3]));
        // Three single bytes follow block 0D. The last two are divided by 10 and shown with one
        // decimal, so 0F gives 1.5 and 05 gives 0.5.
        var r = cmd.HandleReadShuChuParamsResponse(Hex("2A 00 01 01 02 03 4F 00 04 0D 01 0F 05 A6"), "t", "s", "o", "b");
        Assert.Equal(("13", "1", "1.5", "0.5"), (r["t"], r["s"], r["o"], r["b"]));
        // 断电保存 1/0/0/0，导通 1.5/../2.0 s，断开 0.5/../1.0 s（页面已×10）
        var write = Frames(cmd.GetWriteShuChuParamsCmd(0x0102, 1, new List<uint> { 1, 0, 0, 0 }, new List<uint> { 15, 0, 0, 20 }, new List<uint> { 5, 0, 0, 10 }));
        // Block 0B carries element 0 of each list (01 0F 05), and block 0E carries element 3 (00
        // 14 0A).
        Assert.Equal((H("3A 01 02 00 01 03 6F 00 04 0B 01 0F 05 D4"), H("3A 01 02 00 01 03 6F 00 04 0E 00 14 0A E0")), (write[0], write[3]));
    }

    [Fact]
    public void ReadCallStates()
    {
        var read = Frames(cmd.GetReadHuJiaoStateCmd(0x0102, 1));
        // Five call channels give five read frames.
        Assert.Equal(5, read.Length);
        Assert.Equal((H("3A 01 02 00 01 03 53 00 01 01 96"), H("3A 01 02 00 01 03 53 00 01 05 9A")), (read[0], read[4]));
        var r = cmd.HandleReadHuJiaoStateResponse(Hex("2A 00 01 01 02 03 53 00 03 05 01 02 8F"), "t", "s", "c");
        Assert.Equal(("5", "1", "2"), (r["t"], r["s"], r["c"]));
    }

    [Fact]
    public void WriteCallNames()
    {
        var names = new List<byte[]> { "AB"u8.ToArray(), "x"u8.ToArray(), "y"u8.ToArray(), "z"u8.ToArray(), "C"u8.ToArray() };
        var write = Frames(cmd.GetWriteXiangMuNameCmd(0x0102, 1, names));
        // Each name gets its own frame with function 0x72. The length field is one plus the name's
        // byte count: 3 for AB and 2 for C.
        Assert.Equal((H("3A 01 02 00 01 03 72 00 03 01 41 42 3A"), H("3A 01 02 00 01 03 72 00 02 05 43 FD")), (write[0], write[4]));
    }

    [Fact]
    public void EditSwitch_UnlockAndLock()
    {
        Assert.Equal(Hex("3A 01 02 00 01 03 70 00 02 06 01 BA"), cmd.GetWriteEditParasCmd(0x0102, 1, 1)); // 开：解锁
        Assert.Equal(Hex("3A 01 02 00 01 03 70 00 02 06 02 BB"), cmd.GetWriteEditParasCmd(0x0102, 1, 2)); // 关：锁定
    }

    [Fact]
    public void CallRequest_AutoRelease()
    {
        // 设备 0x0102 第 3 路呼叫请求（0x73），页面交换两地址回放行
        var req = Hex("2A 00 01 01 02 03 73 00 01 03 A8");
        // A call request arrives as a reply-style frame with a 2A header and function 0x73, and it
        // passes the check when no expected code is given.
        Assert.Equal("true", cmd.CheckReceiceData(req)["DataCorrect"]);
        // Bytes 3 and 4 of the request (01 02) become the target and bytes 1 and 2 (00 01) the
        // local address. Byte 9, channel 03, is echoed back under the same function code.
        Assert.Equal(Hex("3A 01 02 00 01 03 73 00 01 03 B8"),
            cmd.GetWriteCallStateCmd(req.Skip(3).Take(2).ToArray(), req.Skip(1).Take(2).ToArray(), req[9]));
    }

    [Theory]
    [InlineData("2A 00 01 01 02 03 53 00 03 05 01 02 8E", "校验和不匹配")]
    [InlineData("2A 00 01 01 02 03 4F 00 03 05 01 02 8B", "功能码不匹配")]
    [InlineData("3A 00 01 01 02 03 53 00 03 05 01 02 9F", "数据首字节不为0x2A")]
    [InlineData("2A 00 01", "数据长度不匹配")]
    public void BadReplies(string hex, string reason)
    {
        // Every bad frame makes the call-state parser return null.
        Assert.Null(cmd.HandleReadHuJiaoStateResponse(Hex(hex), "t", "s", "c"));
        // The 0x4F case has a checksum that is correct for its bytes, so it is rejected only
        // because its code does not match ACTION_READ_CALL_STATE.
        Assert.StartsWith(reason, cmd.CheckReceiceData(Hex(hex), SPGWJ100ACmd.ACTION_READ_CALL_STATE)["DataNotCorrectReason"]);
    }
}
