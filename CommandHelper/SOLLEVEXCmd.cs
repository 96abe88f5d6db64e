using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommandHelper
{
    /// <summary>
    /// Relies on BaseCmd for HexStringToByte, ULongToByte, CalcSum, BytesToUInt, BytesToULong,
    /// ByteToHexString and a byte-producing ToHex overload. The class keeps no mutable state, so
    /// every member works only on the values passed to it.
    /// </summary>
    public class SOLLEVEXCmd : BaseCmd
    {
        /// <summary>
        /// This value is passed to the base reply check as the expected product byte. The request
        /// builders write 03 (or 0C) literally at index 5 instead of reading this field, so
        /// changing it affects only reply checking.
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x03;

        /// <summary>
        /// Function codes for byte 6 of a frame; several share a value. 0x50 is used by
        /// ACTION_READ_RFPARAM, ACTION_READ_SENSOR, ACTION_READ_LORAINFORMATION and
        /// READ_UPLOAD_TCP; 0x70 by the four matching writes; 0x44 by ACTION_READ_CARD and
        /// READ_DOOR_LOCK_CACHE. A reply's function code alone therefore cannot tell those requests
        /// apart. Most builders below use the literal number rather than these constants.
        /// </summary>
        public const int ACTION_READ_CARD = 0x44;
        public const int ACTION_READ_CountParam = 0x51;
        public const int ACTION_WRITE_COUNTParam = 0x71;
        public const int ACTION_READ_INPUTSTATE = 0x49;
        public const int ACTION_READ_OUTPUTSTATE = 0x4F;
        public const int ACTION_WRITE_OUTPUTSTATE = 0x6f;
        public const int ACTION_READ_RFPARAM = 0x50;
        public const int ACTION_WRITE_RFPARAM = 0x70;
        public const int ACTION_READ_SENSOR = 0x50;
        public const int ACTION_WRITE_SENSOR = 0x70;
        public const int CLEAR_DOOR_LOCK_CACHE = 0x63;
        public const int READ_DOOR_LOCK_CACHE = 0x44;
        public const int WRITE_DOOR_LOCK_CACHE = 0x64;
        public const int REDE_DOOR_LOCK_CACHE_MODEL = 0x4D;
        public const int WRITE_DOOR_LOCK_CACHE_MODEL = 0x6D;
        public const int ACTION_WRITE_LORAPATTERN = 0x6C;
        public const int ACTION_WRITE_LORAINFORMATION = 0x70;
        public const int ACTION_READ_LORAINFORMATION = 0x50;
        public const int ACTION_READ_LORAPATTERN = 0x4C;
        public const int READ_VERSION = 0x56;
        public const int Write_UPLOAD_TCP = 0x70;
        public const int READ_UPLOAD_TCP = 0x50;
        public const int WRITE_WU_TYPE = 0x66;
        public const int READ_WU_TYPE = 0x46;
        public const int ACTION_READ_TEST = 0x21;

        #region AAA

        //检验数据
        public new Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            // Hides the base method with new so that every decoder here supplies PRODUCT_CODE
            // automatically. The decoders read only the "DataCorrect" entry of the returned
            // dictionary and treat anything other than the text "true" as a failed reply.
            Dictionary<string, string> result = base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
            return result;
        }

        #region 刷卡读表

        /// <summary>
        /// AAA
        /// 获取刷卡读表码指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="xh"></param>
        /// <returns></returns>
        public byte[] GetReadCardCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            // The insert indexes only line up if the blank padding contributes no bytes, leaving
            // 3A 03 00 01. The inserts at 1 and 3 put the two target and two local address bytes
            // after 3A, giving 3A T T L L 03 00 01. The insert at 6 adds the function code, and
            // the insert at 9 appends xh, so the result is 3A T T L L 03 44 00 01 xh plus the sum
            // byte.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            // This must run after both address inserts: on the bare four-byte template, index 6 is
            // past the end and InsertRange would throw ArgumentOutOfRangeException.
            list.InsertRange(6, ULongToByte(0x44, 1));
            // Index 9 equals the list length here, so this insert appends; decoders read this byte
            // back as data[9].
            list.InsertRange(9, ULongToByte(xh, 1));

            // The sum byte is appended last so CalcSum covers every earlier byte, including the
            // inserted addresses; anything added after this line would fall outside it.
            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// 例：通过返回数据获取对应工人编号
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadCardCmdResponse(byte[] data, string CardIdKey)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Only a reply that CheckReceiceData marks correct for function 0x44 is decoded. Any
            // other reply returns null rather than an empty dictionary, so callers must check for
            // null.
            if (CheckReceiceData(data, 0x44)["DataCorrect"] == "true")
            {
                string res = "";
                // Byte 9 selects the layout: 3 means an eight-byte card number in bytes 10–17, and
                // any other value means a four-byte one in bytes 10–13.
                if (data[9] == 3)
                {
                    // Take(8) quietly yields fewer bytes from a short reply, and BytesToULong
                    // receives that shorter array; the number is stored as decimal text under the
                    // caller's key.
                    res = BytesToULong(data.Skip(10).Take(8).ToArray()).ToString();
                    dict.Add(CardIdKey, res);
                }
                else
                {
                    // Bytes 10 to 13 are indexed directly, so a reply shorter than 14 bytes throws
                    // IndexOutOfRangeException instead of returning null.
                    res = BytesToUInt(data[10], data[11], data[12], data[13]).ToString();
                    dict.Add(CardIdKey, res);
                }
                return dict;
            }
            else
            {
                return null;
            }
        }
        #endregion


        #region ZAKA

        /// <summary>
        /// ZAKA
        /// 获取读取计数参数数据指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadCountParamCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            // Unlike the other read builders, the function code 51 is already in the template.
            // After the two address inserts the frame is 3A T T L L 03 51 00 01, and only xh is
            // added, by an append at 9.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "51" + "00" + "01" + "".PadRight(6, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));

            list.InsertRange(9, ULongToByte(xh, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// ZAKA
        /// 例：处理返回计数参数码指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadCountResponse(byte[] data, string CountKey)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (CheckReceiceData(data, ACTION_READ_CountParam)["DataCorrect"] == "true")
            {
                string Count = "";
                byte[] recData = null;
                // xh 9 means eight four-byte values (32 bytes from index 10); any other xh means a
                // single four-byte value.
                if (data[9] == 9)
                {
                    recData = data.Skip(10).Take(4 * 8).ToArray();
                }
                else
                {
                    recData = data.Skip(10).Take(4).ToArray();
                }
                // Walks the payload four bytes at a time and turns each group into one decimal
                // number through BytesToUInt. A full eight-value reply thus yields eight numbers
                // separated by commas.
                for (uint j = 0; j < recData?.Count(); j += 4)
                {
                    // An incomplete last group rejects the whole reply. For example, a 30-byte
                    // payload reaches j = 28 with only two bytes left, 28 + 3 = 31 ≥ 30, and the
                    // method returns null instead of seven values.
                    if ((j + 3) >= recData.Count())
                    {
                        return null;
                    }
                    Count += BytesToUInt(recData[0 + j], recData[1 + j], recData[2 + j], recData[3 + j]).ToString();

                    // A comma follows every group except the last, detected when no full group of
                    // four bytes remains after the current one.
                    if ((j + 4) >= recData.Count())
                    {
                    }
                    else
                    {
                        Count = Count + ",";
                    }
                }

                // If the reply has no payload bytes the loop never runs, and an empty string, not
                // null, is stored under CountKey.
                dict.Add(CountKey, Count);

                return dict;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// 处理返回计数参数指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadCountParamResponse(byte[] data, string StepKey, string DelayKey, string CloseKey)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Checks for the same function code as HandleReadCountResponse, so the caller must
            // choose the decoder from the request it sent. Here xh 19 means eight six-byte groups
            // (48 bytes), and anything else means one group.
            if (CheckReceiceData(data, ACTION_READ_CountParam)["DataCorrect"] == "true")
            {
                string ParamCount = "";
                string ParamDelay = "";
                string ParamClose = "";
                byte[] recData = null;
                if (data[9] == 19)
                {
                    recData = data.Skip(10).Take(6 * 8).ToArray();
                }
                else
                {
                    recData = data.Skip(10).Take(6).ToArray();
                }
                // Each six-byte group holds three two-byte fields: a step count, then a delay and
                // a close value that are carried in hundredths.
                for (uint j = 0; j < recData?.Count(); j += 6)
                {
                    // A trailing group shorter than six bytes rejects the whole reply with null.
                    if ((j + 5) >= recData.Count())
                    {
                        return null;
                    }
                    ParamCount += BytesToUInt(0, 0, recData[0 + j], recData[1 + j]).ToString();
                    // The raw value is divided by 100 as a double, so 150 reads as "1.5" and 5 as
                    // "0.05". This undoes the ×100 scaling done in GetWriteCountParamCmd.
                    ParamDelay += ((double)BytesToUInt(0, 0, recData[j + 2], recData[j + 3]) / 100).ToString();
                    ParamClose += ((double)BytesToUInt(0, 0, recData[j + 4], recData[j + 5]) / 100).ToString();

                    if ((j + 6) >= recData.Count())
                    {
                    }
                    else
                    {
                        ParamCount = ParamCount + ",";
                        ParamDelay = ParamDelay + ",";
                        ParamClose = ParamClose + ",";
                    }
                }

                dict.Add(StepKey, ParamCount);
                dict.Add(DelayKey, ParamDelay);
                dict.Add(CloseKey, ParamClose);

                return dict;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// ZAKA
        /// 获取发送修改计数值指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteCountCmd(uint TargetAddress, uint LocalAddress, uint xh, uint[] CountValues)
        {
            // With the blanks contributing nothing the template is 3A 03 00. The address inserts
            // give 3A T T L L 03 00, the code 71 goes in at 6, and the length and xh are appended
            // at 8 and 9. The result is 3A T T L L 03 71 00 len xh, followed by the values.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "".PadRight(3, ' ') + "00" + "".PadRight(19, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x71, 1));
            // The length counts xh plus the payload: 1 + 8 × 4 = 33 (0x21) for xh 9, and 1 + 4 = 5
            // for a single value.
            int length = (xh == 9) ? 0x21 : 0x05;
            list.InsertRange(8, ULongToByte((uint)length, 1));

            list.InsertRange(9, ULongToByte(xh, 1));

            uint[] count;
            // For xh 9 exactly eight values go out: extra entries are dropped and missing ones
            // stay 0, so {5, 6} sends 5, 6 and six zeros. CountValues must not be null on this
            // path, because Enumerable.Take throws ArgumentNullException for a null source.
            if (xh == 9)
            {
                count = new uint[8];
                CountValues.Take<uint>(8).ToArray<uint>().CopyTo(count, 0);
            }
            else
            {
                count = new uint[1];
                // On the single-value path only the first element is sent, and a null or empty
                // array sends 0.
                count[0] = (CountValues == null || CountValues.Count<uint>() < 1) ? 0 : (uint)CountValues[0];
            }
            int MaxIndex = 0;
            // Each value takes four bytes from ULongToByte. MaxIndex keeps the insert point at the
            // current end of the list, so the values appear in array order right after xh.
            for (int i = 0; i < count.Count<uint>(); i++)
            {
                list.InsertRange(10 + MaxIndex, ULongToByte(count[i], 4));
                MaxIndex += 4;
            }

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }
        /// <summary>
        /// ZAKA
        /// 获取发送修改脉冲脉宽时间指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteCountParamCmd(uint TargetAddress, uint LocalAddress, uint xh, uint[] StepValues, double[] DelayValues, double[] CloseValues)
        {
            // Scales the caller's delay and close arrays in place to hundredths, so after the call
            // they hold the wire values: 1.25 becomes 125. Math.Round rounds halves to even by
            // default, so 0.125 × 100 = 12.5 is sent as 12.
            for (int i = 0; i < DelayValues?.Count(); i++)
            {
                DelayValues[i] = Math.Round(DelayValues[i] * 100);
            }
            for (int i = 0; i < CloseValues?.Count(); i++)
            {
                CloseValues[i] = Math.Round(CloseValues[i] * 100);
            }

            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "".PadRight(3, ' ') + "00" + "".PadRight(19, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x71, 1));
            // The length is 1 + 8 × 6 = 49 (0x31) for xh 19, and 1 + 6 = 7 for a single group.
            int length = (xh == 19) ? 0x31 : 0x07;
            list.InsertRange(8, ULongToByte((uint)length, 1));

            list.InsertRange(9, ULongToByte(xh, 1));

            uint[] count;
            double[] delay;
            double[] _close;
            // As in GetWriteCountCmd, the eight-group path needs all three arrays to be non-null
            // and pads short arrays with zeros.
            if (xh == 19)
            {
                count = new uint[8];
                delay = new double[8];
                _close = new double[8];
                StepValues.Take<uint>(8).ToArray<uint>().CopyTo(count, 0);
                DelayValues.Take<double>(8).ToArray<double>().CopyTo(delay, 0);
                CloseValues.Take<double>(8).ToArray<double>().CopyTo(_close, 0);
            }
            else
            {
                count = new uint[1];
                delay = new double[1];
                _close = new double[1];
                count[0] = (StepValues == null || StepValues.Count<uint>() < 1) ? 0 : (uint)StepValues[0];
                // The (uint) cast on an already rounded value only drops the fraction; a null or
                // empty array gives 0.
                delay[0] = (DelayValues == null || DelayValues.Count<double>() < 1) ? 0 : (uint)DelayValues[0];
                _close[0] = (CloseValues == null || CloseValues.Count<double>() < 1) ? 0 : (uint)CloseValues[0];
            }
            int MaxIndex = 0;
            // Each group is written as step, delay and close at two bytes apiece, so xh 19
            // produces the 48-byte payload that HandleReadCountParamResponse reads back.
            for (int i = 0; i < count.Count<uint>(); i++)
            {
                list.InsertRange(10 + MaxIndex, ULongToByte(count[i], 2));
                MaxIndex += 2;
                list.InsertRange(10 + MaxIndex, ULongToByte((uint)delay[i], 2));
                MaxIndex += 2;
                list.InsertRange(10 + MaxIndex, ULongToByte((uint)_close[i], 2));
                MaxIndex += 2;
            }

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }







        #endregion

        #region DAKA





        /// <summary>
        /// DAKA
        /// 获取读输入状态指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadInputStateCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            // Same frame as GetReadCardCmd, with function code 0x49 at index 6 instead of 0x44.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x49, 1));

            list.InsertRange(9, ULongToByte(xh, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// DAKA
        /// 例：处理返回读输入状态指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadInputStateCmdResponse(byte[] data, string InputStateKey)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (CheckReceiceData(data, ACTION_READ_INPUTSTATE)["DataCorrect"] == "true")
            {
                byte[] inputState = null;
                // xh 23 selects sixteen one-byte states (bytes 10–25); any other xh selects a
                // single byte.
                if (data[9] == 23)
                {
                    inputState = data.Skip(10).Take(4 * 4).ToArray();

                }
                else
                {
                    inputState = data.Skip(10).Take(1).ToArray();
                }
                string Count = "";
                // A short reply is not rejected here; it simply yields fewer numbers, and a reply
                // with no payload yields an empty string.
                for (int j = 0; j < inputState.Count(); j++)
                {
                    if (j >= inputState.Count())
                    {
                        return null;
                    }
                    // Each byte is passed to BytesToUInt with three zero bytes ahead of it and
                    // written as decimal text, with a comma after every element except the last.
                    Count += BytesToUInt(0, 0, 0, inputState[j]).ToString();

                    if (j >= inputState.Count() - 1)
                    {
                    }
                    else
                    {
                        Count = Count + ",";
                    }
                }

                dict.Add(InputStateKey, Count);

                return dict;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// DAKA
        /// 获取读输出状态指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadOutputStateParamCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            // Same frame with function code 0x4F. Replies to it are accepted both by
            // HandleReadOutputStateCmdResponse and by HandleReadOutputParamCmdResponse.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x4F, 1));

            list.InsertRange(9, ULongToByte(xh, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// DAKA
        /// 例：处理返回读输出状态指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadOutputStateCmdResponse(byte[] data, string OutputStateKey)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (CheckReceiceData(data, ACTION_READ_OUTPUTSTATE)["DataCorrect"] == "true")
            {
                byte[] outputState = null;
                // xh 9 selects eight one-byte states and any other xh a single byte. As in the
                // input-state decoder, a short reply gives fewer numbers instead of null.
                if (data[9] == 9)
                {
                    outputState = data.Skip(10).Take(2 * 4).ToArray();
                }
                else
                {
                    outputState = data.Skip(10).Take(1).ToArray();
                }
                string Count = "";
                for (int j = 0; j < outputState.Count(); j++)
                {
                    if (j >= outputState.Count())
                    {
                        return null;
                    }
                    Count += BytesToUInt(0, 0, 0, outputState[j]).ToString();

                    if (j >= outputState.Count() - 1)
                    {
                    }
                    else
                    {
                        Count = Count + ",";
                    }
                }

                dict.Add(OutputStateKey, Count);

                return dict;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// DAKA
        /// 例：处理返回读输出参数指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadOutputParamCmdResponse(byte[] data, string SaveFlagKey, string TwinkONKey, string TwinkOFFKey)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Expects the same function code 0x4F as the output-state decoder, so the caller
            // chooses between the two from the xh it requested.
            if (CheckReceiceData(data, ACTION_READ_OUTPUTSTATE)["DataCorrect"] == "true")
            {
                byte[] outputParam = null;
                // xh 19 selects eight three-byte groups (24 bytes), and anything else selects one
                // group.
                if (data[9] == 19)
                {
                    outputParam = data.Skip(10).Take(3 * 8).ToArray();
                }
                else
                {
                    outputParam = data.Skip(10).Take(3).ToArray();
                }
                string CountSaveFlag = "";
                string CountTwinkON = "";
                string CountTwinkOFF = "";
                // Each group holds a save flag, an on time and an off time, one byte each. An
                // incomplete trailing group makes the whole reply return null.
                for (uint j = 0; j < outputParam?.Count(); j += 3)
                {
                    if ((j + 2) >= outputParam.Count())
                    {
                        return null;
                    }
                    CountSaveFlag += BytesToUInt(0, 0, 0, outputParam[0 + j]).ToString();
                    // On and off times are carried in tenths, so a raw 15 reads as "1.5". This
                    // undoes the ×10 done in GetWriteOutputParamCmd.
                    CountTwinkON += ((double)BytesToUInt(0, 0, 0, outputParam[j + 1]) / 10).ToString();
                    CountTwinkOFF += ((double)BytesToUInt(0, 0, 0, outputParam[j + 2]) / 10).ToString();

                    if ((j + 3) >= outputParam.Count())
                    {
                    }
                    else
                    {
                        CountSaveFlag = CountSaveFlag + ",";
                        CountTwinkON = CountTwinkON + ",";
                        CountTwinkOFF = CountTwinkOFF + ",";
                    }
                }

                dict.Add(SaveFlagKey, CountSaveFlag);
                dict.Add(TwinkONKey, CountTwinkON);
                dict.Add(TwinkOFFKey, CountTwinkOFF);


                return dict;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取发送修改输出状态指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteOutputStateCmd(uint TargetAddress, uint LocalAddress, uint xh, uint[] CountValues)
        {
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "".PadRight(3, ' ') + "00" + "".PadRight(19, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x6f, 1));
            // The length is 1 + 8 = 9 for xh 9 (eight one-byte values) and 1 + 1 = 2 for a single
            // value.
            int length = xh == 9 ? 0x09 : 0x02;
            list.InsertRange(8, ULongToByte((uint)length, 1));

            list.InsertRange(9, ULongToByte(xh, 1));

            uint[] count;
            if (xh == 9)
            {
                count = new uint[8];
                // CountValues must not be null on the eight-value path; missing entries stay 0 and
                // extra ones are dropped.
                CountValues.Take(8).ToArray<uint>().CopyTo(count, 0);
            }
            else
            {
                count = new uint[1];
                count[0] = (CountValues == null || CountValues.Count<uint>() < 1) ? 0 : (uint)CountValues[0];
            }

            for (int i = 0; i < count.Count<uint>(); i++)
            {
                // Each value is written as a single byte at 10 + i, directly after xh.
                list.InsertRange(10 + i, ULongToByte(count[i], 1));
            }

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// 获取发送修改输出参数指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteOutputParamCmd(uint TargetAddress, uint LocalAddress, uint xh, uint[] SaveFlagValues, double[] TwinkONValues, double[] TwinkOFFValues)
        {
            // Multiplies the caller's on and off arrays by 10 in place without rounding. The later
            // (uint) cast truncates, so 1.5 is sent as 15 but 0.25 becomes 2.5 and is sent as 2.
            for (int i = 0; i < TwinkONValues?.Count(); i++)
            {
                TwinkONValues[i] = TwinkONValues[i] * 10;
            }
            for (int i = 0; i < TwinkOFFValues?.Count(); i++)
            {
                TwinkOFFValues[i] = TwinkOFFValues[i] * 10;
            }

            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "".PadRight(3, ' ') + "00" + "".PadRight(19, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x6f, 1));
            // The length is 1 + 8 × 3 = 25 (0x19) for xh 19, and 1 + 3 = 4 for one group.
            int length = xh == 19 ? 0x19 : 0x04;
            list.InsertRange(8, ULongToByte((uint)length, 1));

            list.InsertRange(9, ULongToByte(xh, 1));

            uint[] count;
            double[] delay;
            double[] _close;
            // On the eight-group path all three arrays must be non-null, and arrays with fewer
            // than eight entries are padded with zeros.
            if (xh == 19)
            {
                count = new uint[8];
                delay = new double[8];
                _close = new double[8];
                SaveFlagValues.Take(8).ToArray<uint>().CopyTo(count, 0);
                TwinkONValues.Take(8).ToArray<double>().CopyTo(delay, 0);
                TwinkOFFValues.Take(8).ToArray<double>().CopyTo(_close, 0);
            }
            else
            {
                count = new uint[1];
                delay = new double[1];
                _close = new double[1];
                count[0] = (SaveFlagValues == null || SaveFlagValues.Count<uint>() < 1) ? 0 : (uint)SaveFlagValues[0];
                delay[0] = (TwinkONValues == null || TwinkONValues.Count<double>() < 1) ? 0 : TwinkONValues[0];
                _close[0] = (TwinkOFFValues == null || TwinkOFFValues.Count<double>() < 1) ? 0 : TwinkOFFValues[0];
            }
            int MaxIndex = 0;
            for (int i = 0; i < count.Count<uint>(); i++)
            {
                list.InsertRange(10 + MaxIndex, ULongToByte(count[i], 1));
                MaxIndex += 1;
                // Each group is written as save flag, on time and off time, one byte apiece, in
                // the order HandleReadOutputParamCmdResponse reads them.
                list.InsertRange(10 + MaxIndex, ULongToByte((uint)delay[i], 1));
                MaxIndex += 1;
                list.InsertRange(10 + MaxIndex, ULongToByte((uint)_close[i], 1));
                MaxIndex += 1;
            }

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        #endregion

        #region FAKA


        #endregion

        #region HAKA


        #endregion

        #region KAKA


        #endregion

        #region LAKA

        /// <summary>
        /// AAA
        /// 获取读RF参数数据指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadRFParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // There is no xh parameter: the selector 07 is fixed in the template, giving 3A T T L
            // L 03 50 00 01 07 plus the sum byte. GetReadMountCmd (08), GetReadSensorAddress (09)
            // and GetReadUploadTcpCmd (0A) send the same function code and differ only in that
            // byte.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "07" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x50, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 例：处理返回读RF参数码指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, string> HandleReadRFParamCmdResponse(byte[] data, string RFParamKey)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Only the function code 0x50 is checked, and byte 9 is not examined. Because several
            // reads share that code, the caller must pair this reply with its request.
            if (CheckReceiceData(data, 0x50)["DataCorrect"] == "true")
            {
                byte[] recData = data.Skip(10).Take(3).ToArray();
                // Fewer than three payload bytes returns null. Otherwise the three bytes become
                // decimal text joined by commas, so 01 17 05 gives "1,23,5".
                if ((recData != null) && (recData.Count() < 3))
                {
                    return null;
                }
                string Count = ((byte)recData[0]).ToString() + "," + ((byte)recData[1]).ToString() + "," + ((byte)recData[2]).ToString();
                dict.Add(RFParamKey, Count);
                return dict;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region NAKA

        #endregion

        #region MAKA


        /// <summary>
        /// AAA
        /// 获取发送修改RF参数指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteRFParamCmd(uint TargetAddress, uint LocalAddress, uint RFSwitch, uint RFChannel, uint RFPower)
        {
            // Produces 3A T T L L 03 70 00 04 07 followed by three one-byte values; the length 04
            // counts the 07 byte plus the three values.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "04" + "07" + "".PadRight(13, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));

            // Inserting at 10, 11 and 12 lands each time at the current end of the list, so the
            // three values follow 07 in argument order.
            list.InsertRange(10, ULongToByte(RFSwitch, 1));
            list.InsertRange(11, ULongToByte(RFChannel, 1));
            list.InsertRange(12, ULongToByte(RFPower, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }
        #endregion

        #region NAKA
        /// <summary>
        /// AAA
        /// 获取读挂载参数指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadMountCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same as GetReadRFParamCmd, with selector 08 at index 9.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "08" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x50, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 例：处理返回读挂载参数指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, MountClass2> HandleReadMountCmdResponse(byte[] data, string MountParamKey)
        {
            Dictionary<string, MountClass2> dict = new Dictionary<string, MountClass2>();

            if (CheckReceiceData(data, 0x50)["DataCorrect"] == "true")
            {
                // The reply must carry at least 13 payload bytes or the method returns null; bytes
                // beyond 13 are ignored.
                byte[] recData = data.Skip(10).Take(13).ToArray();
                if ((recData != null) && (recData.Count() < 13))
                {
                    return null;
                }
                MountClass2 mc = new MountClass2();
                mc.Protocol = recData[0];
                // Three fields are carried in tenths and divided by 10 here, so a raw 25 reads as
                // 2.5. The other ten bytes are copied as they are.
                mc.CycleTime = (float)recData[1] / 10;
                mc.EqupmentFlag = recData[2];
                mc.EqupmentVersion = recData[3];
                mc.EqupmentNums = recData[4];
                mc.CommInterface = recData[5];
                mc.CommMothed = recData[6];
                mc.PollDelay = (float)recData[7] / 10;
                mc.PollReceive = (float)recData[8] / 10;
                mc.BaudRate = recData[9];
                mc.CheckDigit = recData[10];
                mc.DataBits = recData[11];
                mc.StopBits = recData[12];
                dict.Add(MountParamKey, mc);
                return dict;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// AAA
        /// 获取发送修改挂载参数指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteMountCmd(uint TargetAddress, uint LocalAddress, MountClass2 MountParamvalues)
        {
            // The length 0E (14) counts the 08 selector plus thirteen one-byte fields. The fields
            // are inserted at 10 through 22 in the same order HandleReadMountCmdResponse reads
            // them.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "0E" + "08" + "".PadRight(13, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));

            list.InsertRange(10, ULongToByte(MountParamvalues.Protocol, 1));
            // Tenth-valued fields are multiplied by 10 and rounded before the cast, so a CycleTime
            // of 2.5 is sent as 25. MountParamvalues must not be null, since its members are read
            // directly.
            list.InsertRange(11, ULongToByte((uint)Math.Round(MountParamvalues.CycleTime * 10), 1));
            list.InsertRange(12, ULongToByte(MountParamvalues.EqupmentFlag, 1));
            list.InsertRange(13, ULongToByte(MountParamvalues.EqupmentVersion, 1));
            list.InsertRange(14, ULongToByte(MountParamvalues.EqupmentNums, 1));
            list.InsertRange(15, ULongToByte(MountParamvalues.CommInterface, 1));
            list.InsertRange(16, ULongToByte(MountParamvalues.CommMothed, 1));
            list.InsertRange(17, ULongToByte((uint)Math.Round(MountParamvalues.PollDelay * 10), 1));
            list.InsertRange(18, ULongToByte((uint)Math.Round(MountParamvalues.PollReceive * 10), 1));
            list.InsertRange(19, ULongToByte(MountParamvalues.BaudRate, 1));
            list.InsertRange(20, ULongToByte(MountParamvalues.CheckDigit, 1));
            list.InsertRange(21, ULongToByte(MountParamvalues.DataBits, 1));
            list.InsertRange(22, ULongToByte(MountParamvalues.StopBits, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }
        #endregion

        #region OAKA

        #endregion

        #region PAKA
        /// <summary>
        /// AAA
        /// 获取读传感器地址参数指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadSensorAddress(uint TargetAddress, uint LocalAddress)
        {
            // The template is written with single spaces instead of padding but gives the same
            // base of 3A 03 00 01 09. After the three inserts the frame is 3A T T L L 03 50 00 01
            // 09.
            string strdata = "3A" + " 03 00 01 09";
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x50, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 例：处理返回读传感器地址参数指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, DistChild> DisposeReturnSensorInstruct(byte[] data)
        {
            Dictionary<string, DistChild> dict = new Dictionary<string, DistChild>();
            if (CheckReceiceData(data, 0x50)["DataCorrect"] == "true")
            {
                // The sensor table is a fixed 75-byte payload, and a shorter reply returns null.
                // Four-byte entries below hold id, poll flag, start and end; two-byte entries hold
                // id and start.
                byte[] recData = data.Skip(10).Take(75).ToArray();
                if ((recData != null) && (recData.Count() < 75))
                {
                    return null;
                }
                // The members of a fresh SensorParameter serve as dictionary keys, and
                // GetWriteSensorAddress looks entries up by the same members. Both methods
                // therefore stay in step only while they share these keys.
                SensorParameter sensorParam = new SensorParameter();
                DistChild children = new DistChild();
                children.idNumber = recData[0];
                // The poll flag is true only for byte value 1; 0 and every other value read as
                // false.
                children.PollMode = recData[1] == 0x01 ? true : false;
                children.ChildStartAddress = recData[2];
                children.ChildEndAddress = recData[3];
                //不用列入通讯协议
                children.DianAddress4 = 0;
                children.DianAddress5 = 0;
                // Dictionary.Add throws ArgumentException if two SensorParameter members hold the
                // same key text.
                dict.Add(sensorParam.BothwayPeople, children);

                DistChild children1 = new DistChild();
                // This entry, and ElectricDoorLock at bytes 14–15, carry only an id and a start
                // address; PollMode and ChildEndAddress keep DistChild's defaults.
                children1.idNumber = recData[4];
                children1.ChildStartAddress = recData[5];
                dict.Add(sensorParam.ToiletSensor, children1);

                DistChild children2 = new DistChild();
                children2.idNumber = recData[6];
                children2.PollMode = recData[7] == 0x01 ? true : false;
                children2.ChildStartAddress = recData[8];
                children2.ChildEndAddress = recData[9];
                dict.Add(sensorParam.WuSensor, children2);


                DistChild children3 = new DistChild();
                children3.idNumber = recData[10];
                children3.PollMode = recData[11] == 0x01 ? true : false;
                children3.ChildStartAddress = recData[12];
                children3.ChildEndAddress = recData[13];
                dict.Add(sensorParam.SanSensor, children3);



                DistChild children4 = new DistChild();
                children4.idNumber = recData[14];
                children4.ChildStartAddress = recData[15];
                dict.Add(sensorParam.ElectricDoorLock, children4);


                DistChild children5 = new DistChild();
                children5.idNumber = recData[16];
                children5.PollMode = recData[17] == 0x01 ? true : false;
                children5.ChildStartAddress = recData[18];
                children5.ChildEndAddress = recData[19];
                dict.Add(sensorParam.JGSensor, children5);


                DistChild children6 = new DistChild();
                children6.idNumber = recData[20];
                children6.PollMode = recData[21] == 0x01 ? true : false;
                children6.ChildStartAddress = recData[22];
                children6.ChildEndAddress = recData[23];
                dict.Add(sensorParam.ToiletStateScreen, children6);


                DistChild children7 = new DistChild();
                children7.idNumber = recData[24];
                children7.PollMode = recData[25] == 0x01 ? true : false;
                children7.ChildStartAddress = recData[26];
                children7.ChildEndAddress = recData[27];
                dict.Add(sensorParam.CollectionBox, children7);

                DistChild children8 = new DistChild();
                children8.idNumber = recData[28];
                children8.PollMode = recData[29] == 0x01 ? true : false;
                children8.ChildStartAddress = recData[30];
                children8.ChildEndAddress = recData[31];
                dict.Add(sensorParam.Shui, children8);

                DistChild children9 = new DistChild();
                children9.idNumber = recData[32];
                children9.PollMode = recData[33] == 0x01 ? true : false;
                children9.ChildStartAddress = recData[34];
                children9.ChildEndAddress = recData[35];
                dict.Add(sensorParam.Dian, children9);

                DistChild children10 = new DistChild();
                // Bytes 36–65 hold five six-byte fields. Each is turned into hex text by
                // ByteToHexString and parsed by HexToLong as one base-16 number; the write side
                // sends them with base.ToHex(…, 6).
                children10.idNumber = HexToLong(ByteToHexString(recData.Skip(36).Take(6).ToArray<byte>()));
                children10.ChildStartAddress = HexToLong(ByteToHexString(recData.Skip(42).Take(6).ToArray<byte>()));
                children10.ChildEndAddress = HexToLong(ByteToHexString(recData.Skip(48).Take(6).ToArray<byte>()));
                children10.DianAddress4 = HexToLong(ByteToHexString(recData.Skip(54).Take(6).ToArray<byte>()));
                children10.DianAddress5 = HexToLong(ByteToHexString(recData.Skip(60).Take(6).ToArray<byte>()));
                dict.Add(sensorParam.DianAddress, children10);

                DistChild children12 = new DistChild();
                // The ten entries before the six-byte block take 36 bytes (eight four-byte and two
                // two-byte), so BinPeopleCounter begins right after that block at byte 66.
                children12.idNumber = recData[66];
                children12.PollMode = recData[67] == 0x01 ? true : false;
                children12.ChildStartAddress = recData[68];
                children12.ChildEndAddress = recData[69];
                children12.DianAddress4 = 0;
                children12.DianAddress5 = 0;
                dict.Add(sensorParam.BinPeopleCounter, children12);


                // The last five payload bytes, 70–74, fill all five numeric fields of a single
                // DistChild.
                DistChild children11 = new DistChild();
                children11.idNumber = recData[70];
                children11.ChildStartAddress = recData[71];
                children11.ChildEndAddress = recData[72];
                children11.DianAddress4 = recData[73];
                children11.DianAddress5 = recData[74];
                dict.Add(sensorParam.Commod, children11);


                return dict;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// AAA
        /// 获取发送修改传感器地址参数指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteSensorAddress(uint LocalAddress, uint TargetAddress, Dictionary<string, DistChild> dict)
        {
            // Takes LocalAddress before TargetAddress, the reverse of the other uint builders; the
            // frame still puts the target address first.
            SensorParameter sensorKeys = new SensorParameter();
            // After the three inserts the template becomes 3A T T L L 03 70 00 4C 09. 0x4C = 76
            // counts the 09 selector plus the 75 payload bytes appended below.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "4C" + "09";
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));

            // The indexer throws KeyNotFoundException if any expected key is missing, so the
            // dictionary must be complete, like the one DisposeReturnSensorInstruct returns.
            DistChild sensorValues0 = dict[sensorKeys.BothwayPeople];
            // Each (byte) cast keeps only the low eight bits, so an id of 300 is sent as 44.
            list.Add((byte)sensorValues0.idNumber);
            list.Add((byte)(sensorValues0.PollMode == true ? 1 : 0));
            list.Add((byte)sensorValues0.ChildStartAddress);
            list.Add((byte)sensorValues0.ChildEndAddress);

            DistChild sensorValues1 = dict[sensorKeys.ToiletSensor];
            list.Add((byte)sensorValues1.idNumber);
            list.Add((byte)sensorValues1.ChildStartAddress);

            DistChild sensorValues2 = dict[sensorKeys.WuSensor];
            list.Add((byte)sensorValues2.idNumber);
            list.Add((byte)(sensorValues2.PollMode == true ? 1 : 0));
            list.Add((byte)sensorValues2.ChildStartAddress);
            list.Add((byte)sensorValues2.ChildEndAddress);


            DistChild sensorValues3 = dict[sensorKeys.SanSensor];
            list.Add((byte)sensorValues3.idNumber);
            list.Add((byte)(sensorValues3.PollMode == true ? 1 : 0));
            list.Add((byte)sensorValues3.ChildStartAddress);
            list.Add((byte)sensorValues3.ChildEndAddress);

            DistChild sensorValues4 = dict[sensorKeys.ElectricDoorLock];
            list.Add((byte)sensorValues4.idNumber);
            list.Add((byte)sensorValues4.ChildStartAddress);


            DistChild sensorValues5 = dict[sensorKeys.JGSensor];
            list.Add((byte)sensorValues5.idNumber);
            list.Add((byte)(sensorValues5.PollMode == true ? 1 : 0));
            list.Add((byte)sensorValues5.ChildStartAddress);
            list.Add((byte)sensorValues5.ChildEndAddress);

            DistChild sensorValues6 = dict[sensorKeys.ToiletStateScreen];
            list.Add((byte)sensorValues6.idNumber);
            list.Add((byte)(sensorValues6.PollMode == true ? 1 : 0));
            list.Add((byte)sensorValues6.ChildStartAddress);
            list.Add((byte)sensorValues6.ChildEndAddress);

            DistChild sensorValues7 = dict[sensorKeys.CollectionBox];
            list.Add((byte)sensorValues7.idNumber);
            list.Add((byte)(sensorValues7.PollMode == true ? 1 : 0));
            list.Add((byte)sensorValues7.ChildStartAddress);
            list.Add((byte)sensorValues7.ChildEndAddress);


            DistChild sensorValues8 = dict[sensorKeys.Shui];
            list.Add((byte)sensorValues8.idNumber);
            list.Add((byte)(sensorValues8.PollMode == true ? 1 : 0));
            list.Add((byte)sensorValues8.ChildStartAddress);
            list.Add((byte)sensorValues8.ChildEndAddress);


            DistChild sensorValues9 = dict[sensorKeys.Dian];
            list.Add((byte)sensorValues9.idNumber);
            list.Add((byte)(sensorValues9.PollMode == true ? 1 : 0));
            list.Add((byte)sensorValues9.ChildStartAddress);
            list.Add((byte)sensorValues9.ChildEndAddress);

            DistChild sensorValues10 = dict[sensorKeys.DianAddress];
            // After the ten entries above, the list holds 46 bytes (10 header bytes plus 36).
            // Inserting at 46, 52, 58, 64 and 70 therefore appends the five six-byte values in
            // order, at the payload offsets 36–65 the decoder reads.
            list.InsertRange(46, base.ToHex(sensorValues10.idNumber, 6));
            list.InsertRange(52, base.ToHex(sensorValues10.ChildStartAddress, 6));
            list.InsertRange(58, base.ToHex(sensorValues10.ChildEndAddress, 6));
            list.InsertRange(64, base.ToHex(sensorValues10.DianAddress4, 6));
            list.InsertRange(70, base.ToHex(sensorValues10.DianAddress5, 6));

            // BinPeopleCounter (four bytes) and Commod (five bytes) follow, bringing the payload
            // to 75 bytes.
            DistChild sensorValues12 = dict[sensorKeys.BinPeopleCounter];
            list.Add((byte)sensorValues12.idNumber);
            list.Add((byte)(sensorValues12.PollMode == true ? 1 : 0));
            list.Add((byte)sensorValues12.ChildStartAddress);
            list.Add((byte)sensorValues12.ChildEndAddress);

            DistChild sensorValues11 = dict[sensorKeys.Commod];
            list.Add((byte)sensorValues11.idNumber);
            list.Add((byte)sensorValues11.ChildStartAddress);
            list.Add((byte)sensorValues11.ChildEndAddress);
            list.Add((byte)sensorValues11.DianAddress4);
            list.Add((byte)sensorValues11.DianAddress5);


            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        #endregion

        #region QAKA

        /// <summary>
        /// Unlike the uint builders, the door-lock methods take int addresses in (local, target)
        /// order and build the whole frame as hex text with ToHex before converting it once.
        /// </summary>
        public byte[] ClearDoorLockCacheByte(int LocalAddress, int TargetAddress)
        {
            // ToHex(…, 2) gives exactly four hex digits, keeping the low 16 bits: a target of
            // 0x12345 becomes "2345". The frame is 3A T T L L 03 63 00 01 01 plus the sum byte.
            string strData = "3A" + ToHex(TargetAddress, 2) + ToHex(LocalAddress, 2) + "0363000101";
            List<byte> bytes = new List<byte>();
            bytes = HexStringToByte(strData).ToList();
            bytes.Add(CalcSum(bytes.ToArray()));
            return bytes.ToArray();
        }

        public byte[] ReadDoorLockCacheByte(int LocalAddress, int TargetAddress)
        {
            // Same layout with function code 44, which equals ACTION_READ_CARD.
            string strData = "3A" + ToHex(TargetAddress, 2) + ToHex(LocalAddress, 2) + "0344000101";
            List<byte> bytes = new List<byte>();
            bytes = HexStringToByte(strData).ToList();
            bytes.Add(CalcSum(bytes.ToArray()));
            return bytes.ToArray();
        }

        public byte[] HandleReadCacheCmdResponse(byte[] data)
        {

            // Accepts function code 0x44 through ACTION_READ_CARD, which has the same value as
            // READ_DOOR_LOCK_CACHE. On success the whole reply is returned unchanged, including
            // the header and sum byte.
            if (CheckReceiceData(data, ACTION_READ_CARD)["DataCorrect"] == "true")
            {
                return data;
            }
            else
                return null;
        }

        public byte[] WriteDoorLockCacheByte(int LocalAddress, int TargetAddress, string data)
        {
            // data is appended as raw hex text after the 01 selector, so it must be text
            // HexStringToByte accepts. The length byte is fixed at 0x79 (121), which under the
            // selector-plus-payload rule the other builders follow leaves room for 120 payload
            // bytes. The length of data is not compared against it.
            string strDa = "3A" + ToHex(TargetAddress, 2) + ToHex(LocalAddress, 2) + "0364007901" + data;
            List<byte> bytes = new List<byte>();
            bytes = HexStringToByte(strDa).ToList();
            bytes.Add(CalcSum(bytes.ToArray()));
            return bytes.ToArray();
        }

        public byte[] ReadDoorLockCacheModelByte(int LocalAddress, int TargetAddress)
        {
            // Function code 4D with selector 01.
            string strData = "3A" + ToHex(TargetAddress, 2) + ToHex(LocalAddress, 2) + "034D000101";
            List<byte> bytes = new List<byte>();
            bytes = HexStringToByte(strData).ToList();
            bytes.Add(CalcSum(bytes.ToArray()));
            return bytes.ToArray();
        }

        public byte[] WriteDoorLockCacheModelByte(int LocalAddress, int TargetAddress, int data)
        {
            // The model value is cut to one byte of hex by ToHex(data, 1), so 300 is sent as "2C";
            // the length 02 counts the selector plus this byte.
            string strData = "3A" + ToHex(TargetAddress, 2) + ToHex(LocalAddress, 2) + "036D000201" + ToHex(data, 1);
            List<byte> bytes = new List<byte>();
            bytes = HexStringToByte(strData).ToList();
            bytes.Add(CalcSum(bytes.ToArray()));
            return bytes.ToArray();
        }
        #endregion

        #region RAKA

        /// <summary>
        /// AAA
        /// 获取发送修改LORA参数模板指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteLoraPatternCmd(uint TargetAddress, uint LocalAddress, uint loraChecked, uint loraPattern)
        {
            // Produces 3A T T L L 03 6C 00 03 09 followed by the two value bytes; the length 03
            // counts the 09 selector plus two bytes.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "03" + "09";
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x6C, 1));

            list.InsertRange(10, ULongToByte(loraChecked, 1));
            list.InsertRange(11, ULongToByte(loraPattern, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 获取发送修改LORA参数信息指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteLoraInforamtionCmd(uint TargetAddress, uint LocalAddress, uint loraInformation)
        {
            // This LoRa builder writes 0C instead of 03 at index 5, sending 3A T T L L 0C 70 00 02
            // 03 and then one value byte.
            string strdata = "3A" + "".PadRight(13, ' ') + "0C" + "00" + "02" + "03";
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));

            list.InsertRange(10, ULongToByte(loraInformation, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 获取发送修改LORA速率指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteLoraRateCmd(uint TargetAddress, uint LocalAddress, uint loraRate)
        {
            // Same as GetWriteLoraInforamtionCmd, with selector 0D.
            string strdata = "3A" + "".PadRight(13, ' ') + "0C" + "00" + "02" + "0D";
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));

            list.InsertRange(10, ULongToByte(loraRate, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 获取发送修改LORA数据恢复默认指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteLoraDataCmd(uint TargetAddress, uint LocalAddress)
        {
            // Carries no payload: the length 01 covers only the 01 selector.
            string strdata = "3A" + "".PadRight(13, ' ') + "0C" + "00" + "01" + "01";
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 获取发送恢复出厂设置指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteLoraRecoverCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same as GetWriteLoraDataCmd, with selector 02.
            string strdata = "3A" + "".PadRight(13, ' ') + "0C" + "00" + "01" + "02";
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 获取读LORA信息指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadLoraInformationCmd(uint TargetAddress, uint LocalAddress)
        {
            // Read counterpart of GetWriteLoraInforamtionCmd: product byte 0C, function 0x50,
            // selector 03.
            string strdata = "3A" + "".PadRight(13, ' ') + "0C" + "00" + "01" + "03" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x50, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 获取读LORA速率指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadLoraRateCmd(uint TargetAddress, uint LocalAddress)
        {
            // Product byte 0C, function 0x50, selector 0D.
            string strdata = "3A" + "".PadRight(13, ' ') + "0C" + "00" + "01" + "0D" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x50, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 获取读Lora模板指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadLoraPatternCmd(uint TargetAddress, uint LocalAddress)
        {
            // Uses product byte 03 rather than 0C, with function 0x4C and selector 09.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "09" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x4C, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        public byte[] GetReadVersionCmd(uint TargetAddress, uint LocalAddress)
        {
            // Function 0x56 with selector 01.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "01" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x56, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        #endregion

        #region SAKA

        /// <summary>
        /// AAA
        /// 获取发送修改发送唯一标识指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteUploadTcpCmd(uint TargetAddress, uint LocalAddress, uint state)
        {
            // Produces 3A T T L L 03 70 00 02 0A followed by the state byte.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "02" + "0A" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));

            list.InsertRange(10, ULongToByte(state, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 获取读发送唯一标识指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadUploadTcpCmd(uint TargetAddress, uint LocalAddress)
        {
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "0A" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x50, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }
        #region　write
        /// <summary>
        /// 获取发送修改WU类型
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetWriteWuTypeCmd(uint TargetAddress, uint LocalAddress, uint state)
        {
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "02" + "0A" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            // 102 is 0x66, the WRITE_WU_TYPE value. Apart from that function code the frame
            // matches GetWriteUploadTcpCmd, including selector 0A.
            list.InsertRange(6, ULongToByte(102, 1));

            list.InsertRange(10, ULongToByte(state, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }
        #endregion

        #region read
        /// <summary>
        /// 获取读WU类型
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadWuTypeCmd(uint TargetAddress, uint LocalAddress)
        {
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "0A" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            // This 70 is decimal, i.e. 0x46 (READ_WU_TYPE), not the 0x70 used by the write
            // builders.
            list.InsertRange(6, ULongToByte(70, 1));

            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        #endregion


        #endregion

        #region TAKA
        /// <summary>
        /// AAA
        /// 获取启动设备测试指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadTestCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            // The template ends with an empty string, so after the inserts the list is 3A T T L L
            // 03 21 00 01. xh is then appended with Add, using only the first byte ULongToByte
            // returns.
            string strdata = "3A" + "".PadRight(13, ' ') + "03" + "00" + "01" + "" + "".PadRight(3, ' ');
            List<byte> list = HexStringToByte(strdata).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x21, 1));

            list.Add(ULongToByte(xh, 1)[0]);
            list.Add(CalcSum(list.ToArray()));

            return list.ToArray();
        }

        /// <summary>
        /// AAA
        /// 例：处理返回启动设备测试指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<string, bool> HandleReadTestCmdResponse(byte[] data, string StateKey)
        {
            Dictionary<string, bool> dict = new Dictionary<string, bool>();

            if (CheckReceiceData(data, ACTION_READ_TEST)["DataCorrect"] == "true")
            {
                // A reply with no payload byte returns null. Payload byte 0 maps to true, and any
                // other value maps to false.
                byte[] recData = data.Skip(10).Take(1).ToArray();
                bool state = false;
                if ((recData != null) && (recData.Count() < 1))
                {
                    return null;
                }
                if (recData[0] == 0)
                {
                    state = true;
                }
                dict.Add(StateKey, state);
                return dict;
            }
            else
            {
                return null;
            }
        }

        #endregion
        #region 转换
        /// <summary>
        /// Formats iData as uppercase hex of exactly iLen bytes. Shorter text is left-padded with
        /// zeros, so ToHex(5, 2) gives "0005", and longer text keeps only the rightmost digits, so
        /// ToHex(0x12345, 2) gives "2345". Negative values come out as 32-bit two's complement, so
        /// ToHex(-2, 1) gives "FE".
        /// </summary>
        public string ToHex(int iData, int iLen = 1)
        {
            string sData = Convert.ToString(iData, 16).ToUpper();
            if (sData == null)
            {
                sData = "";
                sData.PadLeft(iLen * 2, '0');
            }
            if (sData.Length < iLen * 2) return sData.PadLeft(iLen * 2, '0');
            else if (sData.Length >= iLen * 2) return sData.Substring(sData.Length - iLen * 2, iLen * 2);
            else
                return "";
        }

        /// <summary>
        /// Returns 0 when str is null, empty, negative, out of range or not a whole number, so a
        /// real 0 and a failed parse look the same. Use StrIsInt or StrIsFloat to tell them apart.
        /// </summary>
        public uint StrToUints(string str)
        {
            uint intT = 0;
            UInt32.TryParse(str, out intT);
            return intT;
        }

        /// <summary>
        /// Same rule for int: any parse failure yields 0.
        /// </summary>
        public int StrToInts(string str)
        {
            int intT = 0;
            Int32.TryParse(str, out intT);
            return intT;
        }

        /// <summary>
        /// True only when Int32.TryParse succeeds, so digits with surrounding whitespace or a sign
        /// pass, but "1.5" does not.
        /// </summary>
        public bool StrIsInt(string str)
        {
            int result;
            return Int32.TryParse(str, out result);
        }

        /// <summary>
        /// Double.TryParse uses the current culture, so "1.5" may not parse as 1.5 where the
        /// decimal separator is a comma. Failure yields 0.
        /// </summary>
        public double StrToDouble(string str)
        {
            double Doublet = 0;
            Double.TryParse(str, out Doublet);
            return Doublet;
        }

        /// <summary>
        /// Same culture-dependent parse for float, with 0 on failure.
        /// </summary>
        public float StrToFloat(string str)
        {
            float floatT = 0;
            Single.TryParse(str, out floatT);
            return floatT;
        }

        /// <summary>
        /// True only when Single.TryParse succeeds under the current culture.
        /// </summary>
        public bool StrIsFloat(string str)
        {
            float fResult;
            return Single.TryParse(str, out fResult);
        }

        public String ByteToasc(byte[] data)
        {
            // Decodes with the gb2312 code page. On .NET Core and later, Encoding.GetEncoding
            // throws for it unless a code-pages provider has been registered. AscToByte encodes
            // with Encoding.Default instead, so the two need not round-trip.
            return Encoding.GetEncoding("gb2312").GetString(data);
        }

        public byte[] AscToByte(string asc)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
            // Core and later, so the bytes produced depend on the runtime.
            return Encoding.Default.GetBytes(asc);
        }

        /// <summary>
        /// 转换成ASC码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string StringToAscii(string str)
        {
            // Encodes str with Encoding.Default and formats the bytes as hex text through the base
            // ByteToHexString.
            return ByteToHexString(AscToByte(str));
        }

        /// <summary>
        /// 转换成字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string AsciiToString(string str)
        {
            // Hex text is parsed by HexToByteArray and decoded with Encoding.Default. Null or
            // empty input makes HexToByteArray return null, which Encoding.GetString rejects with
            // ArgumentNullException.
            return Encoding.Default.GetString(HexToByteArray(str));
        }

        /// <summary>
        /// 转成字符
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public string ByteToAscii(byte[] bytes)
        {
            return Encoding.Default.GetString(bytes);
        }
        /// <summary>
        /// 字符串转为16进制字节数组
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public byte[] HexToByteArray(string str)
        {
            // Null or empty input returns null, not an empty array. Spaces are removed first, so
            // "3A 03" gives {0x3A, 0x03}.
            if (str == null || str == "") return null;
            str = str.Replace(" ", "");
            // An odd digit count leaves a single final digit, for which Substring(i, 2) throws
            // ArgumentOutOfRangeException; a non-hex digit makes Convert.ToByte throw
            // FormatException.
            byte[] bytes = new byte[str.Length / 2];
            for (int i = 0, j = 0; i < str.Length; i += 2, j++)
            {
                bytes[j] = Convert.ToByte(str.Substring(i, 2), 16);
            }
            return bytes;
        }

        /// <summary> 
        /// 字节数组转为16进制字符串
        /// </summary> 
        /// <param name="byData"></param> 
        /// <returns></returns> 
        public string ToHexString(byte[] byData)
        {
            // Null or empty input returns an empty string. Otherwise each byte becomes two
            // uppercase digits with no separator, so {0x3A, 0x0F} gives "3A0F".
            String hex = "";
            if (byData == null || byData.Length == 0) { return ""; }
            foreach (Byte b in byData)
            {
                hex += b.ToString("X2"); //16进制数  
            }
            return hex;
        }

        /// <summary>
        /// HexToInt
        /// </summary>
        /// <param name="strdata"></param>
        /// <returns></returns>
        public int HexToInt(string strdata)
        {
            // Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads eight digits as
            // two's complement, so "FFFFFFFF" gives -1. More than eight significant digits throws
            // OverflowException.
            return Convert.ToInt32(strdata, 16);
        }

        public Int64 HexToLong(string strdata)
        {
            // Same rule for up to sixteen digits. DisposeReturnSensorInstruct uses it on the hex
            // text of each six-byte payload field.
            return Convert.ToInt64(strdata, 16);
        }
        #endregion

        #endregion
    }
}
