/*
 * Builds request frames for a device reached over RS485 and decodes its responses. Each Get...Cmd
 * method parses a hex pattern, inserts the two-byte target and local addresses after the 0x3A
 * header, adds any per-call data byte, and appends a checksum from CalcSum over everything before
 * it. Each Handle...Response method first calls CheckReceiceData with the expected function code
 * and PRODUCT_CODE. It then reads fixed offsets from index 9 onward into a dictionary keyed by
 * caller-supplied names, or returns null when the check fails. The function-code constants are
 * shared with the page that dispatches incoming frames.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace CommandHelper
{
    /// <summary>
    /// The function-code constants below sit at index 6 of a built frame.
    /// ACTION_RESPONSE_DEVICE_LINK (0x21) is the code a link reply carries, which differs from the
    /// 0x3F used to request the link.
    /// </summary>
    public class SPMPT2RS485Cmd : BaseCmd
    {
        #region 下面定义数据标识
        /// <summary>
        /// 写设备复位
        /// </summary>
        public const int ACTION_WRITE_DEVICE_RESET = 0x52;
        /// <summary>
        /// 读取设备信息
        /// </summary>
        public const int ACTION_READ_DEVICE_INFO = 0x56;
        /// <summary>
        /// 写设备联机
        /// </summary>
        public const int ACTION_WRITE_DEVICE_LINK = 0x3F;
        /// <summary>
        /// 通用响应
        /// </summary>
        public const int ACTION_RESPONSE_DEVICE_LINK = 0x21;
        /// <summary>
        /// 读取主板时间
        /// </summary>
        public const int ACTION_READ_BOARD_TIME = 0x54;
        /// <summary>
        /// 写主板时间
        /// </summary>
        public const int ACTION_WRITE_BOARD_TIME = 0x74;
        /// <summary>
        /// 读取温湿度
        /// </summary>
        public const int ACTION_READ_TH_VALUE = 0x48;
        /// <summary>
        /// 读取AD数值
        /// </summary>
        public const int ACTION_READ_AD_VALUE = 0x49;
        /// <summary>
        /// 写AD校准
        /// </summary>
        public const int ACTION_WRITE_AD_CORRECT = 0x69;
        #endregion

        /// <summary>
        /// 产品代号
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x01;


        /// <summary>
        /// 检查接收到的字节数据是否符合本设备指定的数据格式
        /// </summary>
        /// <param name="data">接收到的数据</param>
        /// <param name="expectFuntionCode">期望功能码, 如果加上这个参数，将会自动进行功能码比对</param>
        /// <returns>返回一个包含分析结果的字典,
        /// 键DataCorrect表示还否收到正确的期望数据,
        /// 键DataNotCorrectReason表示不正确的原因, 
        /// 如果相应键对应的值为True，则表示收到的数据时期望的数据(例如返回设备的版本号，温湿度等)</returns>
        public new Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            // Hides the base CheckReceiceData so callers need not pass the product code, and
            // forwards a null expectFuntionCode as null. Callers test the DataCorrect entry
            // against the lowercase string "true".
            return CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }
        /// <summary>
        /// 写设备复位
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本地地址</param>
        /// <returns></returns>
        public byte[] GetWriteDeviceResetCmd(uint TargetAddress, uint LocalAddress)
        {
            // With one byte per hex pair, the pattern yields 3A 01 52 00 01 01, and the blank run
            // marks where the four address bytes go. The 00 01 matches the one data byte (01) that
            // follows, just as GetWriteADCmd uses 00 02 for its two.
            string  patternStr = "3A " +
                                 "             " +
                                 "01 " +
                                 "52 " +
                                 "00 01 " +
                                 "01  " ;
            var rtnList = HexStringToByte(patternStr).ToList();
            // Inserting at 1 first and then at 3 puts the target address at indices 1-2 and the
            // local address at 3-4. This pushes the function code to index 6 and the first data
            // byte to index 9, the offsets ReceiveByte and the response handlers read. For
            // example, 3A 01 52 00 01 01 becomes 3A T T L L 01 52 00 01 01.
            rtnList.InsertRange(1, ULongToByte(TargetAddress, 2));
            rtnList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The checksum is computed over every byte built so far, header included, and must be
            // appended last; any byte added after it would not be covered.
            rtnList.Add(CalcSum(rtnList.ToArray()));
            return rtnList.ToArray();
        }
        /// <summary>
        /// 获取读取固定信息命令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本地地址</param>
        /// <param name="Number">固定信息编号, 固定为1(以后可能会用多个编号)</param>
        /// <returns></returns>
        public byte[] GetReadDeviceInfoCmd(uint TargetAddress, uint LocalAddress, uint Number)
        {
            string patternStr = "3A " +
                                "             " +
                                "01 " +
                                "56 " +
                                "00 01 " +
                                "      ";
            var rtnList = HexStringToByte(patternStr).ToList();
            rtnList.InsertRange(1, ULongToByte(TargetAddress, 2));
            rtnList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The cast keeps only the low byte of Number, so 257 is sent as 1.
            rtnList.Add((byte)Number);
            rtnList.Add(CalcSum(rtnList.ToArray()));
            return rtnList.ToArray();
        }
        /// <summary>
        /// 处理读取固定信息的响应数据
        /// </summary>
        /// <param name="Data">串口传过来的数据</param>
        /// <param name="DeviceInfoKey">取值时用到的键</param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadDeviceInfoResponse(byte[] Data, string DeviceInfoKey)
        {
            var rtnDic = new Dictionary<string, string>();
            // Success requires function code 0x56, so any other frame gives null even if it passes
            // the format checks.
            if (CheckReceiceData(Data, (byte)ACTION_READ_DEVICE_INFO)["DataCorrect"] == "true")
            {
                // The text runs from index 10 up to the byte before the last, which drops the ten
                // leading bytes and the trailing checksum. For example, a 16-byte frame yields the
                // 5 bytes at indices 10 to 14, decoded as GB2312.
                string deviceInfo = Encoding.GetEncoding("gb2312").GetString(Data.Skip(10).Take(Data.Length - 11).ToArray());
                rtnDic.Add(DeviceInfoKey, deviceInfo);
                return rtnDic;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 写设备联机
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本地地址</param>
        /// <returns></returns>
        public byte[] GetWriteDeviceOnlineCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same layout as the reset frame, with 3F as the function code and 01 as its single
            // data byte.
            string patternStr = "3A " +
                                 "             " +
                                 "01 " +
                                 "3F " +
                                 "00 01 " +
                                 "01  ";
            var rtnList = HexStringToByte(patternStr).ToList();
            rtnList.InsertRange(1, ULongToByte(TargetAddress, 2));
            rtnList.InsertRange(3, ULongToByte(LocalAddress, 2));
            rtnList.Add(CalcSum(rtnList.ToArray()));
            return rtnList.ToArray();
        }
        /// <summary>
        /// 获取读取温湿度命令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本地地址</param>
        /// <param name="Number">传感器数量</param>
        /// <returns></returns>
        public byte[] GetReadTHValueCmd(uint TargetAddress, uint LocalAddress, uint Number)
        {
            string patternStr = "3A " +
                                "             " +
                                "01 " +
                                "48 " +
                                "00 01 " +
                                "      ";
            var rtnList = HexStringToByte(patternStr).ToList();
            rtnList.InsertRange(1, ULongToByte(TargetAddress, 2));
            rtnList.InsertRange(3, ULongToByte(LocalAddress, 2));
            rtnList.Add((byte)Number);
            rtnList.Add(CalcSum(rtnList.ToArray()));
            return rtnList.ToArray();
        }
        /// <summary>
        /// 处理读取温湿度的响应数据
        /// </summary>
        /// <param name="Data">串口传过来的数据</param>
        /// <param name="TempKey">温度的键</param>
        /// <param name="HumiKey">湿度的键</param>
        /// <param name="TempKey2">第二路温度的键</param>
        /// <returns></returns>
        public Dictionary<string, int> HandleReadTHValueResponse(byte[] Data, string TempKey, string HumiKey, string TempKey2)
        {
            var rtnDic = new Dictionary<string, int>();
            if (CheckReceiceData(Data, (byte)ACTION_READ_TH_VALUE)["DataCorrect"] == "true")
            {
                // Index 9 holds the reading count. Only when it is 3 are bytes 14-15 read as the
                // second temperature; otherwise temp2 stays 0 and nothing past index 13 is
                // touched.
                byte count = Data[9];
                // Values are returned raw; the page divides them by 10 for display, so 235 shows
                // as 23.5.
                short temp = BytesToShort(0, 0, Data[10], Data[11]);
                short humi = BytesToShort(0, 0, Data[12], Data[13]);
                short temp2 = 0;
                if (count == 3)
                {
                    temp2 = BytesToShort(0, 0, Data[14], Data[15]);
                }
                // All three keys are always added, so they must be distinct or Dictionary.Add
                // throws.
                rtnDic.Add(TempKey, temp);
                rtnDic.Add(HumiKey, humi);
                rtnDic.Add(TempKey2, temp2);
                return rtnDic;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取AD校准命令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本地地址</param>
        /// <param name="Number">AD通道编号</param>
        /// <returns></returns>
        public byte[] GetWriteADCmd(uint TargetAddress, uint LocalAddress, uint Number)
        {
            // The pattern parses to 3A 01 69 00 02 AA, where 00 02 matches the two data bytes
            // (channel number and AA) that follow.
            string patternStr = "3A " +
                                "             " +
                                "01 " +
                                "69 " +
                                "00 02 " +
                                "   " +
                                "AA " +
                                "   ";
            var rtnList = HexStringToByte(patternStr).ToList();
            rtnList.InsertRange(1, ULongToByte(TargetAddress, 2));
            rtnList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // After the four address bytes are in, index 9 is just before AA, giving 3A T T L L 01
            // 69 00 02 N AA followed by the checksum.
            rtnList.Insert(9, (byte)Number);
            rtnList.Add(CalcSum(rtnList.ToArray()));
            return rtnList.ToArray();
        }
        /// <summary>
        /// 获取读取AD数值命令
        /// </summary>
        /// <param name="TargetAddress">目标地址</param>
        /// <param name="LocalAddress">本地地址</param>
        /// <param name="Number">AD通道编号</param>
        /// <returns></returns>
        public byte[] GetReadADValueCmd(uint TargetAddress, uint LocalAddress, uint Number)
        {
            string patternStr = "3A " +
                                "             " +
                                "01 " +
                                "   " +
                                "00 01 " +
                                "      ";
            var rtnList = HexStringToByte(patternStr).ToList();
            rtnList.InsertRange(1, ULongToByte(TargetAddress, 2));
            rtnList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // This pattern leaves out the function code, so 0x49 is inserted at index 6, after the
            // header, the four address bytes and the 01. This produces the same layout as the
            // other frames.
            rtnList.InsertRange(6, ULongToByte(ACTION_READ_AD_VALUE, 1));
            rtnList.Add((byte)Number);
            rtnList.Add(CalcSum(rtnList.ToArray()));
            return rtnList.ToArray();
        }
        /// <summary>
        /// 处理读取AD数值的响应数据
        /// </summary>
        /// <param name="Data">串口传过来的数据</param>
        /// <param name="ADValueKey">AD数值的键</param>
        /// <param name="ADValueKey2">第二个AD数值的键(仅通道5和6有)</param>
        /// <returns></returns>
        public Dictionary<string, short> HandleReadADValueResponse(byte[] Data, string ADValueKey, string ADValueKey2 = "")
        {
            var rtnDic = new Dictionary<string, short>();
            if (CheckReceiceData(Data, (byte)ACTION_READ_AD_VALUE)["DataCorrect"] == "true")
            {
                // The channel number at index 9 decides whether a second value is read. Channels 5
                // and 6 carry it at indices 12-13; every other channel reports 0 for it.
                uint number = BytesToUInt(0, 0, 0, Data[9]);
                short value = BytesToShort(0, 0, Data[10], Data[11]);
                short value2 = 0;
                if (number == 5 || number == 6)
                {
                    value2 = BytesToShort(0, 0, Data[12], Data[13]);
                }
                // Both keys are added even when only one value exists. With the default empty
                // ADValueKey2, ADValueKey must be non-empty and different, or Add throws.
                rtnDic.Add(ADValueKey, value);
                rtnDic.Add(ADValueKey2, value2);
                return rtnDic;
            }
            else
            {
                return null;
            }
        }
    }

}
