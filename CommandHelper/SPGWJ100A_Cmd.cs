/*
 * Builds request frames for a device reached by a target and a local address, and turns its reply
 * frames into string dictionaries. Every builder starts from a hex template and splices in the two
 * addresses and an action code at fixed offsets. It then appends a sequence or channel byte and
 * any payload, and finally a checksum from CalcSum over all bytes before it. The list-returning
 * builders emit one frame per channel or parameter slot, so callers send each element as its own
 * request. Each Handle method first runs the base reply check with the action it expects and the
 * product code, then reads fields from offset 9 onward under caller-chosen keys, returning null
 * when the check fails.
 */
namespace CommandHelper
{
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// Wraps the shared frame helpers of BaseCmd for one product; the only per-instance state is
    /// PRODUCT_CODE, and no method keeps data between calls.
    /// </summary>
    public class SPGWJ100ACmd : BaseCmd
    {
        /// <summary>
        /// Action codes are placed at frame offset 6. Each write code is its read code plus 0x20
        /// (0x44→0x64, 0x51→0x71, 0x4F→0x6F, 0x53→0x73). The count-value and output-state pairs
        /// also serve the parameter slots 11 and up, so replies for those slots carry the same
        /// action byte.
        /// </summary>
        public const int ACTION_READ_CARD_NUMBER = 0x44;
        public const int ACTION_WRITE_CARD_COUNT = 0x64;
        public const int ACTION_READ_COUNT_VALUE = 0x51;
        public const int ACTION_WRITE_COUNT_VALUE = 0x71;
        public const int ACTION_READ_OUTPUT_STATE = 0x4f;
        public const int ACTION_WRITE_OUTPUT_STATE = 0x6F;
        public const int ACTION_READ_CALL_STATE = 0x53;
        public const int ACTION_WRITE_CALL_STATE = 0x73;
        public const int ACTION_WRITE_CALL_PROJECT = 0x72;
        public const int ACTION_WRITE_EDIT_SWITCH = 0x70;
        /// <summary>
        /// Passed to the base reply check as the expected product byte. The outgoing templates
        /// hard-code the same 03 at offset 5, so changing this field alone changes what replies are
        /// accepted but not what is sent.
        /// </summary>
        public readonly byte PRODUCT_CODE = 3;

        #region 检查收到数据的正确性
        /// <summary>
        /// Binds the product code so every handler below checks replies against 3; a null
        /// expectFuntionCode passes no action to compare against.
        /// </summary>
        public Dictionary<string, string> CheckReceiceData(byte[] data,byte? expectFuntionCode=null)
        {
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }
        #endregion
          
        #region 动作： 读卡模式下读取卡回送上来的卡号

        /// <summary>
        ///  获取读去卡号指令
        /// </summary>
        /// <returns></returns>
        public byte[] GetReadCardContentCmd(uint TargetAddress, uint LocalAddress, uint XuHao)
        {
            // The template yields 3A 03 00 01. After the inserts below, the frame reads 3A,
            // target(2), local(2), 03, action, 00 01, sequence, checksum, so offsets 7–8 hold the
            // payload length (here 1 byte) and payload starts at offset 9. The insert order
            // matters because each index assumes the earlier inserts already happened.
            string Command = "3A             03    00 01      ";
            var cmdBuff = base.HexStringToByte(Command).ToList();
            cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
            cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
            // Index 6 lands between the 03 product byte and the 00 01 length field only because
            // both 2-byte addresses were inserted first.
            cmdBuff.InsertRange(6, base.ULongToByte( ACTION_READ_CARD_NUMBER, 1));
            // Only the low byte of XuHao is used, so values above 255 are cut to one byte.
            cmdBuff.Add(base.ULongToByte(XuHao, 1)[0]);
            // The checksum is computed over every byte built so far and appended last, so nothing
            // may be added after this line.
            cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
            return cmdBuff.ToArray();

        }

