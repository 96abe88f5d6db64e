/*
 * Builds request frames and parses reply frames for a serial device protocol, with
 * SP_ANWG_LORA100ACmd extending BaseCmd. Each request method starts from a hex template. It
 * inserts the two-byte target and local addresses, a function code and any payload at fixed
 * indexes, then appends a CalcSum byte over the whole frame. Each reply method first passes the
 * data through CheckReceiceData with the expected function code and this class's product code. It
 * then reads fields at fixed offsets, returning null or a negative code when that check fails.
 * Nothing changes between calls apart from the arguments.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CommandHelper
{
    /// <summary>
    /// SP_ANWG_LORA100A协议指令生成响应类
    /// </summary>
    public class SP_ANWG_LORA100ACmd : BaseCmd
    {
        /// <summary>
        /// Passed to the base receive check as the expected product code; the send templates carry
        /// their own literal byte at index 5, which is 05 in most frames and 0A in the route and
        /// test frames.
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x05;
        public readonly byte ORDER_CODE = 0x01;

        public const int ACTION_READ_ONLINE_PARAM = 0x3F;//在线测试命令
        public const int ACTION_WRITE_ONLINE_PARAM = 0x21;
        public const int ACTION_READ_STATE_PARAM = 0x4F;
        public const int ACTION_WRITE_STATE_PARAM = 0x6F;
        public const int ACTION_READ_EQUIPMENT_PARAM = 0x56;
        public const int ACTION_READ_DeviceAddress_PARAM = 0x50;
        public const int ACTION_WRITE_DeviceAddress_PARAM = 0x70;
        /// <summary>
        /// Shares the value 0x70 with ACTION_WRITE_DeviceAddress_PARAM, so a reply checked against
        /// this code is accepted for either command.
        /// </summary>
        public const int ACTION_WRITE_CONFIGURATION_PARAM = 0x70;//写配置命令

       

        ///--------------------------所有命令接收解析--------------------------------
        /// <summary>
        /// 串口收到的数据校验
        /// </summary>
        /// <param name="data"></param>
        /// <param name="expectFuntionCode"> 期待的功能码</param>
        /// <returns></returns>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            // Supplies PRODUCT_CODE so callers choose only the function code; leaving
            // expectFuntionCode null passes null on to the base check.
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }

        //---------------------------------------------------------------------------



        //-------------------------------在线判断----------------------------------

        /// <summary>
        /// 读在线状态,得到指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadOnLineCmd(uint TargetAddress, uint LocalAddress)
        {
            // After the three insertions the template bytes 3A 05 00 01 01 become 3A T T L L 05 3F
            // 00 01 01 plus the sum, 11 bytes in all, with the target at 1 and 2, the local
            // address at 3 and 4, and the function code at 6.
            string hexstring = "3A             05    00 01 01    ";
            List<byte> list = HexStringToByte(hexstring).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            // Insertion order matters: each index counts the bytes inserted before it, so the
            // local address lands after the two target bytes and the code at 6 lands just after
            // the 05.
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(ACTION_READ_ONLINE_PARAM,1));
            // CalcSum covers every byte before it, including the 3A head, so it must be appended
            // after all insertions or the sum would miss them.
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        //---------------------------------------------------------------------


        //-----------------------------读写状态命令---------------------------------
        public byte[] GetReadStateCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same layout as the online read, with 0x4F at index 6.
            string hexstring = "3A             05    00 01 01    ";
            List<byte> list = HexStringToByte(hexstring).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(ACTION_READ_STATE_PARAM, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }


        public int HandStateCmdResponse(byte[] data)
        {
            // Negative results are kept apart from a real value: -3 when the check fails, and -1
            // or -2 for a reply whose flag byte is not 1.
            if (CheckReceiceData(data, (byte)ACTION_READ_STATE_PARAM)["DataCorrect"] == "true")
            {
                // Takes the two bytes at indexes 9 and 10 of the reply, a flag followed by a
                // value.
                byte[] inner = data.Skip(9).Take(2).ToArray();
                if (inner[0] == 1)
                {
                    // A flag of 1 returns the second byte through BytesToUInt, turned to text and
                    // parsed back to int.
                    return int.Parse(BytesToUInt(0, 0, 0, inner[1]).ToString());
                }
                else
                {
                    // With any other flag, 0xFF in the second byte gives -1 and every other byte
                    // gives -2.
                    if (inner[1] == 0xFF)
                    {
                        return (-1);
                    }
                    else { return (-2); }
                }
            }
            else
            {
                return (-3);
            }
        }

        //-----------------------------------------------------------------


        //-----------------------------写状态命令---------------------------------
        public byte[] HandWriteStateCmdResponse(uint TargetAddress, uint LocalAddress, uint xh)
        {
            // Template 3A 05 00 02 01 becomes 3A T T L L 05 6F 00 02 01, then xh as one byte at
            // index 10 after the 01, then the sum, 12 bytes in all.
            string hexstring = "3A             05    00 02 01      ";
            List<byte> list = HexStringToByte(hexstring).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(ACTION_WRITE_STATE_PARAM, 1));
            list.InsertRange(10, ULongToByte(xh, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }
        //-------------------------------------------------------------------




        //-----------------------------读设备参数命令----------------------------

        public byte[] GetReadEquipmentCmd(uint TargetAddress, uint LocalAddress)
        {
            // The function code 0x56 is already in the template at index 2; after the address
            // insertions it moves to index 6, matching the other frames.
            string hexstring = "3A             05 56 00 01 01    ";
            List<byte> list = HexStringToByte(hexstring).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }


        public List<string> HandleReadEquipmentParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, (byte)ACTION_READ_EQUIPMENT_PARAM)["DataCorrect"] == "true")
            {
                List<string> returnData = new List<string>();
                // Six single bytes from index 10, one string per byte in the order of the comments
                // below.
                byte[] inner = data.Skip(10).Take(6).ToArray();
                returnData.Add(BytesToUInt(0, 0, 0, inner[0]).ToString());//"系统板代码"
                returnData.Add(BytesToUInt(0, 0, 0, inner[1]).ToString());//"系统板版本"
                returnData.Add(BytesToUInt(0, 0, 0, inner[2]).ToString());//"内功放代码"
                returnData.Add(BytesToUInt(0, 0, 0, inner[3]).ToString());//"内功放版本"
                returnData.Add(BytesToUInt(0, 0, 0, inner[4]).ToString());//"射频组件代码"
                returnData.Add(BytesToUInt(0, 0, 0, inner[5]).ToString());//"射频组件版本"
                return returnData;
            }
            else
            {
                // Returns null, not an empty list, when the check fails, so callers must test for
                // null before reading fields.
                return null;
            }
        }


        //-------------------------------------------------------------------



        //-----------------------------读终端设备地址---------------------------------
        public byte[] GetReadDeviceAddressCmd(uint TargetAddress, uint LocalAddress)
        {
            string hexstring = "3A             05    00 01 01    ";
            List<byte> list = HexStringToByte(hexstring).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(ACTION_READ_DeviceAddress_PARAM, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        public List<string> HandleReadDeviceAddressCmdResponse(byte[] data)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (CheckReceiceData(data, (byte)ACTION_READ_DeviceAddress_PARAM)["DataCorrect"] == "true")
            {
                List<string> returnData = new List<string>();
                // Twelve bytes from index 10 are read as six pairs, and each pair is joined
                // through BytesToUInt into one number; for example, bytes 10 and 11 give the first
                // serial.
                byte[] inner = data.Skip(10).Take(12).ToArray();
                returnData.Add(BytesToUInt(0, 0, inner[0], inner[1]).ToString());//序列号1
                returnData.Add(BytesToUInt(0, 0, inner[2], inner[3]).ToString());//序列号2
                returnData.Add(BytesToUInt(0, 0, inner[4], inner[5]).ToString());//序列号3
                returnData.Add(BytesToUInt(0, 0, inner[6], inner[7]).ToString());//序列号4
                returnData.Add(BytesToUInt(0, 0, inner[8], inner[9]).ToString());//序列号5
                returnData.Add(BytesToUInt(0, 0, inner[10], inner[11]).ToString());//序列号6
                
                return returnData;
            }
            else
            {
                // Null signals a failed check, as in the equipment read.
                return null;
            }
        }
        //-----------------------------------------------------------------

        //-----------------------------写终端设备地址---------------------------------
        public byte[] HandWriteDeviceAddressCmdResponse(uint TargetAddress, uint LocalAddress,uint Serial1 ,uint Serial2 ,uint Serial3,uint Serial4 ,uint Serial5 ,uint Serial6)
        {
            // Frame: 3A T T L L 05 70 00 0D 01, then Serial1 to Serial6 as two bytes each at
            // indexes 10 to 21, then the sum, 23 bytes in all.
            string hexstring = "3A             05    00 0D 01                                       ";
            List<byte> list = HexStringToByte(hexstring).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(ACTION_WRITE_DeviceAddress_PARAM, 1));
            // Each serial goes two positions after the previous one, so they follow in argument
            // order; changing a width here would shift every later index.
            list.InsertRange(10, ULongToByte(Serial1, 2));
            list.InsertRange(12, ULongToByte(Serial2, 2));
            list.InsertRange(14, ULongToByte(Serial3, 2));
            list.InsertRange(16, ULongToByte(Serial4, 2));
            list.InsertRange(18, ULongToByte(Serial5, 2));
            list.InsertRange(20, ULongToByte(Serial6, 2));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        //-------------------------------------------------------------------
        public byte[] HandWriteSingleDeviceAddressCmdResponse(uint TargetAddress, uint LocalAddress, uint Serial)
        {
            // Like the six-serial write but with 00 02 02 and one serial written as a single byte
            // at index 10, 12 bytes in all.
            string hexstring = "3A             05    00 02 02      ";
            List<byte> list = HexStringToByte(hexstring).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(ACTION_WRITE_DeviceAddress_PARAM, 1));
            list.InsertRange(10, ULongToByte(Serial, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        //-------------------------------------------------------------------
        public byte[] HandWriteRouteCmdResponse(uint TargetAddress, uint LocalAddress, uint routeNum)
        {
            // Uses 0A at index 5 instead of 05 and the same 0x70 code, followed by 00 02 07 and
            // routeNum as one byte at index 10.
            string hexstring = "3A             0A    00 02 07                                       ";
            List<byte> list = HexStringToByte(hexstring).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(ACTION_WRITE_DeviceAddress_PARAM, 1));
            list.InsertRange(10, ULongToByte(routeNum, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }


        //-----------------------------写终端设备地址结束---------------------------------
        public byte[] HandWriteOverDeviceAddressCmdResponse(uint TargetAddress, uint LocalAddress)
        {
            // The payload 00 02 03 01 after the 0x70 code is fixed, and only the sum follows it,
            // so the frame is 12 bytes.
            string hexstring = "3A             05    00 02 03 01   ";
            List<byte> list = HexStringToByte(hexstring).ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(ACTION_WRITE_DeviceAddress_PARAM, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        //--------------------------------

        public byte[] GetTestCmd(uint TargetAddress, uint LocalAddress)
        {
            
            // Both the product byte 0A and the code 0x21, the value of ACTION_WRITE_ONLINE_PARAM,
            // are in the template, so only the addresses are inserted, giving 3A T T L L 0A 21 00
            // 01 03 plus the sum, 11 bytes.
            string hexstring = "3A             0A 21 00 01 03 ";
            List<byte> list = HexStringToByte(hexstring).ToList();        
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }
    }
}
