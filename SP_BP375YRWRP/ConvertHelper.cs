/*
 * Static conversion helpers for frame building: hex text to and from bytes, big-endian integer
 * packing, a Modbus-style CRC-16, byte-sum and XOR checks, and lenient string parsing extensions.
 * The methods are independent and hold no state. The checks come in two forms, one on byte arrays
 * and one on hex strings, and the two CRC variants return their bytes in opposite orders.
 */
using System;
using System.Linq;

namespace SP_BP375YRWRP
{
    /// <summary>
    /// 通信转换帮助类
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// byte数组转16进制字符串
        /// </summary>
        /// <param name="data">byte数组</param>
        /// <returns>16进制字符串</returns>
        public static string byteToHexString(byte[] data)
        {
            // Null input gives "", and the bytes are joined with no separator, e.g. {0x3A, 0x0A}
            // becomes "3A0A".
            if (data == null) return "";
            string result = "";
            foreach (byte item in data)
            {
                result += item.ToString("X2");
            }
            return result;
        }

        /// <summary>
        /// 十六进制字符串转byte数组
        /// </summary>
        /// <param name="data">十六进制字符串</param>
        /// <returns>字节数组</returns>
        public static byte[] hexStringToByte(string data)
        {
            // Only spaces are removed, so "3A 01" gives {0x3A, 0x01}. An odd digit count returns
            // null, and a non-hex pair makes Convert throw FormatException.
            data = data.Replace(" ", "");
            if (data.Count() % 2 != 0) return null;
            byte[] resultBytes = new byte[data.Count() / 2];
            for (int i = 0, j = 0; i < data.Count(); i += 2, j++)
            {
                resultBytes[j] = (byte)Convert.ToInt32(data.Substring(i, 2), 16);
            }
            return resultBytes;
        }

        /// <summary>
        /// 数据转字节数组
        /// </summary>
        /// <param name="num">要转换的数值</param>
        /// <param name="byteCount">字节长度</param>
        /// <returns>适配长度的字节数组</returns>
        public static byte[] intToByte(int num, int byteCount)
        {
            // Packs num big-endian and keeps the last byteCount bytes, so 0x12345 with 2 gives
            // {0x23, 0x45} and the higher bytes are dropped. A byteCount above 4 still returns all
            // four bytes.
            byte[] bytes = new byte[4];
            bytes[0] = (byte)((num >> 24) & 0xff);
            bytes[1] = (byte)((num >> 16) & 0xff);
            bytes[2] = (byte)((num >> 8) & 0xff);
            bytes[3] = (byte)(num & 0xff);
            return bytes.Skip(4 - byteCount).Take(byteCount).ToArray();

        }
        /// <summary>  
        /// CRC16校验  
        /// </summary>  
        /// <param name="data">要校验的byte数组</param>  
        /// <returns>校验后的byte数组</returns>  
        public static byte[] crc16(byte[] data)
        {

            // Implements the reflected CRC-16 with initial value 0xFFFF and polynomial 0xA001 used
            // by Modbus RTU; for ASCII "123456789" the register ends at 0x4B37.
            if (data.Length == 0) throw new Exception("调用CRC16校验算法,（低字节在前，高字节在后）时发生异常，异常信息：被校验的数组长度为0。");
            byte[] ret = new byte[data.Length + 2];

            //计算时寄存器初始值为0XFFFF  
            int reg_crc = 0xFFFF;
            //多项式码为0XA001  
            int poly_val = 0xA001;

            for (int i = 0; i < data.Length; i++)
            {
                reg_crc ^= data[i];//依次与每个字节进行异或操作  

                for (byte j = 0; j < 8; j++)//位操作 每个字节的每一位都要进行上述过程  
                {
                    byte LSB = (byte)(reg_crc & 1);//保存当前寄存器值的最低位  
                    reg_crc = reg_crc >> 1;//寄存器整体右移一位  
                    if (LSB == 1)

                        reg_crc ^= poly_val;

                }
            }
            // For that input this yields {0x4B, 0x37}, while Crc16Verify returns the same register
            // value low byte first.
            ret = new byte[] { (byte)(reg_crc >> 8), (byte)(reg_crc & 0xFF) };
            return ret;
            //计算出的校验和高位在前，低位在后  
        }