        /// <summary>
        /// 处理读取卡号的数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadCardContentResponse(byte[] Data,
            string CardNumberKey)
        {
            Dictionary<string, string> retDict = new Dictionary<string, string>();
            // A failed check returns null rather than an empty dictionary, so callers must test
            // for null before reading the key.
            if (CheckReceiceData(Data, ACTION_READ_CARD_NUMBER)["DataCorrect"] == "true")
            {
                string cardNumber = "";
                // Offset 9 is the card-type byte: 3 takes 8 bytes as hex, 1 takes 4 bytes as hex,
                // and any other value decodes 4 bytes as a decimal number. The reply must
                // therefore be at least 18 bytes long for type 3 and 14 bytes long otherwise.
                if (Data[9] == 3)//IC卡
                {
                    cardNumber = ByteToHexString(Data.Skip(10).Take(8).ToArray());
                }
                else if (Data[9] == 1)//感应卡
                {
                    cardNumber = ByteToHexString(Data.Skip(10).Take(4).ToArray());
                }
                else//其他卡
                {
                    // Unlike the two hex branches, this branch assembles bytes 10–13 into one
                    // unsigned integer and prints it in decimal.
                    cardNumber = (base.BytesToUInt(Data[10], Data[11], Data[12], Data[13])).ToString();
                }

                retDict.Add(CardNumberKey, cardNumber);
                return retDict;
            }
            // Also reached when DataCorrect is anything other than the exact string "true".
            return null;
           
                
        }

        #endregion

        #region 动作：  计数模式下写次数到设备

        /// <summary>
        /// 获取写入一路卡次数的指令
        /// </summary>
        /// <returns></returns>
        public byte[] GetWriteCardContentCmd(uint TargetAddress, uint LocalAddress, uint CardCountKey,uint XuHao)
        {
            // The length field 00 05 covers 1 sequence byte plus a 4-byte count, giving a 15-byte
            // frame after the checksum is added.
            string Command = "3A             03    00 05                 ";
            var cmdBuff = base.HexStringToByte(Command).ToList();
            cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
            cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
            cmdBuff.InsertRange(6, base.ULongToByte( ACTION_WRITE_CARD_COUNT, 1));
            // Index 9 is the current end of the list, so this insert and the next behave as
            // appends: the sequence byte goes at offset 9 and the 4-byte count at offsets 10–13.
            cmdBuff.InsertRange(9, base.ULongToByte(XuHao, 1));
            cmdBuff.InsertRange(10, base.ULongToByte(CardCountKey, 4));
            cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
            return cmdBuff.ToArray();

        }

        #endregion

        #region 动作：计数模式下读取设备的计数值

