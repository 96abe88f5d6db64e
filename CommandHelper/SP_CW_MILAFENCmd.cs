/*
 * Builds and parses the command frames for devices with product code 0x0E. Each Get...Cmd method
 * parses a hex template into a byte list, inserts a two-byte target address at index 1 and a
 * two-byte local address at index 3, appends any parameter bytes, and ends with a CalcSum checksum
 * over everything before it. Each Handle... method passes a received frame to the inherited
 * CheckReceiceData with the function code it expects and this class's product code, and reads
 * payload bytes from index 10 only if that check reports "DataCorrect" as "true". A failed check
 * returns null from the dictionary handlers and -1 from the integer handlers. GetSetFrequencyCmd
 * and GetSaveSetCmd instead return fixed 0x5A-headed arrays with no addresses and no checksum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommandHelper
{
    /// <summary>
    /// Relies on BaseCmd for HexStringToByte, ULongToByte, CalcSum, ByteToInt, BytesToUInt and the
    /// three-argument CheckReceiceData; this class declares no mutable fields of its own.
    /// </summary>
    public class SP_CW_MILAFENCmd : BaseCmd
    {
        /// <summary>
        /// Used only when validating received frames. Each outgoing hex template hard-codes 0E at
        /// the product position, so changing this field alone changes what replies are accepted,
        /// not what is sent.
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x0E;

        /// <summary>
        /// Each ACTION_ value equals the function-code byte at frame index 6 in the matching
        /// builder's template. Handlers pass the same value to CheckReceiceData, so a template's
        /// code and its constant must be changed together.
        /// </summary>
        public const int ACTION_READ_DEVICE_INFO = 0x56;                                    // 读取设备信息
        public const int ACTION_WRITE_DEVICE_CONNECTION = 0x3F;                             // 写入设备连接信标
        public const int ACTION_RESPONSE_DEVICE_LINK = 0x21;                                // 应答设备连接信标
        public const int ACTION_WRITE_DEVICE_RESET = 0x52;                                  // 写入设备复位
        public const int ACTION_WRITE_DEVICE_STATE = 0x43;                                  // 读取设备状态
        public const int ACTION_WRITE_DEVICE_CONTENT = 0x44;                                // 读取设备版本信息

        public const int ACTION_READ_LEARING_MODEL = 0x4D;                                  // 读取学习模式                                                  
        public const int ACTION_READ_WRITE_MODEL = 0x6D;                                    // 读取或者写入学习模式

        public const int ACTION_READ_Start_MODEL = 0x4F;                                    // 启动学习模式
        public const int ACTION_READ_Range_TEXT = 0x53;                                     // 读测距信息
        public const int ACTION_READ_WRITERange_TEXT = 0x73;                                // 写测距信息
        public const int ACTION_READ_Detection_Range = 0x58;                                // 提取检测范围
        public const int ACTION_READ_WRITE_Detection_Range = 0x78;                          // 修改检测范围


        public const int ACTION_READ_WRITE_Communication = 0x54;                            // 测试通信成功率
        public const int ACTION_READ_WirelessCommuniation = 0x42;                           // 提取无线信道

        public const int ACTION_READ_WirelssCommuniationRate = 0x49;                        // 提取频率
        public const int ACTION_READ_WRITE_WriteWirelessRate = 0x4C;                        // 修改频率

        public const int ACTION_READ_Version = 0x50;                                        // 读取设备硬件信息
        public const int ACTION_READ_ReadAddress = 0x45;                                    // 读取目标地址
        public const int ACTION_READ_WRITE_WriteAddress = 0x46;                             // 写入目标地址

        public const int ACTION_READ_FactoryDataReset = 0x4A;                               // 恢复出厂数据
        public const int ACTION_READ_Current_Detection_Range = 0x59;                        // 当前检测范围
        public const int ACTION_READ_Device_BaudRate = 0x48;                                // 提取设备波特率
        public const int ACTION_READ_WRITE_Device_BaudRate = 0x47;                          // 修改设备波特率


        public const int ACTION_READ_READ_RestartTime = 0x4E;                               // 读取重启时间
        public const int ACTION_READ_WRITE_RestartTime = 0x6E;                              // 读取写入重启时间

        public const int ACTION_READ_READ_Sensitivitye = 0x57;                              // 读取灵敏度
        public const int ACTION_READ_WRITE_Sensitivitye = 0x77;                             // 读取写入灵敏度

        public const int ACTION_READ_READ_LoRa_Rssi = 0x76;                                 // 读LoRa通信强度

        /// <summary>
        /// 页面按应答功能码分发所用的功能码，各项取本类的 ACTION_* 常量
        /// </summary>
        public enum ExeFunCode
        {
            /// <summary>
            /// Each member's value is one of the ACTION_ constants, so a received function code
            /// cast to this enum selects the member. ACTION_WRITE_DEVICE_CONNECTION (0x3F) has no
            /// member; COUNT uses 0x21 instead.
            /// </summary>
            RESET = ACTION_WRITE_DEVICE_RESET,                                              // 复位
            COUNT = ACTION_RESPONSE_DEVICE_LINK,                                            // 联机应答
            INFO = ACTION_READ_DEVICE_INFO,                                                 // 设备信息
            ST = ACTION_WRITE_DEVICE_STATE,                                                 // 读状态
            DEVICECONTENT = ACTION_WRITE_DEVICE_CONTENT,                                    // 读设备内容
            MODE = ACTION_READ_LEARING_MODEL,                                               // 读学习模式
            SETMODE = ACTION_READ_WRITE_MODEL,                                              // 写学习模式
            START_MODEL = ACTION_READ_Start_MODEL,                                          // 启动学习
            READRANGETEXT = ACTION_READ_Range_TEXT,                                         // 读测距信息
            SETRANGETEXT = ACTION_READ_WRITERange_TEXT,                                     // 写测距信息
            DETECTIONRANGE = ACTION_READ_Detection_Range,                                   // 读检测距离参考值
            SETRANGRE = ACTION_READ_WRITE_Detection_Range,                                  // 写检测距离参考值
            CURRENTDETECTIONRANGE = ACTION_READ_Current_Detection_Range,                    // 实时距离检测值
            DEVICEBAUDRATE = ACTION_READ_Device_BaudRate,                                   // 读串口设置
            SETDEVICECOMM = ACTION_READ_WRITE_Device_BaudRate,                              // 写串口设置
            SETCOMMUNICATION = ACTION_READ_WRITE_Communication,                             // 写无线信道
            READCOMMUNICATION = ACTION_READ_WirelessCommuniation,                           // 读无线信道
            WIRELESSCOMMUNIATIONRATE = ACTION_READ_WirelssCommuniationRate,                 // 读无线速率
            SETWIRELESSRATE = ACTION_READ_WRITE_WriteWirelessRate,                          // 写无线速率
            VERSION = ACTION_READ_Version,                                                  // 固件版本
            READADDRESS = ACTION_READ_ReadAddress,                                          // 读地址高位
            SETADDRESS = ACTION_READ_WRITE_WriteAddress,                                    // 写地址高位
            FACTORYDATARESET = ACTION_READ_FactoryDataReset,                                // 恢复出厂设置
            RESTARTIME = ACTION_READ_READ_RestartTime,                                      // 读定时重启
            SETRESTARTIME = ACTION_READ_WRITE_RestartTime,                                  // 写定时重启
            SENSITIVITY = ACTION_READ_READ_Sensitivitye,                                    // 读灵敏度
            SETSENSITIVITY = ACTION_READ_WRITE_Sensitivitye,                                // 写灵敏度
            LORARSSI = ACTION_READ_READ_LoRa_Rssi,                                          // LoRa RSSI
        }

        /// <summary>
        /// Binds the inherited three-argument check to PRODUCT_CODE, so every handler below
        /// validates against 0x0E without repeating it. Leaving expectFuntionCode null passes null
        /// through to the base check.
        /// </summary>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            return this.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }

        #region 是否是对应的指令
        /// <summary>
        /// 读取设备信息指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetReadInfoCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // The parsed template holds six bytes: header 0x3A, product 0x0E, function 0x56, then
            // 00, 01 and 03. After the two address insertions and the checksum, the frame is 11
            // bytes: index 0 header, 1-2 target, 3-4 local, 5 product, 6 function, 7-8 the 00 01
            // pair, 9 the 03 byte, 10 checksum. In every builder here, the byte at index 8 equals
            // the count of bytes from index 9 up to the checksum.
            String value = "3A             " +
                           "0E 56 00 01 03   ";

            #region Data Handle

            // Insertion order matters. The local address goes in at index 3 only after the target
            // already fills 1-2. Reversing the two calls would give 3A T1 T2 0E 56 L1 L2,
            // splitting the product and function bytes away from their positions.
            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            // CalcSum is computed over the header and both addresses as well, so it runs after
            // every insertion. Any byte added after it would fall outside the sum.
            return cmdResultList.ToArray();
        }
        /// <summary>
        /// 处理设备信息指令
        /// </summary>
        /// <param name="data"></param>
        /// <param name="ascKey"></param>
        /// <returns></returns>
        public Dictionary<String, String> HandleReadInfoResponse(Byte[] data, String ascKey)
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            // Indexing ["DataCorrect"] directly assumes the returned dictionary always holds that
            // key; if it were missing, the Dictionary indexer would throw KeyNotFoundException.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_DEVICE_INFO)["DataCorrect"] == "true";
            if (check)
            {
                //获取ASCTPL数据
                Byte[] AscData = new byte[] { data[10], data[11], data[12], data[13], data[14], data[15] };
                //转码成字符串
                String ascvalue = Encoding.ASCII.GetString(AscData);

                // Bytes 10 to 15 become a six-character string, so data must reach index 15.
                // Encoding.ASCII turns any byte above 0x7F into '?'.
                dic.Add(ascKey, ascvalue);
                return dic;
            }
            // A frame that fails validation gives null rather than an empty dictionary, so callers
            // must test for null before reading ascKey.
            return null;
        }
        #endregion


        /// <summary>
        /// Sends function code 0x3F, whose constant has no ExeFunCode member and no handler in this
        /// class. The frame is the standard 11-byte no-payload layout.
        /// </summary>
        public Byte[] GetReadCountParamCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            String value = "3A             " +
                           "0E 3F 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        #region 是否是对应的指令
        /// <summary>
        /// 写入设备复位
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetWriteDeviceResetCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard 11-byte frame with function code 0x52 and no payload. This class has no
            // handler for its reply.
            String value = "3A             " +
                           "0E 52 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        /// <summary>
        /// 读取设备状态
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetReadDeviceStateCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard 11-byte frame with function code 0x43. Its reply is read by
            // HandleReadStateResponse.
            String value = "3A             " +
                           "0E 43 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        /// <summary>
        /// 处理读取设备状态返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="stateKey"></param>
        /// <returns></returns>
        public Dictionary<String, uint> HandleReadStateResponse(Byte[] data, String stateKey)
        {
            Dictionary<String, uint> dic = new Dictionary<string, uint>();
            // Validates against 0x43, the same code the request above carries.
            Boolean check = this.CheckReceiceData(data, ACTION_WRITE_DEVICE_STATE)["DataCorrect"] == "true";
            if (check)
            {
                //车位状态
                UInt32 stateValue = BytesToUInt(0x00, 0x00, 0x00, data[10]);

                // The state is the single byte at index 10, passed to BytesToUInt as the last of
                // four arguments with the other three zero. Only one key is added, so stateKey
                // just needs to be non-null.
                dic.Add(stateKey, stateValue);
                return dic;
            }
            return null;
        }
        #endregion

        #region 是否是对应的指令
        /// <summary>
        /// 读取设备版本号
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetReadDeviceContentCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x44. HandleReadDeviceContentResponse reads seven
            // bytes from its reply.
            String value = "3A             " +
                           "0E 44 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        /// <summary>
        /// 处理读取设备版本号返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="IDoneKey"></param>
        /// <param name="IDtwoKey"></param>
        /// <param name="IDthreeKey"></param>
        /// <param name="IDfourKey"></param>
        /// <param name="IDfiveKey"></param>
        /// <param name="IDsixKey"></param>
        /// <param name="IDsevenKey"></param>
        /// <returns></returns>
        public Dictionary<String, String> HandleReadDeviceContentResponse(Byte[] data, String IDoneKey, String IDtwoKey, String IDthreeKey, String IDfourKey, String IDfiveKey, String IDsixKey, String IDsevenKey)
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            // On success, bytes 10 through 16 each become a decimal string, so data must reach
            // index 16.
            Boolean check = this.CheckReceiceData(data, ACTION_WRITE_DEVICE_CONTENT)["DataCorrect"] == "true";
            if (check)
            {
                //版本信息
                String value1 = BytesToUInt(0x00, 0x00, 0x00, data[10]).ToString();
                String value2 = BytesToUInt(0x00, 0x00, 0x00, data[11]).ToString();
                String value3 = BytesToUInt(0x00, 0x00, 0x00, data[12]).ToString();
                String value4 = BytesToUInt(0x00, 0x00, 0x00, data[13]).ToString();
                String value5 = BytesToUInt(0x00, 0x00, 0x00, data[14]).ToString();
                String value6 = BytesToUInt(0x00, 0x00, 0x00, data[15]).ToString();
                String value7 = BytesToUInt(0x00, 0x00, 0x00, data[16]).ToString();

                // The seven keys must be distinct and non-null. Dictionary.Add throws
                // ArgumentException on a repeated key, and nothing is returned in that case.
                dic.Add(IDoneKey, value1);
                dic.Add(IDtwoKey, value2);
                dic.Add(IDthreeKey, value3);
                dic.Add(IDfourKey, value4);
                dic.Add(IDfiveKey, value5);
                dic.Add(IDsixKey, value6);
                dic.Add(IDsevenKey, value7);
                return dic;
            }
            return null;
        }
        #endregion


        /// <summary>
        /// 设置频率
        /// </summary>
        /// <param name="data">0+频率，900或者868，默认为868</param>
        /// <returns></returns>
        public Byte[] GetSetFrequencyCmd(Byte data)
        {
            // A separate frame format from the 0x3A frames: a fixed six-byte array with no
            // addresses and no checksum. A new array is built on each call, so callers may modify
            // the result.
            Byte[] cmdByteList = {   0x5A,   //帧头 固定为0x5A
                                      0x06,
                                      0x03,  //设置属性
                                      0x0A,  //默认频率    0A(10)--> 868         09(10)-->900
                                      0x00,  //默认数据位  0--> 8位数据位   1-->9位数据位
                                      0x00   //默认奇偶校验  0 --> 无校验位   1 -->偶校验	2 -->奇校验
                                  };
            // Only index 3 takes the caller's value. The 0x0A there is overwritten on every call,
            // while the data-bit and parity bytes always stay 0x00.
            cmdByteList[3] = data;
            return cmdByteList;
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        /// <returns></returns>
        public Byte[] GetSaveSetCmd()
        {
            // Fixed four-byte 0x5A frame that takes no arguments. A new array is returned each
            // time.
            Byte[] cmdByteList = {   0x5A,   //帧头 固定为0x5A
                                      0x04,
                                      0x11,
                                      0x00
                                  };
            return cmdByteList;
        }

        #region 是否是对应的指令
        /// <summary>
        /// 读取学习模式
        /// </summary>
        /// <returns></returns>
        public Byte[] GetReadModelCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x4D. HandleReadModelResponse reads its one-byte
            // answer.
            String value = "3A             " +
                           "0E 4D 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        /// <summary>
        /// 处理学习模式反馈
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int HandleReadModelResponse(Byte[] data)
        {

            // The mode is the raw byte at index 10, from 0 to 255. The -1 returned on failure
            // cannot collide with any valid value.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_LEARING_MODEL)["DataCorrect"] == "true";
            if (check)
            {
                //工作模式
                return (int)data[10];
            }

            return -1;

        }
        #endregion
        #region 是否是对应的指令
        /// <summary>
        /// 处理无线信道反馈
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int HandleReadWirelessCommuniationResponse(Byte[] data)
        {

            // Same pattern as the mode handler, checked against 0x42, with the channel taken from
            // byte 10; -1 marks a failed check.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_WirelessCommuniation)["DataCorrect"] == "true";
            if (check)
            {
                //无线信道
                return (int)data[10];
            }

            return -1;

        }
        #endregion
        #region 是否是对应的指令
        /// <summary>
        /// 处理无线频率反馈
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int HandleReadWirelessCommuniationRateResponse(Byte[] data)
        {

            // Checked against 0x49; the byte at index 10 is returned as 0 to 255, or -1 if
            // validation fails.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_WirelssCommuniationRate)["DataCorrect"] == "true";
            if (check)
            {
                //频率
                return (int)data[10];
            }

            return -1;

        }
        #endregion
        #region 不确定是否使用
        /// <summary>
        /// 写入学习模式
        /// </summary>
        /// <returns></returns>
        public Byte[] GetWriteModelCmd(UInt32 TargetAddress, UInt32 LocalAddress, int model)
        {
            // With one payload byte, the byte at index 8 becomes 02, covering the fixed byte at
            // index 9 plus the mode at index 10. The checksum then sits at index 11, giving 12
            // bytes.
            String value = "3A             " +
                           "0E 6D 00 02 01      ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));

            //工作模式
            cmdResultList.Add((Byte)model);

            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            // The int mode is cast to Byte; in C#'s default unchecked context only its low 8 bits
            // are kept, so 300 would be sent as 44.
            return cmdResultList.ToArray();
        }
        #endregion

        #region 是否是对应的指令
        /// <summary>
        /// 启动学习模式；下发时，数据继续输出。
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetStartModelCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x4F and no payload. No reply handler for it
            // exists in this class.
            String value = "3A             " +
                           "0E 4F 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        #endregion

        #region 是否是对应的指令
        /// <summary>
        /// 读取测距信息
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetRangeTextCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x53. HandleReadRangeTextResponse reads four bytes
            // from the reply.
            String value = "3A             " +
                           "0E 53 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        /// <summary>
        /// 读取测距信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="IDoneKey"></param>
        /// <param name="IDtwoKey"></param>
        /// <param name="IDthreeKey"></param>
        /// <param name="IDfourKey"></param>
        /// <returns></returns>
        public Dictionary<String, int> HandleReadRangeTextResponse(Byte[] data, String IDoneKey, String IDtwoKey, String IDthreeKey, String IDfourKey)
        {
            Dictionary<String, int> dic = new Dictionary<string, int>();
            // On success, bytes 10 to 13 are each read as an int from 0 to 255, so data must reach
            // index 13.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_Range_TEXT)["DataCorrect"] == "true";
            if (check)
            {
                //测距增量
                int value1 = (int)data[10];
                //侦测间距
                int value2 = (int)data[11];
                //相对距离 0000近，0001-5.5m，0002-9.6m
                int value3 = (int)data[12];
                //工作规则 0000均匀模式1050插空模式
                int value4 = (int)data[13];

                // The four keys map to bytes 10, 11, 12 and 13 in that order. They must be
                // distinct, or Add throws ArgumentException.
                dic.Add(IDoneKey, value1);
                dic.Add(IDtwoKey, value2);
                dic.Add(IDthreeKey, value3);
                dic.Add(IDfourKey, value4);
                return dic;
            }
            return null;
        }
        #endregion

        #region 是否是对应的
        /// <summary>
        /// 写测距信息
        /// </summary>
        /// <returns></returns>
        //相对距离 0000近，0001-5.5m，0002-9.6m
        //工作规则 0000均匀模式1050插空模式
        public Byte[] GetWriteRangeTextCmd(UInt32 TargetAddress, UInt32 LocalAddress, int Distance, int DetectDistance, int Rule, int Error)
        {
            // The 05 at index 8 counts the fixed byte at index 9 plus four payload bytes. The
            // frame is 15 bytes, with the checksum at index 14.
            String value = "3A             " +
                            "0E 73 00 05 01               ";

            #region Data Handle

            // After the address insertions the list is 10 bytes long, so the four Adds land at
            // indices 10 to 13. That is the same order HandleReadRangeTextResponse reads them
            // back.
            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));

            //测距增量
            cmdResultList.Add((Byte)Distance);
            //侦测间距
            cmdResultList.Add((Byte)DetectDistance);
            //相对距离 0000近，0001-5.5m，0002-9.6m
            cmdResultList.Add((Byte)Rule);
            //工作规则 0000均匀模式1050插空模式
            cmdResultList.Add((Byte)Error);

            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            // Each int parameter is cast to Byte and loses all but its low 8 bits, so callers must
            // keep values between 0 and 255.
            return cmdResultList.ToArray();
        }
        #endregion

        #region 是否是对应的指令
        /// <summary>
        /// 提取检测范围
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetDetectionRangeCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x58. Its two-byte answer is decoded by
            // HandDetectionRangeResponse.
            String value = "3A             " +
                           "0E 58 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        /// <summary>
        /// 处理提取检测范围反馈
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int HandDetectionRangeResponse(Byte[] data)
        {

            // On success, bytes 10 and 11 go to the inherited ByteToInt as a two-element array.
            // How they combine is decided there, so the byte order must match
            // GetWriteDetectionRangeCmd's ULongToByte encoding.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_Detection_Range)["DataCorrect"] == "true";
            if (check)
            {
                Byte[] AscData = new byte[] { data[10], data[11] };
                return this.ByteToInt(AscData);
            }

            return -1;

        }
        #endregion
        #region 是否是对应的指令

        /// <summary>
        /// 修改检测范围
        /// </summary>
        /// <returns></returns>
        public Byte[] GetWriteDetectionRangeCmd(UInt32 TargetAddress, UInt32 LocalAddress, UInt32 DetectionRange)
        {
            // The 03 at index 8 counts the fixed byte plus a two-byte range. The frame is 13
            // bytes, with the checksum at index 12.
            String value = "3A             " +
                           "0E 78 00 03 01         ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));

            // InsertRange at index 10 equals the current list length, so this acts as an append.
            // It only works because the list holds exactly 10 bytes at this point; adding a
            // payload byte earlier would make index 10 land in the middle.
            cmdResultList.InsertRange(10, ULongToByte(DetectionRange, 2));

            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        #endregion

        #region  测试通信成功率
        /// <summary>
        ///测试通信成功率
        /// </summary>
        /// <returns></returns>
        public Byte[] GetWriteCommunicationCmd(UInt32 TargetAddress, UInt32 LocalAddress, UInt32 DetectionRange)
        {
            // Sends function code 0x54 with a one-byte payload. The parameter named DetectionRange
            // supplies that byte, which the step below marks as the test time; values above 255
            // are truncated to their low 8 bits.
            String value = "3A             " +
                           "0E 54 00 02 00      ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            //测试时间
            cmdResultList.Add((Byte)DetectionRange);

            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }


        #endregion

        #region  提取无线信道
        /// <summary>
        /// 提取无线信道
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetWirelessCommuniationCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x42. Its reply is read by
            // HandleReadWirelessCommuniationResponse.
            String value = "3A             " +
                           "0E 42 00 01 00   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        #endregion

        #region  提取频率
        /// <summary>
        /// 提取频率
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetWirelssCommuniationRateCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x49. Its reply is read by
            // HandleReadWirelessCommuniationRateResponse.
            String value = "3A             " +
                           "0E 49 00 01 00   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        #endregion

        #region  修改频率
        /// <summary>
        /// 修改频率
        /// </summary>
        /// <returns></returns>
        public Byte[] GetWriteWriteWirelessRateCmd2(UInt32 TargetAddress, UInt32 LocalAddress, UInt32 DetectionRange)
        {
            // This variant sends function code 0x4C with one payload byte taken from the
            // DetectionRange parameter. The similarly named method without the 2 sends 0x46
            // instead.
            String value = "3A             " +
                           "0E 4C 00 02 00      ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            //频率
            cmdResultList.Add((Byte)DetectionRange);

            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        #endregion

        #region  读取设备硬件信息
        /// <summary>
        /// 读取设备硬件信息
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetReadVersionCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x50. HandleReadVersionResponse formats its four
            // reply bytes.
            String value = "3A             " +
                           "0E 50 00 01 00   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        /// <summary>
        /// 读取设备硬件信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="IDoneKey"></param>
        /// <param name="IDtwoKey"></param>
        /// <returns></returns>
        public Dictionary<String, String> HandleReadVersionResponse(Byte[] data, String IDoneKey, String IDtwoKey)
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            // On success, bytes 10 to 13 are read, so data must reach index 13.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_Version)["DataCorrect"] == "true";
            if (check)
            {
                //硬件主版本
                int value1 = (int)data[10];
                //硬件子版本
                int value2 = (int)data[11];
                //软件主版本
                int value3 = (int)data[12];
                //软件子版本
                int value4 = (int)data[13];

                // Each pair is joined as "V" + major + "." + minor in decimal. For example, bytes
                // 1, 2, 3, 0 give "V1.2" and "V3.0".
                string V1 = "V" + value1 + "." + value2;
                string V2 = "V" + value3 + "." + value4;
                dic.Add(IDoneKey, V1);
                dic.Add(IDtwoKey, V2);

                return dic;
            }
            return null;
        }
        #endregion



        #region  读取目标地址
        /// <summary>
        /// 读取目标地址
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetReadAddressCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x45. HandleReadAddress2Response decodes its
            // two-byte answer.
            String value = "3A             " +
                           "0E 45 00 01 00   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        /// <summary>
        /// 读取目标地址
        /// </summary>
        /// <param name="data"></param>
        /// <param name="IDoneKey"></param>
        /// <param name="IDtwoKey"></param>
        /// <returns></returns>
        public Dictionary<String, String> HandleReadAddress2Response(Byte[] data, String IDoneKey, String IDtwoKey)
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            // On success, bytes 10 and 11 are passed to BytesToUInt as the last two of four
            // arguments, with the first two zero, and the result is stored as a decimal string.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_ReadAddress)["DataCorrect"] == "true";
            if (check)
            {
                //ID
                UInt32 value1 = BytesToUInt(0x00, 0x00, data[10], data[11]);

                dic.Add(IDoneKey, value1.ToString());
                return dic;
            }
            return null;
        }
        #endregion

        #region  修改目标地址
        /// <summary>
        /// 修改目标地址
        /// </summary>
        /// <returns></returns>
        public Byte[] GetWriteWriteWirelessRateCmd(UInt32 TargetAddress, UInt32 LocalAddress, UInt32 TopAddress)
        {
            // Despite its name, this builder sends function code 0x46, matching
            // ACTION_READ_WRITE_WriteAddress. TopAddress is inserted at index 10, which is the
            // list's end at that point, giving a 13-byte frame.
            String value = "3A             " +
                           "0E 46 00 03 00        ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            //目标地址
            cmdResultList.InsertRange(10, ULongToByte(TopAddress, 2));

            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        #endregion

        #region  恢复出厂数据
        /// <summary>
        /// 恢复出厂数据
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetFactoryDataResetCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x4A and no payload. This class has no handler for
            // its reply.
            String value = "3A             " +
                           "0E 4A 00 01 00   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        #endregion

        #region  当前检测范围

        /// <summary>
        /// 当前检测范围
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetCurrentDetectionRangeCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x59. Its two-byte answer is decoded by
            // HandCurrentDetectionRangeResponse.
            String value = "3A             " +
                           "0E 59 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        /// <summary>
        /// 处理提取当前检测范围反馈
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int HandCurrentDetectionRangeResponse(Byte[] data)
        {

            // Same decoding as HandDetectionRangeResponse but validated against 0x59. Bytes 10 and
            // 11 go to ByteToInt, and -1 is returned on a failed check.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_Current_Detection_Range)["DataCorrect"] == "true";
            if (check)
            {
                Byte[] AscData = new byte[] { data[10], data[11] };
                return this.ByteToInt(AscData);
            }

            return -1;

        }
        #endregion



        #region  提取设备波特率
        /// <summary>
        /// 提取设备波特率
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetDeviceBaudRateCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x48. HandDeviceBaudRateResponse reads three bytes
            // from its reply.
            String value = "3A             " +
                           "0E 48 00 01 00   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        /// <summary>
        /// 处理提取设备波特率反馈
        /// </summary>
        /// <param name="data"></param>
        /// <param name="IDoneKey"></param>
        /// <param name="IDtwoKey"></param>
        /// <param name="IDthreeKey"></param>
        /// <returns></returns>
        public Dictionary<String, int> HandDeviceBaudRateResponse(Byte[] data, String IDoneKey, String IDtwoKey, String IDthreeKey)
        {
            Dictionary<String, int> dic = new Dictionary<string, int>();
            // On success, bytes 10 to 12 are read as ints from 0 to 255, so data must reach index
            // 12.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_Device_BaudRate)["DataCorrect"] == "true";
            if (check)
            {
                //波特率
                int value1 = (int)data[10];
                //数据位
                int value2 = (int)data[11];
                //奇偶校验
                int value3 = (int)data[12];

                // Keys are filled in the order of bytes 10, 11 and 12, matching the order
                // GetWriteDeviceBaudRateCmd appends them. The keys must be distinct.
                dic.Add(IDoneKey, value1);
                dic.Add(IDtwoKey, value2);
                dic.Add(IDthreeKey, value3);
                return dic;
            }
            return null;
        }
        #endregion

        #region  修改设备波特率
        /// <summary>
        /// 修改设备波特率
        /// </summary>
        /// <returns></returns>
        public Byte[] GetWriteDeviceBaudRateCmd(UInt32 TargetAddress, UInt32 LocalAddress, int BaudRate, int DataBits, int OddEven)
        {
            // The 04 at index 8 counts the fixed byte plus three payload bytes, giving a 14-byte
            // frame.
            String value = "3A             " +
                            "0E 47 00 04 00           ";

            #region Data Handle

            // BaudRate, DataBits and OddEven are appended at indices 10, 11 and 12 after the
            // addresses. Each is cast to Byte, so only its low 8 bits are sent.
            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));

            //波特率
            cmdResultList.Add((Byte)BaudRate);
            //数据位
            cmdResultList.Add((Byte)DataBits);
            //奇偶校验
            cmdResultList.Add((Byte)OddEven);

            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        #endregion

        #region  读取重启时间
        /// <summary>
        /// 读取重启时间
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetReadRestartTimeRangeCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x4E. HandleReadRestartTimeResponse reads four
            // bytes from its reply.
            String value = "3A             " +
                           "0E 4E 00 01 00   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        /// <summary>
        /// 处理读取重启时间反馈
        /// </summary>
        /// <param name="data"></param>
        /// <param name="IDoneKey"></param>
        /// <param name="IDtwoKey"></param>
        /// <param name="IDthreeKey"></param>
        /// <param name="IDfourKey"></param>
        /// <returns></returns>
        public Dictionary<String, int> HandleReadRestartTimeResponse(Byte[] data, String IDoneKey, String IDtwoKey, String IDthreeKey, String IDfourKey)
        {
            Dictionary<String, int> dic = new Dictionary<string, int>();
            // On success, bytes 10 to 13 are read, so data must reach index 13. The four values
            // come back in the order the write builder below sends them.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_READ_RestartTime)["DataCorrect"] == "true";
            if (check)
            {
                //定时重启小时
                int value1 = (int)data[10];
                //定时重启分钟
                int value2 = (int)data[11];
                //初始化重启小时
                int value3 = (int)data[12];
                //初始化重启分钟
                int value4 = (int)data[13];

                // Four distinct keys are required; a repeated key makes Dictionary.Add throw
                // ArgumentException.
                dic.Add(IDoneKey, value1);
                dic.Add(IDtwoKey, value2);
                dic.Add(IDthreeKey, value3);
                dic.Add(IDfourKey, value4);
                return dic;
            }
            return null;
        }
        #endregion
        #region   写入重启时间
        /// <summary>
        /// Sends function code 0x6E with four one-byte values for the two hour/minute pairs. Each
        /// UInt32 is cast to Byte, so values above 255 keep only their low 8 bits.
        /// </summary>
        public Byte[] GetWriteRestartTimeRangeCmd(UInt32 TargetAddress, UInt32 LocalAddress, UInt32 RestartTimeHour, UInt32 RestartTimeMinute, UInt32 RestatTimeInitializationHour, UInt32 RestartimeInitializationMinute)
        {
            // The 05 at index 8 counts the fixed byte plus four payload bytes, giving a 15-byte
            // frame with the checksum at index 14.
            String value = "3A             " +
                            "0E 6E 00 05 00       ";

            #region Data Handle

            // The four Adds must stay after the address insertions so the payload starts at index
            // 10, where HandleReadRestartTimeResponse reads it.
            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));

            //定时重启小时
            cmdResultList.Add((Byte)RestartTimeHour);
            //定时重启分钟
            cmdResultList.Add((Byte)RestartTimeMinute);
            //初始化重启小时
            cmdResultList.Add((Byte)RestatTimeInitializationHour);
            //初始化重启分钟
            cmdResultList.Add((Byte)RestartimeInitializationMinute);

            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        #endregion

        #region  读取灵敏度
        /// <summary>
        /// 读取灵敏度
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetReadSensitivityeCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x57. HandleReadSensitivityeResponse reads its
            // two-byte answer.
            String value = "3A             " +
                           "0E 57 00 01 01   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }

        /// <summary>
        /// 处理读取灵敏度反馈
        /// </summary>
        /// <param name="data"></param>
        /// <param name="IDoneKey"></param>
        /// <param name="IDtwoKey"></param>
        /// <returns></returns>
        public Dictionary<String, int> HandleReadSensitivityeResponse(Byte[] data, String IDoneKey, String IDtwoKey)
        {
            Dictionary<String, int> dic = new Dictionary<string, int>();
            // On success, bytes 10 and 11 are read as separate ints, each from 0 to 255.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_READ_Sensitivitye)["DataCorrect"] == "true";
            if (check)
            {
                //触发灵敏度
                int value1 = (int)data[10];
                //释放灵敏度
                int value2 = (int)data[11];

                // The first key receives byte 10 and the second byte 11. They must differ.
                dic.Add(IDoneKey, value1);
                dic.Add(IDtwoKey, value2);
                return dic;
            }
            return null;
        }

        #endregion

        #region  修改灵敏度
        /// <summary>
        /// 修改灵敏度
        /// </summary>
        /// <returns></returns>
        public Byte[] GetWriteSensitivityeCmd(UInt32 TargetAddress, UInt32 LocalAddress, UInt32 TriggerSensitivity, UInt32 ReleaseSensitivity)
        {
            // The 03 at index 8 counts the fixed byte plus the two sensitivity bytes, giving a
            // 13-byte frame.
            String value = "3A             " +
                           "0E 77 00 03 01         ";

            #region Data Handle

            // The trigger value goes to index 10 and the release value to index 11, the same
            // positions the read handler uses. Both are truncated to their low 8 bits.
            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));

            //触发灵敏度
            cmdResultList.Add((Byte)TriggerSensitivity);
            //释放灵敏度
            cmdResultList.Add((Byte)ReleaseSensitivity);

            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        #endregion

        #region 读LoRa通信强度
        /// <summary>
        /// 读LoRa通信强度
        /// </summary>
        /// <returns></returns>
        public Byte[] GetReadLoRaRssiCmd(UInt32 TargetAddress, UInt32 LocalAddress)
        {
            // Standard frame with function code 0x76. HandleReadLoRaRssiResponse reads its
            // one-byte answer.
            String value = "3A             " +
                           "0E 76 00 01 00   ";

            #region Data Handle

            var cmdResultList = this.HexStringToByte(value).ToList();
            // TargetAddress
            cmdResultList.InsertRange(1, ULongToByte(TargetAddress, 2));
            // LocalAddress
            cmdResultList.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Check
            cmdResultList.Add(CalcSum(cmdResultList.ToArray()));

            #endregion

            return cmdResultList.ToArray();
        }
        /// <summary>
        /// 处理读LoRa通信强度反馈
        /// </summary>
        /// <param name="data"></param>
        /// <param name="IDoneKey"></param>
        /// <returns></returns>
        public Dictionary<String, int> HandleReadLoRaRssiResponse(Byte[] data, String IDoneKey)
        {
            Dictionary<String, int> dic = new Dictionary<string, int>();
            // Validated against 0x76. On success, only byte 10 is read.
            Boolean check = this.CheckReceiceData(data, ACTION_READ_READ_LoRa_Rssi)["DataCorrect"] == "true";
            if (check)
            {
                //通信强度
                int value1 = (int)data[10];

                // The strength is the unsigned byte at index 10, stored as 0 to 255 with no sign
                // conversion. A failed check returns null instead of a dictionary.
                dic.Add(IDoneKey, value1);
                return dic;
            }
            return null;
        }



        #endregion
    }
}
