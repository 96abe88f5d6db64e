/*
 * Builds byte frames for commands to a device and reads fields back out of its replies. Each
 * builder parses a fixed hex template with HexStringToByte, inserts the target and local addresses
 * and any command bytes at fixed indices with ULongToByte, and appends a CalcSum checksum over
 * every byte before it. Each Handle...Response parser first runs the reply through
 * CheckReceiceData with the function code it expects. If the "DataCorrect" entry is "true", it
 * copies bytes from fixed offsets. Builders and parsers pair by function code, such as 0x50 for
 * the route and rate reads or 0x53 for the time-slot read, and the class adds no mutable state of
 * its own.
 */
using System.Linq;
using System.Collections.Generic;

namespace CommandHelper
{
    /// <summary>
    /// Assuming HexStringToByte yields each template's hex bytes in order, every frame built here
    /// has one layout. Byte 0 is 0x3A, bytes 1–2 are the target address, bytes 3–4 are the local
    /// address, byte 5 is a product byte and byte 6 is a function code. Bytes 7–8 always equal the
    /// number of payload bytes that follow before the checksum: 00 01 for a lone sub-code, 00 02
    /// for a sub-code plus a value and 00 05 for a sub-code plus four time bytes.
    /// </summary>
    public class SP_LORASNCmd : BaseCmd
    {
        #region 公共成员
        /// <summary>
        /// 产品代码
        /// </summary>
        public readonly byte PRODUCT_CODE = 0x0C;
        #endregion

        #region 读命令动作码
        /// <summary>
        /// 七
        /// </summary>
        public const int ACTION_READ_BASIC_SEVEN = 0x70;
        /// <summary>
        /// 七
        /// </summary>
        public const int ACTION_READ_BASIC_SEVENTHREE = 0x73;
        /// <summary>
        /// 五
        /// </summary>
        public const int ACTION_READ_BASIC_FIVE = 0x50;
        /// <summary>
        /// 六
        /// </summary>
        public const int ACTION_READ_BASIC_SIX = 0x56;
        /// <summary>
        /// 五
        /// </summary>
        public const int ACTION_READ_SERIAL_FIVE = 0x48;
        /// <summary>
        /// 五
        /// </summary>
        public const int ACTION_READ_RETURN_FIVE = 0x47;
        /// <summary>
        /// 六
        /// </summary>
        public const int ACTION_READ_RETURN_SIX = 0x52;
        /// <summary>
        /// 七
        /// </summary>
        public const int ACTION_READ_RETURN_SENVEN = 0x53;
        /// <summary>
        /// 读取路由参数
        /// </summary>
        public const int ACTION_READ_Route_PARAM = 0x03;
        #endregion



        #region 写命令动作码
        /// <summary>
        /// 设置路由参数
        /// </summary>
        public const int ACTION_WRITE_Route_PARAM = 0x03;
        /// <summary>
        /// 返回参数
        /// </summary>
        public const int ACTION_WRITE_RETURNSERIAL_PARAM = 0x00;
        /// <summary>
        /// 读变频器射频参数
        /// </summary>
        public const int ACTION_READ_Rate_PARAM = 0x0D;
        /// <summary>
        /// 设置变频器射频参数
        /// </summary>
        public const int ACTION_WRITE_Rate_PARAM = 0x0D;
        /// <summary>
        /// 复位
        /// </summary>
        public const int ACTION_WRITE_RESET_PARAM = 0x02;
        /// <summary>
        /// 固存参数
        /// </summary>
        public const int ACTION_WRITE_FLASH_PARAM = 0x01;
        /// <summary>
        /// 串口参数
        /// </summary>
        public const int ACTION_WRITE_REARSERIAL = 0x48;
        #endregion

        #region 属性
        /// <summary>
        /// 产品唯一身份码
        /// </summary>
        public readonly byte IDENTIFY_CODE = 0x0A;
        /// <summary>
        /// 订单号
        /// </summary>
        public readonly byte ORDER_CODE = 0x00;
        #endregion

