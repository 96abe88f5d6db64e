/*
 * Static extension helpers that turn text and raw bytes into numbers, dates and day names, and
 * build the hex strings and checksums used with byte frames. The string parsers never throw:
 * unparsable input yields the type's default value. Byte-to-number conversions first render the
 * bytes as hex with ToHexString and then parse that text with HexToShort or HexToInt. The checksum
 * methods decode hex text through HexToByteArray and give their result back as hex through
 * ToHexString or ToHex.
 */
using System;
using System.Linq;

namespace TestToolMain.PclCore
{

    public static class TypeConvert
    {
        /// <summary>
        /// Returns 0 for null or unparsable text, because TryParse writes 0 on failure; parsing
        /// follows the current culture.
        /// </summary>
        public static float strToFloat(this string str)
        {
            float returnst = 0;

            float.TryParse(str, out returnst);

            return returnst;

        }


        public static bool strToBl(this string str)
        {
            bool returnbl = false;

            bool.TryParse(str, out returnbl);

            return returnbl;

        }



        public static long strToLong(this string str)
        {

            // On overflow or bad input TryParse writes 0, so the method returns 0 instead of
            // throwing.
            long returnlong = 0;

            long.TryParse(str, out returnlong);



            return returnlong;



        }



        /// <summary>

        /// 判断字符串是否为数字字符串

        /// </summary>

        /// <param name="str"></param>

        /// <returns></returns>

        public static bool IsNumeric(string str)
        {

            if (str == null || str.Length == 0)     //验证这个参数是否为空

                return false;                           //是，就返回False

            System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();//new ASCIIEncoding 的实例

            byte[] bytestr = ascii.GetBytes(str);         //把string类型的参数保存到数组里

            foreach (byte c in bytestr)                   //遍历这个数组里的内容
            {

                // Only the bytes 48 to 57, the ASCII digits '0' to '9', pass. A sign, a decimal
                // point or a space fails, and non-ASCII characters fail because ASCIIEncoding
                // turns them into '?'. Example: "12a" returns false at 'a' (97).
                if (c < 48 || c > 57)                          //判断是否为数字

                {

                    return false;                              //不是，就返回False

                }

            }

            return true;                                        //是，就返回True

        }



        public static double strToDouble(this string str)
        {
            double result = 0;
            double.TryParse(str, out result);
            return result;
        }



        public static decimal strTodecimal(this string str)
        {

            decimal returnd;

            returnd = new decimal();

            decimal.TryParse(str, out returnd);

            return returnd;

        }


        public static int strToInt(this string str)
        {
            int returnInt = 0;

            int.TryParse(str, out returnInt);

            return returnInt;
        }

        public static DateTime strToDatetime(string str)
        {
            DateTime returnDateTime = DateTime.Now;

            // On failure TryParse overwrites the out value with DateTime.MinValue, so the initial
            // DateTime.Now is not what gets returned.
            DateTime.TryParse(str, out returnDateTime);

            return returnDateTime;
        }


        public static string strToXq(string str)
        {
            // An exact match on this literal returns the DayOfWeek enum name, such as "Monday";
            // any other value, null included, returns the day name of the current culture.
            if (str == "英文")
            {
                return DateTime.Now.DayOfWeek.ToString();
            }
            else
            {
                return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DateTime.Now.DayOfWeek);
            }
        }


        public static float ToFloat2(this byte[] bydata, int DecimalNum)
        {
            // The bytes are read big-endian as a signed 16-bit value, so at most two bytes fit.
            // Example: {0xFF,0x38} gives "FF38", which is -200; with DecimalNum 1 the loop divides
            // once and returns -20.0.
            var shortValue = bydata.ToHexString().HexToShort();
            float val = (float)shortValue;
            while (DecimalNum > 0)
            {
                val = val / 10;
                DecimalNum--;
            }
            return val;
        }

        public static float ToFloat(this byte[] bydata, int DecimalNum)
        {
            // The same scaling as ToFloat2, but up to four bytes read as a signed 32-bit value.
            // Example: {0x00,0x00,0x04,0xD2} is 1234, and DecimalNum 2 gives about 12.34.
            var shortValue = bydata.ToHexString().HexToInt();
            float val = (float)shortValue;
            while (DecimalNum > 0)
            {
                val = val / 10;
                DecimalNum--;
            }
            return val;
        }

        public static float ToFloat3(this string str, int DecimalNum)
        {
            // Here DecimalNum is the number of hex digits per match, not a count of decimals;
            // characters that do not match are skipped.
            var temp = System.Text.RegularExpressions.Regex.Matches(str, "[0-9A-Fa-f]{" + DecimalNum + "}");

            byte[] numarr = new byte[temp.Count];
            for (int i = 0; i < numarr.Length; i++)//将字符串转换成字节数组  
                numarr[i] = Byte.Parse(temp[i].Value, System.Globalization.NumberStyles.AllowHexSpecifier);

            // The digits arrive most significant first, so reversing the array suits a
            // little-endian BitConverter, and the first four bytes are read. Example: DecimalNum 2
            // with "41200000" gives 10.0f.
            var val = BitConverter.ToSingle(numarr.Reverse().ToArray(), 0);// 得到的浮点数
            return val;
        }

        /// <summary>
        /// 转16进制字符串
        /// </summary>
        /// <param name="bydata"></param>
        /// <returns></returns>
        public static string ToHexString(this byte[] byData)
        {
            string sData = "";
            if (byData == null || byData.Length == 0)
                return "";
            else
            {
                foreach (byte by in byData)
                {
                    // Two uppercase digits per byte, with no separator: {0x0A,0xFF} becomes
                    // "0AFF".
                    sData += by.ToString("X2");
                }
                return sData;
            }
        }

