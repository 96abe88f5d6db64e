/*
 * Builds byte frames for a box device. Each write or read builder parses a hex template through
 * the base class and inserts one-byte box and border addresses at fixed indexes. It then appends
 * any parameter bytes, a checksum over every byte after the leading 0x3A, and a closing 0x0A.
 * GetModbusCrc16 is a separate helper that computes a Modbus CRC-16 over any byte array.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;

namespace CommandHelper
{
    public class SPAD433ABoxCmd : BaseCmd
    {       
        /// <summary>
        /// Computes the Modbus CRC-16. The register starts at 0xFFFF and is held as high byte temp3
        /// and low byte temp2. Each data byte is XORed into the low byte, and the register is then
        /// shifted right eight times.
        /// </summary>
        public byte[] GetModbusCrc16(byte[] bytes)
        {
            byte temp5;

            byte temp3 = 0xff;

            byte temp2 = 0xff;
            byte temp1 = 0xA0;
            byte temp4 = 0x01;
            for (int i = 0; i < bytes.Length; i++)
            {
                temp2 = (byte)(temp2 ^ bytes[i]);
                for (int n = 0; n < 8; n++)
                {
                    // Each step shifts the 16-bit register right by one across its two bytes. The
                    // bit leaving the high byte carries into bit 7 of the low byte. The bit
                    // leaving the low byte decides whether the reflected polynomial 0xA001 (temp1
                    // and temp4) is XORed in.
                    byte temp6 = temp3;
                    byte temp7 = temp2;
                    temp3 = (byte)(temp3 >> 1);
                    temp2 = (byte)(temp2 >> 1);
                    if ((temp6 & 0x01) == 0x01)
                    {
                        temp2 = (byte)(temp2 | 0x80);
                    }

                    if ((temp7 & 0x01) == 0x01)
                    {
                        temp3 = (byte)(temp3 ^ temp1);
                        temp2 = (byte)(temp2 ^ temp4);
                    }
                }
            }

            // These steps leave both bytes unchanged, since (a*256+b)/256 is a and %256 is b for
            // bytes. The result is {low, high}.
            temp5 = temp2;
            temp2 = (byte)((temp5 * 256 + temp3) / 256);
            temp3 = (byte)((temp5 * 256 + temp3) % 256);
            return new byte[2] { temp2, temp3 };
        }

        public byte[] GetReadAdressCmd() {
			// This frame is returned as parsed, with no fields, checksum or terminator appended,
			// so the template itself ends in 0x0A.
			string cmdstr = "3A FF FF 5A 58 0A";
			List<byte> cmdlst= HexStringToByte(cmdstr).ToList();

            return cmdlst.ToArray();
        }

        public byte[] GetWriteAdressCmd(uint BoxAdress, uint BorderAdress)
        {
			string cmdstr = "3A FF FF 7A 02            ";
			// The checksum added below skips index 0, so the 0x3A start byte never counts toward
			// it.
			List<byte> cmdlst= HexStringToByte(cmdstr).ToList();

			// The border address goes in at index 5 first and the box address at 6 right after it,
			// so here border comes before box.
			cmdlst.InsertRange(5, ULongToByte(BorderAdress, 1));
			cmdlst.InsertRange(6, ULongToByte(BoxAdress, 1));

			//校验
			cmdlst.Add(CalcSum(cmdlst.ToArray().Skip(1).ToArray()));

			//结束
			cmdlst.Add((byte)0x0A);

			return cmdlst.ToArray();
        }

        public byte[] GetReadParaCmd(uint BoxAdress, uint BorderAdress)
        {
			string cmdstr = "3A    9A 01         ";
			List<byte> cmdlst= HexStringToByte(cmdstr).ToList();

			// Box is inserted first so that index 4 already allows for its byte. This places the
			// border address after the template's 01.
			cmdlst.InsertRange(1, ULongToByte(BoxAdress, 1));
			cmdlst.InsertRange(4, ULongToByte(BorderAdress, 1));

			//校验
			cmdlst.Add(CalcSum(cmdlst.ToArray().Skip(1).ToArray()));

			//结束
			cmdlst.Add((byte)0x0A);

            return cmdlst.ToArray();
        }


        public byte[] GetWriteParaCmd(uint BoxAdress, uint BorderAdress, int XinDao, int KeyState, int IsCancel)
        {
			string cmdstr = "3A    8A 04                  ";
			List<byte> cmdlst= HexStringToByte(cmdstr).ToList();

			cmdlst.InsertRange(1, ULongToByte(BoxAdress, 1));
			cmdlst.InsertRange(4, ULongToByte(BorderAdress, 1));

			// Each cast keeps only the low byte, so 300 becomes 44. The template's 04 equals the
			// border byte plus these three.
			byte[] paraDate = new byte[] { (byte)XinDao, (byte)KeyState, (byte)IsCancel };
			cmdlst.AddRange(paraDate);

			//校验
			cmdlst.Add(CalcSum(cmdlst.ToArray().Skip(1).ToArray()));

			//结束
			cmdlst.Add((byte)0x0A);

            return cmdlst.ToArray();
        }

        	public byte[] GetReadModnusAdressCmd(uint BoxAdress, uint BorderAdress)
		{
			string cmdstr = "3A    BA 01         ";
			List<byte> cmdlst = HexStringToByte(cmdstr).ToList();

			cmdlst.InsertRange(1, ULongToByte(BoxAdress, 1));
			cmdlst.InsertRange(4, ULongToByte(BorderAdress, 1));

			//校验
			cmdlst.Add(CalcSum(cmdlst.ToArray().Skip(1).ToArray()));

			//结束
			cmdlst.Add((byte)0x0A);

            return cmdlst.ToArray();
        }

        	public byte[] GetWriteModnusAdressCmd(uint BoxAdress, uint BorderAdress, int IsOpen, uint DevAdress, uint MoudbusIadr)
		{
			string cmdstr = "3A    AA 05                     ";
			List<byte> cmdlst = HexStringToByte(cmdstr).ToList();

			cmdlst.InsertRange(1, ULongToByte(BoxAdress, 1));
			cmdlst.InsertRange(4, ULongToByte(BorderAdress, 1));

			byte[] paraDate = new byte[] { (byte)IsOpen, (byte)DevAdress };
			cmdlst.AddRange(paraDate);
			// This is the only two-byte field, and its byte order is whatever ULongToByte
			// produces. With it, the template's 05 equals the five bytes after the border
			// position.
			cmdlst.AddRange(ULongToByte(MoudbusIadr, 2));

			//校验
			cmdlst.Add(CalcSum(cmdlst.ToArray().Skip(1).ToArray()));

			//结束
			cmdlst.Add((byte)0x0A);

            return cmdlst.ToArray();
        }
    }
}
