/*
 * Builds command frames for product 0x0D and decodes its replies. Each Get…Cmd method parses a hex
 * head, inserts the two-byte target address at index 1 and the two-byte local address at index 3,
 * then appends a CalcSum byte. The resulting layout is: 0x3A at 0, target at 1-2, local at 3-4,
 * product byte 0x0D at 5, action at 6, a two-byte count at 7-8, and payload from 9 up to the final
 * sum byte. Each Handle…Response method runs CheckReceiceData with its expected action. When the
 * check passes, it returns values read from offset 10 onward under caller-chosen keys; otherwise
 * it returns null.
 */
using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    public class SPJS01ACmd : BaseCmd
    {
        /// <summary>
        /// Product byte that every head string carries at offset 5; it is also handed to the base
        /// check for each reply.
        /// </summary>
        public readonly byte PRODUCT_CODE = (byte)0x0D;
        public const int ACTION_READ_COUNT_PARAM = 0x51;// 0z01010001
        public const int ACTION_WRITE_COUNT_PARAM = 0x71;// 0z01110001
        public const int ACTION_READ_DIRECTION_VALUE = 0x43;// 0z01000011
        public const int ACTION_WRITE_DIRECTION_VALUE = 0x63;// 0z01100011
        public const int ACTION_READ_REACTION_STATUS = 0x49;// 0z01001001
        public const int ACTION_READ_DEVICE_PARAM = 0x50;// 0z01010000
        public const int ACTION_WRITE_DEVICE_PARAM = 0x70;// 0z01110000
        /// <summary>
        /// The two WiFi constants equal the device-parameter ones (0x50 and 0x70), so they cannot
        /// appear as separate case labels in one switch. Replies are told apart by the selector
        /// byte at index 9 instead: 01 for distance, 07 for RF.
        /// </summary>
        public const int ACTION_DEVICE_WIFI_PARAM = 0x50;// 0z01010000
        public const int ACTION_WRITE_DEVICE_WIFI_PARAM = 0x70;// 0z01110000

        /// <summary>
        /// Narrows the base check by always supplying this product's code. MainPage calls it with
        /// no expected action and reads byte 6 itself, while the Handle methods pass the action
        /// they expect.
        /// </summary>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }

        /// <summary>
        /// 读计数参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadCountParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // After the two address insertions the frame reads 3A, T, T, L, L, 0D, 51, 00, 01, 0B.
            // The pair 00 01 at 7-8 equals the number of bytes from index 9 to the sum, here just
            // the 0B selector.
            string cmdHead = "3A             0D 51 00 01 0B   ";
            List<byte> cmd = HexStringToByte(cmdHead).ToList();
            // Order matters: inserting the target at 1 first makes index 3 fall right after the
            // two target bytes. Doing the local address first would put it in the wrong place.
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The sum must be computed after every insertion because CalcSum receives all bytes
            // before it. Appending it last makes it the frame's final byte.
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }
        
        /// <summary>
        /// 解析读计数参数应答
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="StepKey"></param>
        /// <param name="DelayTimeKey"></param>
        /// <param name="ClostTimeKey"></param>
        /// <returns></returns>
        public Dictionary<string, float> HandleReadCountParamResponse(byte[] Data, string StepKey,string DelayTimeKey,string ClostTimeKey)
        {
            Dictionary<string, float> dictionary = new Dictionary<string, float>();
            // Returns null, not an empty dictionary, whenever the check reports anything but
            // "true", so callers must test the result before indexing it.
            if (CheckReceiceData(Data, ACTION_READ_COUNT_PARAM)["DataCorrect"] == "true")
            {
                // Each value comes from two frame bytes, with two zero arguments in front, so it
                // spans 0-65535. The reply must therefore hold at least 16 bytes.
                float step = BytesToUInt(0,0,Data[10], Data[11]);
                // Times travel as hundredths: a raw 150 becomes 1.5F. This mirrors MainPage
                // multiplying by 100 and rounding before a write.
                float delayTime = (float)BytesToUInt(0, 0, Data[12], Data[13]) / 100F;
                float clostTime = (float)BytesToUInt(0, 0, Data[14], Data[15]) / 100F;
                // The three keys must differ, since Dictionary.Add throws ArgumentException on a
                // duplicate key.
                dictionary.Add(StepKey, step);
                dictionary.Add(DelayTimeKey, delayTime);
                dictionary.Add(ClostTimeKey, clostTime);
                return dictionary;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 写计数参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteCountParamCmd(uint TargetAddress, uint LocalAddress, uint Step, uint DelayTime, uint CloseTime)
        {
            // The count 00 07 covers the 0B selector at 9 plus three two-byte values.
            string cmdHead = "3A             0D 71 00 07 0B                     ";
            List<byte> cmd = HexStringToByte(cmdHead).ToList();
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Insertions run in ascending index order so each lands right after the one before it.
            // Step, DelayTime and CloseTime end up at 10-11, 12-13 and 14-15, the same offsets
            // HandleReadCountParamResponse reads back.
            cmd.InsertRange(10, ULongToByte(Step, 2));
            cmd.InsertRange(12, ULongToByte(DelayTime, 2));
            cmd.InsertRange(14, ULongToByte(CloseTime, 2));
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }

        /// <summary>
        /// 读方向计数值
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadDirectionValueCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same head shape as the count read, with action 0x43 and payload byte 01 at index 9.
            string cmdHead = "3A             0D 43 00 01 01   ";
            List<byte> cmd = HexStringToByte(cmdHead).ToList();
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }

        public Dictionary<string, uint> HandleReadDirectionValueResponse(byte[] Data, string InValueKey, string OutValueKey)
        {
            Dictionary<string, uint> dictionary = new Dictionary<string, uint>();
            if (CheckReceiceData(Data, ACTION_READ_DIRECTION_VALUE)["DataCorrect"] == "true")
            {
                // The inbound count is four bytes at 10-13 and the outbound count four bytes at
                // 14-17, so the reply must be at least 18 bytes long.
                uint InValue = BytesToUInt(Data[10], Data[11],Data[12], Data[13]);
                uint OutValue = BytesToUInt(Data[14], Data[15],Data[16], Data[17]);
                dictionary.Add(InValueKey, InValue);
                dictionary.Add(OutValueKey, OutValue);
                return dictionary;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 写方向计数值
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="Serial">序列号: 0是所有城下外设,1是本机,2是单向进,3是单向出</param>
        /// <param name="InValue"></param>
        /// <param name="OutValue"></param>
        /// <returns></returns>
        public byte[] GetWriteDirectionValueCmd(uint TargetAddress, uint LocalAddress, uint Serial, uint InValue, uint OutValue)
        {
            // The head has no payload byte, so the count 00 09 describes bytes inserted below:
            // Serial at 9, then two four-byte counts at 10-13 and 14-17.
            string cmdHead = "3A             0D 63 00 09                              ";
            List<byte> cmd = HexStringToByte(cmdHead).ToList();
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The byte cast keeps only the low eight bits: a Serial of 257 would be sent as 1.
            cmd.Insert(9, (byte)Serial);
            cmd.InsertRange(10, ULongToByte(InValue, 4));
            cmd.InsertRange(14, ULongToByte(OutValue, 4));
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }

        /// <summary>
        /// 读复位状态
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadReactionStatusCmd(uint TargetAddress, uint LocalAddress, uint Serial)
        {
            // Unlike the other reads, the single payload byte counted by 00 01 comes from Serial
            // rather than from the head.
            string cmdHead = "3A             0D 49 00 01      ";
            List<byte> cmd = HexStringToByte(cmdHead).ToList();
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmd.Insert(9, (byte)Serial);
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }

        public Dictionary<string, uint> HandleReadReactionStatusResponse(byte[] Data, string ReactionStatusKey)
        {
            Dictionary<string, uint> dictionary = new Dictionary<string, uint>();
            if (CheckReceiceData(Data, ACTION_READ_REACTION_STATUS)["DataCorrect"] == "true")
            {
                // The status is one byte at index 10 (0-255). MainPage uses it directly as a
                // combo-box index.
                uint ReactionStatus = Data[10];
                dictionary.Add(ReactionStatusKey, ReactionStatus);
                return dictionary;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 读设备参数(距离设置)
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadDeviceParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Action 0x50 with selector 01 reads the distance. GetReadDeviceWiFiParamCmd sends the
            // same action with selector 07.
            string cmdHead = "3A             0D 50 00 01 01   ";
            List<byte> cmd = HexStringToByte(cmdHead).ToList();
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));         
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }

        public Dictionary<string, uint> HandleReadDeviceParamResponse(byte[] Data, string DistanceKey)
        {
            Dictionary<string, uint> dictionary = new Dictionary<string, uint>();
            if (CheckReceiceData(Data, ACTION_READ_DEVICE_PARAM)["DataCorrect"] == "true")
            {
                // Distance is the one byte at index 10.
                uint Distance = Data[10];
                dictionary.Add(DistanceKey, Distance);
                return dictionary;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 写设备参数(距离设置)
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="Distance"></param>
        /// <returns></returns>
        public byte[] GetWriteDeviceParamCmd(uint TargetAddress, uint LocalAddress, uint Distance)
        {
            // The count 00 02 covers the 01 selector at 9 and the distance byte inserted at 10.
            string cmdHead = "3A             0D 70 00 02 01      ";
            List<byte> cmd = HexStringToByte(cmdHead).ToList();
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The byte cast truncates, so only distances 0-255 are sent unchanged.
            cmd.Insert(10, (byte)Distance);
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }

        /// <summary>
        /// 读设备参数(RF设置)
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadDeviceWiFiParamCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHead = "3A             0D 50 00 01 07   ";
            List<byte> cmd = HexStringToByte(cmdHead).ToList();
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }

        public Dictionary<string, uint> HandleReadDeviceWiFiParamResponse(byte[] Data, string SwitchKey, string  ChannelKey, string  PowerKey)
        {
            Dictionary<string, uint> dictionary = new Dictionary<string, uint>();
            // The check is against ACTION_READ_DEVICE_PARAM because the RF read shares action
            // 0x50. The 07 selector at index 9 is checked by the caller before this runs.
            if (CheckReceiceData(Data, ACTION_READ_DEVICE_PARAM)["DataCorrect"] == "true")
            {
                // Switch, channel and power are one byte each, at indices 10, 11 and 12.
                uint Switch = Data[10];
                uint Channel = Data[11];
                uint Power = Data[12];
                dictionary.Add(SwitchKey, Switch);
                dictionary.Add(ChannelKey, Channel);
                dictionary.Add(PowerKey, Power);
                return dictionary;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 写设备参数(RF设置)
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="Switch">无线开关</param>
        /// <param name="Channel">信道</param>
        /// <param name="Power">传输功率</param>
        /// <returns></returns>
        public byte[] GetWriteDeviceWiFiParamCmd(uint TargetAddress, uint LocalAddress,uint Switch, uint Channel, uint Power)
        {
            // The count 00 04 covers the 07 selector plus the three bytes inserted at 10, 11 and
            // 12, each cut to its low eight bits.
            string cmdHead = "3A             0D 70 00 04 07            ";
            List<byte> cmd = HexStringToByte(cmdHead).ToList();
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmd.Insert(10, (byte)Switch);
            cmd.Insert(11, (byte)Channel);
            cmd.Insert(12, (byte)Power);
            cmd.Add(CalcSum(cmd.ToArray()));
            return cmd.ToArray();
        }

    }
}
