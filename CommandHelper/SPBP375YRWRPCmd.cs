/*
 * Builds and validates frames for two device protocols. The first is a checksum protocol: commands
 * start with 0x3A, carry the address at index 1 and the function code at index 2, and end with a
 * byte sum and a 0x0A terminator. The second is a register protocol laid out as address, function
 * code, data and two CRC bytes. Get...Cmd methods patch a hex template, and Handle... methods
 * validate a reply and extract status or address bytes, using framing helpers inherited from
 * BaseCmd.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    public class SPBP375YRWRPCmd : BaseCmd
    {
        public const int ACTION_READ_STATUS = 0x43;
        public const int ACTION_READ_OLD_ADDRESS = 0x5a;
        public const int ACTION_WRITE_OLD_ADDRESS = 0x7a;
        public const int ACTION_WRITE_STATUS = 0x63;

        public const int ACTION_READ_STATE = 0x03;
        public const int ACTION_WRITE_STATE = 0x06;

        /// <summary>
        /// Checks stop at the first failure: empty input, first byte not 0x2A, fewer than 5 bytes,
        /// a wrong code at index 2 when one is expected, and then the checksum. Every path fills
        /// both keys, with "DataCorrect" set to the string "true" or "false".
        /// </summary>
        public override Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null, byte? expectProductCode = null)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            if (data == null || data.Length == 0)
            {
                result.Add("DataCorrect", "false");
                result.Add("DataNotCorrectReason", "数据为空");
                return result;
            }
            if (data.First() != 0x2A)
            {
                result.Add("DataCorrect", "false");
                result.Add("DataNotCorrectReason", "数据首字节不为0x2A");
                return result;
            }
            if (data.Length < 5)
            {
                result.Add("DataCorrect", "false");
                result.Add("DataNotCorrectReason", "数据长度不匹配，数据长度不小于5");
                return result;
            }
            if (expectFuntionCode != null && data[2] != expectFuntionCode)
            {
                result.Add("DataCorrect", "false");
                result.Add("DataNotCorrectReason", string.Format("功能码不匹配，预期功能码 - {0}，实际功能码 - {1}",expectFuntionCode,data[2]));
                return result;
            }
            // The sum covers the bytes between the header and the checksum, so a 5-byte reply
            // feeds indexes 1 and 2 and is compared with index 3. The last byte is not checked.
            var sum = this.CalcSum(data.Skip(1).Take(data.Length-3).ToArray());
            if (data[data.Length - 2] != sum)
            {
                result.Add("DataCorrect", "false");
                result.Add("DataNotCorrectReason", string.Format("校验和不匹配，预期校验和 - {0}，实际校验和 - {1}", sum, data[data.Length-2]));
                return result;
            }
            result.Add("DataCorrect", "true");
            result.Add("DataNotCorrectReason", "");
            return result;
        }

        public byte[] GetReadStatusCmd(uint TargetAddress)
        {
            // The template's sum byte 0x44 equals 0x01 + 0x43 for address 1. Address, code and sum
            // are all rewritten, with the address truncated to one byte.
            var cmd = HexStringToByte("3A 01 43 44 0A");
            cmd[1] = (byte)TargetAddress;
            cmd[2] = (byte)ACTION_READ_STATUS;
            cmd[3] = this.CalcSum(cmd.Skip(1).Take(2).ToArray());
            return cmd;
        }

        /// <summary>
        /// The status is the byte at index 4. The value 9999 signals a failed check and cannot
        /// collide with a byte value.
        /// </summary>
        public uint HandleReadStatusResponse(byte[] data)
        {
            if (this.CheckReceiceData(data,ACTION_READ_STATUS)["DataCorrect"] == "true")
            {
                var RemoteStatus = BytesToUInt(0x00, 0x00, 0x00, data[4]);
                return RemoteStatus;

            }
            return 9999;
        }

        public List<uint> HandleReadOldAddressResponse(byte[] data)
        {
            if (this.CheckReceiceData(data, ACTION_READ_OLD_ADDRESS)["DataCorrect"] == "true")
            {
                List<uint> result = new List<uint>();
                uint LocalAddress = BytesToUInt(0x00, 0x00, 0x00, data[1]);
                uint OppoAddress = BytesToUInt(0x00, 0x00, 0x00, data[3]);
                result.Add(LocalAddress);
                result.Add(OppoAddress);
                return result;
            }
            return null;
        }


        public byte[] GetWriteStatusCmd(uint TargetAddress, uint status)
        {
            // The status goes to index 5 and the sum of indexes 1–5 goes to index 6; in the
            // template 01+63+02+01+00 = 0x67.
            var cmd = HexStringToByte("3A 01 63 02 01 00 67 0A");
            cmd[1] = (byte)TargetAddress;
            cmd[2] = ACTION_WRITE_STATUS;
            cmd[5] = (byte)status;
            cmd[6] = CalcSum(cmd.Skip(1).Take(5).ToArray());
            return cmd;
        }

        /// <summary>
        /// Reads one register starting at 00 00. Crc16's two bytes are stored in reversed order,
        /// and the template's 84 0A stay in place if it returns fewer than two.
        /// </summary>
        public byte[] GetReadStateCmd(uint TargetAddress)
        {
            var cmd = HexStringToByte("01 03 00 00 00 01 84 0A");
            cmd[0] = (byte)TargetAddress;
            cmd[1] = ACTION_READ_STATE;

            var crc16 = Crc16(cmd.Take(6).ToArray());
            if (crc16.Count()>= 2)
            {
                cmd[6] = crc16[1];
                cmd[7] = crc16[0];
            }

            return cmd;
        }

        /// <summary>
        /// The caller must guarantee at least 7 bytes. Returns 99991 for a wrong address, 99992 for
        /// a wrong function code, 99993 for a CRC mismatch, and otherwise the byte at index 4.
        /// </summary>
        public uint HandleReadStateResponse(byte[] data, uint TargetAddress)
        {
            if(data[0] != (byte)TargetAddress)
            {
                return 99991;
            }
            if (data[1] != ACTION_READ_STATE)
            {
                return 99992;
            }
            var crc16 = Crc16(data.Take(5).ToArray());
            if (data[5] != crc16[1] || data[6] != crc16[0])
            {
                return 99993;
            }

            uint status = BytesToUInt(0x00, 0x00, 0x00, data[4]);
            return status;
        }

        public byte[] GetWriteStateCmd(uint TargetAddress, uint status)
        {
            // The insert positions assume the template yields its two zero bytes, which serve as
            // the register address. The result is address, 0x06, 00 00, two status bytes, and then
            // the reversed CRC of those six bytes.
            string cmdStr = "      00 00             ";

            var result = HexStringToByte(cmdStr).ToList();
            result.InsertRange(0, ULongToByte(TargetAddress, 1));
            result.InsertRange(1, ULongToByte(ACTION_WRITE_STATE, 1));
            result.InsertRange(4, ULongToByte(status, 2));
            result.InsertRange(6, Crc16(result.ToArray()).Reverse());

            return result.ToArray();
        }

    }
}
