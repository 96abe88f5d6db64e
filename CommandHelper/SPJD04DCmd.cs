/*
 * Builds and parses checksummed byte frames for a device reached by a target and a local address.
 * Each command builder turns a fixed hex string into a byte list and splices in the two-byte
 * addresses. Any payload goes in at index 10, and the builder then appends CalcSum of every byte
 * before it. Each Handle… method passes a reply to CheckReceiceData with the function code it
 * expects and this class's product code. Only when the result's "DataCorrect" entry is "true" does
 * it read fields from index 10 onward; otherwise it returns null. The class holds no mutable
 * fields, so a caller sends a command and hands the reply to the matching handler in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    /// <summary>
    /// Relies on BaseCmd for hex parsing, address encoding, checksum and reply validation; this
    /// class only fixes each frame's layout and field offsets.
    /// </summary>
    public class SPJD04DCmd : BaseCmd
    {
        /// <summary>
        /// Passed to the base reply check as the product code every reply must carry; the same 0A
        /// byte sits at index 5 of the frames built here.
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x0A;

        #region
        public const int ACTION_WRITE_FLASH = 0x50;
        public const int ACTION_RESET = 0x50;
        public const int ACTION_TIME = 0x50;
        public const int ACTION_UPDATE_TIME = 0x50;

        public const int ACTION_READ_DEVICE_PARAM = 0x50;
        public const int ACTION_WRITE_DEVICE_PARAM = 0x50;

        public const int ACTION_READ_R_RANGE = 0x50;
        public const int ACTION_WRITE_R_RANGE = 0x50;

        public const int ACTION_READ_CO_TIME = 0x50;
        public const int ACTION_WRITE_CO_TIME = 0x50;

        public const int ACTION_READ_R_ALARM = 0x50;
        public const int ACTION_WRITE_R_ALARM = 0x50;

        public const int ACTION_READ_MENU_PASSWORD = 0x50;
        public const int ACTION_WRITE_MENU_PASSWORD = 0x50;

        public const int ACTION_READ_SLEEP_DELAY_TIME = 0x50;
        public const int ACTION_WRITE_SLEEP_DELAY_TIME = 0x50;

        public const int ACTION_READ_RS485_PARAM = 0x50;
        public const int ACTION_WRITE_RS485_PARAM = 0x50;

        public const int ACTION_READ_IR_DISTANCE = 0x50;
        public const int ACTION_WRITE_IR_DISTANCE = 0x50;

        public const int ACTION_READ_SYSTEM_INFO = 0x50;

        public const int ACTION_WRITE_POWER_STATE = 0x50;

        public const int ACTION_READ_WORK_INFO = 0x50;
        #endregion

        /// <summary>
        /// Fixes the product code so every handler validates against PRODUCT_CODE;
        /// expectFuntionCode is the function byte the reply must carry, such as 0x50 for most reads
        /// or 0x43 for the time and resistance reads.
        /// </summary>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }

        public byte[] GetWriteFlashCmd(uint TargetAddress, uint LocalAddress)
        {
            // After the splices below, the frame is: index 0 lead byte 3A, 1–2 target, 3–4 local,
            // 5 product 0A, 6 function byte 50, 7–8 the 00 01 pair, 9 the sub-code, then the
            // checksum at index 10.
            string str = "3A           0A 50 00 01 10  ";

            List<byte> data = HexStringToByte(str).ToList();
            // Target goes in first at index 1, and local then at index 3, right after it;
            // reversing the two calls would interleave the addresses differently.
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The checksum must stay the last step, because CalcSum covers every byte already in
            // the list and any later insert would not be counted.
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetResetCmd(uint TargetAddress, uint LocalAddress)
        {
            // Here the template already holds the fixed pair 00 01 at indexes 1–2, so only the
            // target address is spliced in at 3–4 and LocalAddress does not reach the frame.
            string str = "3A 0001       0C 70 00 01 02   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetTimeCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A          0A 43 00 01 01   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public uint? HandleReadDeviceTimeResponse(byte[] Data)
        {
            var result = new Dictionary<string, uint>();

            // Expects function code 0x43; the time value is the two bytes at indexes 10 and 11,
            // passed to BytesToUInt with two leading zero bytes.
            if (CheckReceiceData(Data,0x43)["DataCorrect"] == "true")
            {
                uint time = BytesToUInt(0, 0, Data[10], Data[11]);
                return time;
            }
            else
            {
                return null; ;
            }
        }

        public byte[] GetUpdateTimeCmd(uint TargetAddress, uint LocalAddress, DateTime dateTime)
        {
            // Each field is written as two decimal digits and then parsed as hex, so a value reads
            // the same in hex: 2024-12-05 09:07:30 becomes bytes 24 12 05 09 07 30. The year must
            // have four digits, since Substring(2, 2) throws on a shorter year string.
            string date = " " + dateTime.Year.ToString().Substring(2, 2)
                        + " " + dateTime.Month.ToString().PadLeft(2, '0')
                        + " " + dateTime.Day.ToString().PadLeft(2, '0')
                        + " " + dateTime.Hour.ToString().PadLeft(2, '0')
                        + " " + dateTime.Minute.ToString().PadLeft(2, '0')
                        + " " + dateTime.Second.ToString().PadLeft(2, '0');
            // The six date bytes land at indexes 10–15 directly from the string, so no Insert is
            // needed before the checksum.
            string str = "3A           0A 70 00 07 13 " + date + "       ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadDeviceParamCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A             0A 50 00 01 01    ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        /// <summary>
        /// Returns the bytes at indexes 10, 11 and 12 under the three keys the caller names;
        /// passing the same string twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, uint> HandleReadDeviceParamResponse(byte[] Data, string WirelessKey, string WirelessChannelKey, string WirelessPowerKey)
        {
            var result = new Dictionary<string, uint>();

            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                uint wirelessModel = Data[10];
                uint wirelessChannel = Data[11];
                uint wirelessPower = Data[12];
                result.Add(WirelessKey, wirelessModel);
                result.Add(WirelessChannelKey, wirelessChannel);
                result.Add(WirelessPowerKey, wirelessPower);
                return result;
            }
            else
            {
                return null; ;
            }
        }

        public byte[] GetWriteDeviceParamCmd(uint TargetAddress, uint LocalAddress, int Wireless)
        {
            string str = "3A           0A 70 00 02 01              ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // The single payload byte goes at index 10, after the sub-code; an int above 255 keeps
            // only its low eight bits.
            data.Insert(10, (byte)Wireless);
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadRRangeCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 50 00 01 03   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        /// <summary>
        /// The reply carries four pairs of two-byte values in indexes 10–25; each pair becomes one
        /// row, in the same order GetWriteRRangeCmd sends them.
        /// </summary>
        public uint[][] HandleReadRRangeResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                return new uint[][]{
                    new uint[]{BytesToUInt(0,0,Data[10],Data[11]),BytesToUInt(0,0,Data[12],Data[13])},
                    new uint[]{BytesToUInt(0,0,Data[14],Data[15]),BytesToUInt(0,0,Data[16],Data[17])},
                    new uint[]{BytesToUInt(0,0,Data[18],Data[19]),BytesToUInt(0,0,Data[20],Data[21])},
                    new uint[]{BytesToUInt(0,0,Data[22],Data[23]),BytesToUInt(0,0,Data[24],Data[25])}
                };
            }
            else
            {
                return null; ;
            }
        }

        public byte[] GetWriteRRangeCmd(uint TargetAddress, uint LocalAddress, uint[][] RRange)
        {
            string str = "3A           0A 70 00 11 03                                                ";
            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // RRange needs at least four rows of two values each, or indexing throws. Each value
            // is written as two bytes, and each insert lands at the end of the previous one, so
            // the ascending order 10, 12 … 24 is required. The checksum then follows at index 26.
            data.InsertRange(10, ULongToByte(RRange[0][0], 2));
            data.InsertRange(12, ULongToByte(RRange[0][1], 2));
            data.InsertRange(14, ULongToByte(RRange[1][0], 2));
            data.InsertRange(16, ULongToByte(RRange[1][1], 2));
            data.InsertRange(18, ULongToByte(RRange[2][0], 2));
            data.InsertRange(20, ULongToByte(RRange[2][1], 2));
            data.InsertRange(22, ULongToByte(RRange[3][0], 2));
            data.InsertRange(24, ULongToByte(RRange[3][1], 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadCOTimeCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 50 00 01 18    ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public TimeSpan[][] HandleReadCOTimeResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                // Each pair of bytes is read as hour then minute, e.g. bytes 8 and 30 give "8:30",
                // that is 8 h 30 min. An hour byte of 24 or more, or a minute byte of 60 or more,
                // makes TimeSpan.Parse throw instead of returning null.
                return new TimeSpan[][]{
                    new TimeSpan[]{TimeSpan.Parse(string.Format("{0}:{1}",Data[10],Data[11])),TimeSpan.Parse(string.Format("{0}:{1}",Data[12],Data[13]))},
                    new TimeSpan[]{TimeSpan.Parse(string.Format("{0}:{1}",Data[14],Data[15])),TimeSpan.Parse(string.Format("{0}:{1}",Data[16],Data[17]))},
                    new TimeSpan[]{TimeSpan.Parse(string.Format("{0}:{1}",Data[18],Data[19])),TimeSpan.Parse(string.Format("{0}:{1}",Data[20],Data[21]))},
                    new TimeSpan[]{TimeSpan.Parse(string.Format("{0}:{1}",Data[22],Data[23])),TimeSpan.Parse(string.Format("{0}:{1}",Data[24],Data[25]))}
                };
            }
            else
            {
                return null; ;
            }
        }

        public byte[] GetWriteCOTimeCmd(uint TargetAddress, uint LocalAddress, TimeSpan[][] COTime)
        {
            string str = "3A           0A 70 00 11 19                                                ";
            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Only the Hours and Minutes components are sent, one byte each, so a span of 1.02:30
            // goes out as 02 30 and its day part is dropped. Like the R range write, it needs four
            // rows of two spans.
            data.InsertRange(10, new byte[] { (byte)COTime[0][0].Hours, (byte)COTime[0][0].Minutes });
            data.InsertRange(12, new byte[] { (byte)COTime[0][1].Hours, (byte)COTime[0][1].Minutes });
            data.InsertRange(14, new byte[] { (byte)COTime[1][0].Hours, (byte)COTime[1][0].Minutes });
            data.InsertRange(16, new byte[] { (byte)COTime[1][1].Hours, (byte)COTime[1][1].Minutes });
            data.InsertRange(18, new byte[] { (byte)COTime[2][0].Hours, (byte)COTime[2][0].Minutes });
            data.InsertRange(20, new byte[] { (byte)COTime[2][1].Hours, (byte)COTime[2][1].Minutes });
            data.InsertRange(22, new byte[] { (byte)COTime[3][0].Hours, (byte)COTime[3][0].Minutes });
            data.InsertRange(24, new byte[] { (byte)COTime[3][1].Hours, (byte)COTime[3][1].Minutes });
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadRAlarmCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 50 00 01 04   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadRLoRaCmd(uint TargetAddress, uint LocalAddress)
        {
            // Uses the same fixed-pair layout as the reset frame: target address at 3–4, product
            // code 0C at index 5, and the local address not sent.
            string str = "3A 00 01      0C 50 00 01 03   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadRLoRaSpeedCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A 00 01      0C 50 00 01 0D   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] SaveValueCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A 0001        0C 70 00 01 01   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] SendXianCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A          0A 63 00 01 01   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetWriteRLoRaSpeedCmd(uint TargetAddress, uint LocalAddress, uint Speed)
        {
            string str = "3A 0001         0C 70 00 02 0D   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            // Speed is cast to one byte and placed at index 10, just before the checksum.
            data.Insert(10, (byte)Speed);
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] WriteLoRaCmd(uint TargetAddress, uint LocalAddress, uint XinDao)
        {
            string str = "3A 00 01     0C 70 00 02 03    ";
            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(3, ULongToByte(TargetAddress, 2));
            // The channel value is cast to one byte at index 10; the matching reply handler reads
            // it back from index 11, not 10.
            data.Insert(10, (byte)XinDao);
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public Tuple<int, decimal> HandleReadRAlarmResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                // The first field is the single byte at index 10; the second is the two-byte value
                // at 11–12, widened from uint to decimal without scaling.
                return new Tuple<int, decimal>(Data[10], BytesToUInt(0, 0, Data[11], Data[12]));
            }
            else
            {
                return null; ;
            }
        }

        public byte[] GetWriteRAlarmCmd(uint TargetAddress, uint LocalAddress, uint R, uint TdState)
        {
            string str = "3A           0A 70 00 06 04         00 00";
            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // R occupies one byte at index 10 and TdState two bytes at 11–12, mirroring the reply
            // layout above. The template's trailing 00 00 then follows at 13–14, ahead of the
            // checksum.
            data.InsertRange(10, ULongToByte(R, 1));
            data.InsertRange(11, ULongToByte(TdState, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadMenuPasswordCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 50 00 01 1c   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public Tuple<bool, string> HandleReadMenuPasswordResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                // The enabled flag is true only for byte 0x01. The password is the decimal text of
                // bytes 11–16 joined, so digits 1 2 3 4 5 6 give "123456", while a byte of 12 adds
                // two characters.
                return new Tuple<bool, string>(Data[10] == 0x01, string.Format("{0}{1}{2}{3}{4}{5}", Data[11], Data[12], Data[13], Data[14], Data[15], Data[16]));
            }
            else
            {
                return null; ;
            }
        }


        public Tuple<bool> HandleReadRecoverResponse(byte[] Data)
        {
            if (CheckReceiceData(Data, 0x70)["DataCorrect"] == "true")
            {
                // Expects function code 0x70 and reports true when the status byte at index 10 is
                // 0x00.
                return new Tuple<bool>(Data[10] == 0x00);
            }
            else
            {
                return null; ;
            }
        }

        public byte[] GetWriteMenuPasswordCmd(uint TargetAddress, uint LocalAddress, byte IsEnable, byte[] Password)
        {
            string str = "3A           0A 70 00 08 1d                         ";
            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Insert(10, IsEnable);
            // The enable byte sits at index 10 and the password bytes follow from 11. The frame
            // length tracks Password.Length, and the reply handler reads back exactly six bytes.
            data.InsertRange(11, Password);
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadSleepDelayTimeCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 50 00 01 1e   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public Tuple<int?, bool?> HandleReadSleepDelayTimeResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                // Returns the delay byte from index 10 and a flag that is true for any nonzero
                // byte at index 11.
                return new Tuple<int?, bool?>(Data[10], Data[11] == 0 ? false : true);
            }
            else
            {
                return null; ;
            }
        }
        #region

        public byte[] GetFiveOuMuValue(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 43 00 01 02   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetFiveXiaoZhunValue(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 63 00 01 02   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetHunderOuMuValue(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 43 00 01 03   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetHunderXiaoZhunValue(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 63 00 01 03   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public Tuple<int?> HandleReadWuXianStateResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                // Returns the single byte at index 10 of a 0x50 reply.
                return new Tuple<int?>(Data[10]);
            }
            else
            {
                return null; ;
            }
        }

        public Tuple<uint?> HandleReadWuOuMuResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x43)["DataCorrect"] == "true")
            {
                // Same layout as the time reply: a two-byte value at indexes 10–11 under function
                // code 0x43.
                return new Tuple<uint?>(BytesToUInt(0, 0, Data[10], Data[11]));
            }
            else
            {
                return null; ;
            }
        }

        public Tuple<uint?> HandleReadHunderOuMuResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x43)["DataCorrect"] == "true")
            {
                // Identical decoding to HandleReadWuOuMuResponse; the frame sent, not the parsing,
                // selects which value comes back.
                return new Tuple<uint?>(BytesToUInt(0, 0, Data[10], Data[11]));
            }
            else
            {
                return null; ;
            }
        }

        public Tuple<uint?, uint?> HandleBuChangResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x43)["DataCorrect"] == "true")
            {
                // Returns the byte at index 10 and the two-byte value at 11–12, both as uint.
                return new Tuple<uint?, uint?>(Data[10], BytesToUInt(0, 0, Data[11], Data[12]));
            }
            else
            {
                return null; ;
            }
        }

        public Tuple<uint?> HandleXinDaoResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                // Reads index 11, not 10, so byte 10 of this reply is skipped.
                return new Tuple<uint?>(Data[11]);
            }
            else
            {
                return null; ;
            }
        }

        public Tuple<uint?> HandleLoraSpeedResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                // Same offset as HandleXinDaoResponse: the value is taken from index 11 of a 0x50
                // reply.
                return new Tuple<uint?>(Data[11]);
            }
            else
            {
                return null; ;
            }
        }
        #endregion

        public byte[] GetWriteSleepDelayTimeCmd(uint TargetAddress, uint LocalAddress, byte SleepDelayTime, bool IsRote)
        {
            string str = "3A           0A 70 00 03 1F           ";
            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Insert(10, SleepDelayTime);
            // The flag is sent as 1 or 0 at index 11, the inverse of the handler above, which
            // accepts any nonzero value as true.
            data.Insert(11, (byte)(IsRote ? 1 : 0));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadRS485ParamCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 50 00 01 02    ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public Tuple<int> HandleReadRS485ParamResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x50)["DataCorrect"] == "true")
            {
                // Reads the single byte at index 10, which GetWriteRS485ParamCmd writes from its
                // BuadRate argument.
                return new Tuple<int>(Data[10]);
            }
            else
            {
                return null; ;
            }
        }

        public byte[] GetWriteRS485ParamCmd(uint TargetAddress, uint LocalAddress, int BuadRate)
        {
            string str = "3A           0A 70 00 03 02    00   ";
            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // BuadRate is cast to one byte at index 10, ahead of the template's trailing 00 byte;
            // values above 255 keep only their low eight bits.
            data.Insert(10, (byte)BuadRate);
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadIRDistanceCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 43 00 01 04   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public Tuple<Byte, Byte> HandleReadIRDistanceResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x43)["DataCorrect"] == "true")
            {
                // Expects function code 0x43 and returns the raw bytes at indexes 10 and 11
                // unchanged.
                return new Tuple<byte, byte>(Data[10], Data[11]);
            }
            else
            {
                return null; ;
            }
        }

        public byte[] GetWriteIRDistanceCmd(uint TargetAddress, uint LocalAddress, byte Model)
        {
            string str = "3A           0A 63 00 02 04          ";
            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // This write uses function byte 63, not 70; Model is the single payload byte at index
            // 10.
            data.Insert(10, Model);
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadSystemInfoCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 56 00 01 01   ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public Tuple<string, string> HandleSystemInfoResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x56)["DataCorrect"] == "true")
            {
                // Both fields are hex text of two bytes each, from indexes 10–11 and 12–13. Skip
                // and Take yield fewer bytes rather than throwing when the reply is shorter.
                string cpuId = ByteToHexString(Data.Skip(10).Take(2).ToArray());
                string softVersion = ByteToHexString(Data.Skip(12).Take(2).ToArray());
                return new Tuple<string, string>(cpuId, softVersion);
            }
            else
            {
                return null; ;
            }
        }

        public byte[] GetWritePowerStateCmd(uint TargetAddress, uint LocalAddress, byte Model)
        {
            string str = "3A           0A 50 00 02 26       ";
            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            // Sent with function byte 50 and length 02; Model is the single payload byte at index
            // 10.
            data.Insert(10, Model);
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public byte[] GetReadWorkInfoCmd(uint TargetAddress, uint LocalAddress)
        {
            string str = "3A           0A 52 00 01 01    ";

            List<byte> data = HexStringToByte(str).ToList();
            data.InsertRange(1, ULongToByte(TargetAddress, 2));
            data.InsertRange(3, ULongToByte(LocalAddress, 2));
            data.Add(CalcSum(data.ToArray()));
            return data.ToArray();
        }

        public Tuple<int, decimal, decimal[][]> HandleWorkInfoResponse(byte[] Data)
        {
            if (CheckReceiceData(Data,0x52)["DataCorrect"] == "true")
            {
                // Index 10 is returned as an int, and indexes 11–12 go through BytesToShort
                // divided by 100, so a signed value of -250 gives -2.50. The four rows each pair a
                // raw byte with a two-byte unsigned value divided by 100, e.g. 1234 becomes 12.34,
                // covering indexes 13–24.
                return new Tuple<int, decimal, decimal[][]>(Data[10],
                    Convert.ToDecimal(BytesToShort(0, 0, Data[11], Data[12])) / 100,
                    new decimal[][]{
                    new decimal[]{Data[13],Convert.ToDecimal(BytesToUInt(0,0,Data[14],Data[15]))/100},
                    new decimal[]{Data[16],Convert.ToDecimal(BytesToUInt(0,0,Data[17],Data[18]))/100},
                    new decimal[]{Data[19],Convert.ToDecimal(BytesToUInt(0,0,Data[20],Data[21]))/100},
                    new decimal[]{Data[22],Convert.ToDecimal(BytesToUInt(0,0,Data[23],Data[24]))/100}
                    });
            }
            else
            {
                return null; ;
            }
        }
    }




}
