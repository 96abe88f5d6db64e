/*
 * Builds request frames for a device whose product code is 8 and reads the replies it sends back.
 * Each Get...Cmd method turns a hex template into a byte list, inserts the two-byte target and
 * local addresses after the 0x3A lead byte, inserts any further fields at fixed positions and
 * appends a CalcSum checksum over everything before it. Each Handle...Response method first runs
 * the base check with the expected function code and the product code. It reads fields at fixed
 * offsets only when "DataCorrect" is "true", and returns null otherwise.
 */
using System;
using CommandHelper;
using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    public class SP_DP100Cmd : BaseCmd
    {
        public readonly Byte PRODUCT_CODE = 8;
        public const Int32 ACTION_QUERY_DEVICE_VERSION = 0x56;
        public const Int32 ACTION_READ_DEVICE_CONTENT = 0x50;
        public const Int32 ACTION_WRITE_DEVICE_PARAM = 0x70;
        public const Int32 ACTION_READ_ADDRESS = 0x41;
        public const Int32 ACTION_WRITE_ADDRESS = 0x61;

        public Dictionary<string, string> CheckReceiceData(byte[] data, Byte? expectFuntionCode = null)
        {
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }

        public byte[] GetQueryDeviceVersionCmd(uint TargetAddress, uint LocalAddress)
        {
            var cmdStr = "3A             08" +
                    " 56" +
                    " 00" +
                    " 01" +
                    " 01   ";

            var cmd = HexStringToByte(cmdStr).ToList();

            // Target goes in at indexes 1–2 and local at 3–4, so the frame becomes 3A, target,
            // local, 08, 56, 00, 01, 01, then the checksum.
            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));

            cmd.Add(CalcSum(cmd.ToArray()));

            return cmd.ToArray();
        }

        public Dictionary<string, string> HandleQueryDeviceVersionResponse(byte[] data, String IDoneKey, String IDtwoKey)
        {
            Dictionary<String, String> retVal = new Dictionary<string, string>();

            if (CheckReceiceData(data, ACTION_QUERY_DEVICE_VERSION)["DataCorrect"] == "true")
            {
                // Each version is built from two single bytes as major.minor, so bytes 1 and 2 at
                // offsets 10 and 11 give "V1.2".
                String IDoneVal = "V" + BytesToUInt((byte)0, (byte)0, (byte)0, data[10]).ToString() + "." + BytesToUInt((byte)0, (byte)0, (byte)0, data[11]).ToString();
                String IDtwoVal = "V" + BytesToUInt((byte)0, (byte)0, (byte)0, data[12]).ToString() + "." + BytesToUInt((byte)0, (byte)0, (byte)0, data[13]).ToString();

                // Dictionary.Add throws if IDoneKey and IDtwoKey are equal.
                retVal.Add(IDoneKey, IDoneVal);
                retVal.Add(IDtwoKey, IDtwoVal);

                return retVal;
            }

            return null;
        }

        public byte[] GetReadDeviceContentCmd(uint TargetAddress, uint LocalAddress)
        {
            var cmdStr = "3A             08" +
                    " 50" +
                    " 00" +
                    " 01" +
                    " 01   ";

            var cmd = HexStringToByte(cmdStr).ToList();

            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));

            cmd.Add(CalcSum(cmd.ToArray()));

            return cmd.ToArray();
        }

        public List<SlaveParam> HandleReadDeviceContentResponse(byte[] data)
        {
            List<SlaveParam> retVal = new List<SlaveParam>();

            if (CheckReceiceData(data, ACTION_READ_DEVICE_CONTENT)["DataCorrect"] == "true")
            {
                // The entry count is at offset 12 and entries start at offset 15, five bytes each:
                // a one-byte slave address, then a two-byte begin address and a two-byte register
                // count, high byte first. A count of 2 reads offsets 15–19 and 20–24.
                uint num = BytesToUInt((byte)0, (byte)0, (byte)0, data[12]);
                var index = 15;
                for (int i = 0; i < num; i++)
                {
                    uint address = BytesToUInt((byte)0, (byte)0, (byte)0, data[index]);
                    uint beginAddress = BytesToUInt((byte)0, (byte)0, data[index + 1], data[index + 2]);
                    uint totalCount = BytesToUInt((byte)0, (byte)0, data[index + 3], data[index + 4]);
                    SlaveParam param = new SlaveParam();
                    param.slaveAddress = address;
                    param.slaveBeginAddress = beginAddress;
                    param.slaveRegisterSum = totalCount;
                    retVal.Add(param);
                    index += 5;
                }
                return retVal;
            }
            else return null;
        }

        public byte[] GetWriteDeviceParamCmd(uint TargetAddress, uint LocalAddress, uint Datalength, uint Mode, string ModebusRtuCmd, uint PollingSum, uint PollingDelay, uint PollingTimeout, List<uint> param)
        {
            var cmdStr = "3A             08" +
                    " 70" +
                    " 00" +
                    "    01" +
                    "                                                                                          ";

            // After the inserts below the layout is: 0 lead, 1–2 target, 3–4 local, 5 product
            // code, 6 function 0x70, 7 zero, 8 Datalength, 9 template 01, 10 Mode, 11 Modbus
            // command, 12–14 polling sum, delay and timeout. Slave entries follow from 15.
            var cmd = HexStringToByte(cmdStr).ToList();

            cmd.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmd.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmd.InsertRange(8, ULongToByte(Datalength, 1));
            cmd.InsertRange(10, ULongToByte(Mode, 1));
            
            // Pads a single hex digit such as "3" to "03" so that it converts to one byte. The
            // fixed offsets 12–14 assume the command fills exactly one byte.
            if (ModebusRtuCmd.Length == 1) 
            {
                ModebusRtuCmd = 0.ToString() + ModebusRtuCmd;
            }
            cmd.InsertRange(11, HexStringToByte(ModebusRtuCmd));
            
            cmd.InsertRange(12, ULongToByte(PollingSum, 1));
            cmd.InsertRange(13, ULongToByte(PollingDelay, 1));
            cmd.InsertRange(14, ULongToByte(PollingTimeout, 1));

            // Entries are written only when param holds whole triples. Otherwise none are added
            // and the checksum follows the timeout byte.
            if (param.Count % 3 == 0)
            {
                var index = 15;
                var j = 0;
                for (int i = 0; i < (param.Count / 3); i++)
                {
                    // Each triple (address, begin, count) is written in the same 1+2+2 byte layout
                    // that HandleReadDeviceContentResponse reads, so {1, 0, 10} fills offsets
                    // 15–19.
                    cmd.InsertRange(index, ULongToByte(param[j], 1));
                    cmd.InsertRange(index + 1, ULongToByte(param[j+1], 2));
                    cmd.InsertRange(index + 3, ULongToByte(param[j+2], 2));
                    index = index + 5;
                    j = j + 3;
                }
            }

            cmd.Add(CalcSum(cmd.ToArray()));

            return cmd.ToArray();
        }
    }

    /// <summary>
    /// One slave-table entry, as decoded from a read-device-content reply.
    /// </summary>
    public class SlaveParam
    {
        public uint slaveAddress = 0;
        public uint slaveBeginAddress = 0;
        public uint slaveRegisterSum = 0;
    }
}
