/*
 * Builds and checks the byte frames of a serial command protocol, and supplies the byte, number
 * and hex conversions those frames need. Command builders parse a fixed hex template with
 * HexStringToByte, patch single bytes, append addresses high byte first with ULongToByte and end
 * with the CalcSum additive checksum. Replies pass through CheckReceiceData (one-byte sum) or
 * CRC_Check_ReceiceData (two-byte CRC-16). Both return a string dictionary keyed by
 * KEY_DATA_IS_CORRECT and KEY_DATA_NOT_CORRECT_REASON, and HandleReadAddressResponse reads address
 * bytes only after the sum check passes. No method reads or changes instance state, so calls can
 * come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommandHelper
{
    public class BaseCmd
    {
        /// <summary>
        /// 读取地址功能码
        /// </summary>
        public const int ACTION_READ_ADDRESS = 0x41;
        /// <summary>
        /// 写地址功能码
        /// </summary>
        public const int ACTION_WRITE_ADDRESS = 0x61;
        /// <summary>
        /// 数据接收检查结果字典key - 数据是否正确
        /// </summary>
        public const string KEY_DATA_IS_CORRECT = "DataCorrect";
        /// <summary>
        /// 数据被接收检查原因字典key - 数据被判定为接收错误的原因
        /// </summary>
        public const string KEY_DATA_NOT_CORRECT_REASON = "DataNotCorrectReason";
        #region 设备参数指令

        /// <summary>
        /// 获取读取地址指令
        /// </summary>
        /// <param name="ProductCode"></param>
        /// <returns></returns>
        public byte[] GetReadAddressCmd(byte ProductCode = 0xff)
        {
            // The ten-byte template carries 0x41 at index 6, the position CheckReceiceData
            // compares against the expected function code.
            var cmd = HexStringToByte("3A FF FF FF FF FF 41 00 01 00").ToList();
            cmd[5] = 0xff;
            // The checksum covers the ten bytes before it, so the command is eleven bytes long.
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }

        /// <summary>
        /// 处理读取地址响应数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadAddressResponse(byte[] data, string targetAddressKey, string localAddressKey)
        {
            var result = new Dictionary<string, uint>();                        
            // Only the success flag is read. A reply that is empty, starts with a byte other than
            // 0x2A, is too short, has a function code other than 0x41 or has a bad sum makes the
            // method return null.
            if (CheckReceiceData(data, ACTION_READ_ADDRESS)[CommandHelper.BaseCmd.KEY_DATA_IS_CORRECT] != "true")
            {
                return null;
            }
            // Each address is two bytes, high byte first: bytes 10 and 11 give the target and
            // bytes 12 and 13 the local address, so 0x01, 0x02 yields 258. The reply must
            // therefore hold at least 14 bytes.
            var targetAddress = this.BytesToUInt(0, 0, data[10], data[11]);
            var localAddress = this.BytesToUInt(0, 0, data[12], data[13]);
            // Dictionary.Add throws when both key arguments are equal, so callers must pass two
            // distinct keys.
            result.Add(localAddressKey, localAddress);
            result.Add(targetAddressKey, targetAddress);
            return result;
        }

        /// <summary>
        /// 获取写入地址命令
        /// </summary>
        /// <param name="TargetAddress">目标地址——拉线控制器地址</param>
        /// <param name="LocalAddress">本机地址——上位机地址</param>
        /// <param name="ProductCode">功能码</param>
        /// <param name="OrderCode">写地址指令码，无乱地址指令码，暂定为0x00</param>
        /// <returns></returns>
        public byte[] GetWriteAddressCmd(UInt32 TargetAddress, UInt32 LocalAddress, byte ProductCode = 0xff, byte OrderCode = 0x00)
        {
            // HexStringToByte strips every space, including the trailing ones, which leaves a
            // ten-byte header with 0x61 at index 6.
            var cmd = HexStringToByte("3A FF FF FF FF 0A 61 00 05 00                ").ToList();
            cmd[5] = 0xff;
            cmd[9] = OrderCode;
            // Each address is cut to its low two bytes and written high byte first, so 0x00012345
            // becomes 23 45. With the checksum the frame is 15 bytes.
            cmd.AddRange(ULongToByte(TargetAddress, 2));
            cmd.AddRange(ULongToByte(LocalAddress, 2));
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }
        /// <summary>
        /// 检查数据收数据
        /// </summary>
        /// <param name="data">接收的数据</param>
        /// <param name="expectFuntionCode">预期命令码，为null时表示不检查命令码</param>
        /// <param name="expectProductCode">预期产品码，为null时表示不检查预期产品码</param>
        /// <returns>确认数据是否正确、不正确的原因、应答数据是否为成功</returns>
        /// <remarks>
        /// 主要检查数据是否完整、校验和是否正确
        /// </remarks>
        public virtual Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null, byte? expectProductCode = null)
        {
            // Checks run in a fixed order and the first failure returns at once, so only one
            // reason is ever reported. Every return carries both keys, with the string "true" or
            // "false" as the flag.
            var result = new Dictionary<string, string>();
            //从头部开始检查判断
            if (data == null || data.Length == 0)
            {
                result.Add(BaseCmd.KEY_DATA_IS_CORRECT, "false");
                result.Add(BaseCmd.KEY_DATA_NOT_CORRECT_REASON, "数据为空");
                return result;
            }
            if (data.First() != 0x2a)
            {
                result.Add(KEY_DATA_IS_CORRECT, "false");
                result.Add(KEY_DATA_NOT_CORRECT_REASON, "数据首字节不为0x2A");
                return result;
            }
            // The extra seven-byte requirement when a function code is expected makes sure data[6]
            // exists for the comparison that follows.
            if (data.Length < 6 || (expectFuntionCode != null && data.Length < 7))
            {
                result.Add(KEY_DATA_IS_CORRECT, "false");
                result.Add(KEY_DATA_NOT_CORRECT_REASON, "数据长度不匹配，数据长度不小于6");
                return result;
            }
            if (expectFuntionCode != null && data[6] != (int?)expectFuntionCode)
            {
                result.Add(KEY_DATA_IS_CORRECT, "false");
                result.Add(KEY_DATA_NOT_CORRECT_REASON, string.Format("功能码不匹配，预期功能码 - {0}，实际功能码 - {1}", expectFuntionCode, data[6]));
                return result;
            }
            //校验和检查
            //取原始数据除去最后一个字节的数据求和(除上256后取余数)，检查余数是否与最后一个字节的数据
            var sum = CalcSum(data.Take(data.Length - 1).ToArray());
            // The sum covers every byte except the last, so bytes totalling 300 need a final byte
            // of 44.
            if (data.Last() != sum)
            {
                result.Add(KEY_DATA_IS_CORRECT, "false");
                result.Add(KEY_DATA_NOT_CORRECT_REASON, string.Format("校验和不匹配，预期校验和 - {0}，实际校验和 - {1}", sum, data.Last()));
                return result;
            }         
            //以上都通过才返回正确数据的标识
            result.Add(KEY_DATA_IS_CORRECT, "true");
            result.Add(KEY_DATA_NOT_CORRECT_REASON, "");
            return result;
        }
        /// <summary>
        /// 采用CRC校验的数据检验
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual Dictionary<string, string> CRC_Check_ReceiceData(byte[] data, byte? expectFuntionCode = null, byte? expectProductCode = null)
        {
                // Runs the same emptiness, first-byte, length and function-code checks as
                // CheckReceiceData, but here the last two bytes carry a CRC-16 instead of a
                // one-byte sum.
                var result = new Dictionary<string, string>();
                //从头部开始检查判断
                if (data == null || data.Length == 0)
                {
                    result.Add(BaseCmd.KEY_DATA_IS_CORRECT, "false");
                    result.Add(BaseCmd.KEY_DATA_NOT_CORRECT_REASON, "数据为空");
                    return result;
                }
                if (data.First() != 0x2a)
                {
                    result.Add(KEY_DATA_IS_CORRECT, "false");
                    result.Add(KEY_DATA_NOT_CORRECT_REASON, "数据首字节不为0x2A");
                    return result;
                }
                if (data.Length < 6 || (expectFuntionCode != null && data.Length < 7))
                {
                    result.Add(KEY_DATA_IS_CORRECT, "false");
                    result.Add(KEY_DATA_NOT_CORRECT_REASON, "数据长度不匹配，数据长度不小于6");
                    return result;
                }
                if (expectFuntionCode != null && data[6] != (int?)expectFuntionCode)
                {
                    result.Add(KEY_DATA_IS_CORRECT, "false");
                    result.Add(KEY_DATA_NOT_CORRECT_REASON, string.Format("功能码不匹配，预期功能码 - {0}，实际功能码 - {1}", expectFuntionCode, data[6]));
                    return result;
                }
                //CRC校验检查
                var thdata = data.Take(data.Length - 2).ToArray();
                byte[] CRCValue;
                byte[] CRCValue_Rece=new byte[2];
                // The CRC covers all bytes except the last two. The length check above leaves at
                // least four, so Crc16 never receives an empty array from here.
                CRCValue = Crc16(thdata);
                var thdata1 = new byte[2];
                // Crc16 returns the high byte first, so the pair is swapped. The frame must end
                // low byte then high byte, so a CRC of 0x1234 must appear as 34 12.
                thdata1[0] = CRCValue[1];
                thdata1[1] = CRCValue[0];
                var thdata2 = data.Skip(data.Length - 2).Take(2).ToArray();
                if (!thdata1.SequenceEqual(thdata2))
                {
                    result.Add(KEY_DATA_IS_CORRECT, "false");
                    // Both pairs are shown as four uppercase hex digits in the reason text.
                    result.Add(KEY_DATA_NOT_CORRECT_REASON, "CRC校验不匹配，预期CRC校验 - " + ByteToHexString(thdata1) + "，实际CRC校验 - " + ByteToHexString(thdata2) );
                    return result;
                }
                
                //以上都通过才返回正确数据的标识
                result.Add(KEY_DATA_IS_CORRECT, "true");
                result.Add(KEY_DATA_NOT_CORRECT_REASON, "");
                return result;

        }

        #endregion 设备参数指令
        /// <summary>
        /// 累加和校验
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte CalcSum(byte[] data)
        {
            // The total of all bytes is reduced modulo 256: 0x3A + 0xFF = 313, which gives 57
            // (0x39). An empty array gives 0.
            return (byte)(0xff & data.Select(x => (int)x)
           .Sum() % 256);
        }
        private byte PRODUCT_CODE = 0xFF;
        /// <summary>
        /// 数据在计算机字节顺序转换为整形
        /// </summary>
        /// <param name="data">要转换的数据</param>
        /// <returns></returns>
        public int ByteToInt(byte[] data)
        {
            // Array.Reverse changes the caller's own array. On a little-endian host only the first
            // two reversed bytes are read, so the value comes from the input's last two bytes,
            // high byte first: {0x01, 0x02} gives 258.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            int intValue = BitConverter.ToUInt16(data, 0);
            return intValue;
        }
        /// <summary>
        /// int 转换为byte数组
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public byte[] intToBytes(int value)
        {
            // Bytes are stored lowest first, so 0x12345678 gives 78 56 34 12.
            byte[] src = new byte[4];
            src[3] = (byte)((value >> 24) & 0xFF);
            src[2] = (byte)((value >> 16) & 0xFF);
            src[1] = (byte)((value >> 8) & 0xFF);
            src[0] = (byte)(value & 0xFF);
            return src;
        }
        /// <summary>
        /// 16进制字符串串转16进制byte[]
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] HexStringToByte(string data)
        {
            // All spaces are removed first, so spacing does not matter. An odd digit count returns
            // null, while a pair that is not hex makes Convert.ToInt32 throw.
            data = data.Replace(" ", "");
            if (data.Count() % 2 != 0)
                return null;
            var result = new byte[data.Count() / 2];
            for (int i = 0, j = 0; i < data.Count(); i += 2, j++)
            {
                result[j] = (byte)Convert.ToInt32(data.Substring(i, 2), 16);
            }
            return result;
        }
        /// <summary>
        /// byte[]转16进制字符串串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ByteToHexString(byte[] data)
        {
            // Null gives an empty string. Otherwise each byte becomes two uppercase digits with no
            // separator, so {0x0A, 0xFF} gives 0AFF.
            if (data == null)
                return "";

            var result = "";
            foreach (var x in data)
            {
                result += x.ToString("X2");
            }
            return result;
        }
        /// <summary>
        /// CRC16校验计算
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] Crc16(byte[] data)
        {
            ///src:CRC高位 在前,CRC低位 在后
            if (data.Length == 0)
                throw new Exception("调用CRC16校验算法,（低字节在前，高字节在后）时发生异常，异常信息：被校验的数组长度为0。");

            byte[] src = new byte[data.Length + 2]; // CRC值

            // The register starts at 0xFFFF. Each byte is XORed into its low bits, then the
            // register shifts right eight times, XORing 0xA001 whenever the bit shifted out was 1.
            // These are the reflected CRC-16 parameters used by Modbus.
            int crcReg = 0xFFFF;
            int POLYNOMIAL = 0xA001;

            for (int i = 0; i < data.Length; i++)
            {
                crcReg = crcReg ^ data[i];
                for (byte j = 0; j < 8; j++)
                {
                    byte LSB = (byte)(crcReg & 0x0001);
                    crcReg = crcReg >> 1;
                    if (LSB == 1)
                        crcReg ^= POLYNOMIAL;
                }
            }
            // Only the two CRC bytes are returned, high byte first.
            src = new byte[] { (byte)(crcReg >> 8), (byte)(crcReg & 0xFF) };
            return src;
       }
        /// <summary>
        /// 计算异或校验码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte Get_CheckXor(byte[] data)
        {
            // An empty array gives 0, and 0x3A ^ 0xFF gives 0xC5.
            byte xor = 0;
            var count = data.Length;
            for (int i = 0; i < count; i++)
            {
                xor ^= data[i];
            }
            return xor;
        }
        /// <summary>
        /// 根据四个字节数据获取UInt32数值
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <param name="b3"></param>
        /// <param name="b4"></param>
        /// <returns></returns>
        public UInt32 BytesToUInt(byte b1, byte b2, byte b3, byte b4)
        {
            // Reversing before BitConverter makes b1 the most significant byte on a little-endian
            // host, so (0, 0, 0x01, 0x02) gives 258.
            return BitConverter.ToUInt32(new byte[] { b1, b2, b3, b4 }.Reverse().ToArray(), 0);
        }
        /// <summary>
        /// 根据四个字节数据获取Short数值
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <param name="b3"></param>
        /// <param name="b4"></param>
        /// <returns></returns>
        public Int16 BytesToShort(byte b1, byte b2, byte b3, byte b4)
        {
            // After reversing, ToInt16 reads only b4 as the low byte and b3 as the high byte, so
            // b1 and b2 do not change the result: (0, 0, 0xFF, 0xFE) gives -2.
            return BitConverter.ToInt16(new byte[] { b1, b2, b3, b4 }.Reverse().ToArray(), 0);
        }
        /// <summary>
        /// Byte数组转ULong
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public UInt64 BytesToULong(byte[] bytes)
        {
            // The input is read high byte first. After reversing, ToUInt64 takes the first eight
            // bytes, so at least eight are needed and only the input's last eight count.
            return BitConverter.ToUInt64(bytes.Reverse().ToArray(), 0);
        }
        /// <summary>
        /// ULong转Byte数组
        /// </summary>
        /// <param name="num"></param>
        /// <param name="byteCount">字节数，从低位开始获取，比如传入2，则获取低位2个字节</param>
        /// <returns></returns>
        public byte[] ULongToByte(UInt64 num, int byteCount)
        {
            // On a little-endian host GetBytes yields the lowest byte first, so Take keeps the low
            // end before the reverse: 0x1234 with 2 gives 12 34.
            byte[] bs = BitConverter.GetBytes(num);
            //按大端返回
            return bs.Take(byteCount).Reverse().ToArray();
        }
        #region 16 进制互转，
        /// <summary>
        /// 数值这个数小于10显示不出来，等于10显示为A，11显示为B，。。。
        /// </summary>
        /// <param name="iData">写入14,则返回值为0E,kData=0E</param>
        /// <param name="iLen">长度为1,1绝人只返回0E,2 则返回 00 0E</param>
        /// <returns></returns>
        public byte[] ToHex(Int64 iData, int iLen = 1)
        {
            //十进制转为16进制
            string kData = Convert.ToString(Int64.Parse(iData.ToString()), 16).ToUpper();
            if (kData == null)
            {
                kData = "";
                kData.PadLeft(iLen * 2, '0');
            }

            // The hex text is either left-padded with zeros or cut to its last iLen*2 digits. 14
            // with iLen 2 becomes 000E, giving 00 0E, and 0x1234 with iLen 1 keeps 34. A negative
            // input starts as sixteen two's-complement digits before the cut.
            if (kData.Length < iLen * 2)
            {
                //在头部补0
                return HexStringToByte(kData.PadLeft(iLen * 2, '0'));
            }
            else if (kData.Length >= iLen * 2)
            {
                //截取后iLen个长度
                return HexStringToByte(kData.Substring(kData.Length - iLen * 2, iLen * 2));
            }
            return null;
        }
        /// <summary>
        /// Parses a decimal string and returns its uppercase hex digits without padding, so "255"
        /// gives FF. Text that is not a number makes Int64.Parse throw.
        /// </summary>
        public string ToHex2(string iData)
        {
            //十进制转为16进制
            string kData = Convert.ToString(Int64.Parse(iData.ToString()), 16).ToUpper();
            return kData;
        }
        /// <summary>
        /// 16进制转 int64
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public Int64 HexToLong(String strdata)
        {
            // "FF34" gives 65332. Sixteen digits whose first digit is 8 or higher come back
            // negative.
            return Convert.ToInt64(strdata, 16);
        }
        /// <summary>
        /// Long 转Hex 16进制
        /// </summary>
        /// <param name="iNumber"></param>
        /// <returns></returns>
        public string Int64ToHexString(Int64 iNumber)
        {
            // The sign is dropped first, so 204 and -204 give the same result. Math.Abs throws
            // OverflowException for Int64.MinValue.
            if (iNumber < 0)
            {
                iNumber = Math.Abs(iNumber);
            }
            string kBinString = "";
            string kHexstring = "";
            char[] kBinChar = null;
            //long long数据转为二进制字符，由于需要取反，需前补0 
            kBinChar = Convert.ToString(iNumber, 2).Trim().PadLeft(16, '0').ToArray();
            // Inverting each bit and adding 1 gives the two's complement within at least 16 bits.
            // 204 is 0000000011001100, which inverts to 1111111100110011 (0xFF33), and adding 1
            // gives FF34.
            foreach (char iData in kBinChar)
            {
                if (Convert.ToInt64(iData + "") == 0)
                {
                    kBinString += "1";//取反
                }
                else
                {
                    kBinString += "0";//取反
                }
            }
            //将02进制字符转之后取反后加1
            Int64 iData11 = Convert.ToInt64(kBinString, 2) + 1;
            //转16进制
            kHexstring = iData11.ToString("X");
            //返回 FF34
            return kHexstring;
        }
        #endregion 16 进制互转
    }
}
