/*
 * Builds request frames for one device family and turns the replies into dictionaries keyed by
 * names the caller supplies. Each Get...Cmd method parses a hex template into a byte list. Most of
 * them then insert the target and local addresses at indices 1 and 3 and put any payload after the
 * fixed header. Last comes a check value computed over every byte before it: two Crc16 bytes for
 * the frames whose product byte is 0A, or one CalcSum byte for those with 0C. Each
 * Handle...Response method first runs the reply through an inherited checker and returns null
 * unless it reports "true", then reads fields at fixed offsets starting at index 10.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    /// <summary>
    /// Relies on inherited helpers (HexStringToByte, ULongToByte, Crc16, CalcSum, the
    /// byte-combining readers and two reply checkers). Every frame layout lives in a string
    /// template plus the insert indices that follow it, so a layout change means editing both
    /// together.
    /// </summary>
    public class SPSBJD02CCmd : BaseCmd
    {
        /// <summary>
        /// Readonly instance value handed to the base checker by CheckReceiceData. The templates do
        /// not read it and spell 0A (or 0C for the LORA frames) at index 5 themselves, so changing
        /// it does not change outgoing frames.
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x0A;
        

        #region 设备地址
        /// <summary>
        /// 读设备地址指令
        /// </summary>
        public const int ACTION_READ_DEVICE_ADDRESS = 0x41;
        /// <summary>
        /// 设置设备地址指令
        /// </summary>
        public const int ACTION_WRITE_DEVICE_ADDRESS = 0x61;
        #endregion
        #region 设备参数
        /// <summary>
        /// 读设备参数
        /// </summary>
        public const int ACTION_READ_DEVICE_PARAM = 0x50;
        /// <summary>
        /// 写设备参数
        /// </summary>
        public const int ACTION_WRITE_DEVICE_PARAM = 0x70;
        #endregion
        #region 设备通道
        /// <summary>
        /// 读设备通道参数
        /// </summary>
        public const int ACTION_READ_DEVICE_CHANNEL = 0x50;
        /// <summary>
        /// 写设备通道参数
        /// </summary>
        public const int ACTION_WRITE_DEVICE_CHANNEL = 0x70;
        #endregion
        #region 485参数
        /// <summary>
        /// 读485参数
        /// </summary>
        public const int ACTION_READ_RS485_PARAM = 0x50;
        /// <summary>
        /// 写485参数
        /// </summary>
        public const int ACTION_WRITE_RS485_PARAM = 0x70;
        #endregion
        #region 读版本号
        /// <summary>
        /// 读版本号
        /// </summary>
        public const int ACTION_READ_VERSION_PARAM = 0x56;
        #endregion
        #region 读设备状态
        /// <summary>
        /// 读设备状态
        /// </summary>
        public const int ACTION_READ_DEVICE_STATE = 0x43;
        #endregion
        #region 无线通讯参数
        /// <summary>
        /// 读无线通讯参数
        /// </summary>
        public const int ACTION_READ_WRILESS_PARAM = 0x50;
        /// <summary>
        /// 写无线通讯参数
        /// </summary>
        public const int ACTION_WRITE_WRILESS_PARAM = 0x70;
        #endregion
        #region 433参数
        /// <summary>
        /// 读433参数
        /// </summary>
        public const int ACTION_READ_RF433_PARAM = 0x50;
        /// <summary>
        /// 写433参数
        /// </summary>
        public const int ACTION_WRITE_RF433_PARAM = 0x70;
        #endregion
        #region LORA参数
        /// <summary>
        /// 读LORA通道
        /// </summary>
        public const int ACTION_READ_LORA_CHANNEL = 0x50;
        /// <summary>
        /// 写LORA参数
        /// </summary>
        public const int ACTION_WRITE_LORA_PARAM = 0x70;
        #endregion
        #region
        /// <summary>
        /// 读LORA速率
        /// </summary>
        public const int ACTION_READ_LORA_MBPS = 0x50;
        /// <summary>
        /// 写LORA速率
        /// </summary>
        public const int ACTION_WRITE_LORA_MBPS = 0x70;
        #endregion
        /// <summary>
        /// Several action codes share 0x50 for reads and 0x70 for writes, these two included. In
        /// the templates, the byte at index 9 (03, 04, 05, 01, 02, 0D and so on) is what separates
        /// those commands; the reset frame carries 02 there and the save frame 01.
        /// </summary>
        public const int ACTION_LORA_RESET = 0x70;
        public const int ACTION_SAVE_PARAM = 0x70;

        /// <summary>
        /// 验证接收到的数据的前缀是否正确
        /// </summary>
        /// <param name="data"></param>
        /// <param name="expectFuntionCode"></param>
        /// <returns></returns>
        public new Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            // Passes PRODUCT_CODE as the third argument to the base checker and forwards a null
            // expectFuntionCode unchanged. Being declared with new and not override, this version
            // is only picked when the call is made on a SPSBJD02CCmd-typed reference. Only the
            // RF433 and the two LORA handlers below go through it; the rest call
            // CRC_Check_ReceiceData.
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }
        /// <summary>
        /// 获取读设备地址指令
        /// </summary>
        /// <returns></returns>
        public byte[] GetReadDeviceAddressCmd()
        {
            // All four address bytes are FF here instead of caller addresses, so this request
            // takes no parameters; the template yields ten bytes, from 3A to the 00 at index 9.
            string cmd = "3A FF FF FF FF 0A 41 00 01 00      ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            // The check is computed over the whole frame including the leading 3A, so it has to
            // come after every payload byte is in place, or it would not cover them.
            byte[] crc = Crc16(buf.ToArray());
            // Element 1 of the Crc16 result goes out first at index 10 and element 0 at index 11.
            // Every Crc16 command here keeps this order; this one ends up 12 bytes long.
            buf.Insert(10, crc[1]);
            buf.Insert(11, crc[0]);
            return buf.ToArray();
        }

        /// <summary>
        /// 处理设备地址响应，返回一个字典，类型为<地址序号,地址数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadDeviceAddressResponse(byte[] Data, List<string> keys)
        {
            Dictionary<string, uint> dict = new Dictionary<string, uint>();

            // The frame is validated before keys is looked at, so a bad reply returns null
            // whatever keys holds. The indexer expects the checker's result to contain a
            // "DataCorrect" entry.
            if (CRC_Check_ReceiceData(Data)["DataCorrect"] == "true")
            {
                // An empty list yields null, but keys[0] and keys[1] are both read, so a one-entry
                // list throws ArgumentOutOfRangeException. Two equal names throw ArgumentException
                // from Dictionary.Add.
                if (keys.Count <= 0)
                    return null;
                // The target address comes from bytes 10–11 and the local address from 12–13, the
                // same offsets GetWriteDeviceAddressCmd writes them to, each with two zero bytes
                // in front for BytesToUInt. Data must hold at least 14 bytes.
                dict.Add(keys[0], BytesToUInt(0x00, 0x00, Data[10], Data[11]));//目标地址
                dict.Add(keys[1], BytesToUInt(0x00, 0x00, Data[12], Data[13]));//本机地址
                return dict;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取写设备地址指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetWriteDeviceAddressCmd(uint TargetAddress, uint LocalAddress)
        {
            // Like the read form, this uses FF in the header address slots and carries the
            // caller's addresses in the payload. The 00 05 pair counts the bytes from index 9 to
            // the end of the payload: the 00 at index 9 plus four address bytes.
            string cmd = "3A FF FF FF FF 0A 61 00 05 00                   ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            // Index 10 is the end of the ten-byte template, so these inserts append. TargetAddress
            // lands at 10–11 and LocalAddress at 12–13, two bytes each from ULongToByte.
            buf.InsertRange(10, ULongToByte(TargetAddress, 2));
            buf.InsertRange(12, ULongToByte(LocalAddress, 2));
            byte[] crc = Crc16(buf.ToArray());
            // The CRC goes after the payload at 14 and 15, making a 16-byte frame.
            buf.Insert(14, crc[1]);
            buf.Insert(15, crc[0]);
            return buf.ToArray();
        }

        /// <summary>
        /// 获取读设备参数指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetReadDeviceParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Blank runs mark where the address bytes go. The parsed template is six bytes (3A 0A
            // 50 00 01 03), and the two inserts make it 3A, target (2), local (2), 0A, 50, 00, 01,
            // 03. Sub-code 03 at index 9 selects the parameter block.
            string cmd = "3A             0A 50 00 01 03      ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            // Inserting at 3 relies on the target insert having already shifted the rest by two.
            // With the lines swapped, the local address would land after 0A 50 instead of at 3–4.
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            byte[] crc = Crc16(buf.ToArray());
            // With no payload, the CRC sits at 10–11, right after the sub-code.
            buf.Insert(10, crc[1]);
            buf.Insert(11, crc[0]);
            return buf.ToArray();
        }
        /// <summary>
        /// 处理设备参数响应，返回一个字典，类型为<参数序号,参数数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, float> HandleReadDeviceParamResponse(byte[] Data, List<string> keys)
        {
            Dictionary<string, float> dict = new Dictionary<string, float>();

            // Same validate-then-read order as the address handler: a failed check returns null
            // before keys is used.
            if (CRC_Check_ReceiceData(Data)["DataCorrect"] == "true")
            {
                // Only an empty list returns null. Fifteen keys are read (keys[0] to keys[14]), so
                // a shorter non-empty list throws, and the reply must reach index 33.
                if (keys.Count <= 0)
                    return null;
                // Two-byte fields pass their bytes after two zero pads and are divided by 100 as
                // float; a raw 22050 from BytesToShort becomes 220.5.
                dict.Add(keys[0], BytesToShort(0x00, 0x00, Data[10], Data[11]) / (float)100);//A相电压
                dict.Add(keys[1], BytesToShort(0x00, 0x00, Data[12], Data[13]) / (float)100);//B相电压
                dict.Add(keys[2], BytesToShort(0x00, 0x00, Data[14], Data[15]) / (float)100);//C相电压
                // One-byte fields, such as the two line values here, get three zero pads but the
                // same division by 100.
                dict.Add(keys[3], BytesToShort(0x00, 0x00, 0x00, Data[16]) / (float)100);//AB线
                dict.Add(keys[4], BytesToShort(0x00, 0x00, 0x00, Data[17]) / (float)100);//BC线

                dict.Add(keys[5], BytesToShort(0x00, 0x00, Data[18], Data[19]) / (float)100);//A相电流
                dict.Add(keys[6], BytesToShort(0x00, 0x00, Data[20], Data[21]) / (float)100);//B相电流
                dict.Add(keys[7], BytesToShort(0x00, 0x00, Data[22], Data[23]) / (float)100);//C相电流

                // The offsets continue without gaps, 10 through 33, and match the widths
                // GetWriteDeviceParamCmd writes.
                dict.Add(keys[8], BytesToShort(0x00, 0x00, 0x00, Data[24]) / (float)100);//温度
                dict.Add(keys[9], BytesToShort(0x00, 0x00, 0x00, Data[25]) / (float)100);//湿度

                dict.Add(keys[10], BytesToShort(0x00, 0x00, Data[26], Data[27]) / (float)100);//冻结有功
                dict.Add(keys[11], BytesToShort(0x00, 0x00, Data[28], Data[29]) / (float)100);//冻结无功
                dict.Add(keys[12], BytesToShort(0x00, 0x00, Data[30], Data[31]) / (float)100);//控制回路2输入

                dict.Add(keys[13], BytesToShort(0x00, 0x00, 0x00, Data[32]) / (float)100);//报警
                dict.Add(keys[14], BytesToShort(0x00, 0x00, 0x00, Data[33]) / (float)100);//互感器变比

                return dict;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取写设备参数指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <param name="Data">数据值，顺序如下：
        /// <AV><BV><CV><AB><BC>
        /// <AA><BA><CA>
        /// <Temp><Hum>
        /// <Freeze_AP><Freeze_NP><Num_in><Allarm>
        /// <CT>
        /// </param>
        /// <returns></returns>
        public byte[] GetWriteDeviceParamCmd(uint TargetAddress, uint LocalAddress, List<uint> Data)
        {
            // Sub-code 03 matches GetReadDeviceParamCmd, and 00 19 counts the sub-code plus 24
            // payload bytes (25). Data needs at least fifteen entries, in the order listed above;
            // a shorter list throws.
            string cmd = "3A             0A 70 00 19 03                   ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Each insert lands at the current end of the list, so the widths
            // 2,2,2,1,1,2,2,2,1,1,2,2,2,1,1 must stay in step with the indices. They mirror the
            // offsets HandleReadDeviceParamResponse reads. Values go out as given, without the
            // scaling by 100 that the reader applies.
            buf.InsertRange(10, ULongToByte(Data[0], 2));
            buf.InsertRange(12, ULongToByte(Data[1], 2));
            buf.InsertRange(14, ULongToByte(Data[2], 2));
            buf.InsertRange(16, ULongToByte(Data[3], 1));
            buf.InsertRange(17, ULongToByte(Data[4], 1));
            buf.InsertRange(18, ULongToByte(Data[5], 2));
            buf.InsertRange(20, ULongToByte(Data[6], 2));
            buf.InsertRange(22, ULongToByte(Data[7], 2));
            buf.InsertRange(24, ULongToByte(Data[8], 1));
            buf.InsertRange(25, ULongToByte(Data[9], 1));
            buf.InsertRange(26, ULongToByte(Data[10], 2));
            buf.InsertRange(28, ULongToByte(Data[11], 2));
            buf.InsertRange(30, ULongToByte(Data[12], 2));
            buf.InsertRange(32, ULongToByte(Data[13], 1));
            buf.InsertRange(33, ULongToByte(Data[14], 1));
            // The CRC covers all 34 bytes and is inserted at 34–35, giving a 36-byte frame.
            byte[] crc = Crc16(buf.ToArray());
            buf.Insert(34, crc[1]);
            buf.Insert(35, crc[0]);
            return buf.ToArray();
        }

        /// <summary>
        /// 获取读设备通道指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetReadDeviceChannelCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same shape as the parameter read, with sub-code 04 at index 9 selecting the channel
            // block.
            string cmd = "3A             0A 50 00 01 04      ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            byte[] crc = Crc16(buf.ToArray());
            buf.Insert(10, crc[1]);
            buf.Insert(11, crc[0]);
            return buf.ToArray();
        }
        /// <summary>
        /// 处理通道参数响应，返回一个字典，类型为<通道序号,通道数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadDeviceChannelResponse(byte[] Data, List<string> keys)
        {
            Dictionary<string, uint> dict = new Dictionary<string, uint>();

            // A failed check returns null; keys is only looked at afterwards.
            if (CRC_Check_ReceiceData(Data)["DataCorrect"] == "true")
            {
                if (keys.Count <= 0)
                    return null;
                // Each channel is one byte at 10 through 15, widened to uint. Six keys are needed
                // and the reply must be at least 16 bytes.
                dict.Add(keys[0], (uint)Data[10]);//CH1
                dict.Add(keys[1], (uint)Data[11]);//CH2
                dict.Add(keys[2], (uint)Data[12]);//CH3
                dict.Add(keys[3], (uint)Data[13]);//CH4
                dict.Add(keys[4], (uint)Data[14]);//CH5
                dict.Add(keys[5], (uint)Data[15]);//CH6
                return dict;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取写设备通道指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <param name="Data">数据值，顺序如下：
        /// <Channel1><Channel2>
        /// <Channel3><Channel4>
        /// <Channel5><Channel6>
        /// </param>
        /// <returns></returns>
        public byte[] GetWriteDeviceChannelCmd(uint TargetAddress, uint LocalAddress, List<uint> Data)
        {
            // 00 07 counts sub-code 04 plus six channel bytes.
            string cmd = "3A             0A 70 00 07 04                   ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Casting uint to byte keeps only the low 8 bits in the default unchecked context, so
            // 300 would be sent as 44. Data needs six entries.
            buf.Insert(10, (byte)Data[0]);
            buf.Insert(11, (byte)Data[1]);
            buf.Insert(12, (byte)Data[2]);
            buf.Insert(13, (byte)Data[3]);
            buf.Insert(14, (byte)Data[4]);
            buf.Insert(15, (byte)Data[5]);
            byte[] crc = Crc16(buf.ToArray());
            // The CRC goes at 16–17, for 18 bytes in all.
            buf.Insert(16, crc[1]);
            buf.Insert(17, crc[0]);
            return buf.ToArray();
        }

        /// <summary>
        /// 获取读485参数指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetReadRS485ParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Sub-code 05 at index 9 selects the RS485 block.
            string cmd = "3A             0A 50 00 01 05      ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            byte[] crc = Crc16(buf.ToArray());
            buf.Insert(10, crc[1]);
            buf.Insert(11, crc[0]);
            return buf.ToArray();
        }
        /// <summary>
        /// 处理参数响应，返回一个字典，类型为<参数序号,参数数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadRS485ParamResponse(byte[] Data, List<string> keys)
        {
            Dictionary<string, uint> dict = new Dictionary<string, uint>();

            if (CRC_Check_ReceiceData(Data)["DataCorrect"] == "true")
            {
                if (keys.Count <= 0)
                    return null;
                // The baud setting is at 10 and the data setting at 11, the offsets the write
                // command uses, each taken as the raw byte value. Two keys are needed.
                dict.Add(keys[0], (uint)Data[10]);//波特率
                dict.Add(keys[1], (uint)Data[11]);//数据
                return dict;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取写485参数指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <param name="Data">数据值，顺序如下：
        /// <BRate><DataLen></DataLen>
        /// </param>
        /// <returns></returns>
        public byte[] GetWriteRS485ParamCmd(uint TargetAddress, uint LocalAddress, List<uint> Data)
        {
            // 00 03 counts sub-code 05 plus two one-byte values. Data[0] and Data[1] are cut to
            // their low byte.
            string cmd = "3A             0A 70 00 03 05            ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            buf.Insert(10, (byte)Data[0]);
            buf.Insert(11, (byte)Data[1]);
            byte[] crc = Crc16(buf.ToArray());
            // The CRC goes at 12–13, for a 14-byte frame.
            buf.Insert(12, crc[1]);
            buf.Insert(13, crc[0]);
            return buf.ToArray();
        }

        /// <summary>
        /// 获取读版本号指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetReadVersionCmd(uint TargetAddress, uint LocalAddress)
        {
            // Action 0x56 with sub-code 01 at index 9 and no payload.
            string cmd = "3A             0A 56 00 01 01    ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            byte[] crc = Crc16(buf.ToArray());
            buf.Insert(10, crc[1]);
            buf.Insert(11, crc[0]);
            return buf.ToArray();
        }
        /// <summary>
        /// 处理版本号响应，返回一个字典，类型为<版本号序号,版本号数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadVersionResponse(byte[] Data, List<string> keys)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (CRC_Check_ReceiceData(Data)["DataCorrect"] == "true")
            {
                if (keys.Count <= 0)
                    return null;
                // The software version is built from bytes 10 and 11 and the hardware version from
                // 12 and 13. Each single byte is rendered through ByteToHexString, and the two are
                // joined as V, first part, dot, second part. Two keys are needed.
                dict.Add(keys[0], "V" + ByteToHexString(Data.Skip(10).Take(1).ToArray())+ "."+ ByteToHexString(Data.Skip(11).Take(1).ToArray()));//软件版本
                dict.Add(keys[1], "V" + ByteToHexString(Data.Skip(12).Take(1).ToArray())+ "." + ByteToHexString(Data.Skip(13).Take(1).ToArray()));//硬件版本
                return dict;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取读设备状态指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetReadDeviceStatusCmd(uint TargetAddress, uint LocalAddress)
        {
            // Action 0x43. Sub-code 03 is the same byte the parameter read uses, so only the
            // action code tells the two requests apart.
            string cmd = "3A             0A 43 00 01 03      ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            byte[] crc = Crc16(buf.ToArray());
            buf.Insert(10, crc[1]);
            buf.Insert(11, crc[0]);
            return buf.ToArray();
        }
        /// <summary>
        /// 处理设备状态响应，返回一个字典，类型为<参数序号,参数数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, float> HandleReadDeviceStatusResponse(byte[] Data, List<string> keys)
        {
            Dictionary<string, float> dict = new Dictionary<string, float>();

            if (CRC_Check_ReceiceData(Data)["DataCorrect"] == "true")
            {
               // Null is returned here only when at most 15 keys and fewer than 36 bytes hold
               // together. The reads below use keys[0] to keys[14] and bytes up to index 33, and
               // there is no separate empty-keys check.
               if (keys.Count <= 15 && Data.Length < 36) return null;
                // The frequency and the state fields are single bytes taken as whole values. The
                // two-byte fields are divided by 100, so a raw 900 becomes 9. The offsets run
                // without gaps from 10 to 33.
                dict.Add(keys[0], BytesToShort(0x00, 0x00, 0x00, Data[10]));//频率
                dict.Add(keys[1], BytesToShort(0x00, 0x00, Data[11], Data[12])/ (float)100);//功率因数
                dict.Add(keys[2], BytesToShort(0x00, 0x00, 0x00, Data[13]));//相位A状态
                dict.Add(keys[3], BytesToShort(0x00, 0x00, Data[14], Data[15]) / (float)100);//相位A电压
                dict.Add(keys[4], BytesToShort(0x00, 0x00, Data[16], Data[17]) / (float)100);//相位A电流
                dict.Add(keys[5], BytesToShort(0x00, 0x00, 0x00, Data[18]));//相位B状态
                dict.Add(keys[6], BytesToShort(0x00, 0x00, Data[19], Data[20]) / (float)100);//相位B电压
                dict.Add(keys[7], BytesToShort(0x00, 0x00, 0x00, Data[21]));//相位C状态
                dict.Add(keys[8], BytesToShort(0x00, 0x00, Data[22], Data[23]) / (float)100);//相位C电压
                dict.Add(keys[9], BytesToShort(0x00, 0x00, Data[24], Data[25]) / (float)100);//相位C电流
                dict.Add(keys[10], BytesToShort(0x00, 0x00, 0x00, Data[26]));//输入状态
                dict.Add(keys[11], BytesToShort(0x00, 0x00, Data[27], Data[28]) / (float)100);//有功功率
                dict.Add(keys[12], BytesToShort(0x00, 0x00, 0x00, Data[29]));//插线状态
                dict.Add(keys[13], BytesToShort(0x00, 0x00, Data[30], Data[31]) / (float)100);//无功功率
                dict.Add(keys[14], BytesToShort(0x00, 0x00, Data[32], Data[33]) / (float)100);//电量

                return dict;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取读无线参数指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetReadWrilessParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Sub-code 01 at index 9 selects the wireless setting; the frame is ten bytes before
            // the CRC and twelve after.
            string cmd = "3A             0A 50 00 01 01    ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            byte[] crc = Crc16(buf.ToArray());
            buf.Insert(10, crc[1]);
            buf.Insert(11, crc[0]);
            return buf.ToArray();
        }
        /// <summary>
        /// 处理无线参数响应，返回一个字典，类型为<参数序号,参数数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadWrilessResponse(byte[] Data, string key)
        {
            Dictionary<string, uint> dict = new Dictionary<string, uint>();

            if (CRC_Check_ReceiceData(Data)["DataCorrect"] == "true")
            {
                // Only the mode byte at index 10 is returned, under the single key; there is no
                // key count to check.
                dict.Add(key, (uint)Data[10]);//无线模式
                return dict;
            }
            else
                return null;
        }
        /// <summary>
        /// 获取写无线参数指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <param name="Model">数据值，无线模式</param>
        /// <returns></returns>
        public byte[] GetWriteWrilessParamCmd(uint TargetAddress, uint LocalAddress, uint Model)
        {
            // 00 02 counts sub-code 01 plus the one mode byte at index 10, which keeps only the
            // low 8 bits of Model.
            string cmd = "3A             0A 70 00 02 01         ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            buf.Insert(10, (byte)Model);
            byte[] crc = Crc16(buf.ToArray());
            // The CRC goes at 11–12, for 13 bytes in all.
            buf.Insert(11, crc[1]);
            buf.Insert(12, crc[0]);
            return buf.ToArray();
        }

        /// <summary>
        /// 获取读433参数指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetReadRF433ParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Sub-code 02 at index 9 selects the RF433 block.
            string cmd = "3A             0A 50 00 01 02    ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            byte[] crc = Crc16(buf.ToArray());
            buf.Insert(10, crc[1]);
            buf.Insert(11, crc[0]);
            return buf.ToArray();
        }

        /// <summary>
        /// 处理433参数响应，返回一个字典，类型为<参数序号,参数数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadRF433ParamResponse(byte[] Data, List<string> keys)
        {
            Dictionary<string, uint> dict = new Dictionary<string, uint>();

            // Validated through CheckReceiceData, so PRODUCT_CODE goes to the base checker with no
            // expected function code. The handlers above use CRC_Check_ReceiceData instead.
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                if (keys.Count <= 0)
                    return null;
                // The mode is taken from byte 10 and the channel from byte 11. Two keys are
                // needed.
                dict.Add(keys[0], (uint)Data[10]);//模式
                dict.Add(keys[1], (uint)Data[11]);//信道
                return dict;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取写433参数指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <param name="Model">数据值</param>
        /// <returns></returns>
        public byte[] GetWriteRF433ParamCmd(uint TargetAddress, uint LocalAddress, uint Model)
        {
            // The 00 after sub-code 02 is a literal payload byte. After the address inserts it
            // sits at index 10, and inserting Model at 10 pushes it to 11, so the frame sends
            // Model and then a fixed zero, as counted by 00 03.
            string cmd = "3A             0A 70 00 03 02    00      ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            buf.Insert(10, (byte)Model);
            byte[] crc = Crc16(buf.ToArray());
            // The CRC goes at 12–13, after both payload bytes.
            buf.Insert(12, crc[1]);
            buf.Insert(13, crc[0]);
            return buf.ToArray();
        }

        /// <summary>
        /// 获取读LORA通道指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetReadLoraChannelCmd(uint TargetAddress, uint LocalAddress)
        {
            // The product byte here is 0C, not 0A, and these LORA frames end with one CalcSum byte
            // appended instead of two CRC bytes. Sub-code 03 selects the channel; the frame is ten
            // bytes before the sum and eleven after.
            string cmd = "3A             0C 50 00 01 03   ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            buf.Add(CalcSum(buf.ToArray()));
            return buf.ToArray();
        }
        /// <summary>
        /// 处理Lora参数响应，返回一个字典，类型为<参数序号,参数数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadLoraChannelResponse(byte[] Data, string key1)
        {
            Dictionary<string, uint> dict = new Dictionary<string, uint>();

            // Validated with CheckReceiceData, which passes PRODUCT_CODE 0x0A to the base checker,
            // while the LORA requests carry 0C at index 5.
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // The value comes from index 11, not 10. Only that one byte is returned, under
                // key1.
                uint Rworm = Data[11];
                dict.Add(key1, Rworm);//读功率
                return dict;
            }
            else
                return null;
        }
        /// <summary>
        /// 获取写LORA通道指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <param name="v1">数据值，顺序如下：通道数据
        /// <Channel>
        /// </param>
        /// <returns></returns>
        public byte[] GetWriteLoraChannelCmd(uint TargetAddress, uint LocalAddress, uint v1)
        {
            // 00 02 counts sub-code 03 plus the channel byte. v1 is inserted at 10, the end of the
            // list, keeping only its low 8 bits.
            string cmd = "3A             0C 70 00 02 03     ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            buf.Insert(10, (byte)v1);
            // CalcSum covers every byte before it, the channel value included, so it has to be
            // appended last.
            buf.Add(CalcSum(buf.ToArray()));
            return buf.ToArray();
        }
        /// <summary>
        /// 获取读LORA速率指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetReadLoraMbpsCmd(uint TargetAddress, uint LocalAddress)
        {
            // Sub-code 0D at index 9 selects the rate setting.
            string cmd = "3A             0C 50 00 01 0D   ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            buf.Add(CalcSum(buf.ToArray()));
            return buf.ToArray();
        }
        /// <summary>
        /// 处理Lora速率响应，返回一个字典，类型为<参数序号,参数数值>
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadLoraMbpsResponse(byte[] Data, List<string> keys)
        {
            Dictionary<string, uint> dict = new Dictionary<string, uint>();

            // The keys list is never checked. Two entries are required, and an empty list throws
            // ArgumentOutOfRangeException instead of returning null.
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Bytes 10 and 11 are both returned as raw byte values.
                dict.Add(keys[0], (uint)Data[10]);//Mbps
                dict.Add(keys[1], (uint)Data[11]);//Mbps
                return dict;
            }
            else
                return null;
        }
        /// <summary>
        /// 获取写LORA速率指令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <param name="mbps">数据值，顺序如下：速率数据
        /// <MBPS>
        /// </param>
        /// <returns></returns>
        public byte[] GetWriteLoraMbpsCmd(uint TargetAddress, uint LocalAddress, uint mbps)
        {
            // Same layout as the channel write, with sub-code 0D.
            string cmd = "3A             0C 70 00 02 0D     ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Add appends at index 10, the same position Insert(10) would give on this ten-byte
            // list; only the low 8 bits of mbps are kept.
            buf.Add((byte)mbps);
            buf.Add(CalcSum(buf.ToArray()));
            return buf.ToArray();
        }
        /// <summary>
        /// 获取LORA重启
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetLoraResetmd(uint TargetAddress, uint LocalAddress)
        {
            // Sub-code 02 at index 9 and no payload, closed by one sum byte, for 11 bytes in all.
            string cmd = "3A             0C 70 00 01 02   ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            buf.Add(CalcSum(buf.ToArray()));
            return buf.ToArray();
        }

        /// <summary>
        /// 保存信道和速率
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本机地址</param>
        /// <returns></returns>
        public byte[] GetSaveParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Sub-code 01 at index 9; otherwise the same frame as the reset request, closed by one
            // sum byte.
            string cmd = "3A             0C 70 00 01 01   ";
            List<byte> buf = HexStringToByte(cmd).ToList();
            buf.InsertRange(1, ULongToByte(TargetAddress, 2));
            buf.InsertRange(3, ULongToByte(LocalAddress, 2));
            buf.Add(CalcSum(buf.ToArray()));
            return buf.ToArray();
        }

    }
}