        public static Int32 byteToInt(byte b1, byte b2, byte b3, byte b4)
        {
            // Combines four bytes big-endian, e.g. 00 00 01 02 gives 258. A b1 of 0x80 or more
            // shifts into the sign bit and gives a negative result.
            Int32 a = (b1 << 24);
            Int32 b = (b2 << 16);
            Int32 c = (b3 << 8);
            return (a + b + c + b4);
        }
        /// <summary>
        /// byte[]转int(带符号的整形)
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns>返回带符号的short</returns>
        public static Int16 byteToIntWithMinus(byte b1, byte b2)
        {
            // The Int16 cast reinterprets bit 15 as the sign, so FF FE gives -2.
            int a = (b1 << 8);
            return (Int16)(a | b2);
        }

        public static byte[] intToByte(int num)
        {
            // Always returns all four bytes, most significant first.
            byte[] bytes = new byte[4];
            bytes[0] = (byte)((num >> 24) & 0xff);
            bytes[1] = (byte)((num >> 16) & 0xff);
            bytes[2] = (byte)((num >> 8) & 0xff);
            bytes[3] = (byte)(num & 0xff);
            return bytes;
        }


        // 计算校验和
        public static int calcSum(byte[] data)
        {
            // Returns the sum of all bytes modulo 256, e.g. {0x01, 0x43} gives 0x44; an empty
            // array gives 0.
            int sum = 0xff & (data.Select(x => (int)x).Sum() % 256);
            return sum;
        }

        #region 字符串扩展
        /// <summary>
        /// string转decimal
        /// </summary>
        /// <param name="str">string字符串</param>
        /// <returns>decimal类型</returns>
        public static Decimal strToDecimal(this string str)
        {
            // The parse helpers return the type's default (0 or false) when parsing fails, because
            // TryParse writes that value into the out parameter. Parsing uses the current culture.
            decimal num = new decimal();
            decimal.TryParse(str, out num);
            return num;
        }
        /// <summary>
        ///  string转double
        /// </summary>
        /// <param name="str">string字符串</param>
        /// <returns>double类型</returns>
        public static double strToDouble(this string str)
        {
            double num = 0;
            double.TryParse(str, out num);
            return num;
        }

        /// <summary>
        /// string转float
        /// </summary>
        /// <param name="str">string字符串</param>
        /// <returns>float类型</returns>
        public static double strToFloat(this string str)
        {
            // Parses as float and widens to double, so "0.1" returns 0.100000001490116... rather
            // than 0.1.
            float num = 0;
            float.TryParse(str, out num);
            return num;
        }

        /// <summary>
        /// string转int
        /// </summary>
        /// <param name="str">string字符串</param>
        /// <returns>int类型</returns>
        public static int strToInt(this string str)
        {
            int num = 0;
            int.TryParse(str, out num);
            return num;
        }

        /// <summary>
        /// string转long
        /// </summary>
        /// <param name="str">string字符串</param>
        /// <returns>long类型</returns>
        public static long strToLong(this string str)
        {
            long num = 0;
            long.TryParse(str, out num);
            return num;
        }

        /// <summary>
        /// string转bool
        /// </summary>
        /// <param name="str">string字符串</param>
        /// <returns>bool类型</returns>
        public static bool strToBool(this string str)
        {
            bool b = false;
            bool.TryParse(str, out b);
            return b;
        }

        /// <summary>
        /// string转datetime
        /// </summary>
        /// <param name="str">string字符串</param>
        /// <returns>datetime类型</returns>
        public static DateTime strToDateTime(this string str)
        {
            // On failure TryParse stores DateTime.MinValue, so that value is returned instead of
            // the initial Now.
            DateTime b = System.DateTime.Now;
            DateTime.TryParse(str, out b);
            return b;
        }

        #endregion
        #region byte数组扩展方法

        /// <summary>
        /// 转换为16进制文本输出
        /// </summary>
        /// <param name="byData"></param>
        /// <returns></returns>
        public static String ToHexString(this byte[] byData)
        {
            String strHexRule = "";
            // Null or empty input yields "", and otherwise each byte becomes two uppercase digits.
            if (byData == null || byData.Length == 0)
                return "";

            for (int i = 0; i < byData.Length; i++)
                strHexRule += string.Format("{0:X2}", byData[i]);
            return strHexRule;
        }
        /// <summary>
        /// 十六进制字符串转为整形
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public static int HexToInt(this String strdata)
        {
            // Convert with base 16 accepts an optional 0x prefix and reads the full 32 bits as
            // two's complement, so "FFFFFFFF" gives -1. Invalid text throws.
            return Convert.ToInt32(strdata, 16);
        }
        /// <summary>
        /// 十六进制字符串转为长整形
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public static long HexToLong(this String strdata)
        {
            return Convert.ToInt64(strdata, 16);
        }

