/*
 * Builds and parses the byte frames of a device configuration protocol, and also holds string,
 * number and hex conversion helpers. Each Get…Cmd method starts from a short hex template. It
 * inserts the two-byte target and local addresses and a function code at fixed positions, appends
 * any parameter bytes, and ends with a checksum over every earlier byte. Each Handle…Response
 * method first calls CheckReceiceData, which validates the reply against the expected function
 * code and PRODUCT_CODE. It then reads the parameters from byte 10 onward and returns them under a
 * key the caller chooses, or returns null. EsdDeviceParam and MountParam carry the values for the
 * multi-byte reads and writes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

namespace CommandHelper
{
    /// <summary>
    /// All frames built here share one layout. Byte 0 is 3A, bytes 1–2 are the target address,
    /// bytes 3–4 are the local address, and byte 5 comes from the template (03 or 0C). Byte 6 is
    /// the function code and byte 7 is 00. Byte 8 counts the bytes from index 9 up to the checksum.
    /// Byte 9 is a selector, parameters start at byte 10, and the checksum is last. For example,
    /// the RF write has count 04: selector 07 plus three values.
    /// </summary>
    public class SOLLEVEX_JD_Cmd : BaseCmd
    {
        /// <summary>
        /// Passed to the base validation for every reply handled in this class.
        /// </summary>
        public readonly byte PRODUCT_CODE = 3;

        //功能码
        public const int ACTION_READ_RF_MOUNT_LORACHANNEL_LORARATE_PARAM = 0x50;
        /// <summary>
        /// Shared by the writes with selectors 07, 08, 03 and 0D. It is also used for the
        /// parameterless frames with selectors 01 (save) and 02 (recover).
        /// </summary>
        public const int ACTION_WRITE_RF_MOUNT_LORACHANNEL_LORARATE_SAVEDATA_PARAM = 0x70;

        /// <summary>
        /// The ESD pair uses selector 01 and a 15-byte payload.
        /// </summary>
        public const int ACTION_READ_ESD_DEVICE_PARAM = 0x4a;
        public const int ACTION_WRITE_ESD_DEVICE_PARAM = 0x6a;

        /// <summary>
        /// The LoRa model pair uses selector 09 and a 2-byte payload.
        /// </summary>
        public const int ACTION_READ_LORA_MODEL = 0x4c;
        public const int ACTION_WRITE_LORA_MODEL = 0x6c;

        //读取相关状态
        public const int ACTION_READ_TEST = 0x21;
        /// <summary>
        /// Adds PRODUCT_CODE to the base check. Every handler here reads the "DataCorrect" entry of
        /// the result and goes on only when it equals the string "true".
        /// </summary>
        public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            var result = base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
            
            return result;
        }

        #region LORA信道等参数(读写)
        //*读LORA信道等参数（串口标识2）*;
        //协议基本格式;
        //帧头(1)+24(2)+25（2）+功能码+数据长度
        //                   +数据+校验(CRC)//
        //功能标识:读   功能码:0x50
        //下面为完整的读RF、载波、LORA基础参数指令帧（不包含字头字尾）
        //11 00 09 14 50 00 
        //数据格式：
        //3A 24;25 01 07 50 00 AA  //读取RF、载波、信道、速率基础参数
        //3A 24;25 0C 01 03 50 00 BD  //读取LORA信道
        //3A 24;25 0C 01 0D 50 00 C7  //读取LORA速率
        //共16个字节，协议解析内容如下：(字符和数据间均无间隔,该格式中已剔除LORA无线通信无关字段，如波特率数据、数据格式等)
        //* 数据内容 *;
        //数据内容
        //0x3A			    1字节	最大发送数据长度 -- 3A
        //0x24			    1字节	24帧头
        //0x25			    1字节	25帧头
        //0x00    0x01 	2字节	目标地址，（此处举例：请正确填写对应电器盒地址）
        //0x00    0x09 	2字节	本地地址
        //0x50			    1字节	功能码50读
        //                         数据长度为0
        //                         数据为空
        //CRC		        1字节	CRC校验值, 取前N-1字节和的低字节
        public byte[] GetReadRFParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // The inserts below assume this template parses to the five bytes 3A 03 00 01 07.
            // After them the frame is 3A T T L L 03 50 00 01 07 plus the checksum, so the count
            // byte 01 covers only the selector 07.
            var cmdstr = "3A " +
                "             " +
                "03 " + "   " +
                "00 01 07" + "   ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            // Order matters because each insert shifts later bytes. Target at 1, then local at 3,
            // then function code at 6 leaves the template's 03 at index 5. Reordering these calls
            // would misplace fields.
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_READ_RF_MOUNT_LORACHANNEL_LORARATE_PARAM, 1));
            // The checksum is taken over every byte already in the list, so it must be the final
            // step after all inserts.
            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        /// <summary>
        /// Returns the three parameter bytes as one decimal, comma-separated string.
        /// </summary>
        public Dictionary<string, string> HandleReadRFParamCmdResponse(byte[] data, string RFParamKey)
        {
            var dic = new Dictionary<string, string>();

            if (CheckReceiceData(data, (byte)ACTION_READ_RF_MOUNT_LORACHANNEL_LORARATE_PARAM)["DataCorrect"] == "true")
            {
                // Byte 10 is where parameters start in this layout, after the selector at byte 9.
                var paramData = data.Skip(10).Take(3).ToArray();
                // Skip/Take/ToArray never yield null. A reply shorter than 13 bytes gives fewer
                // than three values and ends in null.
                if (paramData != null && paramData.Count() < 3) return null;  //全参数为3字节

                // Adding a byte to a string writes it in decimal, so bytes 01 17 05 become
                // "1,23,5".
                var paramDesc = paramData[0] + "," + paramData[1] + "," + paramData[2];

                dic.Add(RFParamKey, paramDesc);

                return dic;
            }
            else
                return null;
        }
        /// <summary>
        /// The count 04 in the template is the selector 07 plus RFSwitch, RFChannel and RFPower.
        /// Each value is sent as one byte.
        /// </summary>
        public byte[] GetWriteRFParamCmd(uint TargetAddress, uint LocalAddress, uint RFSwitch, uint RFChannel, uint RFPower)
        {
            var cmdstr = "3A " +
                "             " +
                "03 " + "   " +
                "00 04 07 " +
                "             ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_WRITE_RF_MOUNT_LORACHANNEL_LORARATE_SAVEDATA_PARAM, 1));
            // After the three header inserts the list holds exactly 10 bytes. Inserting at 10, 11
            // and 12 therefore appends the values in order.
            cmdlist.InsertRange(10, ULongToByte(RFSwitch, 1));
            cmdlist.InsertRange(11, ULongToByte(RFChannel, 1));
            cmdlist.InsertRange(12, ULongToByte(RFPower, 1));
            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码

            var desc = ByteToHexString(cmdlist.ToArray());
            return cmdlist.ToArray();
        }
        #endregion

        #region 挂载设备参数 6字节(读写)
        /// <summary>
        /// 读挂载设备参数   读单片机组号和地址  挂载设备参数（挂载子站个数、挂载子站种类、服务器连接方式、连接地址（STM32中ESP8266固件延时重启时间）
        /// 读协议 01
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadMountCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same function code as the RF read. Selector 08 picks the mount parameters instead.
            var cmdstr = "3A " +
                "             " +
                "03 " + "   " +
                "00 01 08" + "   ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_READ_RF_MOUNT_LORACHANNEL_LORARATE_PARAM, 1));
            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        /// <summary>
        /// Decodes ten bytes into one MountParam stored under the given key.
        /// </summary>
        public Dictionary<string, MountParam> HandleReadMountCmdResponse(byte[] data, string MountParamKey)
        {
            var dic = new Dictionary<string, MountParam>();

            if (CheckReceiceData(data, (byte)ACTION_READ_RF_MOUNT_LORACHANNEL_LORARATE_PARAM)["DataCorrect"] == "true")
            {
                // Ten bytes starting at byte 10. A reply shorter than 20 bytes returns null on the
                // next line.
                var MountParamdata = data.Skip(10).Take(10).ToArray();
                if (MountParamdata != null && MountParamdata.Count() < 10) return null;  //全参数为10字节

                var mountparam = new MountParam();
                mountparam.Protocol = MountParamdata[0];
                // Stored in tenths, so a byte of 25 becomes 2.5.
                mountparam.CycleTime = MountParamdata[1] / 10f;
                mountparam.CommInterface = MountParamdata[2];
                mountparam.CommMothed = MountParamdata[3];
                // PollDelay and PollReceive are stored in hundredths, so a byte of 50 becomes 0.5.
                mountparam.PollDelay = MountParamdata[4] / 100f;
                mountparam.PollReceive = MountParamdata[5] / 100f;
                mountparam.BaudRate = MountParamdata[6];
                mountparam.CheckDigit = MountParamdata[7];
                mountparam.DataBits = MountParamdata[8];
                mountparam.StopBits = MountParamdata[9];
                dic.Add(MountParamKey, mountparam);

                return dic;
            }
            else
                return null;
        }
        /// <summary>
        /// The count 0B (11) is the selector 08 plus ten parameter bytes. They are written in the
        /// same order the read handler decodes them.
        /// </summary>
        public byte[] GetWriteMountCmd(uint TargetAddress, uint LocalAddress, MountParam MountParamvalues)
        {
            var cmdstr = "3A " +
                "             " +
                "03 " + "   " +
                "00 0B 08 " +
                "             ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_WRITE_RF_MOUNT_LORACHANNEL_LORARATE_SAVEDATA_PARAM, 1));
            cmdlist.InsertRange(10, ULongToByte(MountParamvalues.Protocol, 1));
            // Reverses the read scaling: a CycleTime of 2.5 becomes Math.Round(25.0) = 25. The
            // result must fit in the single byte requested.
            cmdlist.InsertRange(11, ULongToByte((uint)Math.Round(MountParamvalues.CycleTime * 10), 1));
            cmdlist.InsertRange(12, ULongToByte(MountParamvalues.CommInterface, 1));
            cmdlist.InsertRange(13, ULongToByte(MountParamvalues.CommMothed, 1));
            // Hundredths again: a PollDelay of 0.35 becomes 35.
            cmdlist.InsertRange(14, ULongToByte((uint)Math.Round(MountParamvalues.PollDelay * 100), 1));
            cmdlist.InsertRange(15, ULongToByte((uint)Math.Round(MountParamvalues.PollReceive * 100), 1));
            cmdlist.InsertRange(16, ULongToByte(MountParamvalues.BaudRate, 1));
            cmdlist.InsertRange(17, ULongToByte(MountParamvalues.CheckDigit, 1));
            cmdlist.InsertRange(18, ULongToByte(MountParamvalues.DataBits, 1));
            cmdlist.InsertRange(19, ULongToByte(MountParamvalues.StopBits, 1));
            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        #endregion

        #region 网关轮询设备参数 15字节(读写)
        //读网关轮询设备参数   读设备参数（串口标识0）  网关轮询设备参数（路灯（0/1）、开始地址（0-255）、结束地址（0-255）、节目终端（0/1）、开始地址（Z1-Z255）、结束地址（Z1-Z255）、路灯终端（2/3）、开始地址（-999-999）、结束地址（-999-999）、灵动灯柱（4/5）、开始地址（01-255）、结束地址（01-255）、路灯终端（6/7）、开始地址（00-255）、结束地址（00-255））
        /// <summary>
        /// 读电器盒轮询设备参数   不分类型轮询 路灯终端（0/1）、开始地址（000-999）、结束地址（000-999）、节目终端（(2/3）、开始地址（Z001-Z255）、结束地址（Z001-Z255）、称重终端（4/5）、
        ///     开始地址（000-999）、结束地址（000-999）、灵动灯柱（6/7）、开始地址（001-255）、结束地址（001-255）、环境监测终端（8/9）、开始地址（000-255）、结束地址（000-255）
        /// 读协议 01
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadEsdDeviceParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Read of the ESD polling table, using function 0x4a and selector 01.
            var cmdstr = "3A " +
                "             " +
                "03 " + "   " +
                "00 01 01" + "   ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_READ_ESD_DEVICE_PARAM, 1));
            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        /// <summary>
        /// The reply holds five polling groups of three bytes each: type, start address and end
        /// address.
        /// </summary>
        public Dictionary<string, List<EsdDeviceParam>> HandleReadEsdDeviceParamCmdResponse(byte[] data, string EsdDeviceParamKey)
        {
            var dic = new Dictionary<string, List<EsdDeviceParam>>();

            if (CheckReceiceData(data, (byte)ACTION_READ_ESD_DEVICE_PARAM)["DataCorrect"] == "true")
            {
                // All 15 bytes are required; a reply shorter than 25 bytes returns null.
                var EsdDeviceParamdata = data.Skip(10).Take(15).ToArray();
                if (EsdDeviceParamdata != null && EsdDeviceParamdata.Count() < 15) return null;  //全参数为15字节

                var EsdDeviceParamdesc = new List<EsdDeviceParam>();

                // Group n (counting from 0) uses bytes 3n, 3n+1 and 3n+2 of the payload.
                var EsdDeviceParam1 = new EsdDeviceParam();
                EsdDeviceParam1.PollingType = EsdDeviceParamdata[0];
                EsdDeviceParam1.PollingStartAddress = EsdDeviceParamdata[1];
                EsdDeviceParam1.PollingEndAddress = EsdDeviceParamdata[2];
                EsdDeviceParamdesc.Add(EsdDeviceParam1);

                var EsdDeviceParam2 = new EsdDeviceParam();
                EsdDeviceParam2.PollingType = EsdDeviceParamdata[3];
                EsdDeviceParam2.PollingStartAddress = EsdDeviceParamdata[4];
                EsdDeviceParam2.PollingEndAddress = EsdDeviceParamdata[5];
                EsdDeviceParamdesc.Add(EsdDeviceParam2);

                var EsdDeviceParam3 = new EsdDeviceParam();
                EsdDeviceParam3.PollingType = EsdDeviceParamdata[6];
                EsdDeviceParam3.PollingStartAddress = EsdDeviceParamdata[7];
                EsdDeviceParam3.PollingEndAddress = EsdDeviceParamdata[8];
                EsdDeviceParamdesc.Add(EsdDeviceParam3);

                var EsdDeviceParam4 = new EsdDeviceParam();
                EsdDeviceParam4.PollingType = EsdDeviceParamdata[9];
                EsdDeviceParam4.PollingStartAddress = EsdDeviceParamdata[10];
                EsdDeviceParam4.PollingEndAddress = EsdDeviceParamdata[11];
                EsdDeviceParamdesc.Add(EsdDeviceParam4);

                var EsdDeviceParam5 = new EsdDeviceParam();
                EsdDeviceParam5.PollingType = EsdDeviceParamdata[12];
                EsdDeviceParam5.PollingStartAddress = EsdDeviceParamdata[13];
                EsdDeviceParam5.PollingEndAddress = EsdDeviceParamdata[14];
                EsdDeviceParamdesc.Add(EsdDeviceParam5);

                dic.Add(EsdDeviceParamKey, EsdDeviceParamdesc);

                return dic;
            }
            else
                return null;
        }
        /// <summary>
        /// The list must hold at least five entries, or the indexer throws
        /// ArgumentOutOfRangeException before any frame is returned. Entries beyond the fifth are
        /// ignored. The count 10 (16) is the selector 01 plus 15 bytes.
        /// </summary>
        public byte[] GetWriteEsdDeviceParamCmd(uint TargetAddress, uint LocalAddress, List<EsdDeviceParam> EsdDeviceParamvalues)
        {
            var cmdstr = "3A " +
                "             " +
                "03 " + "   " +
                "00 10 01 " +
                "             ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_WRITE_ESD_DEVICE_PARAM, 1));

            cmdlist.InsertRange(10, ULongToByte(EsdDeviceParamvalues[0].PollingType, 1));
            cmdlist.InsertRange(11, ULongToByte(EsdDeviceParamvalues[0].PollingStartAddress, 1));
            cmdlist.InsertRange(12, ULongToByte(EsdDeviceParamvalues[0].PollingEndAddress, 1));

            cmdlist.InsertRange(13, ULongToByte(EsdDeviceParamvalues[1].PollingType, 1));
            cmdlist.InsertRange(14, ULongToByte(EsdDeviceParamvalues[1].PollingStartAddress, 1));
            cmdlist.InsertRange(15, ULongToByte(EsdDeviceParamvalues[1].PollingEndAddress, 1));

            cmdlist.InsertRange(16, ULongToByte(EsdDeviceParamvalues[2].PollingType, 1));
            cmdlist.InsertRange(17, ULongToByte(EsdDeviceParamvalues[2].PollingStartAddress, 1));
            cmdlist.InsertRange(18, ULongToByte(EsdDeviceParamvalues[2].PollingEndAddress, 1));

            cmdlist.InsertRange(19, ULongToByte(EsdDeviceParamvalues[3].PollingType, 1));
            cmdlist.InsertRange(20, ULongToByte(EsdDeviceParamvalues[3].PollingStartAddress, 1));
            cmdlist.InsertRange(21, ULongToByte(EsdDeviceParamvalues[3].PollingEndAddress, 1));

            cmdlist.InsertRange(22, ULongToByte(EsdDeviceParamvalues[4].PollingType, 1));
            cmdlist.InsertRange(23, ULongToByte(EsdDeviceParamvalues[4].PollingStartAddress, 1));
            cmdlist.InsertRange(24, ULongToByte(EsdDeviceParamvalues[4].PollingEndAddress, 1));

            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        #endregion
        #region LORA型号 1字节 
        /// <summary>
        /// 读LORA型号   读LORA型号和开关状态（）
        /// 读协议 01
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadLoraModelCmd(uint TargetAddress, uint LocalAddress)
        {
            // Read with function 0x4c and selector 09.
            var cmdstr = "3A " +
                "             " +
                "03 " + "   " +
                "00 01 09" + "   ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_READ_LORA_MODEL, 1));
            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        /// <summary>
        /// Returns two decimal values as "a,b", in the order GetWriteLoraModelCmd writes them:
        /// switch value first, then model value.
        /// </summary>
        public Dictionary<string, string> HandleReadLoraModelCmdResponse(byte[] data, string LoraModelKey)
        {
            var dic = new Dictionary<string, string>();

            if (CheckReceiceData(data, (byte)ACTION_READ_LORA_MODEL)["DataCorrect"] == "true")
            {
                // A reply shorter than 12 bytes returns null.
                var paramData = data.Skip(10).Take(2).ToArray();
                if (paramData != null && paramData.Count() < 2) return null;  //全参数为2字节

                var paramDesc = paramData[0] + "," + paramData[1];

                dic.Add(LoraModelKey, paramDesc);
                return dic;
            }
            else
                return null;
        }
        /// <summary>
        /// The count 03 is the selector 09 plus the switch and model bytes.
        /// </summary>
        public byte[] GetWriteLoraModelCmd(uint TargetAddress, uint LocalAddress, uint LoraSwitchValue, uint LoraModelValue)
        {
            var cmdstr = "3A " +
                "             " +
                "03 " + "   " +
                "00 03 09 " +
                "             ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_WRITE_LORA_MODEL, 1));
            cmdlist.InsertRange(10, ULongToByte(LoraSwitchValue, 1));
            cmdlist.InsertRange(11, ULongToByte(LoraModelValue, 1));

            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        #endregion

        #region LORA信道(读写)
        //读LORA信道（串口标识3）  
        public byte[] GetReadLoraChannelCmd(uint TargetAddress, uint LocalAddress)
        {
            // Unlike the frames above, byte 5 of the template is 0C. Selector 03 with function
            // 0x50 picks the LoRa channel.
            var cmdstr = "3A " +
                "             " +
                "0C " + "   " +
                "00 01 03" + "   ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_READ_RF_MOUNT_LORACHANNEL_LORARATE_PARAM, 1));
            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        /// <summary>
        /// Same decoding as the LoRa model reply: two bytes at offsets 10 and 11, joined as "a,b".
        /// </summary>
        public Dictionary<string, string> HandleReadLoraChannelCmdResponse(byte[] data, string LoraChannelKey)
        {
            var dic = new Dictionary<string, string>();

            if (CheckReceiceData(data, (byte)ACTION_READ_RF_MOUNT_LORACHANNEL_LORARATE_PARAM)["DataCorrect"] == "true")
            {
                var paramData = data.Skip(10).Take(2).ToArray();
                if (paramData != null && paramData.Count() < 2) return null;  //全参数为2字节

                var paramDesc = paramData[0] + "," + paramData[1];

                dic.Add(LoraChannelKey, paramDesc);

                return dic;
            }
            else
                return null;
        }
        /// <summary>
        /// The count 02 is the selector 03 plus the single loraInformation byte, which is appended
        /// at index 10.
        /// </summary>
        public byte[] GetWriteLoraChannelCmd(uint TargetAddress, uint LocalAddress, uint loraInformation)
        {
            var cmdstr = "3A " +
                "             " +
                "0C " + "   " +
                "00 02 03";
            var cmdlist = HexStringToByte(cmdstr).ToList();

            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_WRITE_RF_MOUNT_LORACHANNEL_LORARATE_SAVEDATA_PARAM, 1));
            cmdlist.InsertRange(10, ULongToByte(loraInformation, 1));

            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        #endregion


        #region LORA速率(读写)
        //读LORA速率
        public byte[] GetReadLoraRateCmd(uint TargetAddress, uint LocalAddress)
        {
            // Same frame as the channel read, except selector 0D picks the rate.
            var cmdstr = "3A " +
                "             " +
                "0C " + "   " +
                "00 01 0D" + "   ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_READ_RF_MOUNT_LORACHANNEL_LORARATE_PARAM, 1));
            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }

        /// <summary>
        /// The count 02 is the selector 0D plus the one loraRate byte.
        /// </summary>
        public byte[] GetWriteLoraRateCmd(uint TargetAddress, uint LocalAddress, uint loraRate)
        {
            var cmdstr = "3A " +
                "             " +
                "0C " + "   " +
                "00 02 0D" +
                "      ";
            var cmdlist = HexStringToByte(cmdstr).ToList();

            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_WRITE_RF_MOUNT_LORACHANNEL_LORARATE_SAVEDATA_PARAM, 1));
            cmdlist.InsertRange(10, ULongToByte(loraRate, 1));

            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        #endregion
        #region 恢复LoRa默认参数、保存配置(写)
        /// <summary>
        /// Parameterless write: selector 02 alone, so the count is 01.
        /// </summary>
        public byte[] GetWriteRecoverLoraDataCmd(uint TargetAddress, uint LocalAddress)
        {
            var cmdstr = "3A " +
                "             " +
                "0C " + "   " +
                "00 01 02";
            var cmdlist = HexStringToByte(cmdstr).ToList();

            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_WRITE_RF_MOUNT_LORACHANNEL_LORARATE_SAVEDATA_PARAM, 1));

            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        /// <summary>
        /// Parameterless write with selector 01. The 0C at byte 5 distinguishes it from the ESD
        /// read, which also uses selector 01.
        /// </summary>
        public byte[] GetWriteSaveLoraDataCmd(uint TargetAddress, uint LocalAddress)
        {
            var cmdstr = "3A " +
                "             " +
                "0C " + "   " +
                "00 01 01";
            var cmdlist = HexStringToByte(cmdstr).ToList();

            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_WRITE_RF_MOUNT_LORACHANNEL_LORARATE_SAVEDATA_PARAM, 1));

            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }

        #endregion

        #region 通讯测试
        /// <summary>
        /// 读协议
        /// 测试指令 01
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadTestCmd(uint TargetAddress, uint LocalAddress, uint xh)
        {
            // This template has no selector byte. The parsed bytes are 3A 03 00 01, and after the
            // inserts the frame is 3A T T L L 03 21 00 01.
            var cmdstr = "3A " +
                "             " +
                "03 " + "   " +
                "00 01" + "   ";
            var cmdlist = HexStringToByte(cmdstr).ToList();
            cmdlist.InsertRange(1, ULongToByte(TargetAddress, 2));
            cmdlist.InsertRange(3, ULongToByte(LocalAddress, 2));
            cmdlist.InsertRange(6, ULongToByte(ACTION_READ_TEST, 1));
            // xh goes into the selector position at index 9, which is the one byte covered by the
            // count 01. The checksum follows it.
            cmdlist.Add(ULongToByte(xh, 1)[0]);
            cmdlist.Add(CalcSum(cmdlist.ToArray()));//计算校验码
            return cmdlist.ToArray();
        }
        /// <summary>
        /// Reports the reply's status byte as a bool under the given key.
        /// </summary>
        public Dictionary<string, bool> HandleReadTestCmdResponse(byte[] data, string StateKey)
        {
            var dic = new Dictionary<string, bool>();

            if (CheckReceiceData(data, (byte)ACTION_READ_TEST)["DataCorrect"] == "true")
            {
                var bStatedata = data.Skip(10).Take(1).ToArray();
                bool bState = false;
                if (bStatedata != null && bStatedata.Count() < 1) return null;  //全参数为1字节
                // Only a status byte of 0 gives true; any other value gives false.
                if (bStatedata[0] == 0)
                    bState = true;

                dic.Add(StateKey, bState);

                return dic;
            }
            else
                return null;
        }
        #endregion

        #region 用到的工具函数
        /// <summary>
        /// Returns exactly iLen*2 uppercase hex digits. Shorter results are left-padded with zeros
        /// and longer ones keep the rightmost digits. For example, ToHex(0x1A3) gives "A3" and
        /// ToHex(5, 2) gives "0005".
        /// </summary>
        public string ToHex(int iData, int iLen = 1)
        {
            string strHex = Convert.ToString(iData, 16).ToUpper();
            if (strHex == null)
            {
                strHex = "";
                strHex.PadLeft(iLen * 2, '0');
            }

            // A negative iData yields eight hex digits in two's complement, for example "FFFFFFFF"
            // for -1, before it is cut to iLen*2.
            if (strHex.Length < iLen * 2)
                return strHex.PadLeft(iLen * 2, '0');
            else if (strHex.Length >= iLen * 2)
                return strHex.Substring(strHex.Length - iLen * 2, iLen * 2);
            else
                return "";
        }
        /// <summary>
        /// A null, empty or unparseable string returns 0, so "0" and bad input look alike. The
        /// float and int helpers behave the same way.
        /// </summary>
        public uint StrToUints(string str)
        {
            uint result = 0;
            UInt32.TryParse(str, out result);
            return result;
        }
        public int StrToInts(string str)
        {
            int result = 0;
            int.TryParse(str, out result);
            return result;
        }
        /// <summary>
        /// Use this check when 0 from StrToInts must be told apart from a failed parse.
        /// </summary>
        public bool StrIsInt(string str)
        {
            int result = 0;
            return int.TryParse(str, out result);
        }
        public double StrToDouble(string str)
        {
            double result = 0;
            double.TryParse(str, out result);
            return result;
        }
        /// <summary>
        /// Parses with the current culture, so the decimal separator depends on the system
        /// settings; StrToDouble works the same way.
        /// </summary>
        public float StrToFloat(string str)
        {
            float result = 0;
            float.TryParse(str, out result);
            return result;
        }
        public bool StrIsFloat(string str)
        {
            float result = 0;
            return float.TryParse(str, out result);
        }
        /// <summary>
        /// Decodes with the gb2312 code page.
        /// </summary>
        public string ByteToasc(byte[] data)
        {
            return Encoding.GetEncoding("gb2312").GetString(data);
        }
        /// <summary>
        /// Encodes with Encoding.Default, not the gb2312 used by ByteToasc.
        /// </summary>
        public byte[] AscToByte(string asc)
        {
            return Encoding.Default.GetBytes(asc);
        }
        /// <summary>
        /// 字符串转16进制字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string StringToAscii(string str)
        {
            // Produces the hex form of the Encoding.Default bytes of str. AsciiToString reverses
            // it.
            return ByteToHexString(AscToByte(str));
        }
        /// <summary>
        /// ascii转中文
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string AsciiToString(string str)
        {
            // Expects the hex text produced by StringToAscii. Spaces are allowed, since
            // HexToByteArray removes them.
            return Encoding.Default.GetString(HexToByteArray((str)));
        }
        public string ByteToAscii(byte[] bytes)
        {
            return Encoding.Default.GetString(bytes);
        }
        /// <summary>
        /// 16进制字符串转byte（去空格）
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public byte[] HexToByteArray(string str)
        {
            // Null or empty input returns null, not an empty array.
            if (str == null || str == "") return null;
            str = str.Replace(" ", "");
            // With spaces removed, "3A 0C" becomes "3A0C" and gives two bytes: 0x3A and 0x0C.
            byte[] byteArray = new byte[str.Length / 2];
            for (int i = 0, j = 0; i < str.Length; i += 2, j++)
            {
                // An odd count of hex digits throws here, because the last Substring(i, 2) runs
                // past the end. Any non-hex pair throws a FormatException.
                byteArray[j] = Convert.ToByte(str.Substring(i, 2), 16);
            }
            return byteArray;
        }
        /// <summary>
        /// Writes two uppercase hex digits per byte with no separators, so {0x3A, 0x0C} becomes
        /// "3A0C". Null or empty input gives "".
        /// </summary>
        public string ToHexString(byte[] byData)
        {
            string strRes = "";
            if (byData == null || byData.Length == 0) return "";
            foreach (byte x in byData)
            {
                strRes += x.ToString("X2");
            }
            return strRes;
        }
        public int HexToInt(string strdata)
        {//16进制转换
            // Convert.ToInt32 with base 16 reads the digits as a 32-bit two's-complement value, so
            // "FFFFFFFF" gives -1. Text that is not hex throws.
            int ret = Convert.ToInt32(strdata, 16);
            return ret;
        }
        public Int64 HexToLong(string strdata)
        {//16进制转换
            // Same as HexToInt but 64-bit, so "FFFFFFFF" gives 4294967295.
            Int64 ret = Convert.ToInt64(strdata, 16);
            return ret;
        }

        #endregion
    }

    /// <summary>
    /// One polling group of the ESD table. GetWriteEsdDeviceParamCmd sends each of its three values
    /// as a single byte.
    /// </summary>
    public class EsdDeviceParam
    {
        public uint PollingType
        {
            get; set;
        }
        public uint PollingStartAddress
        {
            get; set;
        }
        public uint PollingEndAddress
        {
            get; set;
        }
    }
    /// <summary>
    /// Protocol, CycleTime, CommInterface, CommMothed, PollDelay, PollReceive, BaudRate,
    /// CheckDigit, DataBits and StopBits map in that order to frame bytes 10–19. CycleTime is sent
    /// in tenths, and PollDelay and PollReceive in hundredths.
    /// </summary>
    public class MountParam
    {
        public uint Protocol
        {
            get; set;
        }
        public float CycleTime
        {
            get; set;
        }
        public uint EqupmentFlag
        {
            get; set;
        }
        public uint EqupmentVersion
        {
            get; set;
        }
        public uint EqupmentNums
        {
            get; set;
        }
        public uint CommInterface
        {
            get; set;
        }
        public uint CommMothed
        {
            get; set;
        }
        public float PollDelay
        {
            get; set;
        }
        public float PollReceive
        {
            get; set;
        }
        public uint BaudRate
        {
            get; set;
        }
        public uint CheckDigit
        {
            get; set;
        }
        public uint DataBits
        {
            get; set;
        }
        public uint StopBits
        {
            get; set;
        }
    }
}
