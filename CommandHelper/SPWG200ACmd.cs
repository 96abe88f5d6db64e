/*
 * Builds command frames for the alarm device's protocol and decodes its replies. Each Get…Cmd
 * method turns a template hex string into a byte list with HexStringToByte, inserts the target
 * address, source address, function code, index byte and payload at fixed offsets, then appends a
 * CalcSum checksum byte. Because InsertRange shifts every later byte, each offset assumes the
 * earlier inserts have already run. Each Handle…Response method first passes the reply through
 * CheckReceiceData with the expected function code and PRODUCT_CODE, then decodes the payload from
 * offset 10 into a dictionary under a caller-supplied key, returning null when the check fails.
 * Only constants are kept, so calls are independent: a caller sends a Get frame and hands the
 * reply bytes to the matching Handle method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
namespace CommandHelper
{
    /// <summary>
    /// 声光控报警器串口通信类
    /// className:SPWG200ACmd
    /// </summary>
    public class SPWG200ACmd : BaseCmd
    {
        //常量定义块
        //返回命令标识
        /// <summary>
        /// 读卡命令标识
        /// </summary>
        public const int ACTION_READ_CARD = 0x44;
        /// <summary>
        /// 读人数参数命令标识
        /// </summary>
        public const int ACTION_READ_CountParam = 0x51;
        /// <summary>
        /// ACTION_WRITE_COUNTParam 写人数参数命令标识
        /// </summary>
        public const int ACTION_WRITE_COUNTParam = 0x71;

        /// <summary>
        /// 读输入状态参数命令标识
        /// </summary>
        public const int ACTION_READ_INPUTSTATE = 0x49;
        /// <summary>
        /// 读输出状态参数命令标识
        /// </summary>
        public const int ACTION_READ_OUTPUTSTATE = 0x4F;
        /// <summary>
        /// 写输出状态参数命令标识
        /// </summary>
        public const int ACTION_WRITE_OUTPUTSTATE = 0x6F;

        /// <summary>
        /// 读RF参数命令标识
        /// </summary>
        public const int ACTION_READ_RFPARAM = 0x50;
        /// <summary>
        /// 写RF参数命令标识
        /// </summary>
        public const int ACTION_WRITE_RFPARAM = 0x70;

        /// <summary>
        /// 写LORA参数命令标识
        /// </summary>
        public const int ACTION_WRITE_LORAPATTERN = 0x6C;
        /// <summary>
        /// Has the same value, 0x70, as ACTION_WRITE_RFPARAM. The LORA information, rate, data and
        /// recover writes share this code with the RF and Mount writes, and the index byte at
        /// offset 9 tells them apart: 03, 0D, 01 and 02 for LORA against 07 and 08.
        /// </summary>
        public const int ACTION_WRITE_LORAINFORMATION = 0x70;
        /// <summary>
        /// The beat-time write has its own function code, 0x68, and uses index 0A.
        /// </summary>
        public const int ACTION_WRITE_LORABEATTIME = 0x68;
        /// <summary>
        /// 读LORA参数命令标识
        /// </summary>
        public const int ACTION_READ_LORAPATTERN = 0x4C;
        /// <summary>
        /// Has the same value, 0x50, as ACTION_READ_RFPARAM, so a LORA information or rate read and
        /// an RF or Mount read differ only in the index byte of the request.
        /// </summary>
        public const int ACTION_READ_LORAINFORMATION = 0x50;
        /// <summary>
        /// Beat-time read code; the matching write code is 0x20 higher, as for the other read/write
        /// pairs here.
        /// </summary>
        public const int ACTION_READ_LORABEATTIME = 0x48;

        /// <summary>
        /// Server settings use the same pattern as the other pairs: the write code 0x73 is the read
        /// code 0x53 plus 0x20.
        /// </summary>
        public const int ACTION_READ_SERVERPARAM = 0x53;
        public const int ACTION_WRITE_SERVERPARAM = 0x73;

        /// <summary>
        /// 0x6D is used both for the MQTT write and for the certificate-key write, which differ in
        /// their index byte (01 against 02).
        /// </summary>
        public const int ACTION_READ_MQTTPARAM = 0x4D;
        public const int ACTION_WRITE_MQTTPARAM = 0x6D;
        /// <summary>
        /// Besides being the test function code, this value (0x21 = 33) is used in GetWriteCountCmd
        /// as the eight-channel length byte.
        /// </summary>
        public const int ACTION_READ_TEST = 0x21;

        /// <summary>
        /// 产品代码
        /// </summary>
        public readonly byte PRODUCT_CODE = 3;
        /// <summary>
        /// 检查返回数据是否正确 是否是预期的数据类型
        /// </summary>
        /// <param name="data"></param>
        /// <param name="expectFuntionCode"></param>
        /// <returns></returns>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            //父类方法
            var normalRusult = base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);

            // Handlers here only read the "DataCorrect" entry of this dictionary and go on
            // decoding only when it is the string "true".
            return normalRusult;
        }

        #region 09.1.3  读卡
        /// <summary>
        /// Builds a read-card request. The insert offsets below leave the frame as: start byte at
        /// 0, target address at 1–2, source address at 3–4, frame sequence at 5, function code at
        /// 6, reserve at 7, length at 8, index xh at 9, then the checksum.
        /// </summary>
        public byte[] GetReadCardCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //读卡
                                   "00" + 
                                   " 01" + //控制命令长度
                                   "   "; //序号:(0x03时,序号为1;0x09时,序号为1-8按位或);
            // Every InsertRange shifts the bytes after it, so these steps must keep this order;
            // for example, moving the source insert ahead of the target insert would put the
            // target address inside the source field.
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The function code is taken from the constant and not from the template, so
            // ACTION_READ_CARD alone decides which command is sent.
            target.InsertRange(6, ULongToByte(ACTION_READ_CARD, 1));
            // xh goes at offset 9; the card reply is decoded according to the index byte echoed at
            // the same offset.
            target.InsertRange(9, ULongToByte(xh, 1));
            // The checksum is computed over every byte built so far, so it has to be the last
            // step; any byte added after it would not be covered.
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }

        /// <summary>
        /// Decodes a read-card reply into one decimal string under CardIdKey, or returns null when
        /// CheckReceiceData rejects the frame.
        /// </summary>
        public Dictionary<string, string> HandleReadCardCmdResponse(byte[] data, string CardIdKey)
        {
            var result = new Dictionary<string, string>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_CARD);
            if (normalRusult["DataCorrect"] == "true")
            {
                string FuncMode = "";
                // Index byte 0x03 means the card number is carried as 8 bytes; any other index
                // means it is carried as 4 bytes.
                if (data[9] == 0x03)
                {
                    // Skip/Take does not throw on a short frame; it simply passes fewer bytes to
                    // BytesToULong.
                    FuncMode = BytesToULong(data.Skip(10).Take(8).ToArray()).ToString();
                    result.Add(CardIdKey, FuncMode);
                }
                else
                {
                    // This branch indexes data[10] to data[13] directly, so the frame must be at
                    // least 14 bytes long.
                    FuncMode = BytesToUInt(data[10], data[11], data[12], data[13]).ToString();
                    result.Add(CardIdKey, FuncMode);
                }

                return result;
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region 09.1.5 读/写 计数功能参数(0x03/0x09表示 1/8路,声光控报警器仅支持0x03)
        /// <summary>
        /// Builds the count-parameter read request. Unlike the other builders it has no
        /// function-code insert: the function code is the template's 51, which matches
        /// ACTION_READ_CountParam, so a change to that constant does not change this frame.
        /// </summary>
        public byte[] GetReadCountParamCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   " 51" + //读计数参数
                                   " 00" + //reserve
                                   " 01" + //控制命令长度
                                   "      ";//序号:(0x03时,序号为1;0x09时,序号为1-8按位或);
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(9, ULongToByte(xh, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Decodes a counter-value reply into one comma-separated string under CountKey. It checks
        /// for the same function code as HandleReadCountParamResponse, so the caller chooses which
        /// of the two layouts applies.
        /// </summary>
        public Dictionary<string, string> HandleReadCountResponse(byte[] data, string CountKey)
        {
            var result = new Dictionary<string, string>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_CountParam);
            if (normalRusult["DataCorrect"] == "true")
            {
                string FuncMode = "";
                byte[] realData = null;
                // Index byte 0x09 selects eight channels of 4 bytes (32 bytes); any other index is
                // read as a single 4-byte value.
                if (data[9] == 0x09)
                {
                    realData = data.Skip(10).Take(32).ToArray();
                }
                else
                {
                    realData = data.Skip(10).Take(4).ToArray();
                }
                // An empty payload skips the loop and stores an empty string under CountKey
                // instead of returning null.
                for (uint i = 0; i < realData.Count(); i = i + 4)
                {
                    // A trailing group shorter than 4 bytes, for example when the frame carries
                    // only 30 payload bytes, makes the whole reply count as invalid.
                    if (i + 3 >= realData.Count())
                    {
                        return null;
                    }
                    else
                    {
                        FuncMode += BytesToUInt(realData[i], realData[i + 1], realData[i + 2], realData[i + 3]).ToString();
                        // A separator is added only when another full group follows, so eight
                        // channels give eight numbers with no trailing comma.
                        if (i + 4 >= realData.Count())
                        {
                        }
                        else
                        {
                            FuncMode += ",";
                        }
                    }
                }
                // Dictionary.Add throws if the key is already present, but a new dictionary is
                // created on each call, so this happens only once per call.
                result.Add(CountKey, FuncMode);
                return result;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Decodes a count-parameter reply into three parallel comma-separated lists (step, delay,
        /// close). Each channel occupies 6 bytes: a 2-byte step, a 2-byte delay and a 2-byte close
        /// time.
        /// </summary>
        public Dictionary<string, string> HandleReadCountParamResponse(byte[] data, string StepKey, string DelayKey, string CloseKey)
        {
            var result = new Dictionary<string, string>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_CountParam);
            if (normalRusult["DataCorrect"] == "true")
            {
                string FuncMode = "";
                string FuncMode1 = "";
                string FuncMode2 = "";
                byte[] realData = null;
                // Index 0x13 (19) selects eight channels of 6 bytes (48 bytes); any other index is
                // read as one channel of 6 bytes. This matches the layout GetWriteCountParamCmd
                // builds.
                if (data[9] == 0x13)
                {
                    realData = data.Skip(10).Take(48).ToArray();
                }
                else
                {
                    realData = data.Skip(10).Take(6).ToArray();
                }
                // A trailing group of fewer than 6 bytes returns null; an empty payload stores
                // three empty strings.
                for (uint i = 0; i < realData.Count(); i = i + 6)
                {
                    if (i + 5 >= realData.Count())
                    {
                        return null;
                    }
                    else
                    {
                        // Each two-byte field is passed into the low half of a uint, with the high
                        // two bytes set to zero.
                        FuncMode += BytesToUInt(0x00, 0x00, realData[i], realData[i + 1]).ToString();
                        // Delay and close are sent in hundredths, so a raw 150 becomes 1.5.
                        // ToString uses the current culture, so the decimal mark may not be a dot.
                        FuncMode1 += (BytesToUInt(0x00, 0x00, realData[i + 2], realData[i + 3]) / 100.0).ToString();
                        FuncMode2 += (BytesToUInt(0x00, 0x00, realData[i + 4], realData[i + 5]) / 100.0).ToString();
                        // All three lists get a comma at the same time, which keeps their entries
                        // aligned by channel.
                        if (i + 6 >= realData.Count())
                        {
                        }
                        else
                        {
                            FuncMode += ",";
                            FuncMode1 += ",";
                            FuncMode2 += ",";
                        }
                    }
                }
                // All three keys must differ; passing the same key twice makes Dictionary.Add
                // throw.
                result.Add(StepKey, FuncMode);
                result.Add(DelayKey, FuncMode1);
                result.Add(CloseKey, FuncMode2);
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a counter write. The length byte is inserted at offset 8 and counts the index
        /// byte plus the payload; each channel value is 4 bytes.
        /// </summary>
        public byte[] GetWriteCountCmd(uint TargetAddress, uint LocalAddress, uint xh, uint[] CountValues)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //写
                                   "00" + //
                                   "   " + //控制命令长度
                                   "   " +//序号:(0x03时,序号为1;0x09时,序号为1-8按位或);
                                   "             "; 
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_COUNTParam, 1));
            // The length is 1 index byte plus 4 bytes per channel: with eight channels 1 + 32 =
            // 33, which is the value of ACTION_READ_TEST (0x21); with one channel 1 + 4 = 5.
            target.InsertRange(8, ULongToByte((uint)((xh == 0x09) ? ACTION_READ_TEST : 0x05), 1));
            target.InsertRange(9, ULongToByte(xh , 1));
            uint[] Lights;

            // Only xh 0x09 selects the eight-channel layout; every other xh writes a single value.
            if (xh==0x09)
            {
                Lights = new uint[8];
                // The target array starts as zeros, so with fewer than eight values the remaining
                // channels are sent as 0. Take throws on a null array.
                CountValues.Take(8).ToArray().CopyTo(Lights, 0);
            }
            else
            {
                Lights = new uint[1];
                // An empty array writes 0. The array itself must not be null, because a null array
                // falls through to CountValues[0].
                Lights[0] = ((CountValues != null) && (CountValues.Count() < 1)) ? (uint)0 : CountValues[0];
            }
            int len = 0;
            for (int i = 0; i < Lights.Count(); i++)
            {
                // The values are placed one after another from offset 10 onward, 4 bytes each,
                // before the checksum is added.
                target.InsertRange(10+len, ULongToByte(Lights[i], 4));
                len += 4;
            }
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }

        /// <summary>
        /// Builds a count-parameter write with 6 bytes per channel: 2-byte step, 2-byte delay,
        /// 2-byte close. Delay and close are given in whole units and sent in hundredths.
        /// </summary>
        public byte[] GetWriteCountParamCmd(uint TargetAddress, uint LocalAddress,
             uint xh, uint[] StepValues, double[] DelayValues, double[] CloseValues)
        {
            // The caller's DelayValues and CloseValues arrays are scaled in place, so after the
            // call they hold hundredths; passing the same arrays again would scale them a second
            // time. A null array makes the comparison false, so the loop is skipped.
            for (int i = 0; i < DelayValues?.Count(); i++)
            {
                // Rounds after scaling, so 1.5 becomes 150, and small floating-point errors in the
                // multiplication do not lose a unit.
                DelayValues[i] = Math.Round(DelayValues[i] * 100);
            }
            for (int i = 0; i < CloseValues?.Count(); i++)
            {
                CloseValues[i] = Math.Round(CloseValues[i] * 100);
            }
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //写
                                   "00" + //
                                   "   " + //控制命令长度
                                   "   " +//序号:(0x03时,序号为1;0x09时,序号为1-8按位或);
                                   "             "; 
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_COUNTParam, 1));
            // The length is 1 index byte plus 6 bytes per channel: with eight channels 1 + 48 =
            // 49; with one channel 1 + 6 = 7.
            target.InsertRange(8, ULongToByte((uint)((xh == 19) ? 49 : 0x07), 1));
            target.InsertRange(9, ULongToByte(xh, 1));

            uint[] Steps;
            double[] Delays;
            double[] Closes;
            // Index 19 (0x13) is the eight-channel case, matching the index the reply decoder
            // looks for; any other xh writes one channel.
            if (xh == 19)
            {
                Steps = new uint[8];
                Delays = new double[8];
                Closes = new double[8];
                // Channels that are not supplied stay 0 in the zero-filled arrays. All three input
                // arrays must be non-null in this branch.
                StepValues.Take(8).ToArray().CopyTo(Steps, 0);
                DelayValues.Take(8).ToArray().CopyTo(Delays, 0);
                CloseValues.Take(8).ToArray().CopyTo(Closes, 0);
            }
            else
            {
                Steps = new uint[1];
                Delays = new double[1];
                Closes = new double[1];
                // An empty array writes 0; a null array reaches the indexer.
                Steps[0] = ((StepValues != null) && (StepValues.Count() < 1)) ? (uint)0 : StepValues[0];
                // Casting to uint drops any fraction that remains after the earlier rounding and
                // makes negative inputs unusable; values above 65535 do not fit the 2-byte field.
                Delays[0] = ((DelayValues != null) && (DelayValues.Count() < 1)) ? (uint)0 : (uint)DelayValues[0];
                Closes[0] = ((CloseValues != null) && (CloseValues.Count() < 1)) ? (uint)0 : (uint)CloseValues[0];
            }
            int len = 0;
            // Writes the three fields of each channel together (step, delay, close), channel after
            // channel, so the order matches what HandleReadCountParamResponse reads.
            for (int i = 0; i < Steps.Count(); i++)
            {

                target.InsertRange(10 + len, ULongToByte(Steps[i], 2));
                len += 2;
                target.InsertRange(10 + len, ULongToByte((uint)Delays[i], 2));
                len += 2;
                target.InsertRange(10 + len, ULongToByte((uint)Closes[i], 2));
                len += 2;

            }
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        #endregion

        #region 09.1.6 读/写 输出状态参数(0x03/0x09表示 1/8路,声光控报警器仅支持0x03)
        /// <summary>
        /// Builds an input-state read request with the usual layout: addresses at 1–4, function
        /// code at 6, index xh at 9, length 01.
        /// </summary>
        public byte[] GetReadInputStateCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //读输入状态
                                   "00" + //reserve
                                   " 01" + //控制命令长度
                                   "   "; //序号
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_READ_INPUTSTATE, 1));
            target.InsertRange(9, ULongToByte(xh, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Decodes an input-state reply into a comma-separated list of byte values under
        /// InputStateKey.
        /// </summary>
        public Dictionary<string, string> HandleReadInputStateCmdResponse(byte[] data, string InputStateKey)
        {
            var result = new Dictionary<string, string>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_INPUTSTATE);
            if (normalRusult["DataCorrect"] == "true")
            {
                byte[] rr = null;
                // Index 0x17 selects 16 one-byte states; any other index is read as a single state
                // byte.
                if (data[9] == 0x17)
                {
                    rr = data.Skip(10).Take(16).ToArray();
                }
                else
                {
                    rr = data.Skip(10).Take(1).ToArray();
                }
                string FuncMode = "";
                // Each state byte is printed as its decimal value, so the states 0, 1 and 0 give
                // "0,1,0".
                for (int i = 0; i < rr.Count(); i++)
                {
                    FuncMode += BytesToUInt(0x00, 0x00, 0x00, rr[i]).ToString();
                    if (i >= rr.Count() - 1)
                    {
                    }
                    else
                    {
                        FuncMode += ",";
                    }
                }
                result.Add(InputStateKey, FuncMode);
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the output read request. Both output-state and output-parameter replies are
        /// requested with this one builder, using a different xh.
        /// </summary>
        public byte[] GetReadOutputStateParamCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //读输出状态
                                   "00" + //
                                   " 01" + //控制命令长度
                                   "   "; //序号:(0x03时,序号为1;0x09时,序号为1-8按位或)
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_READ_OUTPUTSTATE, 1));
            target.InsertRange(9, ULongToByte(xh, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Decodes an output-state reply: one byte per channel, joined with commas.
        /// </summary>
        public Dictionary<string, string> HandleReadOutputStateCmdResponse(byte[] data, string OutputStateKey)
        {
            var result = new Dictionary<string, string>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_OUTPUTSTATE);
            if (normalRusult["DataCorrect"] == "true")
            {
                byte[] rr = null;
                // Index 0x09 selects eight one-byte states; any other index is read as one byte.
                if (data[9] == 0x09)
                {
                    rr = data.Skip(10).Take(8).ToArray();
                }
                else
                {
                    rr = data.Skip(10).Take(1).ToArray();
                }
                string FuncMode = "";
                for (int i = 0; i < rr.Count(); i++)
                {
                    FuncMode += BytesToUInt(0x00, 0x00, 0x00, rr[i]).ToString();

                    // A comma is appended after every entry except the last.
                    if (i < rr.Count() - 1)
                    {
                        FuncMode += ",";
                    }
                }
                result.Add(OutputStateKey, FuncMode);
                return result;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Decodes output parameters: each channel has 3 bytes (save flag, twinkle-on time,
        /// twinkle-off time). The two times are in tenths.
        /// </summary>
        public Dictionary<string, string> HandleReadOutputParamCmdResponse(byte[] data,  string SaveFlagKey, string TwinkONKey, string TwinkOFFKey)
        {
            var result = new Dictionary<string, string>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_OUTPUTSTATE);
            if (normalRusult["DataCorrect"] == "true")
            {
                byte[] rr = null;
                // Index 0x13 selects eight channels of 3 bytes (24 bytes); any other index is read
                // as one channel of 3 bytes.
                if (data[9] == 0x13)
                {
                    rr = data.Skip(10).Take(24).ToArray();
                }
                else
                {
                    rr = data.Skip(10).Take(3).ToArray();
                }
                string FuncMode = "";
                string FuncMode1 = "";
                string FuncMode2 = "";
                for (uint i = 0; i < rr.Count(); i = i + 3)
                {
                    // A trailing group of fewer than 3 bytes returns null for the whole reply.
                    if (i + 2 >= rr.Count())
                    {
                        return null;
                    }
                    else
                    {
                        FuncMode += BytesToUInt(0x00, 0x00, 0x00, rr[i]).ToString();
                        // A raw value of 5 becomes 0.5; one byte limits the time to 25.5.
                        FuncMode1 += (BytesToUInt(0x00, 0x00, 0x00, rr[i + 1]) / 10.0).ToString();
                        FuncMode2 += (BytesToUInt(0x00, 0x00, 0x00, rr[i + 2]) / 10.0).ToString();
                        if (i + 3 >= rr.Count())
                        {
                        }
                        else
                        {
                            FuncMode += ",";
                            FuncMode1 += ",";
                            FuncMode2 += ",";
                        }

                    }

                }
                result.Add(SaveFlagKey, FuncMode);
                result.Add(TwinkONKey, FuncMode1);
                result.Add(TwinkOFFKey, FuncMode2);
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds an output-state write with one byte per channel.
        /// </summary>
        public byte[] GetWriteOutputStateCmd(uint TargetAddress, uint LocalAddress, uint xh, uint[] CountValues)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //写
                                   "00" + //
                                   "   " + //控制命令长度
                                   "   " +//序号:(0x03时,序号为1;0x09时,序号为1-8按位或);
                                   "             "; 
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_OUTPUTSTATE, 1));
            // The length is 1 index byte plus one byte per channel: 1 + 8 = 9, or 1 + 1 = 2.
            target.InsertRange(8, ULongToByte((uint)((xh == 0x09) ? 0x09 : 0x02), 1));
            target.InsertRange(9, ULongToByte(xh , 1));
            uint[] Lights;

            if (xh == 0x09)
            {
                Lights = new uint[8];
                // Missing channels stay 0; a null CountValues makes Take throw.
                CountValues.Take(8).ToArray().CopyTo(Lights, 0);
            }
            else
            {
                Lights = new uint[1];
                // An empty array writes 0; the array must not be null.
                Lights[0] = ((CountValues != null) && (CountValues.Count() < 1)) ? (uint)0 : CountValues[0];
            }
            for (int i = 0; i < Lights.Count(); i++)
            {

                // Because each value is a single byte, offset 10 + i places the channels one after
                // another.
                target.InsertRange(10 + i, ULongToByte(Lights[i], 1));
            }
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Builds an output-parameter write with 3 bytes per channel (save flag, twinkle on,
        /// twinkle off). It uses the same function code as the output-state write and is told apart
        /// by xh.
        /// </summary>
        public byte[] GetWriteOutputParamCmd(uint TargetAddress, uint LocalAddress, uint xh, uint[] SaveFlagValues, double[] TwinkONValues, double[] TwinkOFFValues)
        {
            // The caller's TwinkON and TwinkOFF arrays are multiplied by 10 in place, without
            // rounding; a null array is skipped.
            for (int i = 0; i < TwinkONValues?.Count(); i++)
            {
                TwinkONValues[i] = TwinkONValues[i] * 10;
            }
            for (int i = 0; i < TwinkOFFValues?.Count(); i++)
            {
                TwinkOFFValues[i] = TwinkOFFValues[i] * 10;
            }
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //写
                                   "00" + //
                                   "   " + //控制命令长度
                                   "   " +//序号:(0x03时,序号为1;0x09时,序号为1-8按位或);
                                   "             "; 
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_OUTPUTSTATE, 1));
            // The length is 1 index byte plus 3 bytes per channel: with eight channels 1 + 24 = 25
            // (0x19); with one channel 1 + 3 = 4.
            target.InsertRange(8, ULongToByte((uint)((xh == 0x13) ? 0x19 : 0x04), 1));
            target.InsertRange(9, ULongToByte(xh , 1));
            uint[] Saves;
            double[] TwinkONs;
            double[] TwinkOFFs;
            // Index 0x13 is the eight-channel case, matching the reply decoder; any other xh
            // writes one channel.
            if (xh == 0x13)
            {
                Saves = new uint[8];
                TwinkONs = new double[8];
                TwinkOFFs = new double[8];
                SaveFlagValues.Take(8).ToArray().CopyTo(Saves, 0);
                TwinkONValues.Take(8).ToArray().CopyTo(TwinkONs, 0);
                TwinkOFFValues.Take(8).ToArray().CopyTo(TwinkOFFs, 0);
            }
            else
            {
                Saves = new uint[1];
                TwinkONs = new double[1];
                TwinkOFFs = new double[1];
                // Empty arrays write 0; null arrays reach the indexer.
                Saves[0] = ((SaveFlagValues != null) && (SaveFlagValues.Count() < 1)) ? (uint)0 : SaveFlagValues[0];
                TwinkONs[0] = ((TwinkONValues != null) && (TwinkONValues.Count() < 1)) ? 0 : TwinkONValues[0];
                TwinkOFFs[0] = ((TwinkOFFValues != null) && (TwinkOFFValues.Count() < 1)) ? 0 : TwinkOFFValues[0];
            }

            // The bytes are interleaved per channel in the same order
            // HandleReadOutputParamCmdResponse reads them.
            int len = 0;
            for (int i = 0; i < Saves.Count(); i++)
            {

                target.InsertRange(10 + len, ULongToByte(Saves[i], 1));
                len += 1;
                // The uint cast truncates instead of rounding, so a scaled value of 25.49 is sent
                // as 25.
                target.InsertRange(10 + len, ULongToByte((uint)TwinkONs[i], 1));
                len += 1;
                target.InsertRange(10 + len, ULongToByte((uint)TwinkOFFs[i], 1));
                len += 1;


            }
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        #endregion

        #region 09.1.7 读/写 RF参数，需要50/70命令
        /// <summary>
        /// Builds the RF parameter read. The template's index byte is fixed at 07 and no xh is
        /// inserted; the index is what separates this request from the Mount read, which uses the
        /// same function code.
        /// </summary>
        public byte[] GetReadRFParamCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //读RF参数
                                   "00" + 
                                   " 01" + " 07" + //声光控作为终端,序号固定07
                                   "   ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_READ_RFPARAM, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Decodes a 3-byte RF reply into "switch,channel,power" as decimal numbers joined by
        /// commas.
        /// </summary>
        public Dictionary<string, string> HandleReadRFParamCmdResponse(byte[] data, string RFParamKey)
        {
            var result = new Dictionary<string, string>();
            // ACTION_READ_LORAINFORMATION has the same value as ACTION_READ_RFPARAM (0x50), so
            // this is the RF read code.
            var normalRusult = CheckReceiceData(data, ACTION_READ_LORAINFORMATION);
            if (normalRusult["DataCorrect"] == "true")
            {
                // Models is never null after ToArray; the length test is what rejects a payload
                // shorter than 3 bytes.
                byte[] Models = data.Skip(10).Take(3).ToArray();
                if ((Models != null) && (Models.Count() < 3))
                {
                    return null;
                }
                else
                {
                    // Each byte is printed unscaled, so the bytes 1, 20, 7 give "1,20,7".
                    string FuncMode = (Models[0]).ToString() + "," + (Models[1]).ToString() + "," + (Models[2]).ToString();
                    result.Add(RFParamKey, FuncMode);
                    return result;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the RF write. Length 04 covers the fixed index 07 plus the three one-byte
        /// settings placed at offsets 10, 11 and 12.
        /// </summary>
        public byte[] GetWriteRFParamCmd(uint TargetAddress, uint LocalAddress,
                                     uint RFSwitch, uint RFChannel, uint RFPower)
        {
            string cmdHexString = "3A" + //起始帧
                             "      " + //目标地址
                             "       " + //源地址
                             "03" + //帧序
                             "    " + //写RF参数
                             "00" + 
                             " 04" + //控制命令长度
                             " 07" + //声光控作为终端,序号固定07
                             "             ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_RFPARAM, 1));
            // Each setting is placed in a single byte; the three fields are written in the same
            // order the read handler prints them.
            target.InsertRange(10, ULongToByte(RFSwitch, 1));
            target.InsertRange(11, ULongToByte(RFChannel, 1));
            target.InsertRange(12, ULongToByte(RFPower, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        #endregion

        #region 09.1.8 读/写 Mount参数
        /// <summary>
        /// Builds the Mount read. It uses the RF read function code with the fixed index 08.
        /// </summary>
        public byte[] GetReadMountCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //50:读Mount;70:写Mount
                                   "00" + 
                                   " 01" + " 08" + //声光控作为终端,序号固定08
                                   "   ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            // ACTION_READ_RFPARAM is intended here: Mount and RF share 0x50 and differ only in the
            // index byte.
            target.InsertRange(6, ULongToByte(ACTION_READ_RFPARAM, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Decodes a 13-byte Mount reply into a MountClass stored under MountParamKey, or returns
        /// null if the check fails or fewer than 13 bytes follow offset 10.
        /// </summary>
        public Dictionary<string, MountClass> HandleReadMountCmdResponse(byte[] data, string MountParamKey)
        {
            var result = new Dictionary<string, MountClass>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_RFPARAM);
            if (normalRusult["DataCorrect"] == "true")
            {
                // The byte order here (protocol, cycle time, equipment flag and so on) must match
                // the insert offsets 10 to 22 in GetWriteMountCmd.
                byte[] Models = data.Skip(10).Take(13).ToArray();
                if((Models != null) && (Models.Count() < 13))
                {
                    return null;
                }
                else
                {
                    MountClass MountModes = new MountClass();
                    MountModes.Protocol = Models[0];
                    // CycleTime, PollDelay and PollReceive are sent in tenths, so a raw 25 becomes
                    // 2.5.
                    MountModes.CycleTime =  Models[1]/10.0f;
                    MountModes.EqupmentFlag = Models[2];
                    MountModes.EqupmentVersion = Models[3];
                    MountModes.EqupmentNums = Models[4];
                    MountModes.CommInterface = Models[5];
                    MountModes.CommMothed = Models[6];
                    MountModes.PollDelay = Models[7] / 10.0f;
                    MountModes.PollReceive = Models[8] / 10.0f;
                    MountModes.BaudRate = Models[9];
                    MountModes.CheckDigit = Models[10];
                    MountModes.DataBits = Models[11];
                    MountModes.StopBits = Models[12];
                    result.Add(MountParamKey, MountModes);
                    return result;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the Mount write. Length 0E (14) covers the fixed index 08 plus the 13 one-byte
        /// fields placed at offsets 10 to 22.
        /// </summary>
        public byte[] GetWriteMountCmd(uint TargetAddress, uint LocalAddress, MountClass MountParamvalues)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //50:读Mount;70:写Mount
                                   "00" + 
                                   " 0E" + " 08" + //声光控作为终端,序号固定08
                                   "             ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_RFPARAM, 1));
            target.InsertRange(10, ULongToByte(MountParamvalues.Protocol, 1));
            // Times are rounded to tenths before the one-byte insert, so 2.5 is sent as 25; the
            // read handler divides by 10 again.
            target.InsertRange(11, ULongToByte((uint)Math.Round(MountParamvalues.CycleTime * 10), 1));
            target.InsertRange(12, ULongToByte(MountParamvalues.EqupmentFlag, 1));
            target.InsertRange(13, ULongToByte(MountParamvalues.EqupmentVersion, 1));
            target.InsertRange(14, ULongToByte(MountParamvalues.EqupmentNums, 1));
            target.InsertRange(15, ULongToByte(MountParamvalues.CommInterface, 1));
            target.InsertRange(16, ULongToByte(MountParamvalues.CommMothed, 1));
            target.InsertRange(17, ULongToByte((uint)Math.Round(MountParamvalues.PollDelay*10), 1));
            target.InsertRange(18, ULongToByte((uint)Math.Round(MountParamvalues.PollReceive*10), 1));
            target.InsertRange(19, ULongToByte(MountParamvalues.BaudRate, 1));
            target.InsertRange(20, ULongToByte(MountParamvalues.CheckDigit, 1));
            target.InsertRange(21, ULongToByte(MountParamvalues.DataBits, 1));
            target.InsertRange(22, ULongToByte(MountParamvalues.StopBits, 1));

            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        #endregion

        #region 09.1.9 写/读 LORA参数
        /// <summary>
        /// Builds the LORA mode write. Length 03 covers the fixed index 09 plus two bytes:
        /// loraChecked at offset 10 and loraPattern at 11.
        /// </summary>
        public byte[] GetWriteLoraPatternCmd(uint TargetAddress, uint LocalAddress,
                                     uint loraChecked, uint loraPattern)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + 
                                   "00" + " 03" + //控制命令长度
                                   " 09";//Lora工作模式:0x09
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            // This code, 0x6C, is the read code 0x4C plus 0x20.
            target.InsertRange(6, ULongToByte(ACTION_WRITE_LORAPATTERN, 1));
            target.InsertRange(10, ULongToByte(loraChecked, 1));
            target.InsertRange(11, ULongToByte(loraPattern, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }

        /// <summary>
        /// Builds the LORA information write with frame sequence 0C, index 03 and one value byte.
        /// Length 02 counts the index byte and that value byte.
        /// </summary>
        public byte[] GetWriteLoraInforamtionCmd(uint TargetAddress, uint LocalAddress,
                                     uint loraInformation)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "0C" + //帧序
                                   "    " + 
                                   "00" + " 02" + //控制命令长度
                                   " 03";//Lora信息:0x03
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Shares 0x70 with the RF and Mount writes; the index 03 set in the template is what
            // selects LORA information.
            target.InsertRange(6, ULongToByte(ACTION_WRITE_LORAINFORMATION, 1));
            target.InsertRange(10, ULongToByte(loraInformation, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Same frame as the information write, except that the index is 0D, which selects the
        /// rate.
        /// </summary>
        public byte[] GetWriteLoraRateCmd(uint TargetAddress, uint LocalAddress,
                             uint loraRate)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "0C" + //帧序
                                   "    " + 
                                   "00" + " 02" + //控制命令长度
                                   " 0D";//Lora速率:0x0D
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The rate byte goes in at offset 10, directly after the fixed index byte.
            target.InsertRange(6, ULongToByte(ACTION_WRITE_LORAINFORMATION, 1));
            target.InsertRange(10, ULongToByte(loraRate, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// A LORA data command that carries only its index 01, so the length is 01 and there is no
        /// payload.
        /// </summary>
        public byte[] GetWriteLoraDataCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "0C" + //帧序
                                   "    " + 
                                   "00" + " 01" + //控制命令长度
                                   " 01";//Lora数据:0x01
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_LORAINFORMATION, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// A LORA recover command with index 02 and no payload; it differs from the data command
        /// only in its index byte.
        /// </summary>
        public byte[] GetWriteLoraRecoverCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "0C" + //帧序
                                   "    " + 
                                   "00" + " 01" + //控制命令长度
                                   " 02";//Lora恢复:0x02
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_LORAINFORMATION, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Builds the beat-time write: index 0A followed by one byte at offset 10, with length 02.
        /// </summary>
        public byte[] GetWriteLoraBeatTimeCmd(uint TargetAddress, uint LocalAddress,
                                     uint BeatTime)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + 
                                   "00" + " 02" + //控制命令长度
                                   " 0A";//Lora数据:0x0A
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The only LORA write that uses 0x68 instead of the shared 0x70 code.
            target.InsertRange(6, ULongToByte(ACTION_WRITE_LORABEATTIME, 1));
            target.InsertRange(10, ULongToByte(BeatTime, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Reads the LORA mode with index 09, which mirrors GetWriteLoraPatternCmd.
        /// </summary>
        public byte[] GetReadLoraPatternCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + 
                                   "00" + " 01" + " 09" + //控制命令长度
                                   "   ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_READ_LORAPATTERN, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Reads LORA information with frame sequence 0C and index 03, using the shared 0x50 read
        /// code.
        /// </summary>
        public byte[] GetReadLoraInformationCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "0C" + //帧序
                                   "    " + 
                                   "00" + " 01" + " 03" + //控制命令长度
                                   "   ";//Lora信息:0x03
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Because the code is the shared 0x50, the device tells this request apart from an RF
            // (07) or Mount (08) read by its index byte.
            target.InsertRange(6, ULongToByte(ACTION_READ_LORAINFORMATION, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Reads the LORA rate: the same frame as the information read, but with index 0D.
        /// </summary>
        public byte[] GetReadLoraRateCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "0C" + //帧序
                                   "    " + 
                                   "00" + " 01" + " 0D" + //控制命令长度
                                   "   ";//Lora速率:0x0D
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_READ_LORAINFORMATION, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Reads the beat time with the dedicated code 0x48 and index 0A.
        /// </summary>
        public byte[] GetReadLoraBeatTimeCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + 
                                   "00" + " 01" + " 0A" + //控制命令长度
                                   " ";//Lora数据:0x0A
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_READ_LORABEATTIME, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        #endregion

        #region 09.1.10 服务器配置设置
        /// <summary>
        /// Builds the server-settings read with the fixed index 01.
        /// </summary>
        public byte[] GetReadServerSettingCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //53:读服务器;73:写服务器
                                   "00" + " 01" +  
                                   " 01" + //声光控作为终端,序号固定01
                                   "   ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_READ_SERVERPARAM, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Decodes an 85-byte server-settings payload into a ServerSettingClass, or returns null if
        /// the check fails or fewer than 0x55 bytes follow offset 10.
        /// </summary>
        public Dictionary<string, ServerSettingClass> HandleReadServerSettingCmdResponse(byte[] data, string ServerSettingKey)
        {
            var result = new Dictionary<string, ServerSettingClass>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_SERVERPARAM);
            if (normalRusult["DataCorrect"] == "true")
            {
                // 0x55 = 85 bytes: mode 1 + server IP 4 + port 2 + two mode bytes 2 + client IP 4
                // + subnet mask 4 + gateway 4 + WiFi name 32 + WiFi password 32.
                int len = 0x55;
                byte[] Models = data.Skip(10).Take(len).ToArray();
                if ((Models != null) && (Models.Count() < len))
                {
                    return null;
                }
                else
                {
                    ServerSettingClass ServerSettings = new ServerSettingClass();
                    ServerSettings.TransmissionMode = Models[0];
                    ServerSettings.ServerIp = Models[1].ToString() + "." + Models[2].ToString() + "." + Models[3].ToString() + "." + Models[4].ToString();
                    // The two port bytes are turned into hex text and parsed in base 16 by
                    // HexToInt.
                    ServerSettings.ServerSport = HexToInt(ByteToHexString(Models.Skip(5).Take(2).ToArray())).ToString();
                    ServerSettings.AttendedMode = Models[7];
                    ServerSettings.AllotMode = Models[8];
                    ServerSettings.ClientIp = Models[9].ToString() + "." + Models[10].ToString() + "." + Models[11].ToString() + "." + Models[12].ToString();
                    ServerSettings.SubnetMask = Models[13].ToString() + "." + Models[14].ToString() + "." + Models[15].ToString() + "." + Models[16].ToString();
                    ServerSettings.GatewayAddress = Models[17].ToString() + "." + Models[18].ToString() + "." + Models[19].ToString() + "." + Models[20].ToString();
                    // The WiFi name and password are decoded from fixed 32-byte fields with
                    // Encoding.Default. Any zero padding stays in the result as NUL characters.
                    ServerSettings.WifiId = ByteToAscii(Models.Skip(21).Take(32).ToArray());
                    ServerSettings.WifiPwd = ByteToAscii(Models.Skip(53).Take(32).ToArray());
                    result.Add(ServerSettingKey, ServerSettings);
                    return result;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the server-settings write. Length 0x56 (86) is the index byte plus the 85-byte
        /// layout that the read handler expects, written at offsets 10 to 94.
        /// </summary>
        public byte[] GetWriteServerSettingCmd(uint TargetAddress, uint LocalAddress, ServerSettingClass ServerSettingvalues)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //73:写服务器
                                   "00" + " 56" + //
                                   " 01" + //声光控作为终端,序号固定01
                                   "             ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_SERVERPARAM, 1));
            target.InsertRange(10, ULongToByte(ServerSettingvalues.TransmissionMode, 1));
            // Each address is split on dots. Missing parts are sent as 0, and a part that is not a
            // number also becomes 0 through StrToUints.
            string[] ips = ServerSettingvalues.ServerIp.Split('.');
            // Exactly four bytes are always written for each address, whatever the number of
            // parts, so the following fields stay at fixed offsets.
            for(int i=0; i<4; i++)
            {
                uint item = 0;
                if(i<ips.Length)
                {
                    item = StrToUints(ips[i]);
                }
                target.InsertRange(11+i, ULongToByte(item, 1));
            }
            // The port text is parsed as a decimal number and written in two bytes at offsets
            // 15–16.
            target.InsertRange(15, ULongToByte(StrToUints(ServerSettingvalues.ServerSport), 2));
            target.InsertRange(17, ULongToByte(ServerSettingvalues.AttendedMode, 1));
            target.InsertRange(18, ULongToByte(ServerSettingvalues.AllotMode, 1));
            string[] ports = ServerSettingvalues.ClientIp.Split('.');
            for (int i = 0; i < 4; i++)
            {
                uint item = 0;
                if (i < ports.Length)
                {
                    item = StrToUints(ports[i]);
                }
                target.InsertRange(19 + i, ULongToByte(item, 1));
            }
            string[] subnets = ServerSettingvalues.SubnetMask.Split('.');
            for (int i = 0; i < 4; i++)
            {
                uint item = 0;
                if (i < subnets.Length)
                {
                    item = StrToUints(subnets[i]);
                }
                target.InsertRange(23 + i, ULongToByte(item, 1));
            }
            string[] gateways = ServerSettingvalues.GatewayAddress.Split('.');
            for (int i = 0; i < 4; i++)
            {
                uint item = 0;
                if (i < gateways.Length)
                {
                    item = StrToUints(gateways[i]);
                }
                target.InsertRange(27 + i, ULongToByte(item, 1));
            }
            // The byte length depends on Encoding.Default. Each string is cut to 32 bytes or
            // padded with zeros, so a longer multi-byte name can be cut in the middle of a
            // character.
            byte[] wifiIds = AscToByte(ServerSettingvalues.WifiId);
            for (int i = 0; i < 32; i++)
            {
                uint item = 0;
                if (i < wifiIds.Length)
                {
                    item = wifiIds[i];
                }
                target.InsertRange(31 + i, ULongToByte(item, 1));
            }
            byte[] wifiPwds = AscToByte(ServerSettingvalues.WifiPwd);
            for (int i = 0; i < 32; i++)
            {
                uint item = 0;
                if (i < wifiPwds.Length)
                {
                    item = wifiPwds[i];
                }
                // The password starts at 63, which is 31 + 32, directly after the WiFi name field.
                target.InsertRange(63 + i, ULongToByte(item, 1));
            }

            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        #endregion

        #region 09.1.11 读/写 MQTT参数
        /// <summary>
        /// Builds the MQTT read with the fixed index 01.
        /// </summary>
        public byte[] GetReadMQTTCmd(uint TargetAddress, uint LocalAddress)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //读MQTT
                                   "00" + " 01" +  
                                   " 01" + //声光控作为终端,序号固定01
                                   "   ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_READ_MQTTPARAM, 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Decodes the MQTT reply into seven strings. The fields are separated by zero bytes, in
        /// the same order GetWriteMQTTCmd writes them.
        /// </summary>
        public Dictionary<string, MqttClass> HandleReadMQTTCmdResponse(byte[] data, string MQTTKey)
        {
            var result = new Dictionary<string, MqttClass>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_MQTTPARAM);
            if (normalRusult["DataCorrect"] == "true")
            {
                // Takes every byte after offset 10, without a Take limit, because the fields vary
                // in length.
                byte[] Models = data.Skip(10).ToArray();
                if ((Models != null) && (Models.Count() < 1))
                {
                    return null;
                }
                else
                {
                    MqttClass MqttModels = new MqttClass();
                    string asciiStr = "";
                    // Rebuilds the bytes as hex text and adds ';' after every 00. For example, the
                    // bytes 41 42 00 43 00 become "414200;4300;", which splits into "414200",
                    // "4300" and "".
                    for (int i = 0; i < Models.Length; i++)
                    {
                        asciiStr += Models[i].ToString("X2");
                        if (Models[i] == 0x00)
                        {
                            asciiStr += ";";
                        }
                    }
                    // The terminating 00 stays at the end of each part, so it is decoded along
                    // with the field's text.
                    string[] strList = asciiStr.Split(';');
                    // Fewer than 7 parts means the reply does not contain seven zero-terminated
                    // fields, and null is returned.
                    if ((strList != null) && (strList.Count() < 7))
                    {
                        return null;
                    }
                    else
                    {
                        // Split never returns null entries, so each of these tests takes the
                        // AsciiToString branch.
                        MqttModels.UserCode = (strList.GetValue(0)==null)? "" : AsciiToString(strList.GetValue(0).ToString());
                        MqttModels.UserPwd = (strList.GetValue(1) == null) ? "" : AsciiToString(strList.GetValue(1).ToString());
                        MqttModels.ReleasePrefix = (strList.GetValue(2) == null) ? "" : AsciiToString(strList.GetValue(2).ToString());
                        MqttModels.ReleaseSuffix = (strList.GetValue(3) == null) ? "" : AsciiToString(strList.GetValue(3).ToString());
                        MqttModels.SubscribePrefix = (strList.GetValue(4) == null) ? "" : AsciiToString(strList.GetValue(4).ToString());
                        MqttModels.SubscribeSuffix = (strList.GetValue(5) == null) ? "" : AsciiToString(strList.GetValue(5).ToString());
                        MqttModels.JsonNode = (strList.GetValue(6) == null) ? "" : AsciiToString(strList.GetValue(6).ToString());
                        result.Add(MQTTKey, MqttModels);
                        return result;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the MQTT write: seven zero-terminated strings follow the index, and the length
        /// byte is computed only at the end, once the total size is known.
        /// </summary>
        public byte[] GetWriteMQTTCmd(uint TargetAddress, uint LocalAddress, MqttClass ServerSettingvalues)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //写MQTT
                                   "00" + "   " +
                                   " 01" + //声光控作为终端,序号固定01
                                   "             ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_MQTTPARAM, 1));
            // Appending "00" ends each field with a zero byte, which the read handler splits on.
            // It also keeps the hex text non-empty, so HexToByteArray returns an array and not
            // null.
            string ac = StringToAscii(ServerSettingvalues.UserCode) + "00";
            // The first string goes in at offset 9, right after the index byte; each later string
            // is appended at the current end of the list.
            target.InsertRange(9, HexToByteArray(ac));
            
            string ap = StringToAscii(ServerSettingvalues.UserPwd) + "00";
            target.InsertRange(target.Count, HexToByteArray(ap));

            string px = StringToAscii(ServerSettingvalues.ReleasePrefix) + "00";
            target.InsertRange(target.Count, HexToByteArray(px));

            string sx = StringToAscii(ServerSettingvalues.ReleaseSuffix) + "00";
            target.InsertRange(target.Count, HexToByteArray(sx));

            string spx = StringToAscii(ServerSettingvalues.SubscribePrefix) + "00";
            target.InsertRange(target.Count, HexToByteArray(spx));

            string ssx = StringToAscii(ServerSettingvalues.SubscribeSuffix) + "00";
            target.InsertRange(target.Count, HexToByteArray(ssx));

            string si = StringToAscii(ServerSettingvalues.JsonNode) + "00";
            target.InsertRange(target.Count, HexToByteArray(si));

            // Count − 8 is taken before this insert, so it counts every byte from offset 8 to the
            // end, that is, the index byte plus all the strings. Inserting at 8 then moves the
            // index byte to 9 and the data to 10. Frames longer than 255 bytes do not fit in the
            // one-byte length.
            target.InsertRange(8, ULongToByte(((uint)(target.Count - 8)), 1));
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        #endregion

        #region 09.1.12 写私钥
        /// <summary>
        /// Builds the certificate-key write with the MQTT write code and the fixed index 02. The
        /// key text goes in as its byte count in two bytes at offset 10, then the key bytes from
        /// offset 12.
        /// </summary>
        public byte[] GetWriteCertificateKeyCmd(uint TargetAddress, uint LocalAddress, string keyvalues)
        {
            string cmdHexString = "3A" + //起始帧
                                   "      " + //目标地址
                                   "       " + //源地址
                                   "03" + //帧序
                                   "    " + //写私钥
                                   "00" + " 01" +   
                                   " 02" + //序号固定02
                                   "             ";
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_WRITE_MQTTPARAM, 1));
            // The byte count follows Encoding.Default, so on systems with different default
            // encodings the same text can give a different length.
            byte[] keyNums = AscToByte(keyvalues);
            // The length is written in two bytes, so the key size is limited to 65535 bytes.
            target.InsertRange(10, ULongToByte((ulong)keyNums.Length, 2));
            target.InsertRange(12, keyNums);
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        #endregion

        #region 09.1.13 功能模式读写开始测试
        /// <summary>
        /// Builds the test command with function code 0x21 and the caller's index xh.
        /// </summary>
        public byte[] GetReadTestCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            string cmdHexString = "3A" +
                                   "      " +
                                   "       " +
                                   "03" + 
                                   "    " +
                                   "00" +
                                   " 01" +
                                   "    ";
                                   
            var target = HexStringToByte(cmdHexString).ToList();
            target.InsertRange(1, ULongToByte(TargetAddress, 2));
            target.InsertRange(3, ULongToByte(LocalAddress, 2));
            target.InsertRange(6, ULongToByte(ACTION_READ_TEST, 1));
            // xh is appended instead of being inserted, so it lands at the end of the frame built
            // so far, just ahead of the checksum.
            target.Add(ULongToByte(xh, 1)[0]);
            target.Add(CalcSum(target.ToArray()));

            return target.ToArray();
        }
        /// <summary>
        /// Decodes the test result. A status byte of 0x00 maps to true, and any other value maps to
        /// false.
        /// </summary>
        public Dictionary<string, bool> HandleReadTestCmdResponse(byte[] data, string StateKey)
        {
            var result = new Dictionary<string, bool>();
            var normalRusult = CheckReceiceData(data, ACTION_READ_TEST);
            if (normalRusult["DataCorrect"] == "true")
            {
                byte[] Models = data.Skip(10).Take(1).ToArray();
                bool FuncMode = false;
                if ((Models != null) && (Models.Count() < 1))
                {
                    return null;
                }
                else
                {
                    // Only 0x00 counts as success; for example, 0x01 leaves FuncMode false.
                    if(Models[0]==0x00)
                    {
                        FuncMode = true;
                    }
                    result.Add(StateKey, FuncMode);
                    return result;
                }
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 工具方法
        /// <summary>
        /// Returns 0 when the text is null, empty, negative or not a whole number, because TryParse
        /// sets the out value to 0 on failure.
        /// </summary>
        public uint StrToUints(string str)
        {
            uint num = 0;
            uint.TryParse(str, out num);
            return num;
        }
        /// <summary>
        /// Behaves exactly like StrToUints: 0 for anything that does not parse.
        /// </summary>
        public uint strTouints(string str)
        {
            uint num = 0;
            uint.TryParse(str, out num);
            return num;
        }
        /// <summary>
        /// Returns 0 on failure, so a result of 0 cannot be told apart from the text "0".
        /// </summary>
        public int StrToInts(string str)
        {
            int num = 0;
            int.TryParse(str, out num);
            return num;
        }
        /// <summary>
        /// Tells whether the text parses as an int, which is useful before StrToInts when 0 has to
        /// be distinguished from a parse failure.
        /// </summary>
        public bool StrIsInt(string str)
        {
            int num = 0;
            return int.TryParse(str, out num);
        }
        /// <summary>
        /// Parses with the current culture, so a comma or dot decimal mark depends on the system
        /// settings; 0 is returned on failure.
        /// </summary>
        public double StrToDouble(string str)
        {
            double num = 0;
            double.TryParse(str, out num);
            return num;
        }
        public float StrToFloat(string str)
        {
            float num = 0;
            float.TryParse(str, out num);
            return num;
        }
        public bool StrIsFloat(string str)
        {
            float num = 0;
            return float.TryParse(str, out num);
        }

        /// <summary>
        /// Decodes bytes with the GB2312 code page, unlike the helpers below, which use
        /// Encoding.Default.
        /// </summary>
        public string ByteToasc(byte[] data)
        {
            return Encoding.GetEncoding("gb2312").GetString(data);
        }

        /// <summary>
        /// Encoding.Default depends on the runtime and the system, so the number of bytes for
        /// non-ASCII text can vary between machines.
        /// </summary>
        public byte[] AscToByte(string asc)
        {
            return Encoding.Default.GetBytes(asc);          
        }
        /// <summary>
        /// Produces the text's bytes as hex digits, two characters per byte, for use by
        /// GetWriteMQTTCmd.
        /// </summary>
        public string StringToAscii(string str)
        {
            return ByteToHexString(AscToByte(str));
        }
        /// <summary>
        /// The reverse of StringToAscii: hex text back to bytes, then decoded with
        /// Encoding.Default. It returns "" only for non-empty hex input that decodes to nothing; a
        /// null or empty input makes HexToByteArray return null.
        /// </summary>
        public string AsciiToString(string str)
        {
            return Encoding.Default.GetString(HexToByteArray(str));
        }
        /// <summary>
        /// Decodes raw bytes with Encoding.Default; zero bytes become NUL characters in the result
        /// and are not removed.
        /// </summary>
        public string ByteToAscii(byte[] bytes)
        {
            return Encoding.Default.GetString(bytes);
        }
        /// <summary>
        /// Converts hex text such as "3A 01" into the bytes {0x3A, 0x01}. Null or empty text gives
        /// null instead of an empty array.
        /// </summary>
        public byte[] HexToByteArray(string str)
        {
            if (str == null || str == "")
                return null;
            // Spaces are removed first, so the input may be grouped by byte.
            str = str.Replace(" ", "");
            // An odd number of digits leaves the last Substring call short, and that call throws.
            byte[] bytes = new byte[str.Length / 2];
            for (int i = 0, j = 0; i < str.Length; i += 2, j++)
            {
                // A pair that is not valid hex makes Convert.ToByte throw a FormatException.
                bytes[j] = Convert.ToByte(str.Substring(i, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Writes two uppercase hex digits per byte with no separator, so {0x3A, 0x01} gives
        /// "3A01"; null or empty input gives "".
        /// </summary>
        public string ToHexString(byte[] byData)
        {
            string result = "";
            if (byData == null || byData.Length == 0)
                return "";
            foreach (byte item in byData)
            {
                result = result + item.ToString("X2");
            }
            return result;
        }
        /// <summary>
        /// Parses base-16 text, so "1F90" gives 8080; invalid text or a value beyond the int range
        /// throws.
        /// </summary>
        public int HexToInt(string strdata)
        {
            return Convert.ToInt32(strdata, 16);
        }

        #endregion

    }
}
