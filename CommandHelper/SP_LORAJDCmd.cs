/*
 * Builds request frames for one device type and parses its replies, in one of two wire formats
 * chosen by an isModbus flag. One format is Modbus: a one-byte address, function 03 or 0x10, a
 * register number and count, and a CRC16. The other starts with 0x3A and carries a two-byte target
 * address, a two-byte local address, product code 0x09, an action byte and a trailing CalcSum
 * checksum. Each request builder parses a hex template, inserts addresses and values at fixed
 * indexes, then appends the check bytes. The matching Handle method checks the reply and slices
 * values at fixed offsets into strings, returning null on a failed check. No state is kept between
 * calls, so the methods can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    public class SP_LORAJDCmd : BaseCmd
    {
        /// <summary>
        /// Passed to the base check for non-Modbus replies. The same 0x09 is also written literally
        /// into every non-Modbus template, so changing this field alone does not change outgoing
        /// frames.
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x09;
        public readonly byte ORDER_CODE = 0x01;


        /// <summary>
        /// The read actions 0x47, 0x56 and 0x45 are declared here but also hard-coded in the read
        /// templates. The write actions, by contrast, are inserted from these constants at index 6.
        /// </summary>
        public const int ACTION_READ_EQUIPMENT_PARAM = 0x47;

        /// <summary>
        /// 写设备参数action
        /// </summary>
        public const int ACTION_WRITE_EQUIPMENT_PARAM = 0x42;
        public const int ACTION_WRITE_DeviceAddress_PARAM = 0x43;
        public const int ACTION_WRITE_DeviceRate_PARAM = 0x44;


        public const int ACTION_READ_VERSION_PARAM = 0x56;
        public const int ACTION_READ_ADDRESS_PARAM = 0x45;
        public const int ACTION_WRITE_ADDRESS_PARAM = 0x46;

        /// <summary>
        /// Passes this device's product code to the base check. Callers read the "DataCorrect"
        /// entry of the returned map and treat anything other than "true" as a rejected reply.
        /// </summary>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }
        public bool CheckReceiceModbus(byte[] data)
        {
            // The last two bytes are taken as the received CRC, and the CRC is recomputed over
            // everything before them. The frame must hold at least two bytes for the index lookups
            // below.
            byte[] crcCode = Crc16(data.Take(data.Length - 2).ToArray());
            // The bytes are compared in the same order the builders append them: crcCode[1] first,
            // then crcCode[0]. Replies are therefore accepted only if they use that byte order.
            if (crcCode[1] == data[data.Length - 2] && crcCode[0] == data[data.Length - 1])
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取读终端发生参数的报文
        /// </summary>
        /// <param name="TargetAddress">设备地址</param>
        /// <param name="LocalAddress">操作站ID</param>
        public byte[] GetReadEquipmentCmd(uint TargetAddress, uint LocalAddress, bool isModbus)
        {
            if (isModbus)
            {
                // After the address byte is inserted at index 0, this reads 8 registers from
                // register 0x0000. That yields the 16 data bytes that
                // HandleReadEquipmentParamCmdResponse expects.
                string str = "   03 00 00 00 08      ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(0, ULongToByte((ulong)TargetAddress, 1));
                var crcCode = Crc16(cmdList.ToArray());
                cmdList.Add(crcCode[1]);
                cmdList.Add(crcCode[0]);
                return cmdList.ToArray();
            }
            else
            {
                // From template bytes 3A 09 47 00 01 00, inserting the target at 1 and then the
                // local address at 3 gives 3A T T L L 09 47 00 01 00, plus a sum byte: 11 bytes in
                // all. The second insert relies on the target already filling indexes 1–2.
                string str = "3A             09 47 00 01 00    ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(1, ULongToByte((ulong)TargetAddress, 2));
                cmdList.InsertRange(3, ULongToByte((ulong)LocalAddress, 2));
                // The checksum covers the whole frame, including the 0x3A start byte, and is
                // appended last.
                cmdList.Add(CalcSum(cmdList.ToArray()));
                return cmdList.ToArray();
            }
        }
        /// <summary>
        /// 误码率
        /// 当前时刻误码率
        /// 最大误码率
        /// 距地面高度
        /// 写USB流量（MKb）
        /// 读USB流量（MKb）
        /// Flash读操作次数
        /// Flash写操作次数
        /// RAM剩余空间
        /// Flash剩余量
        /// 外电压V
        /// 内电压V
        /// LORA上行流量
        /// LORA下行流量
        /// </summary>
        public List<string> HandleReadEquipmentParamCmdResponse(byte[] data,bool Ismodbus)
        {
            List<string> resultList = new List<string>();
            byte[] valueCode;
            if (Ismodbus)
            {
                if (CheckReceiceModbus(data))
                {
                    // Skip(3) drops the address, function code and byte count; the 16 bytes are
                    // the eight requested registers. A reply too short to supply all 16 gives
                    // null.
                    valueCode = data.Skip(3).Take(16).ToArray();
                    if (valueCode.Length < 16)
                        return null;
                }
                else
                    return null;
            }
            else
            {
                // The header fills indexes 0–9, the same layout the request builders produce, so
                // the values start at offset 10. Fourteen one-byte values are taken.
                if (CheckReceiceData(data, ACTION_READ_EQUIPMENT_PARAM)["DataCorrect"] == "true")
                    valueCode = data.Skip(10).Take(14).ToArray();
                else
                    return null;
            }
            // The first twelve fields are one byte each in both formats.
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[0]).ToString());    //误码率
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[1]).ToString());   //当前时刻误码率
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[2]).ToString());   //最大误码率
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[3]).ToString());   //距地面高度
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[4]).ToString());   //写USB流量（MKb）
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[5]).ToString());   //读USB流量（MKb）
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[6]).ToString());    //Flash读操作次数
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[7]).ToString());   //Flash写操作次数
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[8]).ToString());   //RAM剩余空间
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[9]).ToString());    //Flash剩余量
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[10]).ToString());    //外电压V
            resultList.Add(BytesToUInt(0, 0, 0, valueCode[11]).ToString());    //内电压V
            // The two LORA traffic fields depend on the format. In a Modbus reply they are two
            // bytes each (indexes 12–15); otherwise they are one byte each (indexes 12 and 13).
            // The list has 14 entries either way.
            if (Ismodbus)
            {
                resultList.Add(BytesToUInt(0, 0, valueCode[12], valueCode[13]).ToString());   //LORA上行流量
                resultList.Add(BytesToUInt(0, 0, valueCode[14], valueCode[15]).ToString());  //LORA下行流量
            }
            else
            {
                resultList.Add(BytesToUInt(0, 0, 0, valueCode[12]).ToString());   //LORA上行流量
                resultList.Add(BytesToUInt(0, 0, 0, valueCode[13]).ToString());  //LORA下行流量
            }
            return resultList;
        }

        /// <summary>
        /// 获取写设备参数的报文
        /// </summary>
        /// <param name="TargetAddress">设备地址</param>
        /// <param name="LocalAddress">操作站ID</param>
        public byte[] HandWriteEquipmentParamCmdResponse(uint TargetAddress, uint LocalAddress, List<uint> StateList,bool isModbus)
        {
            if (isModbus)
            {
                // Writes 6 registers (function 0x10) starting at register 0, with a byte count of
                // 0x0C (12). Each StateList entry is inserted as one byte at index 7+i, so 12
                // entries fill the declared byte count before the CRC.
                string str = "   10 00 00 00 06 0C                                          ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(0, ULongToByte((ulong)TargetAddress, 1));
                for (int i = 0; i < StateList.Count(); i++)
                {
                    cmdList.InsertRange(7 + i, ULongToByte((ulong)StateList[i], 1));
                }
                var crcCode = Crc16(cmdList.ToArray());
                cmdList.Add(crcCode[1]);
                cmdList.Add(crcCode[0]);
                return cmdList.ToArray();
            }
            else
            {
                // After the target, local address and action (at index 6) are inserted, the
                // template's 00 0D 00 sits at indexes 7–9. The state bytes then follow from index
                // 10 in list order.
                string str = "3A             09    00 0D 00                                       ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(1, ULongToByte((ulong)TargetAddress, 2));
                cmdList.InsertRange(3, ULongToByte((ulong)LocalAddress, 2));
                cmdList.InsertRange(6, ULongToByte((ulong)ACTION_WRITE_EQUIPMENT_PARAM, 1));
                for (int i = 0; i < StateList.Count(); i++)
                {
                    cmdList.InsertRange(10 + i, ULongToByte((ulong)StateList[i], 1));
                }
                cmdList.Add(CalcSum(cmdList.ToArray()));
                return cmdList.ToArray();
            }
        }
        /// <summary>
        /// In Modbus, routeNum is written as two bytes to register 0x0006. The other format uses
        /// action 0x43 and reserves only one byte for it, at index 10.
        /// </summary>
        public byte[] HandWriteRouteCmdResponse(uint TargetAddress, uint LocalAddress,uint routeNum, bool isModbus)
        {
            if (isModbus)
            {
                string str = "   10 00 06 00 01 02            ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(0, ULongToByte((ulong)TargetAddress, 1));
                cmdList.InsertRange(7, ULongToByte((ulong)routeNum, 2));
                var crcCode = Crc16(cmdList.ToArray());
                cmdList.Add(crcCode[1]);
                cmdList.Add(crcCode[0]);
                return cmdList.ToArray();
            }
            else
            {
                string str = "3A             09    00 02 00      ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(1, ULongToByte((ulong)TargetAddress, 2));
                cmdList.InsertRange(3, ULongToByte((ulong)LocalAddress, 2));
                cmdList.InsertRange(6, ULongToByte((ulong)ACTION_WRITE_DeviceAddress_PARAM, 1));
                cmdList.InsertRange(10, ULongToByte((ulong)routeNum, 1));
                cmdList.Add(CalcSum(cmdList.ToArray()));
                return cmdList.ToArray();
            }
        }
        /// <summary>
        /// Same layout as HandWriteRouteCmdResponse, but it targets register 0x0007 in Modbus and
        /// uses action 0x44 otherwise.
        /// </summary>
        public byte[] HandWriteRateCmdResponse(uint TargetAddress, uint LocalAddress, uint routeNum, bool isModbus)
        {
            if (isModbus)
            {
                string str = "   10 00 07 00 01 02            ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(0, ULongToByte((ulong)TargetAddress, 1));
                cmdList.InsertRange(7, ULongToByte((ulong)routeNum, 2));
                var crcCode = Crc16(cmdList.ToArray());
                cmdList.Add(crcCode[1]);
                cmdList.Add(crcCode[0]);
                return cmdList.ToArray();
            }
            else
            {
                string str = "3A             09    00 02 00      ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(1, ULongToByte((ulong)TargetAddress, 2));
                cmdList.InsertRange(3, ULongToByte((ulong)LocalAddress, 2));
                cmdList.InsertRange(6, ULongToByte((ulong)ACTION_WRITE_DeviceRate_PARAM, 1));
                cmdList.InsertRange(10, ULongToByte((ulong)routeNum, 1));
                cmdList.Add(CalcSum(cmdList.ToArray()));
                return cmdList.ToArray();
            }
        }

        /// <summary>
        /// 获取读版本号的报文
        /// </summary>
        /// <param name="TargetAddress">设备地址</param>
        /// <param name="LocalAddress">操作站ID</param>
        public byte[] GetReadVersionCmd(uint TargetAddress, uint LocalAddress, bool isModbus)
        {
            if (isModbus)
            {
                // Reads two registers starting at 0x0008, which gives the four version bytes that
                // HandleReadVersionParamCmdResponse formats.
                string str = "   03 00 08 00 02      ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(0, ULongToByte((ulong)TargetAddress, 1));
                var crcCode = Crc16(cmdList.ToArray());
                cmdList.Add(crcCode[1]);
                cmdList.Add(crcCode[0]);
                return cmdList.ToArray();
            }
            else
            {
                string str = "3A             09 56 00 01 00   ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(1, ULongToByte((ulong)TargetAddress, 2));
                cmdList.InsertRange(3, ULongToByte((ulong)LocalAddress, 2));
                cmdList.Add(CalcSum(cmdList.ToArray()));
                return cmdList.ToArray();
            }
        }
        /// <summary>
        /// Returns two strings, or null when the reply fails its check. Both formats carry four
        /// one-byte version parts, read from offset 3 (Modbus) or 10.
        /// </summary>
        public List<string> HandleReadVersionParamCmdResponse(byte[] data, bool isModbus)
        {
            if (isModbus)
            {
                if (CheckReceiceModbus(data))
                {
                    List<string> resultList = new List<string>();

                    var valueCode = data.Skip(3).Take(4).ToArray();
                    string value1 = "";  //厂家版本
                    string value2 = "";  //设备固件版本
                    // Each version joins two bytes as major and minor. For example, bytes 1, 2, 3,
                    // 4 give "V1.2" and "V3.4".
                    value1 = "V" + BytesToUInt(0, 0, 0, valueCode[0]) + "." + BytesToUInt(0, 0, 0, valueCode[1]);
                    value2 = "V" + BytesToUInt(0, 0, 0, valueCode[2]) + "." + BytesToUInt(0, 0, 0, valueCode[3]);
                    resultList.Add(value1);
                    resultList.Add(value2);

                    return resultList;
                }
                else
                    return null;
            }
            else
            {
                if (CheckReceiceData(data, ACTION_READ_VERSION_PARAM)["DataCorrect"] == "true")
                {
                    List<string> resultList = new List<string>();

                    var valueCode = data.Skip(10).Take(4).ToArray();
                    string value1 = "";  //厂家版本
                    string value2 = "";  //设备固件版本
                    value1 = "V" + BytesToUInt(0, 0, 0, valueCode[0]) + "." + BytesToUInt(0, 0, 0, valueCode[1]);
                    value2 = "V" + BytesToUInt(0, 0, 0, valueCode[2]) + "." + BytesToUInt(0, 0, 0, valueCode[3]);
                    resultList.Add(value1);
                    resultList.Add(value2);

                    return resultList;
                }
                else
                    return null;
            }
        }
        /// <summary>
        /// 获取终端地址
        /// </summary>
        public byte[] GetReadAddressCmd(uint TargetAddress, uint LocalAddress, bool isModbus)
        {
            if (isModbus)
            {
                // Reads the single register 0x000A, which gives two data bytes.
                // HandWriteAddressParamCmdResponse writes that same register.
                string str = "   03 00 0A 00 01      ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(0, ULongToByte((ulong)TargetAddress, 1));
                var crcCode = Crc16(cmdList.ToArray());
                cmdList.Add(crcCode[1]);
                cmdList.Add(crcCode[0]);
                return cmdList.ToArray();
            }
            else
            {
                string str = "3A             09 45 00 01 00   ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(1, ULongToByte((ulong)TargetAddress, 2));
                cmdList.InsertRange(3, ULongToByte((ulong)LocalAddress, 2));
                cmdList.Add(CalcSum(cmdList.ToArray()));
                return cmdList.ToArray();
            }
        }
        /// <summary>
        /// Both branches return two entries, or null on a failed check. The first entry is always
        /// the two bytes combined into the node address.
        /// </summary>
        public List<string> HandleReadAddressParamCmdResponse(byte[] data, bool isModbus)
        {
            if (isModbus)
            {
                if (CheckReceiceModbus(data))
                {
                    List<string> resultList = new List<string>();

                    var valueCode = data.Skip(3).Take(2).ToArray();
                    resultList.Add(BytesToUInt(0, 0, valueCode[0], valueCode[1]).ToString());   //节点地址
                    resultList.Add(BytesToUInt(0, 0, 0, valueCode[1]).ToString());   //节点地址

                    return resultList;
                }
                else
                    return null;
            }
            else
            {
                if (CheckReceiceData(data, ACTION_READ_ADDRESS_PARAM)["DataCorrect"] == "true")
                {
                    List<string> resultList = new List<string>();

                    // The non-Modbus reply carries three bytes: a two-byte node address followed
                    // by a one-byte route number.
                    var valueCode = data.Skip(10).Take(3).ToArray();
                    resultList.Add(BytesToUInt(0, 0, valueCode[0], valueCode[1]).ToString());   //节点地址
                    resultList.Add(BytesToUInt(0, 0, 0, valueCode[2]).ToString());   //路由号

                    return resultList;
                }
                else
                    return null;
            }
        }
        /// <summary>
        /// In Modbus, the two-byte address is written to register 0x000A. The other format uses
        /// action 0x46 and also gives the address two bytes, starting at index 10.
        /// </summary>
        public byte[] HandWriteAddressParamCmdResponse(uint TargetAddress, uint LocalAddress, uint address, bool isModbus)
        {
            if (isModbus)
            {
                string str = "   10 00 0A 00 01 02             ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(0, ULongToByte((ulong)TargetAddress, 1));
                cmdList.InsertRange(7, ULongToByte((ulong)address, 2));
                var crcCode = Crc16(cmdList.ToArray());
                cmdList.Add(crcCode[1]);
                cmdList.Add(crcCode[0]);
                return cmdList.ToArray();
            }
            else
            {
                string str = "3A             09    00 03 00         ";
                var cmdList = HexStringToByte(str).ToList();
                cmdList.InsertRange(1, ULongToByte((ulong)TargetAddress, 2));
                cmdList.InsertRange(3, ULongToByte((ulong)LocalAddress, 2));
                cmdList.InsertRange(6, ULongToByte((ulong)ACTION_WRITE_ADDRESS_PARAM, 1));
                cmdList.InsertRange(10, ULongToByte((ulong)address, 2));
                cmdList.Add(CalcSum(cmdList.ToArray()));
                return cmdList.ToArray();
            }
        }
    }
}
