/*
 * Builds the byte frames that configure and query a module, and decodes the module's replies into
 * strings or numbers. Each builder starts from a hex template parsed by HexStringToByte. It then
 * splices in the two-byte target and local addresses, a function code at offset 6 (0x50 or 0x70),
 * a length byte at offset 8, a sub-code at offset 9 and any data from offset 10. CalcSum's
 * checksum is appended last, so it covers every inserted field. Each reply handler first passes
 * the frame to CheckReceiceData with an expected function code and PRODUCT_CODE. It decodes bytes
 * only when the result's DataCorrect entry is "true", and otherwise returns null, or 0 for the int
 * handlers. No mutable state is kept, so builders and handlers can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommandHelper
{
    /// <summary>
    /// Relies on BaseCmd for hex parsing, byte packing, checksums and the receive check. Several
    /// ACTION_ constants are reused below as plain numbers for frame offsets and counts, where only
    /// their values matter: 0x0A = 10, 0x0B = 11, and so on up to 0x10 = 16.
    /// </summary>
    public class DALRETIXCmd : BaseCmd
    {
        //读基础参数7个数据
        public const int ACTION_READ_BASIC_SEVEN = 0x70;
        //读基础参数5个数据
        public const int ACTION_READ_BASIC_FIVE = 0x50;
        //读模块属性参数
        public const int ACTION_READ_MODULE_PARAM = 0x01;
        //读串口速率
        public const int ACTION_READ_BAUD_PARAM = 0x02;
        //读无线频率
        public const int ACTION_READ_RF_PARAM = 0x03;
        //写无线频率
        public const int ACTION_WRITE_RF_PARAM = 0x04;
        //读无线发射功率
        public const int ACTION_READ_EIRP_PARAM = 0x05;
        //写无线发射功率
        public const int ACTION_WRITE_EIRP_PARAM = 0x06;
        //写无线中继路由级数
        public const int ACTION_WRITE_ROUTE_PARAM = 0x07;
        //读自动上传状态
        public const int ACTION_READ_SRSTATE_PARAM = 0x08;
        //设置上传数据周期和最大上传个数 读取替换
        public const int ACTION_READ_SRLENGTH_PARAM = 0x09;
        //读终端复位上传数据长度
        public const int ACTION_READ_RLENGTH_PARAM = 0x0A;
        //设置终端复位上传数据内容，断电恢复后以终端复位方式上传数据
        public const int ACTION_READ_Sdata_PARAM = 0x0B;
        //读无线工作频率
        public const int ACTION_READ_FREQUENCY_PARAM = 0x0C;
        //写无线工作频率
        public const int ACTION_WRITE_FREQUENCY_PARAM = 0x0D;
        //读无线中心频率
        public const int ACTION_READ_CENTERFREQUENCY_PARAM = 0x0E;
        //写无线中心频率
        public const int ACTION_WRITE_CENTERFREQUENCY_PARAM = 0x0F;
        //写网络广播模式
        public const int ACTION_WRITE_LAMP_PARAM = 0x10;
        //写网络主次设备属性
        public const int ACTION_WRITE_DEVICE_PARAM = 0x11;
        //读MAC地址
        public const int ACTION_READ_MAC_PARAM = 0x12;
        //写MAC地址
        public const int ACTION_WRITE_MAC_PARAM = 0x13;
        //模块参数固化
        public const int ACTION_WRITE_FLASH_PARAM = 0x14;
        //产品码
        public readonly byte PRODUCT_CODE = 0x0A;
        //订单码
        public readonly byte ORDER_CODE = 0x01;
        //芯片标识码
        public readonly byte IDENTIFY_CODE = 0x0A;

        /// <summary>
		/// 检查接收到数据的正确性
		/// </summary>
		/// <param name="data">要检查的数据</param>
		/// <param name="expectFuntionCode">期望得到的功能码</param>
		/// <returns>返回检查后的结果，如果数据中功能码不符合期望，则返回FunctionCodeError=true</returns>
		public Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            // Supplies PRODUCT_CODE as the third argument, so callers pass only the frame and the
            // expected function code. The handlers below index the returned dictionary's
            // "DataCorrect" entry directly.
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }

        #region 参数读取
        #region 读取模块属性参数
        /// <summary>
        /// 获得模块属性的指令
        /// </summary>
        /// <param name="TargetAddress">目的地址，为本次通讯的目的地址</param>
        /// <param name="LocalAddress">原地址，为本机地址</param>
        /// <returns></returns>
        public byte[] GetReadModuleCmd(uint TargetAddress, uint LocalAddress)
        {
            //3A             0A    00 01 01
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 01 01" + "    ";
            // Taking the template as the bytes 3A 0A 00 01 01, the inserts below grow it to 3A T T
            // L L 0A 50 00 01 01. The target address sits at 1–2, the local address at 3–4, the
            // template's 0A moves to 5, the function code is at 6, and the trailing 01 01 become
            // the length and the sub-code at 8 and 9. Each InsertRange shifts the bytes after it,
            // so the offsets only hold if the inserts run in this order.
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));
            //第6位`是功能码80，读取ACTION_READ_BASIC_FIVE
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_FIVE, 1));
            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));
            // Ten frame bytes plus the checksum, eleven bytes in all.
            return sendData.ToArray();
        }

        /// <summary>
        /// 返回 读取模块属性指令返回的信号强度，SN码，模块属性，状态参数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<string> HandleReadModuleParamCmdResponse(byte[] data)
        {
            // The reply must carry 0x50, the same function code this request sends.
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                List<string> resultStrs = new List<string>();
                // Skip(11) and Take(16) use the values of ACTION_READ_Sdata_PARAM and
                // ACTION_WRITE_LAMP_PARAM, so result[i] is data[11 + i]. The highest index read
                // below is result[11], so the frame needs at least 23 bytes or an
                // IndexOutOfRangeException is thrown.
                byte[] result = data.Skip(ACTION_READ_Sdata_PARAM).Take(ACTION_WRITE_LAMP_PARAM).ToArray();
                //信号强度信息
                resultStrs.Add(BytesToUInt(0, 0, 0, result[0]).ToString() + BytesToUInt(0, 0, 0, result[1]).ToString() + BytesToUInt(0, 0, 0, result[2]).ToString());
                //SN码
                resultStrs.Add(BytesToUInt(0, 0, 0, result[3]).ToString() + BytesToUInt(0, 0, 0, result[4]).ToString() + BytesToUInt(0, 0, 0, result[5]).ToString());
                //模块属性信息
                resultStrs.Add(BytesToUInt(0, 0, 0, result[ACTION_READ_RLENGTH_PARAM]).ToString());
                //读状态参数信息
                resultStrs.Add(BytesToUInt(0, 0, 0, result[ACTION_READ_Sdata_PARAM]).ToString());
                // Four strings. The first two each join the decimal forms of three bytes with no
                // separator: if the three calls give 1, 23 and 5, the string is "1235". The last
                // two are result[10] and result[11], that is data[21] and data[22].
                return resultStrs;
            }
            // Null means the frame failed CheckReceiceData.
            return null;
        }


        #endregion
        #endregion
        #region 设置串口通信速率
        /// <summary>
        /// 设置串口通信速率指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="baud"></param>
        /// <returns></returns>
        public byte[] WriteBaudCmd(uint TargetAddress, uint LocalAddress, uint baud)
        {
            //3A             0A    00 02 02
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 02 02" + "      ";
            // The template bytes 3A 0A 00 02 02 end up as length 2 at offset 8 and sub-code 02 at
            // offset 9. The length counts the sub-code plus the one baud byte inserted at offset
            // 10.
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //数据内容
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, ULongToByte(baud, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));

            // 3A T T L L 0A 70 00 02 02 baud, then the checksum: 12 bytes.
            return sendData.ToArray();
        }
        #endregion
        #region 写无线频率 设置当前波特率
        #region 读取无线频率
        /// <summary>
		/// 读取无线频率指令
		/// </summary>
		/// <param name="TargetAddress">目的地址，为本次通讯的目的地址</param>
		/// <param name="LocalAddress">原地址，为本机地址</param>
		/// <returns></returns>
		public byte[] GetRFParamCmd(uint TargetAddress, uint LocalAddress)
        {
            //3A             0A    00 01
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 01" + "      ";
            // The template 3A 0A 00 01 has no sub-code. After the three earlier inserts the list
            // is exactly nine bytes long, so the sub-code 0x03 inserted at offset 9 is appended.
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));
            //第6位`是功能码80
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_FIVE, 1));
            //数据内容
            sendData.InsertRange(9, ULongToByte(ACTION_READ_RF_PARAM, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));

            // Same layout as the module read, 3A T T L L 0A 50 00 01 03 plus checksum, differing
            // only in the sub-code.
            return sendData.ToArray();
        }

        /// <summary>
        /// 读取无线频率指令返回数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<string> HandleReadRFParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                List<string> resultStrs = new List<string>();
                // Reads data[11] to data[16]. Take returns fewer bytes for a short frame, but the
                // indexing below throws unless the frame has at least 17 bytes.
                byte[] result = data.Skip(ACTION_READ_Sdata_PARAM).Take(6).ToArray();
                resultStrs.Add(BytesToUInt(0, 0, 0, result[0]).ToString());//boundrate串口通信速率，00 -9600 波特率，01-19200 波特率，02-57600 波特率，03-115200 波特率，04-230400 波特率
                resultStrs.Add(BytesToUInt(0, 0, 0, result[1]).ToString());//spsp扩频因子
                resultStrs.Add(BytesToUInt(0, 0, 0, result[2]).ToString());//bandwidth频宽
                resultStrs.Add(BytesToUInt(0, 0, 0, result[3]).ToString());//encode码率
                resultStrs.Add(BytesToUInt(0, 0, 0, result[4]).ToString());//guide 0x00-显性编码 0x01-隐性编码
                resultStrs.Add(BytesToUInt(0, 0, 0, result[5]).ToString());//expicit 0x00-关闭 0x01-打开                
                // List order follows byte order, so index 0 is data[11].
                return resultStrs;
            }
            return null;
        }
        /// <summary>
        /// 设置无线频率指令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] WriteRFCmd(uint TargetAddress, uint LocalAddress, uint spsp, uint bandwidth, uint encode, uint guide, uint expicit, uint load)
        {
            //3A             0A    00 07
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 07            " + "            ";
            // The template 3A 0A 00 07 puts length 7 at offset 8, counting the sub-code plus the
            // six settings written at offsets 10 to 15.
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));
            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_WRITE_RF_PARAM, 1));
            //数据
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, ULongToByte(spsp, 1));
            // These constants serve only as the ascending offsets 11 to 15. Each insert lands at
            // the current end of the list, so the six values follow in parameter order: spsp,
            // bandwidth, encode, guide, expicit, load.
            sendData.InsertRange(ACTION_READ_Sdata_PARAM, ULongToByte(bandwidth, 1));
            sendData.InsertRange(ACTION_READ_FREQUENCY_PARAM, ULongToByte(encode, 1));
            sendData.InsertRange(ACTION_WRITE_FREQUENCY_PARAM, ULongToByte(guide, 1));
            sendData.InsertRange(ACTION_READ_CENTERFREQUENCY_PARAM, ULongToByte(expicit, 1));
            sendData.InsertRange(ACTION_WRITE_CENTERFREQUENCY_PARAM, ULongToByte(load, 1));
            //校验值
            sendData.Add(CalcSum(sendData.ToArray()));
            // 16 frame bytes plus the checksum, 17 in all.
            return sendData.ToArray();
        }
        #endregion
        #endregion

        #region 写无线发射功率
        #region 读取无线发射功率
        /// <summary>
        /// 读取无线发射功率
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetEIRPParamCmd(uint TargetAddress, uint LocalAddress)
        {
            //3A             0A    00 01
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 01" + "      ";
            // Built like GetRFParamCmd except for sub-code 0x05 at offset 9.
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));
            //第6位`是功能码80
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_FIVE, 1));
            //数据内容
            sendData.InsertRange(9, ULongToByte(ACTION_READ_EIRP_PARAM, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));

            return sendData.ToArray();
        }
        /// <summary>
        /// 读取无线发射功率
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<string> HandleReadEIRPParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                List<string> resultStrs = new List<string>();
                // Only data[11] and data[12] are returned, as decimal strings; a frame under 13
                // bytes throws on the indexing below.
                byte[] result = data.Skip(ACTION_READ_Sdata_PARAM).Take(2).ToArray();
                resultStrs.Add(BytesToUInt(0, 0, 0, result[0]).ToString());
                resultStrs.Add(BytesToUInt(0, 0, 0, result[1]).ToString());
                return resultStrs;
            }
            return null;
        }
        #endregion
        #region 写无线发射功率
        /// <summary>
        /// 无线无线发射功率
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] WriteEIRPCmd(uint TargetAddress, uint LocalAddress, uint eirp, uint ilim)
        {

            // With the template 3A 0A 00 03, length 3 covers sub-code 0x06 plus the eirp and ilim
            // bytes.
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 03" + "            ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));
            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_WRITE_EIRP_PARAM, 1));
            // Offsets 10 and 11 come from the constants' values. Both inserts append, so eirp
            // precedes ilim.
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, ULongToByte(eirp, 1));
            sendData.InsertRange(ACTION_READ_Sdata_PARAM, ULongToByte(ilim, 1));
            //校验值
            sendData.Add(CalcSum(sendData.ToArray()));
            // 3A T T L L 0A 70 00 03 06 eirp ilim plus checksum, 13 bytes.
            return sendData.ToArray();
        }
        #endregion
        #endregion
        #region 写无线中继路由级数
        #region  定义中继路数个数

        /// <summary>
        /// Builds a request frame rather than reading a reply: a 0x70 frame with length 2, sub-code
        /// 0x07 and routeNum as one byte at offset 10. For routeNum 3 that is 3A T T L L 0A 70 00
        /// 02 07 03 plus checksum.
        /// </summary>
        public byte[] HandWriteRouteCmdResponse(uint TargetAddress, uint LocalAddress, uint routeNum)
        {
            //3A             0A    00 02
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 02" + "         ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_WRITE_ROUTE_PARAM, 1));
            //定义数值
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, ULongToByte(routeNum, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));
            return sendData.ToArray();
        }
        #endregion
        #endregion

        #region 自动上传状态读取

        /// <summary>
        /// A 0x50 read with sub-code 0x08, laid out like the other reads with length 1 at offset 8.
        /// </summary>
        public byte[] GetSRStateParamCmd(uint TargetAddress, uint LocalAddress)
        {
            //3A             0A    00 01
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 01" + "      ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));
            //第6位`是功能码80
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_FIVE, 1));
            //数据内容
            sendData.InsertRange(9, ULongToByte(ACTION_READ_SRSTATE_PARAM, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));

            return sendData.ToArray();
        }


        /// <summary>
        /// Returns five strings from data[11] to data[15]: the first four as decimal numbers, the
        /// fifth as a bit pattern. The frame needs at least 16 bytes.
        /// </summary>
        public List<string> HandleReadSRStateParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                List<string> resultStrs = new List<string>();
                byte[] result = data.Skip(ACTION_READ_Sdata_PARAM).Take(5).ToArray();

                resultStrs.Add(BytesToUInt(0, 0, 0, result[0]).ToString());//接收到数据的累计数量
                resultStrs.Add(BytesToUInt(0, 0, 0, result[1]).ToString());//信号强度
                resultStrs.Add(BytesToUInt(0, 0, 0, result[2]).ToString());//信噪比
                resultStrs.Add(BytesToUInt(0, 0, 0, result[3]).ToString());//丢弃的数据包的数量
                // Eight binary digits, most significant bit first and zero-padded, so 0x05 becomes
                // "00000101" and string index 7 holds bit 0.
                resultStrs.Add(Convert.ToString(result[4], 2).PadLeft(8, '0'));
                return resultStrs;
            }
            return null;
        }
        #endregion

        #region 自动上传数据周期和最大上传个数
        #region 读取长度参数
        /// <summary>
        /// A 0x50 read with sub-code 0x09; same shape as GetSRStateParamCmd.
        /// </summary>
        public byte[] GetSRLENGTHParamCmd(uint TargetAddress, uint LocalAddress)
        {
            //3A             0A    00 01
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 01" + "      ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));
            //第6位`是功能码80
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_FIVE, 1));
            //数据内容
            sendData.InsertRange(9, ULongToByte(ACTION_READ_SRLENGTH_PARAM, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));

            return sendData.ToArray();
        }

        public List<string> HandleReadSRLengthParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                List<string> resultStrs = new List<string>();
                // Two bytes, data[11] and data[12], so the frame needs at least 13 bytes.
                byte[] result = data.Skip(ACTION_READ_Sdata_PARAM).Take(2).ToArray();

                resultStrs.Add(BytesToUInt(0, 0, 0, result[0]).ToString());//数据周期
                resultStrs.Add(BytesToUInt(0, 0, 0, result[1]).ToString());//最大上传个数
                return resultStrs;
            }
            return null;
        }
        #endregion

        #region 设置数据长度参数
        /// <summary>
        /// Builds a frame with function code 0x50, length 3 and sub-code 0x0A, followed by
        /// datalength and timelength at offsets 10 and 11.
        /// </summary>
        public byte[] GetRLENGTHParamCmd(uint TargetAddress, uint LocalAddress, uint datalength, uint timelength)
        {
            //3A             0A    00 03
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 03" + "            ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_FIVE, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_READ_RLENGTH_PARAM, 1));
            // Both inserts append at the end of the list, so datalength comes before timelength.
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, ULongToByte(datalength, 1));
            sendData.InsertRange(ACTION_READ_Sdata_PARAM, ULongToByte(timelength, 1));
            //校验值
            sendData.Add(CalcSum(sendData.ToArray()));
            // 3A T T L L 0A 50 00 03 0A datalength timelength plus checksum, 13 bytes.
            return sendData.ToArray();
        }
        #endregion
        #endregion

        #region 终端复位上传数据
        #region 读取终端复位上传数据
        /// <summary>
        /// Returns the reply's data section as hex text. After the receive check, byte 10 must be
        /// 0x00, and the bytes from offset 11 up to but not including the last one go through
        /// ByteToHexString. Returns null on a failed check, a nonzero byte 10, or an empty section.
        /// </summary>
        public string HandleReadRLengthParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                // Reading data[10] needs at least 11 bytes; a shorter frame throws here rather
                // than returning null.
                if (data[ACTION_READ_RLENGTH_PARAM] != 0x00)
                    return null;
                // Reverse, Skip(1), Reverse drops only the final byte, which is where this class's
                // frames carry the checksum. For example, a 16-byte frame yields data[11] to
                // data[14], four bytes.
                byte[] result = data.Skip(ACTION_READ_Sdata_PARAM).Reverse().Skip(1).Reverse().ToArray();
                // A 12-byte frame leaves nothing once the last byte is dropped, so it returns
                // null.
                if (result.Length == 0)
                    return null;
                string resultStrs = ByteToHexString(result);
                return resultStrs;
            }
            return null;
        }
        #endregion
        #endregion

        #region 写终端复位上传数据
        #region 设置终端复位上传数据
        /// <summary>
        /// Variable-length setter: the hex text dataStr becomes the payload, so the length byte is
        /// computed here rather than taken from the template.
        /// </summary>
        public byte[] GetSdataParamCmd(uint TargetAddress, uint LocalAddress, string dataStr, uint timelength)
        {
            byte[] datas = HexStringToByte(dataStr);
            // The +2 counts the sub-code byte and the timelength byte; three data bytes give
            // length 5.
            uint totalLength = (uint)datas.Length + 2;

            // The template 3A 0A 00 has no length byte. After the address and function-code
            // inserts the list is eight bytes, so the length goes in at offset 8 and the sub-code
            // at 9.
            String CmdStr = "3A" + "             " + "0A" + "    " + "00" + "               ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //数据的总长度
            sendData.InsertRange(8, ULongToByte(totalLength, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_READ_Sdata_PARAM, 1));
            //设置复位数据的长度
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, ULongToByte(timelength, 1));
            //数据
            sendData.InsertRange(ACTION_READ_Sdata_PARAM, datas);

            //校验值
            sendData.Add(CalcSum(sendData.ToArray()));
            // If dataStr parses to the three bytes 01 02 03, the frame is 3A T T L L 0A 70 00 05
            // 0B timelength 01 02 03 plus checksum.
            return sendData.ToArray();
        }
        #endregion
        #endregion
        #region 广播模式参数

        #region 读取无线频率(无线工作频率+无线中心频率)
        /// <summary>
        /// A 0x50 read with sub-code 0x0C; GetCenterFrequentParamCmd uses the same layout with
        /// 0x0E.
        /// </summary>
        public byte[] GetFrequentParamCmd(uint TargetAddress, uint LocalAddress)
        {
            //3A             0A    00 01
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 01" + "      ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_FIVE, 1));
            //数据内容
            sendData.InsertRange(9, ULongToByte(ACTION_READ_FREQUENCY_PARAM, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));

            return sendData.ToArray();
        }
        /// <summary>
        /// Reads four bytes from data[11] as one number through BytesToUInt and divides it by
        /// 1,000,000. Returns 0 when the check fails.
        /// </summary>
        public int HandleReadFrequentParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                // Only the last byte is dropped. result[0] to result[3] must exist, so the frame
                // needs at least 16 bytes.
                byte[] result = data.Skip(ACTION_READ_Sdata_PARAM).Reverse().Skip(1).Reverse().ToArray();
                // The cast to int binds before the division, and integer division truncates: a raw
                // value of 433,500,000 gives 433.
                int frequent = (int)BytesToUInt(result[0], result[1], result[2], result[3]) / 1000000;

                return frequent;
            }
            return 0;
        }
        /// <summary>
        /// Reverses the read's scaling. It multiplies by 1,000,000 and sends the hex digits of the
        /// product as the payload: 433 becomes 433,000,000 = 0x19CF0E40, and Convert.ToString gives
        /// "19cf0e40".
        /// </summary>
        public byte[] WriteFrequentParamCmd(uint TargetAddress, uint LocalAddress, int Frequent)
        {
            var FrequentBytes = HexStringToByte(Convert.ToString(Frequent * 1000000, 16));
            // The +1 counts the sub-code. The payload size follows the number of hex digits, since
            // Convert.ToString writes no leading zeros.
            uint totalLength = (uint)FrequentBytes.Length + 1;

            // As in GetSdataParamCmd, the template lacks a length byte, so the computed length is
            // inserted at offset 8.
            String CmdStr = "3A" + "             " + "0A" + "    " + "00" + "                  ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //数据的长度
            sendData.InsertRange(8, ULongToByte(totalLength, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_WRITE_FREQUENCY_PARAM, 1));

            //数据
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, FrequentBytes);
            //校验值
            sendData.Add(CalcSum(sendData.ToArray()));
            // For a four-byte payload: 3A T T L L 0A 70 00 05 0D f f f f plus checksum.
            return sendData.ToArray();
        }
        #endregion
        #region 读取无线中心频率
        /// <summary>
        /// A 0x50 read with sub-code 0x0E, otherwise identical to GetFrequentParamCmd.
        /// </summary>
        public byte[] GetCenterFrequentParamCmd(uint TargetAddress, uint LocalAddress)
        {
            //3A             0A    00 01
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 01" + "      ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_FIVE, 1));
            //数据内容
            sendData.InsertRange(9, ULongToByte(ACTION_READ_CENTERFREQUENCY_PARAM, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));

            return sendData.ToArray();
        }
        /// <summary>
        /// Same decoding as HandleReadFrequentParamCmdResponse: data[11] to data[14] through
        /// BytesToUInt, then divided by 1,000,000 with truncation; 0 on a failed check.
        /// </summary>
        public int HandleReadCenterFrequentParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                byte[] result = data.Skip(ACTION_READ_Sdata_PARAM).Reverse().Skip(1).Reverse().ToArray();
                int frequent = (int)BytesToUInt(result[0], result[1], result[2], result[3]) / 1000000;

                return frequent;
            }
            return 0;
        }
        /// <summary>
        /// Same construction as WriteFrequentParamCmd, but with sub-code 0x0F.
        /// </summary>
        public byte[] WriteCenterFrequentParamCmd(uint TargetAddress, uint LocalAddress, int CenterFrequent)
        {
            // CenterFrequent is scaled by 1,000,000 before hex conversion, so the payload byte
            // count depends on the size of the product.
            var frequentBytes = HexStringToByte(Convert.ToString(CenterFrequent * 1000000, 16));
            uint totalLength = (uint)frequentBytes.Length + 1;

            String CmdStr = "3A" + "             " + "0A" + "    " + "00" + "                  ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //数据的长度
            sendData.InsertRange(8, ULongToByte(totalLength, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_WRITE_CENTERFREQUENCY_PARAM, 1));

            //数据
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, frequentBytes);
            //校验值
            sendData.Add(CalcSum(sendData.ToArray()));
            return sendData.ToArray();
        }
        #endregion
        /// <summary>
        /// A 0x70 write with length 2, sub-code 0x10 and lamp as one byte at offset 10.
        /// </summary>
        public byte[] WriteLampCmd(uint TargetAddress, uint LocalAddress, uint lamp)
        {
            //3A             0A    00 02
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 02" + "         ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_WRITE_LAMP_PARAM, 1));
            //定义数值
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, ULongToByte(lamp, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));
            return sendData.ToArray();
        }

        #endregion

        #region 网络主次设备设置
        /// <summary>
        /// Same frame as WriteLampCmd, but with sub-code 0x11 and the device byte.
        /// </summary>
        public byte[] WriteDeviceCmd(uint TargetAddress, uint LocalAddress, uint device)
        {
            //3A             0A    00 02
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 02" + "         ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_WRITE_DEVICE_PARAM, 1));
            //定义数值
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, ULongToByte(device, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));
            return sendData.ToArray();
        }
        #endregion

        #region 读写MAC地址
        #region 读取MAC地址
        /// <summary>
        /// A 0x50 read with sub-code 0x12; the template 3A 0A 00 01 supplies length 1.
        /// </summary>
        public byte[] GetMacParamCmd(uint TargetAddress, uint LocalAddress)
        {
            //3A             0A    00 01
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 01" + "      ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));
            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_FIVE, 1));

            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_READ_MAC_PARAM, 1));

            //校验和 1个字节 不含第0字节3A
            sendData.Add(CalcSum(sendData.ToArray()));

            return sendData.ToArray();
        }

        /// <summary>
        /// Converts the six bytes data[11] to data[16] to hex text and returns its characters one
        /// by one. The list's length and any separators follow ByteToHexString's output format.
        /// </summary>
        public List<char> HandleReadMacParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                // With a frame shorter than 17 bytes, Take returns fewer bytes instead of
                // throwing.
                byte[] result = data.Skip(ACTION_READ_Sdata_PARAM).Take(6).ToArray();
                List<char> resultStrs = ByteToHexString(result).ToList();
                return resultStrs;
            }
            return null;
        }
        #endregion

        #region 设置MAC地址
        /// <summary>
        /// A setter whose payload is MacAddress parsed by HexStringToByte. The length is the byte
        /// count plus 1 for sub-code 0x13, so six MAC bytes give length 7.
        /// </summary>
        public byte[] WriteMacParamCmd(uint TargetAddress, uint LocalAddress, string MacAddress)
        {
            byte[] macBytes = HexStringToByte(MacAddress);
            uint totalLength = (uint)macBytes.Length + 1;

            // The template omits the length byte; it is inserted at offset 8 once the addresses
            // and function code are in place.
            String CmdStr = "3A" + "             " + "0A" + "    " + "00" + "                  ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //数据的长度
            sendData.InsertRange(8, ULongToByte(totalLength, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_WRITE_MAC_PARAM, 1));

            //数据
            sendData.InsertRange(ACTION_READ_RLENGTH_PARAM, macBytes);
            //校验值
            sendData.Add(CalcSum(sendData.ToArray()));
            return sendData.ToArray();
        }
        #endregion
        #endregion

        #region 模块参数固化

        /// <summary>
        /// A 0x70 frame with no data, only length 1 and sub-code 0x14: 3A T T L L 0A 70 00 01 14
        /// plus checksum.
        /// </summary>
        public byte[] WriteFlashParamCmd(uint TargetAddress, uint LocalAddress)
        {
            String CmdStr = "3A" + "             " + "0A" + "    " + "00 01" + "      ";
            var sendData = HexStringToByte(CmdStr).ToList();
            //目标地址2字节
            sendData.InsertRange(1, ULongToByte(TargetAddress, 2));
            //原地址2字节
            sendData.InsertRange(3, ULongToByte(LocalAddress, 2));

            //第6位`是功能码
            sendData.InsertRange(6, ULongToByte(ACTION_READ_BASIC_SEVEN, 1));
            //配置的功能码
            sendData.InsertRange(9, ULongToByte(ACTION_WRITE_FLASH_PARAM, 1));
            //校验值
            sendData.Add(CalcSum(sendData.ToArray()));
            return sendData.ToArray();
        }
        #endregion
    }
}
