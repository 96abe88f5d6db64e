using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    /// <summary>
    /// SP-JD02C 静电监控仪（两路：手环、静电皮）
    /// LoRa 指令（读/写信道、读/写速率、保存、恢复出厂）继承自 SOLLEVEXCmd，页面的 LoRa 处理取自 SOLLEVEX 页面。
    /// 帧布局的来源：
    /// - 产品码 0x0A：同系列静电监控仪 SPJD01CCmd；
    /// - 读状态 0x52 子码 01：SPJD01CCmd.GetReadDeviceStatusCmd（状态 1 字节 + 电阻 2 字节，电阻值/100），这里按两路依次排列；
    /// - 读/写配置参数 0x50/0x70 子码 07：SOLLEVEXCmd 的 RF 参数（无线开关、无线信道、功率各 1 字节），其后接
    ///   SPJD01CCmd 设备参数的电阻报警/恢复值（各 2 字节，×100）与光电开关、光电报警触发时间（各 1 字节），
    ///   字段顺序按页面 k1..k11（光电部分为可选，旧设备不回）；
    /// - 测试 0x21 子码 03：SP_ANWG_LORA100ACmd.GetTestCmd。
    /// </summary>
    public class SPJD02CCmd : SOLLEVEXCmd
    {
        /// <summary>
        /// Hides the base field with new, so GetShortCmd here reads 0x0A while inherited base-class
        /// methods still see the base value.
        /// </summary>
        public new readonly byte PRODUCT_CODE = 0x0A;

        public const int ACTION_READ_ELECTROSTATIC_MONITOR = 0x52;
        public const int ACTION_READ_CONFIGURATION_PARAM = 0x50;
        public const int ACTION_WRITE_CONFIGURATION_PARAM = 0x70;

        #region 读静电监控仪状态（两路）
        public byte[] GetReadElectrostaticMonitorCmd(uint TargetAddress, uint LocalAddress)
        {
            return GetShortCmd(TargetAddress, LocalAddress, 0x52, 0x01);
        }

        /// <summary>
        /// 处理读静电监控仪状态：通道一状态、电阻，通道二状态、电阻
        /// </summary>
        public Dictionary<string, string> HandleReadElectrostaticMonitorCmdResponse(byte[] Data,
            string ChannelOneStatusKey, string ChannelOneResistanceKey,
            string ChannelTwoStatusKey, string ChannelTwoResistanceKey)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            if (CheckReceiceData(Data, ACTION_READ_ELECTROSTATIC_MONITOR)["DataCorrect"] == "true")
            {
                // The two status/resistance pairs occupy bytes 10-15 and the checksum sits at 16,
                // so 17 bytes is the minimum.
                if (Data.Length < 17)
                {
                    return null;
                }
                keyValues.Add(ChannelOneStatusKey, Data[10].ToString());
                // The raw two-byte value is divided by 100, so a raw 1234 reads as 12.34.
                keyValues.Add(ChannelOneResistanceKey, (BytesToUInt(0x00, 0x00, Data[11], Data[12]) / 100.0).ToString());
                keyValues.Add(ChannelTwoStatusKey, Data[13].ToString());
                keyValues.Add(ChannelTwoResistanceKey, (BytesToUInt(0x00, 0x00, Data[14], Data[15]) / 100.0).ToString());
                return keyValues;
            }
            return null;
        }
        #endregion

        #region 读/写配置参数
        public byte[] GetReadConfigurationParamCmd(uint TargetAddress, uint LocalAddress)
        {
            return GetShortCmd(TargetAddress, LocalAddress, 0x50, 0x07);
        }

        /// <summary>
        /// 处理读配置参数：k1 无线开关，k2 无线信道，k3 功率，k4~k7 两路电阻报警/恢复值，
        /// k8~k11（有光电时）通道一光电开关、报警触发时间，通道二光电开关、报警触发时间
        /// </summary>
        public Dictionary<string, string> HandleReadConfigurationParamCmdResponse(byte[] Data, List<string> keyList)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            if (CheckReceiceData(Data, ACTION_READ_CONFIGURATION_PARAM)["DataCorrect"] == "true")
            {
                // Bytes 10-20 hold k1-k7 (three single bytes, then four two-byte values), and the
                // checksum follows at 21, hence 22.
                if (Data.Length < 22)
                {
                    return null;
                }
                keyValues.Add(keyList[0], Data[10].ToString());
                keyValues.Add(keyList[1], Data[11].ToString());
                keyValues.Add(keyList[2], Data[12].ToString());
                for (int i = 0; i < 4; i++)
                {
                    keyValues.Add(keyList[3 + i], (BytesToUInt(0x00, 0x00, Data[13 + i * 2], Data[14 + i * 2]) / 100.0).ToString());
                }
                // Lengths 22 to 25 are treated as a frame without the photoelectric part. k8-k11
                // are read from bytes 21-24 only when the frame is long enough to hold them plus a
                // checksum. keyList then needs 11 entries instead of 7, and a repeated key makes
                // Add throw.
                if (Data.Length >= 26)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        keyValues.Add(keyList[7 + i], Data[21 + i].ToString());
                    }
                }
                return keyValues;
            }
            return null;
        }

        /// <summary>
        /// 写配置参数：值按 k1..k7（或 k1..k11）顺序，电阻值已×100
        /// </summary>
        public byte[] GetWriteConfigurationParamCmd(uint TargetAddress, uint LocalAddress, List<uint> list)
        {
            // The blanks only pad the template. The insert positions below assume it parses to 3A
            // 0A 70 00 07.
            string PacketFormat = "3A" + "             " +
                                 "0A 70 " + "00    " +
                                 "07";
            List<byte> entities = HexStringToByte(PacketFormat).ToList();
            entities.InsertRange(1, ULongToByte(TargetAddress, 2));
            entities.InsertRange(3, ULongToByte(LocalAddress, 2));
            for (int i = 0; i < list.Count; i++)
            {
                // Only k4-k7 (indices 3-6) take two bytes; every other value goes out as a single
                // byte.
                entities.AddRange(ULongToByte(list[i], (i >= 3 && i <= 6) ? 2 : 1));
            }
            // The length byte counts the subcode plus the payload. With 7 values Count is 20 and
            // the byte is 12; with 11 values it is 16. It has to be inserted before the checksum
            // is computed.
            entities.Insert(8, (byte)(entities.Count - 8));
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }
        #endregion

        /// <summary>
        /// 无参数的读/测试指令：功能码 + 子码，数据长度 1
        /// </summary>
        private byte[] GetShortCmd(uint TargetAddress, uint LocalAddress, byte FunctionCode, byte SubCode)
        {
            // Builds 11 bytes: header, target, local, product, function, 00, length 01, subcode,
            // checksum. The length of 1 covers the subcode alone.
            List<byte> entities = new List<byte> { 0x3A };
            entities.AddRange(ULongToByte(TargetAddress, 2));
            entities.AddRange(ULongToByte(LocalAddress, 2));
            entities.AddRange(new byte[] { PRODUCT_CODE, FunctionCode, 0x00, 0x01, SubCode });
            entities.Add(CalcSum(entities.ToArray()));
            return entities.ToArray();
        }

        #region 测试
        public byte[] GetTestCmd(uint TargetAddress, uint LocalAddress)
        {
            return GetShortCmd(TargetAddress, LocalAddress, 0x21, 0x03);
        }
        #endregion
    }
}
