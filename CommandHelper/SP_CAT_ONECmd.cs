/*
 * Builds request frames for a device addressed by a target and a local address, and checks and
 * parses the device's replies. Each addressed builder parses a hex template, puts two
 * target-address bytes at index 1 and two local-address bytes at index 3, ends up with the action
 * code at index 6, and appends CalcSum of every earlier byte as the final byte. Each response
 * handler first runs CheckReceiceData with its action code. It reads fields at fixed offsets only
 * when the returned DataCorrect entry is "true"; otherwise it returns null, or false for the
 * slave-address write. Requests start with 0x3A, while replies must start with 0x2A.
 * WriteNTPTestCmd is the exception: it returns a fixed sequence with no addresses or checksum.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommandHelper
{
    /// <summary>
    /// Overrides the base frame check; the hex parsing, byte conversion and checksum helpers used
    /// below are inherited from BaseCmd.
    /// </summary>
    public class SP_CAT_ONECmd : BaseCmd
    {

        public int PRODUCT_CODE = 0x01;
        /// <summary>
        /// 读从机地址
        /// </summary>
        public const int ACTION_READ_SLAVE_ADDRESS = 0x45;
        /// <summary>
        /// 写从机地址
        /// </summary>
        public const int ACTION_WRITE_SLAVE_ADDRESS = 0x46;
        //写IP参数
        public const int ACTION_WRITE_IP_PARAM = 0x54;
        //读人体传感器配置信息
        public const int ACTION_READ_SETINFO = 0x56;
        //读取终端实时状态参数
        public const int ACTION_READ_STATE_PARAM = 0x53;
        //写Flash参数
        public const int ACTION_WRITE_FLASH_PARAM = 0x70;
        //复位
        public const int ACTION_WRITE_RESRT_PARAM = 0x70;
        //读串口参数
        public const int ACTION_READ_SERIALPORT_PARAM = 0x48;
        //写串口参数
        public const int ACTION_WRITE_SERIALPORT_PARAM = 0x47;
        //读光耦采集模块供电停电后重启时间
        public const int ACTION_READ_RESTART_PARAM = 0x58;
        //写光耦采集模块供电停电后重启时间
        public const int ACTION_WRITE_RESTART_PARAM = 0x73;

        /// <summary>
        /// 核对响应数据
        /// </summary>
        public override Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null, byte? expectProductCode = null)
        {
            // Every return path adds exactly the two keys DataCorrect and DataNotCorrectReason.
            // Callers index DataCorrect directly, so both keys must be present on every path.
            Dictionary<string, string> res = new Dictionary<string, string>();
            // Checks run in order: empty, length under 5, lead byte, length under 7 (only when a
            // function code is expected), function code, checksum. The first failure returns, so
            // later checks can rely on earlier ones.
            if (data == null || data.Length == 0)
            {
                res.Add("DataCorrect", "false");
                res.Add("DataNotCorrectReason", "数据为空");
                return res;
            }
            else if (data.Length < 5)
            {
                res.Add("DataCorrect", "false");
                res.Add("DataNotCorrectReason", "数据长度不匹配，数据长度不小于5");
                return res;
            }
            else if (data.First() != 0x2A)
            {
                res.Add("DataCorrect", "false");
                // Appends the whole frame decoded as UTF-8, so a reply that is text rather than a
                // frame shows up readably in the reason.
                res.Add("DataNotCorrectReason", "数据首字节不为0x2A！\n " + Encoding.UTF8.GetString(data));
                return res;
            }
            else if (expectFuntionCode != null && data.Length < 7)
            {
                // Ensures data[6] exists before the comparison below. Without an expected code, a
                // 5- or 6-byte frame goes straight to the checksum test.
                res.Add("DataCorrect", "false");
                res.Add("DataNotCorrectReason", "数据长度不匹配，无法读取功能码");
                return res;
            }
            else if (expectFuntionCode != null && data[6] != expectFuntionCode)
            {
                // The comparison is lifted over byte?. For example, a slave-address read expects
                // 0x45, and the reason prints both codes in decimal (69).
                res.Add("DataCorrect", "false");
                res.Add("DataNotCorrectReason", string.Format("功能码不匹配，预期功能码 - {0}，实际功能码 - {1}", expectFuntionCode, data[6]));
                return res;
            }
            else
            {
                // The checksum covers every byte except the last, the 0x2A lead byte included. The
                // last byte is compared as a number against the int result.
                int calcSum = CalcSum(data.Take(data.Length - 1).ToArray());
                if (data.Last() != calcSum)
                {
                    res.Add("DataCorrect", "false");
                    res.Add("DataNotCorrectReason", string.Format("校验和不匹配，预期校验和 - {0}，实际校验和 - {1}", calcSum, data.Last()));
                    return res;
                }
                else
                {
                    // On success the reason is an empty string, so the key is still present.
                    res.Add("DataCorrect", "true");
                    res.Add("DataNotCorrectReason", "");
                    return res;
                }
            }
        }

        /// <summary>
        /// 获取读取从机地址指令字节数组
        /// </summary>
        public byte[] GetReadSlaveAddressCmd(uint TargetAddress, uint LocalAddress)
        {
            // After the two insertions the frame reads 3A, target (2 bytes), local (2 bytes), 12,
            // 45, 00 01, 00, checksum. This places the action 0x45 at index 6, where
            // CheckReceiceData looks.
            string hexCmd = "3A" + "             " + "12 45 00 01 00";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            // Insertion order matters: the target goes in first at index 1, which pushes the
            // template's second byte to index 3, where the local address is then inserted.
            res.InsertRange(1, ULongToByte(TargetAddress, 2));
            res.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The checksum is taken after all insertions, so it covers the final address bytes.
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }

        /// <summary>
        /// 处理读从机地址响应指令
        /// </summary>
        public Dictionary<string, uint> HandleReadSlaveAddressResponse(byte[] data, string localAddressKey, string targetAddressKey)
        {
            Dictionary<string, uint> res = new Dictionary<string, uint>();
            if (CheckReceiceData(data, ACTION_READ_SLAVE_ADDRESS)["DataCorrect"] == "true")
            {
                // Reads bytes 10 to 13, so the reply must be at least 15 bytes including the
                // checksum. CheckReceiceData only guarantees 7, and a shorter valid frame throws
                // IndexOutOfRangeException here.
                uint LocalAddress = BytesToUInt(0, 0, data[10], data[11]);
                uint TargetAddress = BytesToUInt(0, 0, data[12], data[13]);
                // Dictionary.Add throws ArgumentException if both key arguments are equal.
                res.Add(localAddressKey, LocalAddress);
                res.Add(targetAddressKey, TargetAddress);
                return res;
            }
            return null;
        }

        /// <summary>
        /// 获取写入从机地址指令字节数组
        /// </summary>
        public byte[] GetWriteSlaveAddressCmd(uint TargetAddress, uint LocalAddress, uint newTargetAddress, uint newLocalAddress)
        {
            // The template's 00 05 matches the five bytes from index 9 up to the checksum: the
            // template's trailing 00 plus the new target and new local. These land at 10 and 12
            // because the first two insertions make the list 10 bytes long.
            string hexCmd = "3A" + "             " + "12 46 00 05 00" + "            ";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(TargetAddress, 2));
            res.InsertRange(3, ULongToByte(LocalAddress, 2));
            res.InsertRange(10, ULongToByte(newTargetAddress, 2));
            res.InsertRange(12, ULongToByte(newLocalAddress, 2));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }

        /// <summary>
        /// 处理写从机地址响应指令
        /// </summary>
        public bool HandleWriteSlaveAddressResponse(byte[] data)
        {
            bool res = false;
            if (CheckReceiceData(data, ACTION_WRITE_SLAVE_ADDRESS)["DataCorrect"] == "true")
            {
                // Reports success only when status byte 10 is zero. Any other status, or a frame
                // that fails the check, gives false.
                if (data[10] == 0)
                    res = true;
                return res;
            }
            return res;
        }

        /// <summary>
        /// 获取写入IP/端口参数指令
        /// </summary>
        public byte[] WriteIPCmd(uint localAddress, uint targetAddress, uint mode, uint ip1, uint ip2, uint ip3, uint ip4, uint port)
        {
            //3A 1234 6666 08 0404 0001 0001 0001 1F 90 FF 00
            string hexCmd = "3A" + "             " + "12" + "    " + "00 08 04" + "                     ";
            // The template yields 3A 12 00 08 04. After the inserts below the frame is 3A, target,
            // local, 12, 54, 00 08, 04, mode (10), ip1 to ip4 (11 to 14), port (15 to 16),
            // checksum (17), 18 bytes in all. The 00 08 matches the eight bytes from index 9 to
            // 16.
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(targetAddress, 2));
            res.InsertRange(3, ULongToByte(localAddress, 2));
            // Unlike the slave-address builders, the action code is inserted from the constant
            // rather than written in the template.
            res.InsertRange(6, ULongToByte(ACTION_WRITE_IP_PARAM, 1));
            res.InsertRange(10, ULongToByte(mode, 1));
            res.InsertRange(11, ULongToByte(ip1, 1));
            res.InsertRange(12, ULongToByte(ip2, 1));
            res.InsertRange(13, ULongToByte(ip3, 1));
            res.InsertRange(14, ULongToByte(ip4, 1));
            // The port is the only two-byte field; mode and each IP part take one byte.
            res.InsertRange(15, ULongToByte(port, 2));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }

        /// <summary>
        /// 处理写IP/端口参数响应指令
        /// </summary>
        public List<int> HandWriteIPCmdResponse(byte[] data)
        {

            if (CheckReceiceData(data, ACTION_WRITE_IP_PARAM)["DataCorrect"] == "true")
            {
                List<int> res = new List<int>();
                // Only status byte 10 is returned, as a one-element list. If the reply ends before
                // index 10, Skip/Take give an empty list instead of throwing.
                byte[] data0 = data.Skip(10).Take(1).ToArray();
                for (int i = 0; i < data0.Length; i++)
                {
                    res.Add((int)BytesToUInt(0, 0, 0, data0[i]));
                }
                return res;
            }
            return null;
        }



        /// <summary>
        /// 读取人体传感器配置信息
        /// </summary>
        public byte[] GetReadSetInfoCmd(uint localAddress, uint targetAddress)
        {
            // Produces an 11-byte request: 3A, target, local, 12, 56, 00 01, 05, checksum.
            string hexCmd = "3A" + "             " + "12" + "    " + "00 01 05";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(targetAddress, 2));
            res.InsertRange(3, ULongToByte(localAddress, 2));
            res.InsertRange(6, ULongToByte(ACTION_READ_SETINFO, 1));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }
        /// <summary>
        /// 处理读人体传感器配置信息应指令
        /// </summary>
        public Dictionary<string, byte[]> HandleReadSetInfoResponse(byte[] data, List<string> key)
        {
            Dictionary<string, byte[]> res = new Dictionary<string, byte[]>();
            if (CheckReceiceData(data, ACTION_READ_SETINFO)["DataCorrect"] == "true")
            {
                // The key list needs at least nine entries. The fields are contiguous: 10 to 25,
                // 26 to 27, 28 to 42, then key[8] at 43 to 62, then key[3] at 63 to 64, key[4] at
                // 65, key[5] at 66, key[6] at 67 to 70. Short replies give shorter or empty arrays
                // rather than an exception.
                res.Add(key[0], data.Skip(10).Take(16).ToArray());
                res.Add(key[1], data.Skip(26).Take(2).ToArray());
                res.Add(key[2], data.Skip(28).Take(15).ToArray());
                res.Add(key[8], data.Skip(43).Take(20).ToArray());
                res.Add(key[3], data.Skip(63).Take(2).ToArray());
                res.Add(key[4], data.Skip(65).Take(1).ToArray());
                res.Add(key[5], data.Skip(66).Take(1).ToArray());
                res.Add(key[6], data.Skip(67).Take(4).ToArray());
                // The offset here is the constant 0x47, which is 71, directly after key[6] ends at
                // 67 + 4. This field therefore spans bytes 71 to 72.
                res.Add(key[7], data.Skip(ACTION_WRITE_SERIALPORT_PARAM).Take(2).ToArray());
                return res;
            }
            return null;
        }



        /// <summary>
        /// 读取终端实时状态参数
        /// </summary>
        public byte[] GetPeopleStateCmd(uint localAddress, uint targetAddress)
        {
            // The same 11-byte layout as GetReadSetInfoCmd, but with action 0x53 and trailing byte
            // 03.
            string hexCmd = "3A" + "             " + "12" + "    " + "00 01 03";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(targetAddress, 2));
            res.InsertRange(3, ULongToByte(localAddress, 2));
            res.InsertRange(6, ULongToByte(ACTION_READ_STATE_PARAM, 1));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }

        /// <summary>
        /// 处理读取终端实时状态参数指令响应
        /// </summary>
        public List<int> HandleReadStateCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_STATE_PARAM)["DataCorrect"] == "true")
            {
                List<int> res = new List<int>();
                // Only byte 11 is returned; byte 10 is skipped.
                byte[] data0 = data.Skip(11).Take(1).ToArray();
                for (int i = 0; i < data0.Length; i++)
                {
                    res.Add((int)BytesToUInt(0, 0, 0, data0[i]));
                }
                return res;
            }
            return null;
        }

        /// <summary>
        /// 写Flash参数生成指令
        /// </summary>
        public byte[] WriteFlashCmd(uint localAddress, uint targetAddress)
        {
            // Action 0x70 with trailing byte 01. WriteResetCmd uses the same action code and
            // differs only in that trailing byte.
            string hexCmd = "3A" + "             " + "12" + "    " + "00 01 01";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(targetAddress, 2));
            res.InsertRange(3, ULongToByte(localAddress, 2));
            res.InsertRange(6, ULongToByte(ACTION_WRITE_FLASH_PARAM, 1));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }

        /// <summary>
        /// 处理写Flash参数的响应指令
        /// </summary>
        public List<int> HandleWriteFlashCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_WRITE_FLASH_PARAM)["DataCorrect"] == "true")
            {
                List<int> res = new List<int>();
                // Returns bytes 9 and 10 as two separate ints, not combined into one value.
                byte[] data0 = data.Skip(9).Take(2).ToArray();
                for (int i = 0; i < data0.Length; i++)
                {
                    res.Add((int)BytesToUInt(0, 0, 0, data0[i]));
                }
                return res;
            }
            return null;
        }

        /// <summary>
        /// 复位指令
        /// </summary>
        public byte[] WriteResetCmd(uint localAddress, uint targetAddress)
        {
            // ACTION_WRITE_RESRT_PARAM equals ACTION_WRITE_FLASH_PARAM (0x70), so only the
            // trailing 02 tells this request apart from the flash write.
            string hexCmd = "3A" + "             " + "12" + "    " + "00 01 02";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(targetAddress, 2));
            res.InsertRange(3, ULongToByte(localAddress, 2));
            res.InsertRange(6, ULongToByte(ACTION_WRITE_RESRT_PARAM, 1));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }

        /// <summary>
        /// 处理复位的响应指令
        /// </summary>
        public List<int> HandleWriteResetCmdResponse(byte[] data)
        {
            // Because the action code is shared, this check accepts the same replies as
            // HandleWriteFlashCmdResponse, and it reads the same bytes 9 and 10.
            if (CheckReceiceData(data, ACTION_WRITE_RESRT_PARAM)["DataCorrect"] == "true")
            {
                List<int> res = new List<int>();
                byte[] data0 = data.Skip(9).Take(2).ToArray();
                for (int i = 0; i < data0.Length; i++)
                {
                    res.Add((int)BytesToUInt(0, 0, 0, data0[i]));
                }
                return res;
            }
            return null;
        }


        /// <summary>
        /// NTP报文指令
        /// </summary>
        public byte[] WriteNTPTestCmd()
        {
            // Returned as parsed, with no 0x3A lead byte, addresses or checksum, so it does not
            // follow the frame layout of the other builders.
            string hexCmd = "23 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 BC 18 BF D3 00 00 00 00";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            return res.ToArray();
        }

        /// <summary>
        /// 获取读串口参数指令
        /// </summary>
        public byte[] GetReadSerialPortParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Action 0x48 comes from the template; the result is an 11-byte frame ending 00 01,
            // 00, checksum.
            string hexCmd = "3A" + "             " + "12 48 00 01 00"+"   ";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(TargetAddress, 2));
            res.InsertRange(3, ULongToByte(LocalAddress, 2));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }

        /// <summary>
        /// 处理读串口参数指令响应
        /// </summary>
        public Dictionary<string, float> HandleReadSerialPortParamCmdResponse(byte[] data, List<string> list)
        {
            Dictionary<string, float> res = new Dictionary<string, float>();
            if (CheckReceiceData(data, ACTION_READ_SERIALPORT_PARAM)["DataCorrect"] == "true")
            {
                // Each of bytes 10, 11 and 12 is widened on its own through BytesToShort and
                // stored as a float. The list needs at least three keys.
                res.Add(list[0], BytesToShort(0, 0, 0, data[10]));
                res.Add(list[1], BytesToShort(0, 0, 0, data[11]));
                res.Add(list[2], BytesToShort(0, 0, 0, data[12]));
                return res;
            }
            return null;
        }

        /// <summary>
        /// 获取写串口参数指令
        /// </summary>
        public byte[] GetWriteSerialPortParamCmd(uint TargetAddress, uint LocalAddress, List<uint> list)
        {
            // The list needs at least three values, each written as one byte at 10 to 12. The 00
            // 04 matches those three plus the template's trailing 00 at index 9.
            string hexCmd = "3A" + "             " + "12 47 00 04 00" + "         ";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(TargetAddress, 2));
            res.InsertRange(3, ULongToByte(LocalAddress, 2));
            res.InsertRange(10, ULongToByte(list[0], 1));
            res.InsertRange(11, ULongToByte(list[1], 1));
            res.InsertRange(12, ULongToByte(list[2], 1));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }

        /// <summary>
        /// 获取读光耦采集模块重启指令
        /// </summary>
        public byte[] GetReadRestartCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same shape as the serial-parameter read, with action 0x58.
            string hexCmd = "3A" + "             " + "12 58 00 01 00"+"   ";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(TargetAddress, 2));
            res.InsertRange(3, ULongToByte(LocalAddress, 2));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }

        /// <summary>
        /// 处理读光耦采集模块重启指令
        /// </summary>
        public Dictionary<string, float> HandleReadRestartCmdResponse(byte[] data, List<string> list)
        {
            Dictionary<string, float> res = new Dictionary<string, float>();
            if (CheckReceiceData(data, ACTION_READ_RESTART_PARAM)["DataCorrect"] == "true")
            {
                // Four single bytes, 10 to 13, each stored as a float. The list needs at least
                // four keys.
                res.Add(list[0], BytesToShort(0, 0, 0, data[10]));
                res.Add(list[1], BytesToShort(0, 0, 0, data[11]));
                res.Add(list[2], BytesToShort(0, 0, 0, data[12]));
                res.Add(list[3], BytesToShort(0, 0, 0, data[13]));
                return res;
            }
            return null;
        }

        /// <summary>
        /// 获取写光耦采集模块重启指令
        /// </summary>
        public byte[] GetWriteRestartCmd(uint TargetAddress, uint LocalAddress, List<uint> list)
        {
            // The write uses action 0x73, not the 0x58 of the read. Four one-byte values go at 10
            // to 13, and 00 05 matches those four plus index 9.
            string hexCmd = "3A" + "             " + "12 73 00 05 00" + "            ";
            List<byte> res = HexStringToByte(hexCmd).ToList();
            res.InsertRange(1, ULongToByte(TargetAddress, 2));
            res.InsertRange(3, ULongToByte(LocalAddress, 2));
            res.InsertRange(10, ULongToByte(list[0], 1));
            res.InsertRange(11, ULongToByte(list[1], 1));
            res.InsertRange(12, ULongToByte(list[2], 1));
            res.InsertRange(13, ULongToByte(list[3], 1));
            res.Add(CalcSum(res.ToArray()));
            return res.ToArray();
        }
    }
}
