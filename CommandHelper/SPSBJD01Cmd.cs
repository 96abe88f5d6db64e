/*
 * Builds request frames for one device protocol and decodes its replies into dictionaries keyed by
 * names the caller supplies. Each Get…Cmd method parses a hex template with HexStringToByte and
 * splices address bytes in at offsets 1–4. The LoRa frames instead keep a fixed 00 01 at offsets
 * 1–2 and take one value at 3–4. Any payload goes in from offset 10, and the byte CalcSum returns
 * for everything before it is appended last. Each Handle…Response method reads fields from offset
 * 10 onward only when CheckReceiceData reports DataCorrect as "true". No state is kept between
 * calls, and nothing here pairs a reply with the request that produced it.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace CommandHelper
{
    /// <summary>
    /// HexStringToByte, ULongToByte, CalcSum, BytesToUInt and ByteToHexString are called without
    /// qualification, and the reply check is reached through base, so the byte order and checksum
    /// of every frame come from the inherited helpers.
    /// </summary>
    public class SPSBJD01Cmd : BaseCmd
    {
        /// <summary>
        /// This is the 0A byte at offset 5 of every non-LoRa template. It is also passed to the
        /// base check for every reply, LoRa replies included, although the LoRa templates carry 0C
        /// at that offset.
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x0A;

        #region 指令相关定义
        /// <summary>
        /// All reads share 0x50 and all writes share 0x70, and the configuration group likewise
        /// shares 0x43 and 0x63, so the action byte alone cannot tell which parameter a frame is
        /// about; the sub-item byte at offset 9 does. The templates spell their action byte out as
        /// literal hex, so editing a constant here changes no request.
        /// </summary>
        public const int ACTION_READ_WRILESS_PARAM = 0x50;
        public const int ACTION_WRITE_WRILESS_PARAM = 0x70;

        public const int ACTION_READ_RF433_PARAM = 0x50;
        public const int ACTION_WRITE_RF433_PARAM = 0x70;

        public const int ACTION_READ_DEVICE_PARAM = 0x50;
        public const int ACTION_WRITE_DEVICE_PARAM = 0x70;

        public const int ACTION_READ_VERSION_PARAM = 0x56;

        public const int ACTION_READ_XR_PARAM = 0x43;
        public const int ACTION_GET_XR_PARAM = 0x63;

        public const int ACTION_READ_5R_PARAM = 0x43;
        public const int ACTION_V_5R = 0x63;

        public const int ACTION_READ_100R_PARAM = 0x43;
        public const int ACTION_V_100R = 0x63;

        public const int ACTION_READ_VF = 0x43;
        public const int ACTION_B = 0x63;

        public const int ACTION_READ_LORA_R_PARAM = 0x50;
        public const int ACTION_WRITE_LORA_R_PARAM = 0x70;

        public const int ACTION_READ_LORA_S_PARAM = 0x50;
        public const int ACTION_WRITE_LORA_S_PARAM = 0x70;

        /// <summary>
        /// R and S share 0x70; their frames differ only in the offset-9 byte, 02 for R and 01 for
        /// S.
        /// </summary>
        public const int ACTION_R = 0x70;
        public const int ACTION_S = 0x70;

        /// <summary>
        /// Passed as the expected function code when a status reply is checked.
        /// </summary>
        public const int ACTION_READ_DEVICE_STATUS = 0x52;

        public const int ACTION_READ_OFFSET_PARAM = 0x43;
        public const int ACTION_WRITE_OFFSET_PARAM = 0x63;
        #endregion

        #region CheckPackage
        /// <summary>
        /// Fixes the product-code argument to PRODUCT_CODE. With the default null no expected
        /// function code is passed on, which is how every handler here calls it except the
        /// device-parameter and device-status handlers.
        /// </summary>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }
        #endregion

        #region 无线参数

        /// <summary>
        /// 读无线参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadWrilessParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Template bytes 3A 0A 50 00 01 01 become, after the two inserts, 3A, target (2),
            // local (2), 0A, 50, 00 01, 01: ten bytes, then the checksum at offset 10 for eleven
            // in all. In every template here offsets 7–8 equal the count of bytes from offset 9 up
            // to the checksum (00 01 when only the sub-item byte follows), so keep them in step
            // whenever a payload changes.
            var package = "3A" +
                "             0A" +
                " 50 00 01 01    ";

            var data = HexStringToByte(package).ToList();
            // The target must go in first, because index 3 lands just after the target bytes only
            // once they exist. Reversing the two inserts would put the local address after the 50
            // action byte and the target right after 3A.
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The checksum is taken over the finished list, so it has to be the last step; any
            // byte added afterwards would not be covered by it.
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// 处理读无线参数响应
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="ModelKey"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadWrilessResponse(byte[] Data, string ModelKey)
        {
            var result = new Dictionary<string, uint>();
            // A failed check returns null rather than an empty dictionary, and the first reply
            // field sits at offset 10, the same offset where request payloads start.
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // A single byte, so the reported value is always 0–255.
                uint Model = Data[10];

                result.Add(ModelKey, Model);
                return result;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 写无线参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="Model"></param>
        /// <returns></returns>
        public byte[] GetWriteWrilessParamCmd(uint TargetAddress, uint LocalAddress, UInt32 Model)
        {
            // The count 00 02 covers the sub-item byte 01 plus the one payload byte inserted
            // below.
            var package = "3A" +
                "             0A" +
                " 70 00 02 01                   ";
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The list holds exactly ten bytes here, so inserting at 10 appends. The cast keeps
            // only the low eight bits, so a Model of 0x1FF is sent as 0xFF.
            data.Insert(10, (byte)Model);
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }
        #endregion

        #region RF433参数


        /// <summary>
        /// 读RF433参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadRF433ParamCmd(uint TargetAddress, uint LocalAddress)
        {
            var package = "3A" +
                "             0A" +
                " 50 00 01 02    ";

            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// 处理读RF433参数响应
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadRF433ParamResponse(byte[] Data, string key1, string key2)
        {
            var result = new Dictionary<string, uint>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Offsets 10 and 11 are read as two independent single-byte values, each 0–255.
                uint Model = Data[10];
                uint Period = Data[11];

                result.Add(key1, Model);
                result.Add(key2, Period);

                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 写RF433参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="Model"></param>
        /// <returns></returns>
        public byte[] GetWriteRF433ParamCmd(uint TargetAddress, uint LocalAddress, UInt32 Model)
        {
            // The template ends in a 00 byte, so inserting Model at offset 10 pushes that 00 to
            // offset 11. The payload is therefore Model then 00, and the count 00 03 covers the
            // sub-item plus both bytes.
            var package = "3A" +
                "             0A" +
                " 70 00 03 02     00                ";
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Insert(10, (byte)Model);
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }
        #endregion

        #region 设备参数

        /// <summary>
        /// 读设备参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadDeviceParamCmd(uint TargetAddress, uint LocalAddress)
        {
            var package = "3A" +
                "             0A" +
                " 50 00 01 03    ";

            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// 处理读设备参数响应
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadDeviceParamResponse(byte[] Data, string key1, string key2)
        {
            var result = new Dictionary<string, uint>();
            // 0x50 is also the action byte of the wireless and RF433 read requests, so any
            // comparison against it cannot single out a device-parameter reply.
            if (CheckReceiceData(Data, ACTION_READ_DEVICE_PARAM)["DataCorrect"] == "true")
            {
                // Each value is built by BytesToUInt from two reply bytes with two zero bytes
                // ahead of them: offsets 10–11 for key1 and 12–13 for key2.
                result.Add(key1, BytesToUInt(0x00, 0x00, Data[10], Data[11]));
                result.Add(key2, BytesToUInt(0x00, 0x00, Data[12], Data[13]));

                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 写设备参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public byte[] GetWriteDeviceParamCmd(uint TargetAddress, uint LocalAddress, uint v1, uint v2)
        {
            // The count 00 05 covers the sub-item byte 03 plus the four value bytes.
            var package = "3A" +
                "             0A" +
                " 70 00 05 03         ";
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // v2 is placed first, at offsets 10–11, and v1 after it at 12–13. After the first
            // insert the list has twelve bytes, so the second insert appends.
            data.InsertRange(10, ULongToByte(v2, 2));
            data.InsertRange(12, ULongToByte(v1, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }
        #endregion

        #region 版本号
        /// <summary>
        /// Same layout as the other reads, with action 56 and sub-item 01; the reply carries two
        /// version fields.
        /// </summary>
        public byte[] GetReadVersionCmd(uint TargetAddress, uint LocalAddress)
        {
            var package = "3A" +
                "             0A" +
                " 56 00 01 01    ";

            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        public Dictionary<string, string> HandleReadVersionResponse(byte[] Data, string key1, string key2)
        {
			var result = new Dictionary<string, string>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
				// Each byte is written as uppercase hex with at least one digit, so bytes 0x01 and
				// 0x0A give "V1.A", and a byte 0x12 shows as "12", not "18".
				var ver1 = "V" + string.Join(".", new List<byte> { Data[10], Data[11] }.Select(x => x.ToString("X1")));

                // The second version comes from offsets 12–13 and is formatted the same way.
                var ver2 = "V" + string.Join(".", new List<byte> { Data[12], Data[13] }.Select(x => x.ToString("X1")));

				result.Add(key1, ver1);
				result.Add(key2, ver2);

                return result;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 配置参数
        public byte[] GetReadXRCmd(uint TargetAddress, uint LocalAddress)
        {
            // Configuration reads use action 43 with sub-items 01 (XR), 02 (5R), 03 (100R), 04
            // (VF) and 05 (offset). The 63 frames below reuse the same sub-items.
            var package = "3A" +
                "             0A" +
                " 43 00 01 01    ";//43

            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        public Dictionary<string, double> HandleReadXRResponse(byte[] Data, string key1)
        {
            var result = new Dictionary<string, double>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // The BytesToUInt result is divided by 100, so a raw 1234 is reported as 12.34.
                result.Add(key1, BytesToUInt(0x00, 0x00, Data[10], Data[11]) / 100d);
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Action 63 with sub-item 01 and no payload, so the count stays 00 01.
        /// </summary>
        public byte[] GetXRParamCmd(uint TargetAddress, uint LocalAddress)
        {
            var package = "3A" +
                "             0A" +
                " 63 00 01 01    ";//63
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// Sub-item 02 selects 5R; the frame is otherwise identical to the XR read.
        /// </summary>
        public byte[] GetRead5RCmd(uint TargetAddress, uint LocalAddress)
        {
            var package = "3A" +
                "             0A" +
                " 43 00 01 02    ";//43
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// Decoded exactly like the XR reply: offsets 10–11 scaled by 1/100.
        /// </summary>
        public Dictionary<string, double> HandleRead5RResponse(byte[] Data, string key1)
        {
            var result = new Dictionary<string, double>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                result.Add(key1, BytesToUInt(0x00, 0x00, Data[10], Data[11]) / 100d);
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Action 63 with sub-item 02 and no payload.
        /// </summary>
        public byte[] GetV5RCmd(uint TargetAddress, uint LocalAddress)
        {
            var package = "3A" +
                "             0A" +
                " 63 00 01 02    ";//63
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// Sub-item 03 selects 100R.
        /// </summary>
        public byte[] GetRead100RCmd(uint TargetAddress, uint LocalAddress)
        {
            var package = "3A" +
                "             0A" +
                " 43 00 01 03    ";//43
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// Same decoding as the XR and 5R replies.
        /// </summary>
        public Dictionary<string, double> HandleRead100RResponse(byte[] Data, string key1)
        {
            var result = new Dictionary<string, double>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                result.Add(key1, BytesToUInt(0x00, 0x00, Data[10], Data[11]) / 100d);
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Action 63 with sub-item 03 and no payload.
        /// </summary>
        public byte[] GetV100RCmd(uint TargetAddress, uint LocalAddress)
        {
            var package = "3A" +
                "             0A" +
                " 63 00 01 03    ";//63
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// Sub-item 04 selects VF.
        /// </summary>
        public byte[] GetReadVFCmd(uint TargetAddress, uint LocalAddress)
        {
            var package = "3A" +
                "             0A" +
                " 43 00 01 04    ";//43
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        public Dictionary<string, double> HandleReadVFResponse(byte[] Data, string key1, string key2)
        {
            var result = new Dictionary<string, double>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Offset 10 is stored as its raw byte value (0–255) without scaling. The scaled
                // field therefore starts one byte later, at offsets 11–12, than in the XR, 5R and
                // 100R replies.
                result.Add(key1, Data[10]);
                result.Add(key2, BytesToUInt(0x00, 0x00, Data[11], Data[12]) / 100d);
                return result;
            }
            else
            {
                return null;
            }
        }

        public byte[] GetOpenBCmd(uint TargetAddress, uint LocalAddress, bool isOpen)
        {
            // The count 00 02 covers sub-item 04 and the flag byte appended below.
            var package = "3A" +
                "             0A" +
                " 63 00 02 04      ";//00 || 01
            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Lands at offset 10: 01 when isOpen is true, 00 otherwise.
            data.Add((byte)(isOpen ? 0x01 : 0x00));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }
        #endregion

        #region LORA
        public byte[] GetReadLoraRParamCmd(uint LocalAddress)
        {
            // In template 3A 00 01 0C 50 00 01 03, offsets 1–2 stay fixed at 00 01 and the
            // LocalAddress argument goes in at 3–4, ahead of 0C at offset 5. No target address is
            // taken.
            var package = "3A 00 01" +
                "            0C" +
                " 50 00 01 03    ";

            var data = HexStringToByte(package).ToList();
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// 处理读LORA_R参数响应
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadLoraRResponse(byte[] Data, string key1)
        {
            var result = new Dictionary<string, uint>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // The value is read from offset 11; offset 10 is not read.
                uint SubNet = Data[11];

                result.Add(key1, SubNet);

                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 写LORA_R参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="v1"></param>
        /// <returns></returns>
        public byte[] GetWriteLoraRCmd(uint TargetAddress, uint v1)
        {
            // Same LoRa layout, with the count 00 02 covering sub-item 03 plus v1.
            var package = "3A 00 01" +
                "            0C" +
                " 70 00 02 03     ";
            var data = HexStringToByte(package).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            // Inserting at 10 appends here; only the low eight bits of v1 are sent.
            data.Insert(10, (byte)v1);

            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// 读LORA_S参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <returns></returns>
        public byte[] GetReadLoraSParamCmd(uint TargetAddress)
        {
            // Sub-item 0D distinguishes this from the LoRa R read (03); TargetAddress fills the
            // offset 3–4 slot.
            var package = "3A 00 01" +
                "       0C" +
                " 50 00 01 0D    ";

            var data = HexStringToByte(package).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// 处理读LORA_s参数响应
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadLoraSResponse(byte[] Data, string key1)
        {
            var result = new Dictionary<string, uint>();
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Offset 11 again, as in the LoRa R reply.
                uint SubNet = Data[11];

                result.Add(key1, SubNet);

                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 写LORA_S参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="v1"></param>
        /// <returns></returns>
        public byte[] GetWriteLoraSCmd(uint TargetAddress, uint v1)
        {
            var package = "3A 00 01" +
                "       0C" +
                " 70 00 02 0D     ";
            var data = HexStringToByte(package).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            // Add puts v1 at offset 10, just as Insert(10, …) does in the R write; only its low
            // eight bits are kept.
            data.Add((byte)v1);
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        //R命令
        public byte[] GetRCmd(uint TargetAddress)
        {
            // The count is 00 01 with sub-item 02 and no payload; R and S frames differ only in
            // that sub-item byte.
            var package = "3A 00 01" +
                "        0C" +
                " 70 00 01 02      ";

            var data = HexStringToByte(package).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }


        //S命令
        public byte[] GetSCmd(uint TargetAddress)
        {
            // Sub-item 01 is the only difference from the R frame.
            var package = "3A 00 01" +
                "     0C" +
                " 70 00 01 01      ";

            var data = HexStringToByte(package).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        public byte[] GetReadDeviceStatusCmd(uint TargetAddress, uint LocalAddress)
        {
            // Action 52 with sub-item 01, using the standard target/local address layout.
            var package = "3A" +
                "             0A" +
                " 52 00 01 01    ";//52

            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        public Dictionary<string, int> HandleReadDeviceStatusResponse(byte[] Data, string DeviceStatusKey, string k)
        {
            var result = new Dictionary<string, int>();
            if (CheckReceiceData(Data, ACTION_READ_DEVICE_STATUS)["DataCorrect"] == "true")
            {
                // Offset 10 is taken as one byte (0–255). The second field is built from offsets
                // 11–12 by BytesToUInt and cast to int.
                int Num = Data[10];


                result.Add(DeviceStatusKey, Num);
                result.Add(k, (int)BytesToUInt(0x00, 0x00, Data[11], Data[12]));

                return result;
            }
            else
            {
                return null;
            }

        }
        #endregion

        #region OFFSET
        public byte[] GetReadOffsetParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Sub-item 05 selects the offset value.
            var package = "3A" +
                "             0A" +
                " 43 00 01 05    ";

            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        /// <summary>
        /// A failed check returns 0 rather than null, so callers cannot tell a rejected reply from
        /// a zero offset by the return value alone.
        /// </summary>
        public float HandleReadOffsetResponse(byte[] Data)
        {
            var value = 0.0F;
            if (CheckReceiceData(Data)["DataCorrect"] == "true")
            {
                // Offsets 10–11 are turned into text and parsed in base 16.
                var hex16 = ByteToHexString(Data.Skip(10).Take(2).ToArray());
                // Convert.ToInt16 with base 16 reads the digits as a two's-complement 16-bit
                // value. Text "FF6A" gives -150, so the result is -1.50.
                value = Convert.ToInt16(hex16.ToString(), 16);
                value /= 100.0F;
            }
            return value;
        }

        public byte[] GetWriteOffsetParamCmd(uint TargetAddress, uint LocalAddress, double value)
        {
            byte[] bytes = null;
            // The value is scaled to hundredths before encoding, matching the 1/100 used when
            // reading.
            value *= 100;
            if (value < 0)
            {
                // Convert.ToInt32 rounds to the nearest integer, with ties to even. For -1.5 the
                // scaled -150 becomes the bytes FF 6A, high byte first. In an unchecked context
                // the short cast keeps only the low 16 bits, so -400 (-40000) would be sent as
                // 25536.
                var result = (short)Convert.ToInt32(value);

                bytes = new byte[] { (byte)(result >> 8), (byte)result };
            }
            else
            {
                // Convert.ToUInt32 rounds the same way, so 2.5 becomes 250 before ULongToByte
                // produces two bytes.
                bytes = ULongToByte(Convert.ToUInt32(value), 2);
            }

            // The count 00 03 covers sub-item 05 plus the two value bytes.
            var package = "3A" +
                "             0A" +
                " 63 00 03 05                   ";


            var data = HexStringToByte(package).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The two value bytes take offsets 10–11, right before the checksum.
            data.InsertRange(10, bytes);
            data.Add(CalcSum(data.ToArray()));

            return data.ToArray();
        }

        #endregion
    }
}
