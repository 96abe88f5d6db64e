/*
 * Builds request frames and checks and parses reply frames for a byte-framed device protocol.
 * Every builder except GetReadAddressCmd follows the same steps: parse a hex template, splice in
 * the address, an action code and any data bytes at fixed list positions, then append CalcSum over
 * all bytes gathered so far. Each parser first runs CheckReceiceData with the action code it
 * expects. Only when that reports "true" does it read payload bytes from index 3 onward; otherwise
 * it returns null. Builders and parsers share no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CommandHelper
{
    public class DALRETIXSNCmd : BaseCmd
    {
        /// <summary>
        /// Each action constant is the function-code byte of a frame. When the address encodes to
        /// one byte, it lands at index 2 of a request, and CheckReceiceData expects the same value
        /// at index 2 of the reply. The int constants can be passed where byte? is expected because
        /// every value fits in a byte.
        /// </summary>
        public const int ACTION_READ_ADDRESS = 0x41;
        public const int ACTION_WRITE_ADDRESS = 0x61;
        public const int ACTION_READ_STATE = 0x4F;
        public const int ACTION_WRITE_STATE = 0x6F;
        public const int ACTION_READ_ROUTE_PARAM = 0x42;
        public const int ACTION_WRITE_ROUTE_PARAM = 0x43;
        public const int ACTION_READ_RATE_PARAM = 0x49;
        public const int ACTION_WRITE_RATE_PARAM = 0x44;
        public const int ACTION_READ_VERSION_PARAM = 0x56;
        public const int ACTION_READ_SLAVEADDRESS_PARAM = 0x45;
        public const int ACTION_WRITE_SLAVEADDRESS_PARAM = 0x46;
        public const int ACTION_READ_SERIAL_PARAM = 0x48;
        public const int ACTION_WRITE_SERIAL_PARAM = 0x47;
        public const int ACTION_WRITE_RESET_PARAM = 0x4A;
        /// <summary>
        /// This equals ACTION_READ_STATE (0x4F), and the write constant below equals
        /// ACTION_WRITE_STATE (0x6F). A reply to either request of a pair therefore passes the same
        /// function-code check.
        /// </summary>
        public const int ACTION_READ_PEOPLE_STATE_PARAM = 0x4F;
        public const int ACTION_WRITE_PEOPLE_STATE_PARAM = 0x6F;
        public const int ACTION_READ_MODULE_PARAM = 0x4B;
        public const int ACTION_WRITE_CONTROL_PARAM = 0x4C;

        #region 读取地址
        /// <summary>
        /// 读取地址
        /// 3A FF 41 01 7B
        /// </summary>
        /// <param name="ProductCode"></param>
        /// <returns></returns>
        public byte[] GetReadAddressCmd(byte ProductCode = 1)
        {
            // The whole frame is a fixed literal, and its last byte is part of that literal rather
            // than computed by CalcSum. Changing any other byte here means working out the final
            // byte again by hand.
            string hexString = "3A FF 41 01 7B";

            List<byte> sendBytes = HexStringToByte(hexString).ToList();
            return sendBytes.ToArray();
        }

        /// <summary>
        /// 处理读取地址响应
        /// </summary>
        /// <param name="data"></param>
        /// <param name="localAddressKey"></param>
        /// <param name="targetAddressKey"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadAddressResponse(byte[] data, string localAddressKey, string targetAddressKey = "")
        {
            Dictionary<string, uint> dataDic = new Dictionary<string, uint>();

            // CheckReceiceData adds a "DataCorrect" entry on every path, so this indexer cannot
            // throw. The failure reason is dropped, and the caller only sees null.
            if (CheckReceiceData(data, ACTION_READ_ADDRESS)["DataCorrect"] == "true")
            {
                // A frame that passes validation has at least five bytes, so data[3], the first
                // byte after the function code, always exists. The other three arguments are zero,
                // so only data[3] varies.
                uint localAddress = BytesToUInt(0, 0, 0, data[3]);
                // Dictionary.Add throws if localAddressKey is null. On success the returned
                // dictionary holds exactly this one entry.
                dataDic.Add(localAddressKey, localAddress);

                return dataDic;
            }
            return null;
        }
        #endregion

        #region 写入地址
        /// <summary>
        /// 写入地址
        /// 3A FF 61   {地址，3字节}   {校验和|和低字节|CS|1字节}  
        /// 修改成功时从机返回：3A{地址|4字节}{校验和1字节}
        /// </summary>
        /// <param name="LocalAddress"></param>
        /// <param name="TargetAddress"></param>
        /// <param name="ProductCode"></param>
        /// <returns></returns>
        public byte[] GetWriteAddressCmd(uint LocalAddress, uint TargetAddress = 0, byte ProductCode = 1)
        {
            string hexString = "3A FF 61      "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            // The address bytes are appended after the template. CalcSum must run after this step
            // so the checksum covers both the template and the address.
            sendBytes.AddRange(ULongToByte(LocalAddress, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }
        #endregion

        #region 读取状态
        /// <summary>
        /// 读取从机状态
        /// 3A    4F 01    {校验和|和低字节|CS|1字节}  
        /// 地址修改时附带修改节点状态
        /// 目标地址一致则节点状态为'A'，不一致则为'B'
        /// </summary>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public byte[] GetReadStateCmd(uint LocalAddress)
        {
            // If the template parses to 3A 4F 01 and the address encodes to a single byte A, the
            // frame becomes 3A A 4F 01, followed by CalcSum of those four bytes.
            string hexString = "3A    4F 01    "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            // Inserting at index 1 rather than appending keeps the address between the leading
            // byte and the action code.
            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }

        /// <summary>
        /// 处理读取状态响应
        /// </summary>
        /// <param name="data"></param>
        /// <param name="stateKey"></param>
        /// <returns></returns>
        public Dictionary<string, uint> HandleReadStateResponse(byte[] data, string stateKey)
        {
            Dictionary<string, uint> dataDic = new Dictionary<string, uint>();

            if (CheckReceiceData(data, ACTION_READ_STATE)["DataCorrect"] == "true")
            {
                uint state = BytesToUInt(0, 0, 0, data[3]);
                dataDic.Add(stateKey, state);

                return dataDic;
            }
            return null;
        }
        #endregion

        #region 写入状态
        /// <summary>
        ///   写入从机状态
        ///   3A    6F   { }    {校验和|和低字节|CS|1字节}  
        /// </summary>
        /// <param name="LocalAddress"></param>
        /// <param name="State"></param>
        /// <returns></returns>
        public byte[] GetWriteStateCmd(uint LocalAddress, uint State)
        {
            // Template for the trace 3A A 6F S plus checksum: the address is inserted after the
            // leading byte, and the state is appended after the action code.
            string hexString = "3A    6F      "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));

            // The state must be added before the checksum step, or it would fall outside the sum
            // and come after the checksum byte.
            sendBytes.AddRange(ULongToByte(State, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }
        #endregion

        /// <summary>
        /// Validates a reply in a fixed order and stops at the first failure. The checks are: null
        /// or empty, fewer than five bytes, a first byte other than 0x2A, a function code at index
        /// 2 that differs from expectFuntionCode (skipped when that is null), and a last byte that
        /// differs from CalcSum of all earlier bytes. Every result holds both "DataCorrect" and
        /// "DataNotCorrectReason", and the reason is empty on success.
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
            else if (data.Length < 5)
            {
                // Five bytes is the smallest frame the parsers read: the leading byte, a byte at
                // index 1, the function code at index 2, one data byte at index 3 and the checksum
                // last.
                result.Add("DataCorrect", "false");
                result.Add("DataNotCorrectReason", "数据长度不匹配，数据长度不小于5");
                return result;
            }
            else if (!data.First().Equals(0x2A))
            {
                // Replies must start with 0x2A, which differs from the 0x3A that begins each
                // request built in this class.
                result.Add("DataCorrect", "false");
                result.Add("DataNotCorrectReason", "数据首字节不为0x2A");
                return result;
            }
            else if (expectFuntionCode is byte && !data[2].Equals(expectFuntionCode))
            {
                result.Add("DataCorrect", "false");
                // The codes are formatted in decimal. For example, expecting 0x42 while data[2]
                // holds 0x49 gives a reason text containing 66 and 73.
                result.Add("DataNotCorrectReason", string.Format("功能码不匹配，预期功能码 - {0}，实际功能码 - {1}", expectFuntionCode, data[2]));
                return result;
            }
            else
            {
                // This mirrors the builders: the last byte must equal CalcSum over every byte
                // before it. A five-byte reply is therefore summed over its first four bytes.
                int calcSum = CalcSum(data.Take(data.Length - 1).ToArray());
                if (data.Last() != calcSum)
                {
                    result.Add("DataCorrect", "false");
                    result.Add("DataNotCorrectReason", string.Format("校验和不匹配，预期校验和 - {0}，实际校验和 - {1}", calcSum, data.Last()));
                    return result;
                }
                else
                {
                    result.Add("DataCorrect", "true");
                    result.Add("DataNotCorrectReason", "");
                    return result;
                }
            }
        }

        public int PRODUCT_CODE = 0x01; 
        public readonly byte ORDER_CODE = 0x00;

        #region 路由
        /// <summary>
        /// 读取路由参数
        /// 获取：3A 2A 42 [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] GetRouteParamCmd(uint LocalAddress)
        {
            // The template holds only the leading byte and the trailing 01. The two inserts below
            // must run in this order, because inserting the action at index 2 only lands after the
            // address if the address is already in place. With a one-byte address A the frame
            // becomes 3A A 42 01, then the checksum.
            string hexString = "3A       01 "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_READ_ROUTE_PARAM, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }

        /// <summary>
        /// 解析读路由返回码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string HandleReadRouteParamCmdResponse(byte[] data)
        {
            // Returns the BytesToUInt value of the single data byte at index 3 as a decimal
            // string. Null means the reply failed validation.
            if (CheckReceiceData(data, ACTION_READ_ROUTE_PARAM)["DataCorrect"] == "true")
            {
                string strNum = "";
                // On a validated frame of at least five bytes, Skip(3).Take(1) yields exactly one
                // element, so dataArray[0] exists.
                byte[] dataArray = data.Skip(3).Take(1).ToArray();
                strNum = BytesToUInt(0x00, 0x00, 0x00, dataArray[0]).ToString();

                return strNum;
            }
            return null;
        }
        
        /// <summary>
        /// 写路由参数
        /// 获取：3A 2A 43 [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] HandWriteRouteCmdResponse(uint LocalAddress, uint routeNum)
        {
            // The template is just the leading byte. The inserts at indices 1, 2 and 3 depend on
            // running in this order to give leading byte, address, 0x43, route number, then the
            // checksum. If the address took more than one byte, the later indices would land
            // inside it.
            string hexString = "3A          "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_WRITE_ROUTE_PARAM, 1));
            // The route number is encoded the same way as the address, through ULongToByte(…, 1).
            sendBytes.InsertRange(3, ULongToByte(routeNum, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }
        #endregion

        #region 速率
        /// <summary>
        /// 读速率参数
        /// 获取：3A 2A 49 [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] GetRateParamCmd(uint LocalAddress)
        {
            // Same layout as the route read: 3A, address, 0x49, 01, checksum, assuming a one-byte
            // address.
            string hexString = "3A       01 "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_READ_RATE_PARAM, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }

        /// <summary>
        /// 解析读速率返回码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string HandleReadRateParamCmdResponse(byte[] data)
        {
            // Parses exactly like the route reply, differing only in the function code it requires
            // at index 2.
            if (CheckReceiceData(data, ACTION_READ_RATE_PARAM)["DataCorrect"] == "true")
            {
                string strNum = "";
                byte[] dataArray = data.Skip(3).Take(1).ToArray();
                strNum = BytesToUInt(0x00, 0x00, 0x00, dataArray[0]).ToString();

                return strNum;
            }
            return null;
        }

        /// <summary>
        /// 写速率参数
        /// 获取：3A 2A 44 [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] HandWriteRateCmdResponse(uint LocalAddress, uint rateNum)
        {
            // Built like the route write, with 0x44 at index 2 and rateNum at index 3 before the
            // checksum.
            string hexString = "3A          "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_WRITE_RATE_PARAM, 1));
            sendBytes.InsertRange(3, ULongToByte(rateNum, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }
        #endregion

        #region 版本
        /// <summary>
        /// 读软件版本
        /// 获取：3A 2A 56 [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] GetVersionParamCmd(uint LocalAddress)
        {
            // Same layout as the other reads, with 0x56 as the action code.
            string hexString = "3A       01 "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_READ_VERSION_PARAM, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }

        /// <summary>
        /// 解析读软件版本返回码
        /// 从机返回：3A 2A 56 {主版本}.{次版本}.{ABC版本}  {和}
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<int> HandleReadVersionParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_VERSION_PARAM)["DataCorrect"] == "true")
            {
                List<int> strNum = new List<int>();
                // Take does not pad: it reads up to four bytes starting at index 3, with no
                // separate length check. An eight-byte reply (leading byte, index 1, code, four
                // data bytes, checksum) gives entries from indices 3 to 6, and a shorter frame
                // gives fewer than four entries.
                byte[] dataArray = data.Skip(3).Take(4).ToArray();

                for (int i = 0; i < dataArray.Count(); i++)
                {
                    // Each byte becomes one list entry in frame order, converted with the same
                    // zero-padded BytesToUInt call used by the single-byte parsers.
                    strNum.Add((int)BytesToUInt(0x00, 0x00, 0x00, dataArray[i]));
                }

                return strNum;
            }
            return null;
        }
        #endregion

        #region 从机地址

        /// <summary>
        /// 读从机地址
        /// 获取：3A 2A 45 [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] GetSlaveAddressParamCmd(uint LocalAddress)
        {
            // Same layout as the other reads, with 0x45 as the action code.
            string hexString = "3A       01 ";

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_READ_SLAVEADDRESS_PARAM, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }

        /// <summary>
        /// 解析读从机地址返回码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<string> HandleReadSlaveAddressParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_SLAVEADDRESS_PARAM)["DataCorrect"] == "true")
            {
                List<string> strAddress = new List<string>();

                // Validation guarantees at least five bytes, so Skip(3).Take(2) always yields two
                // elements and dataArray[1] exists.
                byte[] dataArray = data.Skip(3).Take(2).ToArray();
                strAddress.Add(BytesToUInt(0x00, 0x00, 0x00, dataArray[0]).ToString());
                strAddress.Add(BytesToUInt(0x00, 0x00, 0x00, dataArray[1]).ToString());

                return strAddress;
            }
            return null;
        }

        /// <summary>
        /// 写从机地址
        /// 获取：3A 2A 46 [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] WriteSlaveAddressCmdResponse(uint LocalAddress, uint addressNum)
        {
            // Produces leading byte, address, 0x46, addressNum, checksum. The inserts must keep
            // the order 1, 2, 3 for the bytes to land in sequence.
            string hexString = "3A          "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_WRITE_SLAVEADDRESS_PARAM, 1));
            sendBytes.InsertRange(3, ULongToByte(addressNum, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }
        #endregion

        #region 串口波特率

        /// <summary>
        /// 读串口波特率
        /// 获取：3A 2A 48 [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] GetSerialParamCmd(uint LocalAddress)
        {
            // Same layout as the other reads, with 0x48 as the action code.
            string hexString = "3A       01 ";

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_READ_SERIAL_PARAM, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }

        /// <summary>
        /// 解析读串口波特率返回码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<int> HandleReadSerialParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_SERIAL_PARAM)["DataCorrect"] == "true")
            {
                List<int> strSerialNum = new List<int>();

                // Reads up to three bytes from index 3. A seven-byte reply gives three entries,
                // and a shorter frame gives fewer.
                byte[] dataArray = data.Skip(3).Take(3).ToArray();

                for (int i = 0; i < dataArray.Length; i++)
                {
                    strSerialNum.Add((int)BytesToUInt(0x00, 0x00, 0x00, dataArray[i]));
                }

                return strSerialNum;
            }
            return null;
        }

        /// <summary>
        /// 写串口波特率
        /// 获取：3A 2A 47 [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] WriteSerialCmdResponse(uint LocalAddress, byte[] SerialParam)
        {
            string hexString = "3A          "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_WRITE_SERIAL_PARAM, 1));

            // SerialParam is spliced in whole with no length check, so its byte count sets the
            // frame length. List.InsertRange throws ArgumentNullException when it is null. Sending
            // three bytes matches what HandleReadSerialParamCmdResponse reads back.
            sendBytes.InsertRange(3, SerialParam);

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }

        #endregion

        #region 复位参数
        /// <summary>
        /// 复位参数
        /// 获取：3A 2A 4A [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] ResetParamCmd(uint LocalAddress)
        {
            // Laid out like the read builders: the action 0x4A sits at index 2, and the template's
            // trailing 01 follows it before the checksum.
            string hexString = "3A       01 ";

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_WRITE_RESET_PARAM, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }
        #endregion

        #region 人数状态
        /// <summary>
        /// 读人数状态
        /// 获取：3A 2A 4F [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] GetPeopleStateCmd(uint LocalAddress)
        {
            // Same bytes as GetReadStateCmd would produce for the same address, since both
            // constants are 0x4F.
            string hexString = "3A       01 ";

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_READ_PEOPLE_STATE_PARAM, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }

        /// <summary>
        /// 解析读人数状态返回码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<int> HandleReadPeopleStateCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_PEOPLE_STATE_PARAM)["DataCorrect"] == "true")
            {
                List<int> strPeopleNum = new List<int>();

                // Take(1) on a validated frame yields one byte, so the returned list holds a
                // single entry.
                byte[] dataArray = data.Skip(3).Take(1).ToArray();

                for (int i = 0; i < dataArray.Length; i++)
                {
                    strPeopleNum.Add((int)BytesToUInt(0x00, 0x00, 0x00, dataArray[i]));
                }

                return strPeopleNum;
            }
            return null;
        }

        /// <summary>
        /// 写人数状态
        /// 获取：3A 2A 6F [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] WritePeopleStateCmdResponse(uint LocalAddress, uint state)
        {
            // Produces leading byte, address, 0x6F, state, checksum. This is the same byte
            // sequence GetWriteStateCmd builds for equal inputs.
            string hexString = "3A          "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_WRITE_PEOPLE_STATE_PARAM, 1));
            sendBytes.InsertRange(3, ULongToByte(state, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }
        #endregion

        #region 开关量参数
        /// <summary>
        /// 读取指定透传模块的开关量参数
        /// 获取：3A 2A 4B [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] GetModuleParamCmd(uint LocalAddress)
        {
            // Same layout as the other reads, with 0x4B as the action code.
            string hexString = "3A       01 ";

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_READ_MODULE_PARAM, 1));

            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }

        /// <summary>
        /// 解析读开关量参数返回码
        /// 从机返回：2A 地址 4B {输入设备类型 输入电平 输入1-4 输出设备类型 输出电平 输出1-4} {和}
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<int> HandleReadModuleParamCmdResponse(byte[] data)
        {
            if (CheckReceiceData(data, ACTION_READ_MODULE_PARAM)["DataCorrect"] == "true")
            {
                List<int> strModuleNum = new List<int>();

                // Reads up to twelve bytes from index 3. A sixteen-byte reply gives twelve entries
                // from indices 3 to 14 in frame order, and a shorter frame gives fewer.
                byte[] dataArray = data.Skip(3).Take(12).ToArray();

                for (int i = 0; i < dataArray.Length; i++)
                {
                    strModuleNum.Add((int)BytesToUInt(0x00, 0x00, 0x00, dataArray[i]));
                }

                return strModuleNum;
            }
            return null;
        }

        /// <summary>
        /// 设置指定透传模块的开关量参数（开关1-4）
        /// 获取：3A 2A 4C [数据] [和]
        /// </summary>
        /// <param name="LocalAddress"></param>
        public byte[] HandWriteControlCmdResponse(uint LocalAddress, List<uint> control)
        {
            // The template is just the leading byte. The address and the action 0x4C are inserted
            // first, and the control values are then appended after them.
            string hexString = "3A          "; //地址暂定3字节

            List<byte> sendBytes = HexStringToByte(hexString).ToList();

            sendBytes.InsertRange(1, ULongToByte(LocalAddress, 1));
            sendBytes.InsertRange(2, ULongToByte(ACTION_WRITE_CONTROL_PARAM, 1));
            // Each value is appended in list order, so the list order is the order on the wire.
            // With one byte per value, four values give an eight-byte frame including the
            // checksum. An empty list gives a frame with no data bytes, and a null list throws
            // NullReferenceException in the foreach.
            foreach (uint item in control)
            {
                sendBytes.AddRange(ULongToByte(item, 1));
            }

            // The checksum is computed only after every control byte is in place, so it covers the
            // whole frame.
            sendBytes.Add(CalcSum(sendBytes.ToArray()));

            return sendBytes.ToArray();
        }
        #endregion
    }
}