        #region 解析返回数据公共方法
        /// <summary>
        /// 检查并解析返回数据的公共性（数据有效性）
        /// </summary>
        /// <param name="data">返回数据</param>
        /// <param name="expectFuntionCode">期待返回的功能码</param>
        /// <returns>键值对映射：解析结果，解析信息</returns>
        public new Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null)
        {
            // Because this hides the base method with new, only calls through an
            // SP_LORASNCmd-typed reference add PRODUCT_CODE as the third argument. A call through
            // a BaseCmd reference reaches the base method as given.
            return base.CheckReceiceData(data, expectFuntionCode, PRODUCT_CODE);
        }
        #endregion

        #region 读写数据
        /// <summary>
        /// 读路由参数
        /// </summary>
        /// <param name="TargetAddress">设备地址（目标地址）</param>
        /// <param name="LocalAddress">设备地址（本机地址）</param>
        /// <returns></returns>
        public byte[] GetRouteParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Template bytes 3A 0C 00 01 get the addresses, function code and sub-code inserted
            // around them. Each index counts the bytes already inserted, so the inserts must run
            // in this order.
            string str = "3A             0C    00 01      ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            // The target address takes bytes 1–2 and pushes 0C 00 01 to indices 3–5, so the local
            // address then lands at 3–4.
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            // 80 decimal is 0x50, the function code HandleReadRouteParamCmdResponse expects back.
            // It lands at index 6, between 0C and 00 01.
            list.InsertRange(6, ULongToByte(80, 1));
            // Index 9 equals the list length here, so the route sub-code 0x03 is appended after 00
            // 01, giving 3A T T L L 0C 50 00 01 03.
            list.InsertRange(9, ULongToByte(0x03, 1));
            // The checksum covers all ten preceding bytes, including the leading 0x3A, so it must
            // be added after every insert. The result is an 11-byte frame.
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 解析读路由参数命令返回的结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string HandleReadRouteParamCmdResponse(byte[] data)
        {
            // A reply that fails the check for function code 0x50 yields null.
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                string str = "";
                // Takes bytes 10 and 11 of the reply. A zero at byte 10 lets byte 11 through as
                // the value; otherwise the method returns an empty string rather than null.
                byte[] bu = data.Skip(10).Take(2).ToArray();
                if (bu[0] == 0x00)
                {
                    str = BytesToUInt(0x00, 0x00, 0x00, bu[1]).ToString();
                }
                return str;

            }
            return null;
        }


        /// <summary>
        /// 解析写返回参数命令返回的结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string HandleWriteReturnCmdResponse(byte[] data)
        {
            // Uses the same extraction as the route read, but the reply must carry function code
            // 0x73, the code HandWriteRestartCmdResponse sends.
            if (CheckReceiceData(data, ACTION_READ_BASIC_SEVENTHREE)["DataCorrect"] == "true")
            {
                string str = "";
                byte[] bu = data.Skip(10).Take(2).ToArray();
                if (bu[0] == 0x00)
                {
                    str = BytesToUInt(0x00, 0x00, 0x00, bu[1]).ToString();
                }
                return str;

            }
            return null;
        }

        /// <summary>
        /// 解析读时段参数命令返回的结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] HandleReadRestartParamCmdResponse(byte[] data)
        {
            // Expects function code 0x53, which HandReadRestartCmdResponse sends as decimal 83.
            if (CheckReceiceData(data, ACTION_READ_RETURN_SENVEN)["DataCorrect"] == "true")
            {
                // On a nonzero status byte the caller gets this five-byte zero array instead of
                // four data bytes. The two outcomes differ in length, not in null.
                byte[] str = new byte[5];
                // Takes bytes 9–13. Byte 9 must be zero, and bytes 10–13 are returned; these are
                // the same indices where HandWriteRestartCmdResponse places the two hour and
                // minute pairs in its own frame.
                byte[] bu = data.Skip(9).Take(5).ToArray();
                if (bu[0] == 0x00)
                {
                    str = bu.Skip(1).Take(4).ToArray();
                }
                return str;

            }
            return null;
        }

        /// <summary>
        /// 写路由命令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="routeNum"></param>
        /// <returns></returns>
        public byte[] HandWriteRouteCmdResponse(uint TargetAddress, uint LocalAddress, uint routeNum)
        {
            // Starts from template 3A 0C 00 02, whose count 00 02 covers the sub-code and the
            // route number inserted below.
            string str = "3A             0C    00 02         ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            // 0x70 becomes the function code at index 6.
            list.InsertRange(6, ULongToByte(0x70, 1));
            list.InsertRange(9, ULongToByte(0x03, 1));
            // After the 0x03 sub-code is appended at index 9, routeNum is appended at index 10 as
            // one byte. With the checksum the frame is 12 bytes.
            list.InsertRange(10, ULongToByte(routeNum, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 读变频器射频参数
        /// </summary>
        /// <param name="TargetAddress">设备地址（目标地址）</param>
        /// <param name="LocalAddress">设备地址（本机地址）</param>
        /// <returns></returns>
        public byte[] GetRateParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Builds the same frame as GetRouteParamCmd except for the sub-code 0x0D at index 9,
            // so the two frames differ only in that byte and in the checksum.
            string str = "3A             0C    00 01      ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(80, 1));
            list.InsertRange(9, ULongToByte(0x0D, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 解析读变频器射频参数命令返回的结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string HandleReadRateParamCmdResponse(byte[] data)
        {
            // Parses with the same offsets and expected function code 0x50 as the route read.
            // Which request a reply answers must therefore be known by the caller.
            if (CheckReceiceData(data, ACTION_READ_BASIC_FIVE)["DataCorrect"] == "true")
            {
                string str = "";
                byte[] bu = data.Skip(10).Take(2).ToArray();
                if (bu[0] == 0x00)
                {
                    str = BytesToUInt(0x00, 0x00, 0x00, bu[1]).ToString();
                }
                return str;

            }
            return null;
        }


        /// <summary>
        /// 解析读串口参数命令返回的结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<int> HandleReadSerialParamCmdResponse(byte[] data)
        {
            // The list is returned only on success; a failed check yields null, not an empty list.
            List<int> list = new List<int>();
            // Expects function code 0x48, which GetReadSerialParamCmd writes into its template.
            if (CheckReceiceData(data, ACTION_READ_SERIAL_FIVE)["DataCorrect"] == "true")
            {
                //波特率
                list.Add(int.Parse(data.Skip(10).Take(1).ToArray()[0].ToString()));
                //数据位
                list.Add(int.Parse(data.Skip(11).Take(1).ToArray()[0].ToString()));
                //校验位
                list.Add(int.Parse(data.Skip(12).Take(1).ToArray()[0].ToString()));
                // Bytes 10, 11 and 12 each come out as the byte's plain numeric value, since
                // byte.ToString gives decimal digits that int.Parse reads back. These are the
                // offsets where HandWriteSerialRateCmdResponse writes the baud rate, data bits and
                // parity.
                return list;
            }
            return null;
        }

        /// <summary>
        /// 设置变频器射频参数
        /// </summary>
        /// <param name="TargetAddress">设备地址（目标地址）</param>
        /// <param name="LocalAddress">设备地址（本机地址）</param>
        /// <param name="rateNum">变频器射频参数</param>
        /// <returns></returns>
        public byte[] HandWriteRateCmdResponse(uint TargetAddress, uint LocalAddress, uint rateNum)
        {
            // Uses the same layout as HandWriteRouteCmdResponse, with sub-code 0x0D in place of
            // 0x03 and rateNum as the one-byte value at index 10.
            string str = "3A             0C    00 02         ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));
            list.InsertRange(9, ULongToByte(0x0D, 1));
            list.InsertRange(10, ULongToByte(rateNum, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 生成复位命令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] HandWriteResetCmdResponse(uint TargetAddress, uint LocalAddress)
        {
            // Builds a single-byte-payload frame with function code 0x70 and sub-code 0x02 at
            // index 9; no value byte follows.
            string str = "3A             0C    00 01      ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));
            list.InsertRange(9, ULongToByte(0x02, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 生成读时段参数命令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] HandReadRestartCmdResponse(uint TargetAddress, uint LocalAddress)
        {
            // The count 00 01 covers only the sub-code 0x00 appended at index 9.
            string str = "3A             0C    00 01      ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            // 83 decimal is 0x53, the function code HandleReadRestartParamCmdResponse expects
            // back.
            list.InsertRange(6, ULongToByte(83, 1));
            list.InsertRange(9, ULongToByte(0x00, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 生成写时段参数命令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] HandWriteRestartCmdResponse(uint TargetAddress, uint LocalAddress, uint Hour1, uint Minute1, uint Hour2, uint Minute2)
        {
            // The count 00 05 matches the sub-code plus the four time bytes inserted below.
            string str = "3A             0C    00 05      ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            // 0x73 is also the function code HandleWriteReturnCmdResponse expects in the reply.
            list.InsertRange(6, ULongToByte(0x73, 1));
            list.InsertRange(9, ULongToByte(0x00, 1));
            // Hour1, Minute1, Hour2 and Minute2 take indices 10–13 as one byte each, giving 14
            // bytes before the checksum.
            list.InsertRange(10, ULongToByte(Hour1, 1));
            list.InsertRange(11, ULongToByte(Minute1, 1));
            list.InsertRange(12, ULongToByte(Hour2, 1));
            list.InsertRange(13, ULongToByte(Minute2, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 固存参数
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] WriteFlashParamCmd(uint TargetAddress, uint LocalAddress)
        {
            // Has the same shape as the reset frame, with sub-code 0x01 instead of 0x02.
            string str = "3A             0C    00 01      ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.InsertRange(6, ULongToByte(0x70, 1));
            list.InsertRange(9, ULongToByte(0x01, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 写串口参数命令
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <param name="BaudRate"></param>
        /// <param name="DataPosition"></param>
        /// <param name="Odd_EvenPo"></param>
        /// <returns></returns>
        public byte[] HandWriteSerialRateCmdResponse(uint TargetAddress, uint LocalAddress, uint BaudRate, uint DataPosition, uint Odd_EvenPo)
        {
            // The template already holds product byte 0x0C, function code 0x47, count 00 04 and
            // sub-code 00, so only the addresses and three settings are inserted. After the
            // address inserts the list is ten bytes long, so index 10 appends.
            string str = "3A            0C 47 00 04 00            ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            // BaudRate, DataPosition and Odd_EvenPo go to indices 10, 11 and 12, the offsets
            // HandleReadSerialParamCmdResponse reads back. With the checksum the frame is 14
            // bytes.
            list.InsertRange(10, ULongToByte(BaudRate, 1));
            list.InsertRange(11, ULongToByte(DataPosition, 1));
            list.InsertRange(12, ULongToByte(Odd_EvenPo, 1));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 读串口参数命令
        /// </summary>
        /// <param name="LocalAddress">设备地址（本机地址）</param>
        /// <param name="TargetAddress">设备地址（目标地址）</param>
        /// <returns></returns>
        public byte[] GetReadSerialParamCmd(uint LocalAddress, uint TargetAddress)
        {
            // The parameters come in local-then-target order, unlike the builders above, but the
            // target still goes to bytes 1–2. The template carries function code 0x48 and sub-code
            // 00.
            string str = "3A           0C 48 00 01 00   ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }
        #endregion

        #region 版本号查询
        /// <summary>
        /// 查询版本号
        /// </summary>
        /// <param name="LocalAddress"></param>
        /// <param name="TargetAddress"></param>
        /// <returns></returns>
        public byte[] GetVerSion(uint LocalAddress, uint TargetAddress)
        {
            // Carries 0x14 in the product byte where most other frames carry 0x0C, with function
            // code 0x56 and sub-code 01. It takes parameters in the same order as
            // GetReadSerialParamCmd.
            string str = "3A           14 56 00 01 01   ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }
        #endregion

        #region 状态查询
        /// <summary>
        /// 查询状态
        /// </summary>
        /// <param name="LocalAddress"></param>
        /// <param name="TargetAddress"></param>
        /// <returns></returns>
        public byte[] ReadEquipState(uint LocalAddress, uint TargetAddress)
        {
            // Builds the same frame as GetVerSion except for function code 0x50.
            string str = "3A           14 50 00 01 01   ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="LocalAddress"></param>
        /// <param name="TargetAddress"></param>
        /// <returns></returns>
        public byte[] GoCollocate(uint LocalAddress, uint TargetAddress)
        {
            // Uses product byte 0x0C, function code 0x52 and sub-code 00, making an 11-byte frame
            // with the checksum like the other single-sub-code frames.
            string str = "3A           0C 52 00 01 00   ";
            byte[] buff = HexStringToByte(str);
            List<byte> list = buff.ToList();
            list.InsertRange(1, ULongToByte(TargetAddress, 2));
            list.InsertRange(3, ULongToByte(LocalAddress, 2));
            list.Add(CalcSum(list.ToArray()));
            return list.ToArray();
        }
        #endregion
    }
}