        /// <summary>
        /// 返回读取计数值的命令列表
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetReadCountContentCmd(uint TargetAddress, uint LocalAddress)
        {
            List<byte[]> retList = new List<byte[]>();
            // One frame per counting channel, with sequence 1 and 2. The matching handler reports
            // which channel answered from offset 9.
            byte[] xuHao = { 1, 2 };
            for (int i = 0; i < xuHao.Length; i++)
            {
            string Command = "3A             03    00 01     ";
            var cmdBuff = base.HexStringToByte(Command).ToList();
            cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
            cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
            cmdBuff.InsertRange(6, base.ULongToByte( ACTION_READ_COUNT_VALUE, 1));
            // This is the sequence byte, which is the 1-byte payload declared by the template's 00
            // 01 length.
            cmdBuff.Add(xuHao[i]);
            cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
            retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }

        /// <summary>
        /// Reads offset 9 as the channel number and bytes 10–13 as a 32-bit count, so a valid reply
        /// needs at least 14 bytes. It returns null when the base check fails.
        /// </summary>
        public Dictionary<string, string> HandleReadCountContentResponse(byte[] Data,
            string TongDaoKey,
            string JiShuValueKey)
        {
            Dictionary<string, string> retDict = new Dictionary<string, string>();
            if (CheckReceiceData(Data, ACTION_READ_COUNT_VALUE)["DataCorrect"] == "true")
            {
                string tongDao = Data[9].ToString();

                string ivalue = (base.BytesToUInt(Data[10], Data[11], Data[12], Data[13])).ToString();
                retDict.Add(TongDaoKey, tongDao);
                retDict.Add(JiShuValueKey, ivalue);         
                return retDict;
            }
            return null;
        }

        #endregion

        #region 动作： 计数模式下写入设备计数值

        /// <summary>
        /// 返回写入计数值的命令列表
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetWriteCountContentCmd(uint TargetAddress, uint LocalAddress,List<uint> idata)
        {
            List<byte[]> retList = new List<byte[]>();
            // Sends the counts for channels 1 and 2, so idata needs at least two entries; idata[0]
            // goes to channel 1.
            byte[] xuHao = { 1, 2 };
            for (int i = 0; i < xuHao.Length; i++)
            {
                string Command = "3A             03    00 05                 ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_WRITE_COUNT_VALUE, 1));
                cmdBuff.Add(xuHao[i]);
                // A 4-byte count follows the sequence byte, which matches the length 00 05.
                cmdBuff.AddRange(base.ULongToByte(idata[i], 4));
                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
                retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }

        #endregion

        #region 动作：计数模式读取计数步长、间隔、闭合

        /// <summary>
        /// 返回读取计数参数的命令列表
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetReadJiShuParamsCmd(uint TargetAddress, uint LocalAddress)
        {
            List<byte[]> retList = new List<byte[]>();
            // Slots 11 and 12 reuse the count read action 0x51, so the slot number in the payload
            // selects parameters instead of the count value.
            byte[] xuHao = { 11, 12};
            for (int i = 0; i < xuHao.Length; i++)
            {
                string Command = "3A             03    00 01      ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_READ_COUNT_VALUE, 1));
                cmdBuff.Add(xuHao[i]);
                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
                retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }

        /// <summary>
        /// 处理计数步长、间隔、闭合
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadJiShuParamsResponse(byte[] Data,
            string TongDaoKey,
            string BuChangKey,
            string JianGeKey,
            string BiHeKey)
        {
            Dictionary<string, string> retDict = new Dictionary<string, string>();
            // Both count replies and parameter replies carry 0x51, so this check cannot tell them
            // apart; the caller must route each reply to the handler for the slot it requested.
            if (CheckReceiceData(Data, ACTION_READ_COUNT_VALUE)["DataCorrect"] == "true")
            {
                string tongDao = Data[9].ToString();
                // Each field is 2 bytes widened with two zero bytes: the step is at offsets 10–11,
                // the interval at 12–13 and the close value at 14–15, so a valid reply needs at
                // least 16 bytes.
                string buChang = (base.BytesToUInt(0, 0, Data[10], Data[11])).ToString();
                // The interval and close values are in hundredths. For example, a raw value of 150
                // becomes 1.50, always with two decimals from the "f2" format.
                string jianGe = (base.BytesToUInt(0, 0, Data[12], Data[13]) * 1.0 / 100).ToString("f2");
                string biHe = (base.BytesToUInt(0, 0, Data[14], Data[15]) * 1.0 / 100).ToString("f2");

                retDict.Add(TongDaoKey, tongDao);
                retDict.Add(BuChangKey, buChang);
                retDict.Add(JianGeKey, jianGe);
                retDict.Add(BiHeKey, biHe);
                return retDict;
            }
            return null;
        }

        /// <summary>
        /// 写入计数模式下的参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="istep"></param>
        /// <param name="interval"></param>
        /// <param name="iclose"></param>
        /// <returns></returns>
        public List<byte[]> GetWriteJiShuParamsCmd(uint TargetAddress,uint LocalAddress,List<uint> istep, List<uint> interval,List<uint> iclose)
        {
            List<byte[]> retList = new List<byte[]>();
            byte[] xuHao = { 11, 12 };
            for (int i = 0; i < xuHao.Length; i++)
            {
                // The length 00 07 covers the slot byte plus three 2-byte fields (step, interval,
                // close), in that order.
                string Command = "3A             03    00 07                        ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                // This uses the count write action with slots 11 and 12, mirroring the read side.
                // istep, interval and iclose each need at least two entries, and index 0 goes to
                // slot 11.
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_WRITE_COUNT_VALUE, 1));
                cmdBuff.Add(xuHao[i]);
                cmdBuff.AddRange(base.ULongToByte(istep[i], 2));
                cmdBuff.AddRange(base.ULongToByte(interval[i], 2));
                cmdBuff.AddRange(base.ULongToByte(iclose[i], 2));
                
                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
                retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }
        #endregion

        #region 动作：输出模式读取输出状态

        /// <summary>
        /// 返回读取输出状态的命令列表
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetReadShuChuStateCmd(uint TargetAddress, uint LocalAddress)
        {
            List<byte[]> retList = new List<byte[]>();
            // One frame per output channel, with sequence 1 to 4.
            byte[] xuHao = { 1, 2,3,4 };
            for (int i = 0; i < xuHao.Length; i++)
            {
                string Command = "3A             03    00 01     ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_READ_OUTPUT_STATE, 1));
                cmdBuff.Add(xuHao[i]);
                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
                retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }

        /// <summary>
        /// 处理输出状态
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadShuChuStateResponse(byte[] Data,
            string TongDaoKey,
            string OutputKey)
        {
            Dictionary<string, string> retDict = new Dictionary<string, string>();
            if (CheckReceiceData(Data, ACTION_READ_OUTPUT_STATE)["DataCorrect"] == "true")
            {
                string tongDao = Data[9].ToString();
                // Offset 10 is the channel's state byte, returned as its decimal value.
                string state = Data[10].ToString();

                retDict.Add(TongDaoKey, tongDao);
                retDict.Add(OutputKey, state);
                return retDict;
            }
            return null;
        }

        #endregion

        #region 动作：输出模式下写入输出状态

        /// <summary>
        /// 返回写入输出模式下输出状态的命令列表
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetWriteShuChuStateCmd(uint TargetAddress, uint LocalAddress, List<uint> idata)
        {
            List<byte[]> retList = new List<byte[]>();
            // Writes all four output channels at once, so idata needs at least four entries, each
            // sent as one state byte after the channel number (length 00 02).
            byte[] xuHao = { 1, 2,3,4 };
            for (int i = 0; i < xuHao.Length; i++)
            {
                string Command = "3A             03    00 02         ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_WRITE_OUTPUT_STATE, 1));
                cmdBuff.Add(xuHao[i]);
                cmdBuff.AddRange(base.ULongToByte(idata[i], 1));
                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
                retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }

        /// <summary>
        /// 返回写入输出状态中单个的命令
        /// </summary>
        /// <returns></returns>
        public byte[] GetWriteShuChuStateOneCmd(uint TargetAddress, uint LocalAddress, uint XuHao, uint stateVlue)
        {
            // Same frame as the list version, but for a single channel. XuHao and stateVlue are
            // cast to byte, so only their low 8 bits are sent.
            string Command = "3A             03    00 02         ";
            var cmdBuff = base.HexStringToByte(Command).ToList();
            cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
            cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
            cmdBuff.InsertRange(6, base.ULongToByte( ACTION_WRITE_OUTPUT_STATE, 1));
            cmdBuff.AddRange(new byte[]{(byte)XuHao, (byte)stateVlue});
            cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
            return cmdBuff.ToArray();
        }
        #endregion

        #region 动作：读取输出模式下输出参数

        /// <summary>
        /// 返回读取输出参数的命令列表
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetReadShuChuParamsCmd(uint TargetAddress, uint LocalAddress)
        {
            List<byte[]> retList = new List<byte[]>();
            // Slots 11 to 14 reuse the output read action 0x4F, so the slot number selects the
            // parameter record rather than the live state.
            byte[] xuHao = { 11, 12, 13, 14 };
            for (int i = 0; i < xuHao.Length; i++)
            {
                string Command = "3A             03    00 01      ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_READ_OUTPUT_STATE, 1));
                cmdBuff.Add(xuHao[i]);
                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
                retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }

        /// <summary>
        /// 处理输出参数：保存标识、开启时间、断开时间
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadShuChuParamsResponse(byte[] Data,
            string TongDaoKey,string SaveIdentKey,
            string OpenTimeKey,
            string BreakTimeKey)
        {
            Dictionary<string, string> retDict = new Dictionary<string, string>();
            if (CheckReceiceData(Data, ACTION_READ_OUTPUT_STATE)["DataCorrect"] == "true")
            {
                string tongDao = Data[9].ToString();
                string issave = Data[10].ToString();
                // The open and break times are single bytes in tenths. For example, a raw 25
                // becomes "2.5". Offsets 10–12 must be present, so a valid reply needs at least 13
                // bytes.
                string opentime = (base.BytesToUInt(00, 00, 00, Data[11])*1.0/10).ToString("f1");
                string breaktime = (base.BytesToUInt(00, 00, 00, Data[12])*1.0 / 10).ToString("f1");

                retDict.Add(TongDaoKey, tongDao);
                retDict.Add(SaveIdentKey, issave);
                retDict.Add(OpenTimeKey, opentime);
                retDict.Add(BreakTimeKey, breaktime);
                return retDict;
            }
            return null;
        }

        /// <summary>
        /// 返回写入输出参数的命令列表
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetWriteShuChuParamsCmd(uint TargetAddress,uint LocalAddress,List<uint> SaveIdentVlue, List<uint> OpenTimeVlue, List<uint> BreakTimeVlue)
        {
            List<byte[]> retList = new List<byte[]>();
            byte[] xuHao = { 11, 12, 13, 14 };
            for (int i = 0; i < xuHao.Length; i++)
            {
                // The length 00 04 covers the slot byte plus one byte each for the save flag, open
                // time and break time.
                string Command = "3A             03    00 04               ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_WRITE_OUTPUT_STATE, 1));
                // All three values are cast to byte with no scaling. Given the read side's
                // division by 10, a caller wanting 2.5 passes 25. Each list needs at least four
                // entries.
                cmdBuff.AddRange(new byte[]{xuHao[i],(byte)SaveIdentVlue[i],(byte)OpenTimeVlue[i], (byte)BreakTimeVlue[i]});      
                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
                retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }
        #endregion


        #region 动作：读取呼叫模式的状态
        /// <summary>
        /// 返回读取呼叫模式下的状态的命令列表
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetReadHuJiaoStateCmd(uint TargetAddress, uint LocalAddress)
        {
            List<byte[]> retList = new List<byte[]>();
            // One frame per call channel, with sequence 1 to 5.
            byte[] xuHao = { 1,2,3,4,5};
            for (int i = 0; i < xuHao.Length; i++)
            {
                string Command = "3A             03    00 01      ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_READ_CALL_STATE, 1));
                cmdBuff.Add(xuHao[i]);
                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
                retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }

        /// <summary>
        /// 处理呼叫状态
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadHuJiaoStateResponse(byte[] Data,
            string TongDaoKey,
            string SaveIdentKey,
            string CallStateKey)
        {
            Dictionary<string, string> retDict = new Dictionary<string, string>();
            if (CheckReceiceData(Data, ACTION_READ_CALL_STATE)["DataCorrect"] == "true")
            {
                string tongDao = Data[9].ToString();
                // Offset 10 is the save flag and offset 11 is the call state, both returned as
                // decimal byte values.
                string SaveState = Data[10].ToString();
                string CallState = Data[11].ToString();
                retDict.Add(TongDaoKey, tongDao);
                retDict.Add(SaveIdentKey, SaveState);
                retDict.Add(CallStateKey, CallState);
                return retDict;
            }
            return null;
        }
        #endregion


        #region 动作：呼叫模式下写入项目名称

        /// <summary>
        /// 返回呼叫模式下写入项目名称的命令列表
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetWriteXiangMuNameCmd(uint TargetAddress, uint LocalAddress, List<byte[]> byteConent)
        {
            List<byte[]> retList = new List<byte[]>();
            byte[] xuHao = { 1, 2, 3, 4,5 };
            for (int i = 0; i < xuHao.Length; i++)
            {
                // This template has only the high length byte 00. The low length byte is computed
                // per frame below, because the project name content varies in size.
                string Command = "3A             03    00                        ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_WRITE_CALL_PROJECT, 1));

                // The length low byte is 1 (the sequence byte) plus the content size; for example,
                // 6 content bytes give a length of 7. The byte cast keeps this exact only for
                // content up to 254 bytes. byteConent needs at least five entries, one for each
                // sequence 1 to 5.
                cmdBuff.AddRange(new byte[]{(byte)(1+byteConent[i].Length),xuHao[i] });
                // The content bytes are copied as given, with no encoding or padding applied here.
                cmdBuff.AddRange(byteConent[i]);


                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
                retList.Add(cmdBuff.ToArray());
            }
            return retList;
        }
        #endregion


        #region 动作：写入编辑开关

        /// <summary>
        /// 返回写入的命令，写1解锁，写2锁定
        /// </summary>
        /// <returns></returns>
        public byte[] GetWriteEditParasCmd(uint TargetAddress, uint LocalAddress,uint SwitchValue)
        {
                // The length 00 02 covers a fixed 06 byte already in the template plus the switch
                // value appended below.
                string Command = "3A             03    00 02 06      ";
                var cmdBuff = base.HexStringToByte(Command).ToList();
                cmdBuff.InsertRange(1, base.ULongToByte(TargetAddress, 2));
                cmdBuff.InsertRange(3, base.ULongToByte(LocalAddress, 2));
                cmdBuff.InsertRange(6, base.ULongToByte( ACTION_WRITE_EDIT_SWITCH, 1));
                // Only the low byte of SwitchValue is sent.
                cmdBuff.Add((byte)SwitchValue);
                cmdBuff.Add(CalcSum(cmdBuff.ToArray()));
            return cmdBuff.ToArray();
        }

        #endregion

        #region 动作：呼叫模式下放行
        public byte[] GetWriteCallStateCmd(byte[] TargetAddress, byte[] LocalAddress, byte RoadKey)
        {
            // This template already holds action 0x73 at what becomes offset 6, so no action
            // insert follows. The addresses arrive as raw byte arrays instead of numbers.
            string Command = "3A             03 73 00 01      ";
            var cmdBuff = base.HexStringToByte(Command).ToList();
            // The offsets 3 and 9 used after this assume TargetAddress and LocalAddress are
            // exactly 2 bytes each; other sizes shift the layout away from the other frames.
            cmdBuff.InsertRange(1, TargetAddress);
            cmdBuff.InsertRange(3, LocalAddress);
            // With two 2-byte addresses the list holds 9 bytes here, so inserting at 9 appends
            // RoadKey as the 1-byte payload.
            cmdBuff.Insert(9, RoadKey);           
            cmdBuff.Add(CalcSum(cmdBuff.ToArray()));

            return cmdBuff.ToArray();

        }
        #endregion 　　


        #region 字符串类型转换其他类型
        /// <summary>
        /// A string that fails to parse yields 0, because TryParse sets its out value to 0 on
        /// failure. This covers empty, null, negative or too large input, so a real 0 cannot be
        /// told apart from bad input.
        /// </summary>
        public uint strTouints(string str)
        {
            uint uintValue = 0;
            uint.TryParse(str, out uintValue);
            return uintValue;
        }

        /// <summary>
        /// The same rule applies here: any string int.TryParse rejects, including values outside
        /// the int range, returns 0.
        /// </summary>
        public int strToints(string str)
        {
            int intValue = 0;
            int.TryParse(str, out intValue);
            return intValue;
        }
        /// <summary>
        /// Parses with the current culture, so whether "1.5" or "1,5" is accepted depends on the
        /// machine's settings; rejected input returns 0.
        /// </summary>
        public double strTodouble(string str)
        {
            double intValue = 0;
            double.TryParse(str, out intValue);
            return intValue;
        }
        #endregion
    }
}