        /// <summary>
        /// 十六进制字符串转为byte[]
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] HexToByteArray(this string str)
        {
            // Expects an even-length string with no spaces. Null or "" returns null, and an odd
            // length makes the final Substring throw.
            if (str == null || str == "")
                return null;
            byte[] byteArray = new byte[str.Length / 2];
            for (int i = 0, j = 0; i < str.Length; i += 2, j++)
            {
                byteArray[j] = Convert.ToByte(str.Substring(i, 2), 16);
            }
            return byteArray;
        }



        /// <summary>
        /// 和校验
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public static int SumVerify(this string strdata)
        {
            // Returns the sum modulo 256 of the hex bytes, e.g. "0143" gives 0x44 (68). Blank
            // input throws.
            if (String.IsNullOrWhiteSpace(strdata))
            {
                throw new Exception("方法'SumVerify'不能传入空字符串");
            }
            byte[] data = HexToByteArray(strdata);
            var sum = data.Select(x => (int)x).Sum() % 256;
            return sum;
        }

        /// <summary>
        /// crc16校验
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public static String Crc16Verify(this string strdata)
        {
            if (String.IsNullOrWhiteSpace(strdata)) throw new Exception("调用CRC16校验算法,（低字节在前，高字节在后）时发生异常，异常信息：被校验的数组长度为0。");
            byte[] data = HexToByteArray(strdata);
            byte[] ret = new byte[data.Length + 2];

            //计算时寄存器初始值为0XFFFF  
            int reg_crc = 0xFFFF;
            //多项式码为0XA001  
            int poly_val = 0xA001;

            for (int i = 0; i < data.Length; i++)
            {
                reg_crc ^= data[i];//依次与每个字节进行异或操作  

                for (byte j = 0; j < 8; j++)//位操作 每个字节的每一位都要进行上述过程  
                {
                    byte LSB = (byte)(reg_crc & 1);//保存当前寄存器值的最低位  
                    reg_crc = reg_crc >> 1;//寄存器整体右移一位  
                    if (LSB == 1)

                        reg_crc ^= poly_val;

                }
            }
            // Uses the same CRC as crc16 but puts the low byte first, so hex "313233343536373839"
            // gives "374B".
            ret = new byte[] { (byte)(reg_crc & 0xFF), (byte)(reg_crc >> 8) };
            return ret.ToHexString();
        }
        

        /// <summary>
        /// Int型式转为十六进制字符串
        /// </summary>
        /// <param name="iData"></param>
        /// <param name="iLen"></param>
        /// <returns></returns>
        public static String ToHex(this Int32 iData, Int32 iLen = 1)
        {
            // Convert.ToString with base 16 is lowercase and writes negatives as eight
            // two's-complement digits. The result is padded or cut to iLen*2 digits, keeping the
            // low end, so with iLen 1, 5 gives "05" and 0x1234 gives "34".
            String strData = Convert.ToString(iData, 16).ToUpper();

            if (strData == null)
            {
                strData = "";
                strData.PadLeft(iLen * 2, '0');
            }

            if (strData.Length < iLen * 2)
                return strData.PadLeft(iLen * 2, '0');
            else if (strData.Length >= iLen * 2)
                return strData.Substring((strData.Length - iLen * 2), iLen * 2);
            else
                return "";
        }

        /// <summary>
        /// 异或校验
        /// </summary>
        /// <param name="cmdString">十六进制字符串</param>
        /// <returns>异或结果的十六进制字符串</returns>
        public static String CRCXoa(this string cmdString)
        {
            int xorValue = 0;
            // XORs each byte of the hex string, from the second pair on, into the first, e.g.
            // "0102" gives "03". Fewer than two bytes skips the loop and returns "00", and an odd
            // trailing digit is ignored.
            for (int i = 1; i < cmdString.Length / 2; i++)
            {
                string current = cmdString.Substring(i * 2, 2);
                if (i == 1)
                {
                    string first = cmdString.Substring((i - 1) * 2, 2);
                    xorValue = (byte)Convert.ToInt32(first, 16) ^ (byte)Convert.ToInt32(current, 16);
                }
                else
                {
                    xorValue = (byte)xorValue ^ (byte)Convert.ToInt32(current, 16);
                }
            }
            return ToHex(xorValue, 1);
        }
        #endregion
    }
}
