/*
 * Builds request frames for a five-key button device and checks and parses its replies. Each
 * Get...Cmd method parses a fixed hex template and inserts the target address, local address and
 * PRODUCT_CODE behind the first byte. It can insert payload bytes, then appends a CalcSum checksum
 * computed over everything before it. Each Handle...Response method passes the reply through
 * CheckReceiceData with the function code it expects. It then copies fixed byte offsets into a
 * dictionary under caller-supplied keys, or returns null when the reply is rejected.
 */
using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    /// <summary>
    /// Frame helpers for the five-key button product; HexStringToByte, ULongToByte and CalcSum come
    /// from BaseCmd.
    /// </summary>
    public class FiveKeyButtonCmd : BaseCmd
    {
        // 信令定义
        public const int ACTION_READ_BUTTON_KEY = 0x50;
        /// <summary>
        /// Write commands reuse the read layouts, with the payload inserted at offset 10 onward.
        /// </summary>
        public const int ACTION_WRITE_BUTTON_KEY = 0x70;
        public const int ACTION_READ_BUTTON_STATE = 0x53;
        public const int ACTION_ACTIVE_BUTTON_STATE = 0x73;
        public const int ACTION_ACTIVE_BUTTON_WIRELESS_TEST = 0x44;
        public const int ACTION_ACTIVE_BUTTON_TEST_GATE = 0x3F;
        public const int ACTION_ACTIVE_BUTTON_TEST_GATE2 = 0x21;
        /// <summary>
        /// Inserted at offset 5 of every request; CheckReceiceData compares replies against this
        /// offset only when a product code is passed to it.
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x05;

        /// <summary>
        /// Returns a dictionary that always holds "DataCorrect" ("true" or "false") and
        /// "DataNotCorrectReason" (empty on success). Checks run in a fixed order and the first
        /// failure wins: null or empty, length below 7, function code at offset 6, product code at
        /// offset 5, then the trailing checksum.
        /// </summary>
        public override Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null, byte? expectProductCode = null)
        {
            var result = new Dictionary<string, string>();

            if (data == null || data.Length == 0)
            {
                result.Add("DataCorrect", "false");
                result.Add("DataNotCorrectReason", "数据为空");
                return result;
            }
            else 
            {
                if (data.Length < 7)
                {
                    result.Add("DataCorrect", "false");
                    result.Add("DataNotCorrectReason", "数据长度不匹配，数据长度不小于7");
                    return result;
                }
                else if (expectFuntionCode != null && data[6] != expectFuntionCode)
                {
                    result.Add("DataCorrect", "false");
                    result.Add("DataNotCorrectReason", string.Format("功能码不匹配，预期功能码 - {0}，实际功能码 - {1}", expectFuntionCode, data[6]));
                    return result;
                }
                else if (expectProductCode != null && data[5] != expectProductCode && data[5] != 0xFF)
                {
                    result.Add("DataCorrect", "false");
                    result.Add("DataNotCorrectReason", string.Format("产品标识符不匹配，预期产品标识符 - {0}，实际产品标识符 - {1}", expectProductCode, data[5]));
                    return result;
                }
                else 
                {
                    // The checksum covers every byte except the last one, which must equal it.
                    // This mirrors how the Get...Cmd methods append CalcSum over the whole buffer
                    // built so far.
                    int checkSum = CalcSum(data.Take(data.Length - 1).ToArray());
                    if (data.Last() != checkSum)
                    {
                        result.Add("DataCorrect", "false");
                        result.Add("DataNotCorrectReason", string.Format("校验和不匹配，预期校验和 - {0}，实际校验和 - {1}", checkSum, data.Last()));
                        return result;
                    }
                    else 
                    {
                        result.Add("DataCorrect", "true");
                        result.Add("DataNotCorrectReason", "");
                        return result;
                    }
                } 
            }
        }

        /// <summary>
        /// After the inserts, the target address sits at offset 1, the local address at 3 and the
        /// product code at 5. The template's function code 0x50 then lands at offset 6, which is
        /// where CheckReceiceData reads it.
        /// </summary>
        public byte[] GetReadButtonKeyCmd(uint TargetAddress, uint LocalAddress)
        {
            string strCmd = "3A                 50 00 01 01   ";

            List<byte> buffer = HexStringToByte(strCmd).ToList();

            buffer.InsertRange(1, ULongToByte(TargetAddress, 2));

            buffer.InsertRange(3, ULongToByte(LocalAddress, 2));

            buffer.Insert(5, PRODUCT_CODE);

            buffer.Add(CalcSum(buffer.ToArray()));

            return buffer.ToArray();
        }

        /// <summary>
        /// The keys are supplied by the caller. If KeyValueKey equals EnableKey, Dictionary.Add
        /// throws instead of overwriting.
        /// </summary>
        public Dictionary<string, uint> HandleReadButtonKeyResponse(byte[] Data, string KeyValueKey, string EnableKey)
        {
            Dictionary<string, uint> valueSets = new Dictionary<string, uint>();

            var val = CheckReceiceData(Data, ACTION_READ_BUTTON_KEY);
            if (val["DataCorrect"] == "true")
            {
                // These are payload offsets 10 and 11, the same slots that GetWriteButtonKeyCmd
                // fills. Validation only guarantees 7 bytes, so the frame must already be long
                // enough for these reads.
                uint KeyValue = Data[10];
                uint Enable = Data[11];

                valueSets.Add(KeyValueKey, KeyValue);
                valueSets.Add(EnableKey, Enable);

                return valueSets;
            }
            else 
            {
                return null;    
            }
        }

        /// <summary>
        /// This uses function code 0x70. The two values are inserted after the four template bytes
        /// that follow the product code, just before the checksum.
        /// </summary>
        public byte[] GetWriteButtonKeyCmd(uint TargetAddress, uint LocalAddress, uint KeyValue, uint Enables)
        {
            string strCmd = "3A                70 00 03 01         ";

            List<byte> buffer = HexStringToByte(strCmd).ToList();

            buffer.InsertRange(1, ULongToByte(TargetAddress, 2));

            buffer.InsertRange(3, ULongToByte(LocalAddress, 2));

            buffer.Insert(5, PRODUCT_CODE);

            // The casts keep only the low byte, so a KeyValue of 0x1FF is sent as 0xFF.
            buffer.Insert(10, (byte)KeyValue);
            buffer.Insert(11, (byte)Enables);

            buffer.Add(CalcSum(buffer.ToArray()));

            return buffer.ToArray();
        }

        /// <summary>
        /// Same function code 0x50 as the key read; only the last template byte differs (07 instead
        /// of 01), and that byte selects this reading.
        /// </summary>
        public byte[] GetButtonRateCmd(uint TargetAddress, uint LocalAddress)
        {
            string strCmd = "3A                50 00 01 07   ";

            List<byte> buffer = HexStringToByte(strCmd).ToList();

            buffer.InsertRange(1, ULongToByte(TargetAddress, 2));

            buffer.InsertRange(3, ULongToByte(LocalAddress, 2));

            buffer.Insert(5, PRODUCT_CODE);

            buffer.Add(CalcSum(buffer.ToArray()));

            return buffer.ToArray();
        }

        /// <summary>
        /// This validates against ACTION_READ_BUTTON_KEY because the rate request is sent with
        /// function code 0x50. It reads three values at offsets 10 to 12.
        /// </summary>
        public Dictionary<string, uint> HandleButtonRateResponse(byte[] Data, string KGKey, string PLKey, string GLKey)
        {
            Dictionary<string, uint> valueSets = new Dictionary<string, uint>();

            var val = CheckReceiceData(Data, ACTION_READ_BUTTON_KEY);
            if (val["DataCorrect"] == "true")
            {
                uint KeyValue = Data[10];
                uint PLValue = Data[11];
                uint GLValue = Data[12];

                valueSets.Add(KGKey, KeyValue);
                valueSets.Add(PLKey, PLValue);
                valueSets.Add(GLKey, GLValue);

                return valueSets;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This is the write counterpart of GetButtonRateCmd. It sends three one-byte values at
        /// offsets 10 to 12, each cast so that only its low byte is kept.
        /// </summary>
        public byte[] GetWriteButtonRateCmd(uint TargetAddress, uint LocalAddress, uint KGValue, uint PLValue, uint GLValue)
        {
            string strCmd = "3A                70 00 04 07            ";

            List<byte> buffer = HexStringToByte(strCmd).ToList();

            buffer.InsertRange(1, ULongToByte(TargetAddress, 2));

            buffer.InsertRange(3, ULongToByte(LocalAddress, 2));

            buffer.Insert(5, PRODUCT_CODE);

            buffer.Insert(10, (byte)KGValue);
            buffer.Insert(11, (byte)PLValue);
            buffer.Insert(12, (byte)GLValue);

            buffer.Add(CalcSum(buffer.ToArray()));

            return buffer.ToArray();
        }

        /// <summary>
        /// The template's last byte is FF, unlike the 01 or 07 used by the other reads.
        /// </summary>
        public byte[] GetReadButtonStateCmd(uint TargetAddress, uint LocalAddress)
        {
            string strCmd = "3A                53 00 01 FF   ";

            List<byte> buffer = HexStringToByte(strCmd).ToList();

            buffer.InsertRange(1, ULongToByte(TargetAddress, 2));

            buffer.InsertRange(3, ULongToByte(LocalAddress, 2));

            buffer.Insert(5, PRODUCT_CODE);

            buffer.Add(CalcSum(buffer.ToArray()));

            return buffer.ToArray();
        }

        /// <summary>
        /// This reads five consecutive bytes at offsets 10 to 14 and stores them under the five
        /// caller keys in order. All five keys must be distinct, or Add throws.
        /// </summary>
        public Dictionary<string, uint> HandleReadButtonStateResponse(byte[] Data, string OneRoadKey, string TwoRoadKey, string ThreeRoadKey, string FourRoadKey, string FiveRoadKey)
        {
            Dictionary<string, uint> valueSets = new Dictionary<string, uint>();

            var val = CheckReceiceData(Data, ACTION_READ_BUTTON_STATE);
            if (val["DataCorrect"] == "true")
            {
                uint OneRoadValue = Data[10];
                uint TwoRoadValue = Data[11];
                uint ThreeRoadValue = Data[12];
                uint FourRoadValue = Data[13];
                uint FiveRoadValue = Data[14];

                valueSets.Add(OneRoadKey, OneRoadValue);
                valueSets.Add(TwoRoadKey, TwoRoadValue);
                valueSets.Add(ThreeRoadKey, ThreeRoadValue);
                valueSets.Add(FourRoadKey, FourRoadValue);
                valueSets.Add(FiveRoadKey, FiveRoadValue);
                return valueSets;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The request carries function code 0x44, which is the same code
        /// HandleButtonWirelesssTestResponse expects in the reply.
        /// </summary>
        public byte[] GetReadButtonWirelesssTestCmd(uint TargetAddress, uint LocalAddress)
        {
            string strCmd = "3A                44 00 01 01   ";

            List<byte> buffer = HexStringToByte(strCmd).ToList();

            buffer.InsertRange(1, ULongToByte(TargetAddress, 2));

            buffer.InsertRange(3, ULongToByte(LocalAddress, 2));

            buffer.Insert(5, PRODUCT_CODE);

            buffer.Add(CalcSum(buffer.ToArray()));

            return buffer.ToArray();
        }

        public Dictionary<string, uint> HandleButtonWirelesssTestResponse(byte[] Data, string ResultKey)
        {
            Dictionary<string, uint> valueSets = new Dictionary<string, uint>();

            // Only frame validity is checked here; no payload byte is read.
            var val = CheckReceiceData(Data, ACTION_ACTIVE_BUTTON_WIRELESS_TEST);
            if (val["DataCorrect"] == "true")
            {
                // The result is a constant 1 whenever the reply passes validation. A rejected
                // reply yields null, not 0.
                uint ResultValue = 0x01;

                valueSets.Add(ResultKey, ResultValue);
                return valueSets;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The request is sent with ACTION_ACTIVE_BUTTON_TEST_GATE (0x3F) in the function code
        /// slot.
        /// </summary>
        public byte[] GetReadTestGateCmd(uint TargetAddress, uint LocalAddress)
        {
            string strCmd = "3A                3F 00 01 01   ";

            List<byte> buffer = HexStringToByte(strCmd).ToList();

            buffer.InsertRange(1, ULongToByte(TargetAddress, 2));

            buffer.InsertRange(3, ULongToByte(LocalAddress, 2));

            buffer.Insert(5, PRODUCT_CODE);

            buffer.Add(CalcSum(buffer.ToArray()));

            return buffer.ToArray();
        }

        public Dictionary<string, uint> HandleTestGateResponse(byte[] Data, string ResultKey)
        {
            Dictionary<string, uint> valueSets = new Dictionary<string, uint>();

            // The reply is matched against ACTION_ACTIVE_BUTTON_TEST_GATE2 (0x21), not the 0x3F
            // the request carries. Only replies whose offset 6 holds 0x21 are accepted.
            var val = CheckReceiceData(Data, ACTION_ACTIVE_BUTTON_TEST_GATE2);
            if (val["DataCorrect"] == "true")
            {
                // As with the wireless test, success is reported as a fixed 1 and no payload is
                // parsed.
                uint ResultValue = 0x01;

                valueSets.Add(ResultKey, ResultValue);
                return valueSets;
            }
            else
            {
                return null;
            }
        }
    }
}
