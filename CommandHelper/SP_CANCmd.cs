/*
 * Builds byte frames for a device protocol and parses some of its replies, with number and text
 * conversion helpers alongside. Each Get...Cmd method parses a fixed hex template, splices in the
 * two-byte target and local addresses, the function code and any data bytes at fixed indexes, then
 * appends a CalcSum checksum over everything before it. The resulting layout is header 0x3A,
 * target at bytes 1–2, local at 3–4, a type byte at 5, the function code at 6, a two-byte field at
 * 7–8 that in every builder here equals the number of data bytes, data from byte 9, then the
 * checksum. The Handle... methods first validate a reply through CheckReceiceData with
 * PRODUCT_CODE, then read payload bytes from index 9 onward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommandHelper
{
    public class SP_CANCmd : BaseCmd
    {
        /// <summary>
        /// Passed to the base CheckReceiceData by every reply check in this class. It is not the
        /// type byte that several templates put at index 5, which is 03 there.
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x14;

        /// <summary>
        /// Function codes placed at frame index 6. Some values repeat: READ_CAN_STATE and
        /// READ_UPLOAD_TCP are both 0x50, WRITE_CAN_STATE and Write_UPLOAD_TCP are both 0x70, and
        /// SELECT_VERSION and READ_VERSION are both 0x56. Frames built with a shared code differ
        /// only in the type byte or the data bytes.
        /// </summary>
        public const int ACTION_READ_CARD = 0x44;   // 读卡
        public const int READ_CAN_STATE = 0x50;                 //读CAN节点状态
        public const int WRITE_CAN_STATE = 0x70;                //写CAN节点状态
        public const int RESTART_DEVICE = 0x52;                 //重启
        public const int SELECT_VERSION = 0x56;                 //查询版本
        public const int READ_VERSION = 0x56;                   //读版本
        public const int Write_UPLOAD_TCP = 0x70;                   //写上报TCP
        public const int READ_UPLOAD_TCP = 0x50;                   //读上报TCP
        public const int WRITE_WU_TYPE = 0x66;                   //写物联类型
        public const int READ_WU_TYPE = 0x46;                   //读物联类型

        public const int ACTION_READ_TEST = 0x21;                   //协议通讯检测指令
        /// <summary>
        /// 检查报文是否正确
        /// </summary>
        /// <param name="data"></param>
        /// <param name="expectFuntionCode"></param>
        /// <returns></returns>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {  
            // Forwards PRODUCT_CODE so callers supply only the optional expected function code.
            // The handlers below test the returned dictionary's "DataCorrect" entry.
            var resultDict = base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
            return resultDict;
        }
        #region 查询卡号

        /// <summary>
        /// Builds a frame with one data byte, xh.
        /// </summary>
        public byte[] GetReadCardCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            // The inserts below only line up if HexStringToByte skips the spaces, leaving 3A 03 00
            // 01. They also rely on ULongToByte returning exactly the requested number of bytes.
            string str = "3A" +
                "             " +
                "03" +
                "    " +
                "00 01" +
                "   ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            // Worked trace: after the target insert the list is 3A T T 03 00 01, after the local
            // insert 3A T T L L 03 00 01, after the function code 3A T T L L 03 44 00 01, and xh
            // then lands at index 9. The inserts must run in this order because each index counts
            // the bytes added before it.
            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(ACTION_READ_CARD, 1));
            lstResponseCmd.InsertRange(9, ULongToByte(xh, 1));//选择读哪个口

            // The checksum covers every byte from the 0x3A header onward, so it has to be appended
            // after all inserts.
            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));

            return lstResponseCmd.ToArray();
        }

        /// <summary>
        /// Returns a one-entry dictionary under CardIdKey holding the card number as a decimal
        /// string, or null when the reply check fails.
        /// </summary>
        public Dictionary<string, string> HandleReadCardCmdResponse(byte[] data, string CardIdKey)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // This reads the "DataCorrect" key directly, so the dictionary from CheckReceiceData
            // must contain it; an absent key would throw KeyNotFoundException.
            if (CheckReceiceData(data, ACTION_READ_CARD)["DataCorrect"] == "true")
            {
                string cardId = "";
                // Byte 9 chooses the number's width. 0x03 means an 8-byte number at bytes 10–17,
                // and any other value means a 4-byte number at bytes 10–13. A reply shorter than
                // 14 bytes makes the 4-byte branch throw IndexOutOfRangeException.
                if (data[9] == 0x03)
                {
                    cardId = BytesToULong(data.Skip(10).Take(8).ToArray()).ToString();
                    dic.Add(CardIdKey, cardId);


                }
                else
                {
                    cardId = BytesToUInt(data[10], data[11], data[12], data[13]).ToString();
                    dic.Add(CardIdKey, cardId);


                }
                return dic;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region 查询/修改CAN状态
        /// <summary>
        /// Frame is 3A T T L L 14 50 00 01 01 plus the checksum, 11 bytes in all. The single data
        /// byte 01 comes from the template.
        /// </summary>
        public byte[] GetReadCANStateCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A" +
                "             " +
                "14" +
                "    " +
                "00 01 01" +
                "   ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(READ_CAN_STATE, 1));
            
            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));

            return lstResponseCmd.ToArray();
        }
        /// <summary>
        /// Seven parameter bytes follow the template's data byte 01, which makes the 00 08 field
        /// equal 8 data bytes. Trace: after the header inserts the list is 3A T T L L 14 70 00 08
        /// 01 at indices 0–9. bps through addressModel then fill indices 10–16, and the checksum
        /// brings the frame to 18 bytes.
        /// </summary>
        public byte[] GetWriteCANStateCmd(uint TargetAddress, uint LocalAddress, uint bps, uint transfer, uint stopBit, uint dataBit, uint parityBit, uint baudRate, uint addressModel)
        {
            string str = "3A" +
                "             " +
                "14" +
                "    " +
                "00 08" +
                " 01" ;    
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(WRITE_CAN_STATE, 1));

            // Each insert lands at the current end of the list, so the order of these lines is the
            // order of the fields on the wire; swapping two lines swaps those fields.
            lstResponseCmd.InsertRange(10, ULongToByte(bps, 1));
            lstResponseCmd.InsertRange(11, ULongToByte(transfer, 1));
            lstResponseCmd.InsertRange(12, ULongToByte(stopBit, 1));
            lstResponseCmd.InsertRange(13, ULongToByte(dataBit, 1));
            lstResponseCmd.InsertRange(14, ULongToByte(parityBit, 1));
            lstResponseCmd.InsertRange(15, ULongToByte(baudRate, 1));
            lstResponseCmd.InsertRange(16, ULongToByte(addressModel, 1));

            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));

            return lstResponseCmd.ToArray();
        }

        #endregion
        #region 设备重启

        /// <summary>
        /// Same 3A T T L L 14 .. 00 01 01 layout as the CAN state read, differing only in function
        /// code 0x52.
        /// </summary>
        public byte[] GetRestartDeviceCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A" +
                "             " +
                "14" +
                "    " +
                "00 01 01" +
                "   ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(RESTART_DEVICE, 1));

            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));
            return lstResponseCmd.ToArray();
        }
        #endregion
        #region 设备版本查询

        /// <summary>
        /// Identical to GetRestartDeviceCmd except for function code 0x56.
        /// </summary>
        public byte[] GetSelectVersionCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A" +
                "             " +
                "14" +
                "    " +
                "00 01 01" +
                "   ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(SELECT_VERSION, 1));

            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));
            return lstResponseCmd.ToArray();
        }

        /// <summary>
        /// Uses the same function code 0x56 as GetSelectVersionCmd but type byte 03 instead of 14.
        /// The two frames therefore differ only at index 5 and in the checksum.
        /// </summary>
        public byte[] GetReadVersionCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A" +
                "             " +
                "03" +
                "    " +
                "00 01 01" +
                "   ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(READ_VERSION, 1));

            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));
            return lstResponseCmd.ToArray();
        }
        #endregion

        #region 上报TCP
        /// <summary>
        /// 0x02
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteUploadTcpCmd(uint TargetAddress, uint LocalAddress, uint state)
        {
            // Template 3A 03 00 02 0A gives two data bytes: the fixed 0A at index 9 and state
            // inserted at index 10. With the checksum the frame is 12 bytes.
            string str = "3A" +
                "             " +
                "03" +
                "    " +
                "00 02 0A" +
                "   ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(Write_UPLOAD_TCP, 1));
            lstResponseCmd.InsertRange(10, ULongToByte(state, 1));

            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));
            return lstResponseCmd.ToArray();
        }
        /// <summary>
        /// Reads with a single data byte 0A. Its function code 0x50 is shared with the CAN state
        /// read, which uses type byte 14 instead of 03.
        /// </summary>
        public byte[] GetReadUploadTcpCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A" +
                "             " +
                "03" +
                "    " +
                "00 01 0A" +
                "   ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(READ_UPLOAD_TCP, 1));

            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));
            return lstResponseCmd.ToArray();
        }

        #endregion

        #region 物联类型
        /// <summary>
        /// 0x02
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteWuTypeCmd(uint TargetAddress, uint LocalAddress, uint state)
        {
            // Same layout as GetWriteUploadTcpCmd, including the fixed 0A data byte, but with
            // function code 0x66 and state at index 10.
            string str = "3A" +
                "             " +
                "03" +
                "    " +
                "00 02 0A" +
                "   ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(WRITE_WU_TYPE, 1));
            lstResponseCmd.InsertRange(10, ULongToByte(state, 1));

            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));
            return lstResponseCmd.ToArray();
        }
        /// <summary>
        /// One-data-byte read with 0A at index 9 and function code 0x46.
        /// </summary>
        public byte[] GetReadWuTypeCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A" +
                "             " +
                "03" +
                "    " +
                "00 01 0A" +
                "   ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(READ_WU_TYPE, 1));

            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));
            return lstResponseCmd.ToArray();
        }
        #endregion
        #region 协议/轮询通讯检测

        /// <summary>
        /// Unlike GetReadCardCmd, this template carries no data byte. xh is appended after the
        /// header inserts, so it still ends up at index 9. For xh = 2 the frame is 3A T T L L 03 21
        /// 00 01 02 followed by the checksum.
        /// </summary>
        public byte[] GetReadTestCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            string str = "3A" +
                "             " +
                "03" +
                "    " +
                "00 01" +
                "    ";
            List<byte> lstResponseCmd = HexStringToByte(str).ToList();

            lstResponseCmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            lstResponseCmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            lstResponseCmd.InsertRange(6, ULongToByte(ACTION_READ_TEST, 1));
            lstResponseCmd.Add(ULongToByte(xh, 1)[0]);

            lstResponseCmd.Add(CalcSum(lstResponseCmd.ToArray()));

            return lstResponseCmd.ToArray();
        }

        /// <summary>
        /// Returns {StateKey: true} when reply byte 10 is 0 and {StateKey: false} for any other
        /// value. It returns null when the check fails or the reply has no byte 10.
        /// </summary>
        public Dictionary<string, bool> HandleReadTestCmdResponse(byte[] data, string StateKey)
        {
            Dictionary<string, bool> dic = new Dictionary<string, bool>();
            if (CheckReceiceData(data, ACTION_READ_TEST)["DataCorrect"] == "true")
            {
                // On a reply shorter than 11 bytes, Skip/Take yield an empty array rather than
                // throwing, and the next check turns that into null.
                var dat = data.Skip(10).Take(1).ToArray();

                if (dat == null || dat.Count() < 1)
                {
                    return null;
                }

                bool result = false;
                if (dat[0] == 0)
                {
                    result = true;
                }
                dic.Add(StateKey, result);


                return dic;
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region 公共

        /// <summary>
        /// 转16进制，并自动补零;
        /// </summary>
        /// <param name="iData">数据</param>
        /// <param name="iLen">字节长度</param>
        /// <returns></returns>
        public string ToHex(int iData, int iLen = 1)
        {
            //将十进制数转化为十六进制数X表示大写，x表示小写。
            string str = Convert.ToString(iData, 16).ToUpper();
            if (str == null)
            {
                str = "";
                str.PadLeft(iLen * 2, '0');
            }
            // The result is iLen*2 uppercase hex digits. Short values are zero-padded and long
            // ones keep only their low-order digits. Examples: ToHex(10, 2) gives "000A" and
            // ToHex(0x1234) gives "34". ToHex(-1, 2) gives "FFFF", because Convert.ToString writes
            // negatives in two's complement.
            if (str.Length < iLen * 2)
                return str.PadLeft(iLen * 2, '0');
            else if (str.Length >= iLen * 2)
                return str.Substring(str.Length - iLen * 2, iLen * 2);
            else
                return "";
        }

        /// <summary>
        /// 转换字符串转无符号int
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public uint StrToUints(string str)
        {
            // TryParse leaves 0 on failure, so "abc", "-1" and values above uint.MaxValue all
            // return 0. Those cases cannot be told apart from a real "0".
            uint i = 0;
            uint.TryParse(str, out i);
            return i;
        }
        /// <summary>
        /// 转换字符串转int
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public int StrToInts(string str)
        {
            // As with StrToUints, unparsable or out-of-range text returns 0. StrIsInt is the way
            // to tell a failure from a zero.
            int i = 0;
            int.TryParse(str, out i);
            return i;
        }
        /// <summary>
        /// 字符串是否能转int
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool StrIsInt(string str)
        {
            int i = 0;
            bool result = int.TryParse(str, out i);
            return result;
        }
        /// <summary>
        /// 转换字符串转double
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public double StrToDouble(string str)
        {
            // Parses with the current culture, so which decimal separator is accepted depends on
            // system settings. Failure returns 0.
            double i = 0;
            double.TryParse(str, out i);
            return i;
        }
        /// <summary>
        /// 转换字符串转float
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public float StrToFloat(string str)
        {
            // Same culture-dependent parse as StrToDouble, with failure giving 0.
            float i = 0;
            float.TryParse(str, out i);
            return i;
        }
        /// <summary>
        /// 字符串是否能转float
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool StrIsFloat(string str)
        {
            float i = 0;
            bool result = float.TryParse(str, out i);
            return result;
        }
        /// <summary>
        /// ascii码转string
        /// </summary>
        /// <param name="data">由ascii[]转化来</param>
        /// <returns></returns>
        public string ByteToasc(byte[] data)
        {
            
            // Decodes as gb2312 whatever the system settings are, while AscToByte and the other
            // text helpers use Encoding.Default. Round trips between them match only where both
            // encodings agree, such as plain ASCII.
            return Encoding.GetEncoding("gb2312").GetString(data);
        }
        public byte[] AscToByte(string asc)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
            // Core, so the bytes for non-ASCII text depend on the runtime.
            return Encoding.Default.GetBytes(asc);
        }
        /// <summary>
        /// 为了方便前台处理，将字符转AscII字符串用于串口显示
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string StringToAscii(string str)
        {
            // Example: "AB" becomes the hex text of bytes 0x41 and 0x42, in whatever format the
            // base ByteToHexString produces.
            return ByteToHexString(AscToByte(str));
        }
        public string AsciiToString(string str)
        {
            // Reverses StringToAscii, with spaces stripped by HexToByteArray. Null or empty input
            // yields a null array, which Encoding.GetString rejects with ArgumentNullException.
            return Encoding.Default.GetString(HexToByteArray(str));
        }

        /// <summary>
        /// Ascii码转字符串
        /// </summary>
        /// <param name="bytes">Ascii码</param>
        /// <returns></returns>
        public string ByteToAscii(byte[] bytes)
        {
            return Encoding.Default.GetString(bytes);
        }
        /// <summary>
        /// 这是一个把16进制字符串转化为byte[]的方法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public byte[] HexToByteArray(string str)
        {
            // Null or empty text returns null, not an empty array.
            if (str == null || str == "")
                return null;
            // Once spaces are removed, the text must hold an even number of hex digits: "3A 0F"
            // gives {0x3A, 0x0F}. An odd count makes the last Substring throw
            // ArgumentOutOfRangeException, and non-hex characters make Convert.ToByte throw
            // FormatException.
            str = str.Replace(" ", "");
            byte[] byteArray = new byte[str.Length / 2];
            int m = 0;
            for (int i = 0; i < str.Length; i += 2, m++)
            {
                byteArray[m] = Convert.ToByte(str.Substring(i, 2), 16);
            }
            return byteArray;
        }
        /// <summary>
        /// 这是一个把byte[]转化成16进制字符串的方法
        /// </summary>
        /// <param name="byData"></param>
        /// <returns></returns>
        public  string ToHexString(byte[] byData)
        {
            string sHex = "";
            // Null and empty input both give an empty string.
            if (byData == null || byData.Length == 0)
                return "";
            foreach (byte b in byData)
            {
                // Two uppercase digits per byte with no separators, so {0x3A, 0x0F} gives "3A0F".
                sHex += b.ToString("X2");
            }
            return sHex;
        }
        /// <summary>
        /// 16进制字符转化为int
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public int HexToInt(string strdata)
        {
            // Reads the hex as a 32-bit pattern, so "FF" gives 255 and "FFFFFFFF" gives -1. More
            // than eight significant digits throws OverflowException.
            return Convert.ToInt32(strdata, 16); //16进制数字符串转成整型
        }
        /// <summary>
        /// 16进制字符转化成Long
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public long HexToLong(string strdata)
        {
            // Same as HexToInt but over 64 bits, so sixteen F digits give -1.
            return Convert.ToInt64(strdata, 16); //16进制数字符串转成整型
        }
        #endregion
    }
}
