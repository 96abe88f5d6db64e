/*
 * Builds request frames for a device protocol led by the byte 3A and decodes the replies into
 * dictionaries keyed by names the caller supplies. Each builder turns a hex template into a byte
 * list with HexStringToByte and splices two-byte addresses into the positions behind the lead
 * byte. It then inserts or appends any payload and finally appends a CalcSum byte computed over
 * everything before it. Each handler first runs the reply through CheckReceiceData with
 * PRODUCT_CODE and reads payload at byte 10 or later only when the result's DataCorrect entry is
 * "true"; otherwise it returns null, or 0 in the offset case. Requests sharing a function code are
 * told apart by the selector byte that follows the 00 NN count. The only state is the product code
 * field, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    public class SPJD01CCmd : BaseCmd
    {
        /// <summary>
        /// Instance field equal to 0x0A that the wrapper below hands to the base reply check; the
        /// same value is written as the literal 0A byte in the non-Lora templates, so changing one
        /// without the other makes requests and checks disagree.
        /// </summary>
        public readonly byte PRODUCT_CODE = 10;

        /// <summary>
        /// 0x50(R)/70(W)  设备标志位 读取数量 读取/设置地址 读取local数量 固定&读取/设置本地地址
        /// </summary>
        #region 无线参数
        public const int ACTION_READ_WRILESS_PARAM = 0x50;
        /// <summary>
        /// Shares its value with the RF433, device-parameter and Lora write codes. The builders
        /// write function codes as literal template text, so editing a constant here changes only
        /// the handlers that pass it to CheckReceiceData, not the frames sent.
        /// </summary>
        public const int ACTION_WRITE_WRILESS_PARAM = 0x70;

        /// <summary>
        /// Wrapper that adds PRODUCT_CODE as the third argument; within this class only the
        /// device-parameter and device-status handlers pass an expected function code, and the
        /// others leave it null.
        /// </summary>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            return CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }
        /// <summary>
        /// 读取无线参数发送命令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadWrilessParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Counting only the written hex bytes, the finished request is 11 bytes: 3A at 0,
            // target address at 1–2, local address at 3–4, 0A 50 00 01 01 at 5–9, checksum at 10.
            // The trailing 01 selects the wireless block under function 50, where 02 and 03 select
            // the RF433 and device blocks.
            string PacketFormat = "3A" + "             " +
                                  "0A 50 " + "00 01 " +
                                  "01" + "    ";
            // A List is used because addresses, payload and checksum are spliced in by position
            // before ToArray produces the final frame.
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            // This insert must run before the one at 3, which counts on these two target bytes
            // already occupying indices 1 and 2.
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            // Landing after the target bytes, the local address pushes the template's 0A and
            // everything after it along to index 5 onward.
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            // CalcSum receives every byte built so far, lead byte and addresses included, and its
            // result becomes the last byte, so any change to the frame must happen before this
            // call.
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取无线参数响应数据
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="ModelKey"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadWrilessResponse(byte[] Data, string ModelKey)
        {
            Dictionary<string, uint> keyValues = new Dictionary<string, uint>();
            // Indexing the result by "DataCorrect" throws KeyNotFoundException if that key is
            // absent; any value other than the exact string "true" leads to the null return.
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Byte 10 is the first byte after the 3A, the two addresses and the five header
                // bytes; a frame shorter than 11 bytes that still passes the check makes this read
                // throw IndexOutOfRangeException.
                uint model = Data[10];
                keyValues.Add(ModelKey, model);
                return keyValues;
            }
            // Callers must handle null, which here stands for a reply that failed the check.
            return null;
        }

        /// <summary>
        /// 处理写无线参数命令发送数据
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteWrilessParamCmd(uint TargetAddress, uint LocalAddress, uint Model)
        {
            // The count 00 02 covers the selector 01 plus one Model byte. In every builder of this
            // class the two bytes after the function code equal the number of bytes between them
            // and the checksum, so adding payload means raising that count too.
            string PacketFormat = "3A" + "             " +
                                  "0A 70 " + "00 02 " +
                                  "01" + "                   ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Index 0xA is one past the last template byte once both addresses are in, so Model
            // lands at the end, just before the checksum. The (byte) cast keeps the low eight bits
            // in the default unchecked context: Model 300 is sent as 44.
            entities.Insert(0xA, (byte)Model);
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }
        #endregion
        /// <summary>
        /// 0x50(R)/70(W)  433标志位 读取数量 读取/设置地址 读取local数量 固定  读取/设置本地地址   
        /// </summary>
        #region 无线参数
        public const int ACTION_READ_RF433_PARAM = 0x50;
        public const int ACTION_WRITE_RF433_PARAM = 0x70;

        /// <summary>
        /// 读取RF433参数发送命令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadRF433ParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same layout as the wireless read, with selector 02 in place of 01 at index 9.
            string PacketFormat = "3A" + "             " +
                                  "0A 50 " + "00 01 " +
                                  "02" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取RF433参数响应数据
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="key1"></param>
        /// <param name="key2"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadRF433ParamResponse(byte[] Data,
                            string key1, string key2)
        {
            Dictionary<string, uint> keyValues = new Dictionary<string, uint>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Two single payload bytes are returned: byte 10 under key1 and byte 11 under
                // key2. Passing the same string for both keys makes Dictionary.Add throw
                // ArgumentException.
                uint model = Data[10];
                keyValues.Add(key1, model);
                uint param1 = Data[11];
                keyValues.Add(key2, param1);
                return keyValues;
            }
            return null;
        }

        /// <summary>
        /// Writes the RF433 block as selector 02, then Model, then a fixed 00, which is why the
        /// count reads 00 03.
        /// </summary>
        public byte[] GetWriteRF433ParamCmd(uint TargetAddress, uint LocalAddress, uint Model)
        {
            string PacketFormat = "3A" + "             " +
                                  "0A 70 " + "00 03 " +
                                  "02" + "     00                ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            // After the address inserts the template's trailing 00 sits at index 10, so inserting
            // Model at 0xA pushes that 00 to 11; Model 5 gives the payload 02 05 00 followed by
            // the checksum.
            entities.Insert(0xA, (byte)Model);
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }
        #endregion
        /// <summary>
        /// 0x50(R)/70(W)  设备标志位 读取数量 读取/设置地址 读取local数量 固定  读取/设置本地地址
        /// </summary>
        #region 设备参数
        public const int ACTION_READ_DEVICE_PARAM = 0x50;
        public const int ACTION_WRITE_DEVICE_PARAM = 0x70;

        /// <summary>
        /// Requests the device-parameter block: function 50 with selector 03 at index 9, otherwise
        /// identical to the wireless read.
        /// </summary>
        public byte[] GetReadDeviceParamCmd(uint TargetAddress, uint LocalAddress)
        {
            string PacketFormat = "3A" + "             " +
                                 "0A 50 " + "00 01 " +
                                 "03" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取设备参数响应数据
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public Dictionary<string, float> HandleReadDeviceParamResponse(byte[] Data, List<string> list)
        {
            Dictionary<string, float> keyValues = new Dictionary<string, float>();
            // Passes the read code 0x50 as the expected function code, whereas most other handlers
            // here pass none.
            if (CheckReceiceData(Data, ACTION_READ_DEVICE_PARAM)["DataCorrect"] == "true")
            {
                // A valid reply with a null or short key list yields an empty dictionary rather
                // than null; names past the fifth are ignored, and duplicate names among the first
                // five make Add throw.
                if (list != null && list.Count >= 5)
                {
                    // Bytes 10–11 and 12–13 are each handed to BytesToShort behind two zero bytes
                    // and scaled by 1/100, so a decoded 2345 is stored as 23.45; bytes 14, 15 and
                    // 16 are single bytes stored unscaled.
                    keyValues.Add(list[0], BytesToShort(0x00, 0x00, Data[10], Data[11]) / 100f);
                    keyValues.Add(list[1], BytesToShort(0x00, 0x00, Data[12], Data[13]) / 100f);
                    keyValues.Add(list[2], BytesToShort(0x00, 0x00, 0x00, Data[14]));
                    keyValues.Add(list[3], BytesToShort(0x00, 0x00, 0x00, Data[15]));
                    keyValues.Add(list[4], BytesToShort(0x00, 0x00, 0x00, Data[16]));
                }
                return keyValues;
            }
            return null;
        }

        /// <summary>
        /// 写设备参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public byte[] GetWriteDeviceParamCmd(uint TargetAddress, uint LocalAddress, List<uint> list)
        {
            // The count 00 09 covers selector 03, two 2-byte values, three 1-byte values and the
            // trailing 00: 1+2+2+1+1+1+1 = 9.
            string PacketFormat = "3A" + "             " +
                                  "0A 70 " + "00 09 " +
                                  "03" + "                      " + "00";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));

            // With list null or shorter than five, nothing is inserted and only 03 and 00 follow
            // the count; entries past the fifth are not sent.
            if (list != null && list.Count >= 5)
            {
                // Each index is the previous one plus its width, starting at 0xA where the
                // template's trailing 00 sits, so the values land at 10–11, 12–13, 14, 15 and 16
                // in list order and the 00 ends at 17. Reordering these calls would scramble that
                // layout.
                entities.InsertRange(0xA, ULongToByte(list[0], 2));
                entities.InsertRange(0xC, ULongToByte(list[1], 2));
                // The last three values go out as one byte each, matching the unscaled single
                // bytes the read handler decodes; list[0] and list[1] are sent raw, so a caller
                // wanting the read handler to show 23.45 must pass 2345.
                entities.InsertRange(0xE, ULongToByte(list[2], 1));
                entities.InsertRange(0xF, ULongToByte(list[3], 1));
                entities.InsertRange(0x10, ULongToByte(list[4], 1));
            }
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }
        #endregion

        /// <summary>
        /// 0x56 查询设备参数  
        /// </summary>
        #region 查询无线设备参数
        public const int ACTION_READ_VERSION_PARAM = 0x56;

        /// <summary>
        /// 设备版本参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadVersionCmd(uint TargetAddress, uint LocalAddress)
        {
            // Version request: function 56 with selector 01, in the same 11-byte layout as the
            // other reads.
            string PacketFormat = "3A" + "             " +
                                 "0A 56 " + "00 01 " +
                                 "01" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取设备版本响应数据
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="key1"></param>
        /// <param name="key2"></param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadVersionResponse(byte[] Data,
            string key1, string key2)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Each byte is written as uppercase hex with at least one digit and the pair
                // joined by a dot: bytes 0x01 and 0x0A give V1.A, bytes 0x12 and 0x03 give V12.3.
                // Bytes 12–13 form the second version the same way.
                string version1 = "V" + string.Join(".", new List<byte>() { Data[10], Data[11] }.Select(x => x.ToString("X1")));
                string version2 = "V" + string.Join(".", new List<byte>() { Data[12], Data[13] }.Select(x => x.ToString("X1")));
                keyValues.Add(key1, version1);
                keyValues.Add(key2, version2);
                return keyValues;
            }
            return null;
        }
        #endregion
        #region XR参数
        /// <summary>
        /// 43 读取XR
        /// </summary>
        public const int ACTION_READ_XR_PARAM = 0x43;
        /// <summary>
        /// 读取XR数据
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadXRCmd(uint TargetAddress, uint LocalAddress)
        {
            // Function 43 is shared by the XR, 5R, 100R, VF and offset reads, and only the
            // selector at index 9 (01 to 05) tells them apart; 63 with the same selectors forms
            // each group's second command.
            string PacketFormat = "3A" + "             " +
                                 "0A 43 " + "00 01 " +
                                 "01" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取XR数据响应
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="key1"></param>
        /// <returns></returns>
        public Dictionary<string, double> HandleReadXRResponse(byte[] Data,
            string key1)
        {
            Dictionary<string, double> keyValues = new Dictionary<string, double>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Bytes 10–11 go to BytesToUInt behind two zero bytes and the result is divided by
                // 100.0, so a decoded 1500 becomes 15.0.
                keyValues.Add(key1, BytesToUInt(0x00, 0x00, Data[10], Data[11]) / 100.0);
                return keyValues;
            }
            return null;
        }

        /// <summary>
        /// 63，上报功能码
        /// </summary>
        public const int ACTION_GET_XR_PARAM = 0x63;

        /// <summary>
        /// Same frame as GetReadXRCmd except that the function byte is 63 rather than 43.
        /// </summary>
        public byte[] GetQueryXRCmd(uint TargetAddress, uint LocalAddress)
        {
            string PacketFormat = "3A" + "             " +
                                 "0A 63 " + "00 01 " +
                                 "01" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        #endregion
        #region  5R参数
        /// <summary>
        /// 43 读取5R
        /// </summary>
        public const int ACTION_READ_5R_PARAM = 0x43;
        /// <summary>
        /// 读取5R数据
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetRead5RCmd(uint TargetAddress, uint LocalAddress)
        {
            // Selector 02 under function 43; the reply is decoded by HandleRead5RResponse exactly
            // as the XR reply is.
            string PacketFormat = "3A" + "             " +
                                 "0A 43 " + "00 01 " +
                                 "02" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取5R数据响应
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="key1"></param>
        /// <returns></returns>
        public Dictionary<string, double> HandleRead5RResponse(byte[] Data,
            string key1)
        {
            Dictionary<string, double> keyValues = new Dictionary<string, double>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                keyValues.Add(key1, BytesToUInt(0x00, 0x00, Data[10], Data[11]) / 100.0);
                return keyValues;
            }
            return null;
        }


        /// <summary>
        /// 63 返回5R数据
        /// </summary>
        public const int ACTION_V_5R = 0x63;

        /// <summary>
        /// 调用返回5R数据指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetV5RCmd(uint TargetAddress, uint LocalAddress)
        {
            // Function 63 with selector 02, otherwise the same bytes as the 5R read frame.
            string PacketFormat = "3A" + "             " +
                                 "0A 63 " + "00 01 " +
                                 "02" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }
        #endregion
        #region  100R参数
        /// <summary>
        /// 43 读取100R
        /// </summary>
        public const int ACTION_READ_100R_PARAM = 0x43;
        /// <summary>
        /// 读取100R数据
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetRead100RCmd(uint TargetAddress, uint LocalAddress)
        {
            // Selector 03 under 43; the handler below applies the same two-byte, divide-by-100
            // decoding.
            string PacketFormat = "3A" + "             " +
                                 "0A 43 " + "00 01 " +
                                 "03" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取100R数据响应
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="key1"></param>
        /// <returns></returns>
        public Dictionary<string, double> HandleRead100RResponse(byte[] Data,
            string key1)
        {
            Dictionary<string, double> keyValues = new Dictionary<string, double>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                keyValues.Add(key1, BytesToUInt(0x00, 0x00, Data[10], Data[11]) / 100.0);
                return keyValues;
            }
            return null;
        }


        /// <summary>
        /// 63 返回100R数据
        /// </summary>
        public const int ACTION_V_100R = 0x63;

        /// <summary>
        /// 调用返回100R数据指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetV100RCmd(uint TargetAddress, uint LocalAddress)
        {
            // Function 63 with selector 03, otherwise the 100R read frame.
            string PacketFormat = "3A" + "             " +
                                 "0A 63 " + "00 01 " +
                                 "03" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }
        #endregion
        #region  VF参数
        /// <summary>
        /// 43 读取VF
        /// </summary>
        public const int ACTION_READ_VF = 0x43;
        /// <summary>
        /// 读取VF数据
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadVFCmd(uint TargetAddress, uint LocalAddress)
        {
            // Selector 04 under 43; its reply is decoded from three payload bytes rather than two.
            string PacketFormat = "3A" + "             " +
                                 "0A 43 " + "00 01 " +
                                 "04" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取VF数据响应
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="key1"></param>
        /// <param name="key2"></param>
        /// <returns></returns>
        public Dictionary<string, double> HandleReadVFResponse(byte[] Data,
            string key1, string key2)
        {
            Dictionary<string, double> keyValues = new Dictionary<string, double>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {

                // Byte 10 is stored as-is (0–255) under key1, while bytes 11–12 are decoded
                // through BytesToUInt and divided by 100.0 under key2, so a decoded 750 gives 7.5.
                keyValues.Add(key1, Data[0xA]);
                keyValues.Add(key2, BytesToUInt(0x00, 0x00, Data[0xB], Data[0xC]) / 100.0);
                return keyValues;
            }
            return null;
        }


        /// <summary>
        /// 63 返回VF数据
        /// </summary>
        public const int ACTION_B = 0x63;

        /// <summary>
        /// 最后一位控制电磁阀 开 填01  关 填00
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="isOpen"></param>
        /// <returns></returns>
        public byte[] GetOpenBCmd(uint TargetAddress, uint LocalAddress, bool isOpen)
        {
            // Count 00 02 covers selector 04 plus the one flag byte appended below.
            string PacketFormat = "3A" + "             " +
                                 "0A 63 " + "00 02 " +
                                 "04" + "      ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Appending works here because, once both addresses are in, the list already ends with
            // the template's 04 selector.
            entities.Add((byte)(isOpen ? 0x01 : 0x00));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }
        #endregion

        #region 无线中心参数
        /// <summary>
        /// 读取和设置本地Lora参数
        /// </summary>
        public const int ACTION_READ_LORA_R_PARAM = 0x50;

        /// <summary>
        /// Lora frames differ from the others: the 00 01 after 3A is fixed text, only one address
        /// is spliced in at index 3, and the header byte is 0C instead of the 0A product code.
        /// </summary>
        public const int ACTION_WRITE_LORA_R_PARAM = 0x70;

        public byte[] GetReadLoraRParamCmd(uint LocalAddress)
        {
            // Resulting layout: 3A 00 01, the address at 3–4, 0C 50 00 01 03 at 5–9, checksum at
            // 10.
            string PacketFormat = "3A" + " 00 01" +
                                    "            " +
                                  "0C 50 " + "00 01 " +
                                  "03" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取无线中心参数响应数据
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="key1"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadLoraRResponse(byte[] Data, string key1)
        {
            Dictionary<string, uint> keyValues = new Dictionary<string, uint>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // The value is read from byte 11, one past the first payload byte at 10; byte 10
                // is not returned.
                uint model = Data[11];
                keyValues.Add(key1, model);
                return keyValues;
            }
            return null;
        }

        /// <summary>
        /// Although named TargetAddress here, this value fills the same slot at 3–4 that
        /// LocalAddress fills in the read builder.
        /// </summary>
        public byte[] GetWriteLoraRCmd(uint TargetAddress, uint v1)
        {
            string PacketFormat = "3A" + " 00 01" +
                                  "            " +
                                  "0C 70 " + "00 02 " +
                                  "03" + "     ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(3, ULongToByte(TargetAddress, 2));
            // Index 0xA is the end of the list at this point (three fixed bytes, two address
            // bytes, five template bytes), so v1 lands after selector 03; the (byte) cast keeps
            // only its low eight bits.
            entities.Insert(0xA, (byte)v1);
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 读取和设置本地lora sub参数
        /// </summary>
        public const int ACTION_READ_LORA_S_PARAM = 0x50;

        public const int ACTION_WRITE_LORA_S_PARAM = 0x70;

        /// <summary>
        /// Same as the Lora R read but with selector 0D in place of 03.
        /// </summary>
        public byte[] GetReadLoraSParamCmd(uint TargetAddress)
        {
            string PacketFormat = "3A" + " 00 01" +
                                  "       " +
                                  "0C 50 " + "00 01 " +
                                  "0D" + "    ";
            // Only the one address is inserted, at index 3, behind the fixed 00 01.
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(3, ULongToByte(TargetAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取无线中心sub参数响应数据
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="key1"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadLoraSResponse(byte[] Data, string key1)
        {
            Dictionary<string, uint> keyValues = new Dictionary<string, uint>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // As in the Lora R handler, the returned value comes from byte 11.
                uint model = Data[11];
                keyValues.Add(key1, model);
                return keyValues;
            }
            return null;
        }

        public byte[] GetWriteLoraSCmd(uint TargetAddress, uint v1)
        {
            string PacketFormat = "3A" + " 00 01" +
                                  "       " +
                                  "0C 70 " + "00 02 " +
                                  "0D" + "     ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(3, ULongToByte(TargetAddress, 2));
            // Adding at the end is equivalent to inserting at 0xA here, since the list then holds
            // exactly ten bytes ending with 0D.
            entities.Add((byte)v1);
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 复位lora参数
        /// </summary>
        public const int ACTION_R = 0x70;

        /// <summary>
        /// 复位lora Sub参数
        /// </summary>
        public const int ACTION_S = 0x70;

        /// <summary>
        /// 0C 70 00 01 02 复位lora参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <returns></returns>
        public byte[] GetRCmd(uint TargetAddress)
        {
            // Reset frame with selector 02 and count 00 01, so no value follows the selector.
            string PacketFormat = "3A" + " 00 01" +
                                  "        " +
                                  "0C 70 " + "00 01 " +
                                  "02" + "      ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(3, ULongToByte(TargetAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 0C 70 00 01 01 复位lora Sub参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <returns></returns>
        public byte[] GetSCmd(uint TargetAddress)
        {
            // Identical to GetRCmd except for selector 01.
            string PacketFormat = "3A" + " 00 01" +
                                  "     " +
                                  "0C 70 " + "00 01 " +
                                  "01" + "      ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(3, ULongToByte(TargetAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }
        #endregion

        #region 读取设备运行状况
        /// <summary>
        /// 0x52   读取设备运行状况  
        /// </summary>
        public const int ACTION_READ_DEVICE_STATUS = 0x52;
        /// <summary>
        /// 读取设备运行状况
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadDeviceStatusCmd(uint TargetAddress, uint LocalAddress)
        {
            // Function 52 with selector 01 in the standard 11-byte read layout.
            string PacketFormat = "3A" + "             " +
                                 "0A 52 " + "00 01 " +
                                 "01" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理读取设备运行状况响应数据
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="DeviceStatusKey"></param>
        /// <param name="k"></param>
        /// <returns></returns>
        public Dictionary<string, int> HandleReadDeviceStatusResponse(byte[] Data,
                    string DeviceStatusKey, string k)
        {
            Dictionary<string, int> keyValues = new Dictionary<string, int>();
            if (CheckReceiceData(Data, ACTION_READ_DEVICE_STATUS)["DataCorrect"] == "true")
            {
                // Byte 10 is the status under DeviceStatusKey; bytes 11–12, decoded by
                // BytesToUInt, are cast to int under k. Using the same string for both keys makes
                // Add throw.
                int DeviceStatus = Data[10];
                keyValues.Add(DeviceStatusKey, DeviceStatus);
                keyValues.Add(k, (int)BytesToUInt(0x00, 0x00, Data[11], Data[12]));
                return keyValues;
            }
            return null;
        }
        #endregion

        #region 零点漂移参数
        /// <summary>
        /// 43  05 读取零点漂移读取
        /// </summary>
        public const int ACTION_READ_OFFSET_PARAM = 0x43;

        /// <summary>
        /// 读取零点漂移读数数据
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadOffsetParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Selector 05 under the shared function 43.
            string PacketFormat = "3A" + "             " +
                                 "0A 43 " + "00 01 " +
                                 "05" + "    ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        /// <summary>
        /// 处理数据offset
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public float HandleReadOffsetResponse(byte[] Data)
        {
            float value = 0.0f;
            // A reply that fails the check returns 0.0f, the same value as a genuine zero reading;
            // unlike the other handlers there is no null to signal failure.
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Bytes 10 and 11 become hex text that Convert.ToInt16 parses in base 16, reading
                // a set top bit as negative: text 0064 gives 100 and FF9C gives -100, which become
                // 1.00 and -1.00 after the division.
                string valueHex = ByteToHexString(Data.Skip(10).Take(2).ToArray());
                value = Convert.ToInt16(valueHex.ToString(), 16);
                value /= 100.0f;
            }
            return value;
        }


        /// <summary>
        /// 63 调零
        /// </summary>
        public const int ACTION_WRITE_OFFSET_PARAM = 0x63;

        /// <summary>
        /// 0x63调零
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public byte[] GetWriteOffsetParamCmd(uint TargetAddress, uint LocalAddress, string value)
        {
            // Count 00 03 expects selector 05 plus exactly two bytes from value. value is hex text
            // parsed by HexStringToByte, and the count is not adjusted to its length.
            string PacketFormat = "3A" + "             " +
                                 "0A 63 " + "00 03 " +
                                 "05" + "                   ";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Inserting at 0xA places the parsed bytes right after the 05 selector, at the end of
            // the list and before the checksum.
            entities.InsertRange(0xA, HexStringToByte(value));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        #endregion
    }
}