        /// <summary>
        /// 转16进制字符串，字节之间以空格分隔（日志显示用）
        /// </summary>
        public static string ToHexString2(this byte[] byData)
        {
            // An empty array gives "" through string.Join; bytes are separated by single spaces.
            return byData == null ? "" : string.Join(" ", byData.Select(by => by.ToString("X2")));
        }

        /// <summary>
        /// 字符串转int，转换失败返回0
        /// </summary>
        public static int ToInt(this string str) => strToInt(str);

        /// <summary>
        /// 16进制字符串转成short数
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public static short HexToShort(this string strdata)
        {
            // Four digits are read as two's complement, so "FFFF" returns -1; more digits than the
            // type holds cause an OverflowException.
            return Convert.ToInt16(strdata, 16);
        }

        public static int HexToInt(this string strdata)
        {
            return Convert.ToInt32(strdata, 16);
        }


        public static long HexToLong(this string strdata)
        {
            return Convert.ToInt64(strdata, 16);
        }



        /// <summary>
        /// 十六进制字符串转换字节数组
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] HexToByteArray(this string str)
        {
            if (str == null || str == "")
            {
                return null;
            }
            // Spaces are removed first, so "01 02" and "0102" decode alike. An even number of
            // digits is expected, and every pair becomes one byte.
            str = str.Replace(" ", "");
            byte[] buffer = new byte[str.Length / 2];
            int num = 0;
            for (int i = 0; i < str.Length; i += 2)
            {
                buffer[num] = Convert.ToByte(str.Substring(i, 2), 0x10);
                num++;
            }
            return buffer;
        }



        #region 验证

        /// <summary>
        /// 求和校验：（累加和校验方式，取累加和的低1 字节）
        /// </summary>
        /// <returns></returns>
        public static int SumVerify(this string strdata)
        {
            //例
            //407217040000027FAC5B542626D9CE4B0000000005513081012C4011011B0308002FCC0D0A     7219
            if (string.IsNullOrWhiteSpace(strdata))
            {
                throw new Exception("方法'SumVerify'不能传入空字符串");
            }
            // Each byte is widened to int before summing, so the total cannot wrap. Example:
            // "0102FF" sums to 1+2+255=258, and 258 % 256 = 2.
            return strdata.HexToByteArray().Select<byte, int>(x => x).Sum() % 256;
        }



        /// <summary>
        /// CRC16校验：（校验字节的低位在前，高位在后）
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public static string Crc16Verify(this string strdata)
        {
            if (string.IsNullOrWhiteSpace(strdata))
                throw new Exception("调用CRC16校验算法,（低字节在前，高字节在后）时发生异常，异常信息：被校验的数组长度为0。");

            byte[] value = strdata.HexToByteArray();//将接收到的十六进制数据用byte数组存放，调用checked方法进行校验

            byte[] send = new byte[value.Length + 2];

            //CRC校验

            int num1 = 0xFFFF;

            int num2 = 0xA001;

            // The CRC-16 used by Modbus: the register starts at 0xFFFF, each byte is XORed into
            // its low bits, and then come eight right shifts, each XORing 0xA001 when the bit
            // shifted out was 1.
            for (int num3 = 0; num3 < value.Length; num3++)
            {
                num1 ^= value[num3];

                for (byte num4 = 0; num4 < 8; num4++)
                {
                    byte num5 = (byte)(num1 & 1);

                    num1 >>= 1;

                    if (num5 == 1) num1 ^= num2;
                }

            }

            // Low byte first: a register value of 0x4B37 is returned as "374B".
            send = new byte[] { (byte)(num1 & 0x00ff), (byte)(num1 >> 8) };

            return send.ToHexString();
        }

        public static string ToHex(this int iData, int iLen = 1)
        {
            // Convert.ToString with base 16 gives two's complement for negatives, such as
            // "FFFFFFFF" for -1.
            string iTempBuff = Convert.ToString(iData, 16).ToUpper();
            if (iTempBuff == null)
            {
                iTempBuff = "";
                iTempBuff.PadLeft(iLen * 2, '0');
            }

            // The result is exactly iLen*2 digits. Short values are zero-padded, so 5 gives "05",
            // and long ones keep their low digits, so 0x1A5 with iLen 1 gives "A5".
            if (iTempBuff.Length < iLen * 2)
                return iTempBuff.PadLeft(iLen * 2, '0');
            else if (iTempBuff.Length >= iLen * 2)
                return iTempBuff.Substring((iTempBuff.Length - (iLen * 2)), iLen * 2);
            else
                return "";
        }
        /// <summary>
        /// 异或校验
        /// </summary>
        public static string CRCXoa(this string cmdString)
        {
            try
            {
                int j = 0;

                // Integer division drops a trailing odd character. A single byte never enters the
                // loop, so j stays 0 and the result is "00".
                for (int i = 1; i < cmdString.Length / 2; i++)
                {
                    string tempStr = cmdString.Substring(i * 2, 2);

                    if (i == 1)
                    {
                        string tempStr2 = cmdString.Substring((i - 1) * 2, 2);

                        // The first pass combines bytes 0 and 1; each later pass XORs the next
                        // byte in. Example: "010203" gives 01^02=03, then 03^03=00.
                        j = (byte)Convert.ToInt32(tempStr2, 16) ^ (byte)Convert.ToInt32(tempStr, 16);

                    }
                    else
                    {
                        j = (byte)j ^ (byte)Convert.ToInt32(tempStr, 16);
                    }
                }

                return ToHex(j, 1);//转成十六位显示
            }
            catch
            {
                // A FormatException from a non-hex pair reaches the caller unchanged.
                throw;
            }
        }
        #endregion



    }
}
