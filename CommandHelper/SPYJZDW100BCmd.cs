/*
 * Builds outgoing command frames for reading and writing entry/exit counts and AD values, and
 * parses the device's replies into string dictionaries using helpers inherited from SPWG200ACmd.
 * Each Get...Cmd method parses a short hex header and splices in the target address, local
 * address, operation code, option byte and any payload at fixed offsets. It then appends a
 * checksum computed over every byte before it. Each Handle...Response method passes the reply and
 * the matching read code to CheckReceiceData, and decodes the payload only when that result's
 * "DataCorrect" entry is "true"; otherwise it returns null. The option byte at index 9 of the
 * reply decides how many payload bytes from index 10 are decoded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommandHelper
{
    /// <summary>
    /// 命令帧生成与解析
    /// </summary>
    public class SPYJZDW100BCmd : SPWG200ACmd
    {
        #region 常量
        /// <summary>
        /// 读取出入口数量
        /// </summary>
        public const int ACTION_READ_FxCount = 0x43;
        /// <summary>
        /// 设置出入口数量
        /// </summary>
        public const int ACTION_WRITE_FxCount = 0x63;

        /// <summary>
        /// AD采样值
        /// </summary>
        public const int ACTION_READ_ADValues = 0x55;
        /// <summary>
        /// 写入AD值
        /// </summary>
        public const int ACTION_WRITE_ADValues = 0x75;

        #endregion
        #region 出入口数量设置
        /// <summary>
        /// 读取出入口数量
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetReadFxCountCmd(UInt32 TargetAddress, UInt32 LocalAddress,UInt32 xh)
        {
            StringBuilder WriteFrameString = new StringBuilder();
            //帧头
            WriteFrameString.Append("3A" + "             " + "03" + "    " + "00 01" + "      ");
            // The insert offsets below assume this header yields the four bytes 3A 03 00 01. Each
            // offset also counts the bytes added by the inserts before it, so their order must not
            // change. Traced: after the address inserts the list is 3A T T L L 03 00 01, the
            // opcode goes to index 6 between 03 and 00 01, and the option byte lands at index 9
            // after 00 01.
            List<Byte> FrameBytes = HexStringToByte(WriteFrameString.ToString()).ToList();
            //目标地址
            FrameBytes.InsertRange(1, ULongToByte(TargetAddress, 2));
            //本机地址
            FrameBytes.InsertRange(3, ULongToByte(LocalAddress, 2));
            //将读取数据的操作码插入到对应的位置
            FrameBytes.InsertRange(6, ULongToByte(ACTION_READ_FxCount, 1));
            //操作选项
            FrameBytes.InsertRange(9, ULongToByte(xh, 1));
            // 添加校验和
            FrameBytes.Add(CalcSum(FrameBytes.ToArray()));
            // The finished read frame has 11 bytes: 3A, two target bytes, two local bytes, 03,
            // opcode, 00 01, option byte and checksum.
            return FrameBytes.ToArray();
        }
        /// <summary>
        /// Returns the entry and exit counts under the caller's two keys as comma-joined decimal
        /// strings, or null when the check fails or a pair is cut short. Option 5 reads 32 bytes,
        /// which is four 8-byte pairs, each a four-byte entry count followed by a four-byte exit
        /// count; any other option reads one pair.
        /// </summary>
        public Dictionary<string, string> HandleReadFxCountResponse(byte[] data, string jinCountKey,string chuCountKey)
        {
            var rs = new Dictionary<string, string>();
            if (CheckReceiceData(data, ACTION_READ_FxCount)["DataCorrect"] == "true")
            {
                string jincount = "";
                string chucount = "";
                byte[] countbytes = null;
                if (data[9] == 5)
                {
                    countbytes = data.Skip(10).Take(32).ToArray();
                }
                else
                {
                    countbytes = data.Skip(10).Take(8).ToArray();
                }
               
                // Steps one 8-byte pair at a time. If the reply has no bytes past index 9, the
                // loop does not run and both keys get empty strings.
                for (uint i = 0; i < countbytes?.Count(); i += 8)
                {
                    // Take returns fewer bytes when the reply is short, so a partial pair discards
                    // the whole result. For example, with option 5 and 20 payload bytes, the pair
                    // at i = 16 needs index 23 and null is returned.
                    if (i + 7 >= countbytes.Count())
                        return null;
                    jincount += BytesToUInt(countbytes[i], countbytes[i + 1], countbytes[i + 2], countbytes[i + 3]).ToString();
                    chucount += BytesToUInt(countbytes[i + 4], countbytes[i + 5], countbytes[i + 6], countbytes[i + 7]).ToString();
                    // A separator is added only when another pair follows, so four pairs give
                    // "a,b,c,d" with no trailing comma.
                    if (i + 8 >= countbytes.Count())
                    {
                        //这么做为了结尾不出现逗号分隔符,避免解析json时多出一个逗号报错
                    }
                    else
                    {
                        jincount += ",";
                        chucount += ",";
                    }
                }
                rs.Add(jinCountKey, (jincount));
                rs.Add(chuCountKey, (chucount));
                return rs;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 设置出入口数量
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetWriteFxCountCmd(UInt32 TargetAddress, UInt32 LocalAddress, UInt32 xh,UInt32 jinCount,UInt32 chuCount)
        {
            StringBuilder WriteFrameString = new StringBuilder();
            //帧头
            WriteFrameString.Append("3A" + "             " + "03" + "    " + "00 09" + "      ");
            // The 00 09 in this header matches the nine bytes that follow it before the checksum:
            // the option byte plus two four-byte counts.
            List<Byte> FrameBytes = HexStringToByte(WriteFrameString.ToString()).ToList();
            //目标地址
            FrameBytes.InsertRange(1, ULongToByte(TargetAddress, 2));
            //本机地址
            FrameBytes.InsertRange(3, ULongToByte(LocalAddress, 2));
            //将写入数据的操作码插入到对应的位置
            FrameBytes.InsertRange(6, ULongToByte(ACTION_WRITE_FxCount, 1));
            //操作选项
            FrameBytes.InsertRange(9, ULongToByte(xh, 1));
            //出入口数量
            FrameBytes.InsertRange(10, ULongToByte(jinCount, 4));
            // The exit count follows the entry count at index 14, which gives a 19-byte frame once
            // the checksum is added.
            FrameBytes.InsertRange(14, ULongToByte(chuCount, 4));
            // 添加校验和
            FrameBytes.Add(CalcSum(FrameBytes.ToArray()));
            return FrameBytes.ToArray();
        }
        #endregion


        #region AD采样值

        /// <summary>
        /// AD值
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetReadADCmd(UInt32 TargetAddress, UInt32 LocalAddress, UInt32 xh)
        {
            StringBuilder WriteFrameString = new StringBuilder();
            //帧头
            WriteFrameString.Append("3A" + "             " + "03" + "    " + "00 01" + "      ");
            List<Byte> FrameBytes = HexStringToByte(WriteFrameString.ToString()).ToList();
            //目标地址
            FrameBytes.InsertRange(1, ULongToByte(TargetAddress, 2));
            //本机地址
            FrameBytes.InsertRange(3, ULongToByte(LocalAddress, 2));
            //将读取数据的操作码插入到对应的位置
            FrameBytes.InsertRange(6, ULongToByte(ACTION_READ_ADValues, 1));
            //操作选项
            FrameBytes.InsertRange(9, ULongToByte(xh, 1));
            // 添加校验和
            FrameBytes.Add(CalcSum(FrameBytes.ToArray()));
            return FrameBytes.ToArray();
        }
        /// <summary>
        /// 处理读取AD值回应的数据
        /// </summary>
        /// <param name="data"></param>
        public Dictionary<string, string> HandleReadADResponse(byte[] data, string valuesKey)
        {
            var rs = new Dictionary<string, string>();
            // Returns one key holding the decoded AD values as a comma-joined decimal string, or
            // null when the check fails or a two-byte value is cut short.
            if (CheckReceiceData(data, ACTION_READ_ADValues)["DataCorrect"] == "true")
            {
                string strValues = "";
                byte[] values = null;
                // Option 0x11 reads four two-byte samples. Each pair is passed as the last two
                // arguments of BytesToUInt, with the two leading arguments set to zero.
                if (data[9] == 0x11)
                {
                    values = data.Skip(10).Take(8).ToArray();
                    for (uint i = 0; i < values?.Count(); i += 2)
                    {
                        if (i + 1 >= values.Count())
                            return null;
                        strValues += BytesToUInt((byte)0x00, (byte)0x00,  values[i], values[i + 1]).ToString();
                        if (i + 2 >= values.Count())
                        {
                            //这么做为了结尾不出现逗号分隔符,避免解析json时多出一个逗号报错
                        }
                        else
                        {
                            strValues += ",";
                        }
                    }
                }
                else if (data[9] >= 1 && data[9] <= 4)
                {
                    // Options 1 to 4 read a single two-byte sample, so no separator is added. Any
                    // option other than 0x11, 1 to 4 or 0x23 leaves the value string empty, but
                    // the dictionary is still returned.
                    values = data.Skip(10).Take(2).ToArray();
                    for (uint i = 0; i < values?.Count(); i += 2)
                    {
                        if (i + 1 >= values.Count())
                            return null;
                        strValues += BytesToUInt((byte)0x00, (byte)0x00, values[i], values[i + 1]).ToString();
                        if (i + 2 >= values.Count())
                        {
                            //这么做为了结尾不出现逗号分隔符,避免解析json时多出一个逗号报错
                        }
                        else
                        {
                            strValues += ",";
                        }
                    }
                }
                else if(data[9]==0x23)
                {
                    // Option 0x23 reads a single byte, passed as the last of four arguments with
                    // the other three set to zero.
                    values = data.Skip(10).Take(1).ToArray();
                    for (uint i = 0; i < values?.Count(); i++)
                    {
                        if (i >= values.Count())
                            return null;
                        strValues += BytesToUInt((byte)0x00, (byte)0x00,(byte)0x00 , values[i]).ToString();
                    }
                }
                rs.Add(valuesKey, (strValues));
                return rs;
            }
            else
            {
                return null;
            }
        }
        #endregion

      

        /// <summary>
        /// 写入AD值
        /// </summary>
        /// <param name="TargetAddress"></param>
        /// <param name="LocalAddress"></param>
        /// <returns></returns>
        public Byte[] GetWriteADCmd(UInt32 TargetAddress, UInt32 LocalAddress, UInt32 xh, UInt32 values)
        {
            StringBuilder WriteFrameString = new StringBuilder();
            //帧头
            WriteFrameString.Append("3A" + "             " + "03" + "    " + "00 02" + "      ");
            // The 00 02 here matches the option byte plus the one value byte that follow it.
            List<Byte> FrameBytes = HexStringToByte(WriteFrameString.ToString()).ToList();
            //目标地址
            FrameBytes.InsertRange(1, ULongToByte(TargetAddress, 2));
            //本机地址
            FrameBytes.InsertRange(3, ULongToByte(LocalAddress, 2));
            //将写入数据的操作码插入到对应的位置
            FrameBytes.InsertRange(6, ULongToByte(ACTION_WRITE_ADValues, 1));
            //操作选项
            FrameBytes.InsertRange(9, ULongToByte(xh, 1));
            //写入值
            FrameBytes.InsertRange(10, ULongToByte(values, 1));
            // 添加校验和
            FrameBytes.Add(CalcSum(FrameBytes.ToArray()));
            // Only one byte is requested from ULongToByte for the value at index 10, so the frame
            // is 12 bytes including the checksum.
            return FrameBytes.ToArray();
        }
    }
}
