/*
 * Computes one- or two-byte checksums over a byte array. CheckSum dispatches on emCheckSumMethod
 * to one static routine per method: three byte sums (plain, 255-minus and 256-minus), two XOR
 * variants, a Fletcher pair and two table-driven CRC-16 modes. Each routine returns a new array.
 * The CRC routines first construct a Crc16 for their mode, whose constructor fills the lookup
 * table, and then compute.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace PrireMex
{
	/// <summary>
	/// Summary description for ByteLib.
	/// </summary>
	public class ByteLib
	{
        public enum emCheckSumMethod
        {
            CS_A_B = 0,
            CS_FF_A_B,
            CS_100_A_B,
            FLETCHER,
			XOR,
			CRC16Standard,
			CRC16CCITT,
			CS_FF_OR
        }

		/// <summary>
		/// Null data returns null before dispatch. Called directly, every routine except
		/// Checksum_CS_FF_OR and CheckSum_FF_A_B reads data.Length without a null check.
		/// </summary>
		public static byte[] CheckSum(byte[] data, emCheckSumMethod method) 
		{
            if (data == null)
                return null;

			byte[] cs = null;
            switch (method)
            {
                case emCheckSumMethod.CS_A_B:
                    cs = CheckSum_A_B(data);
                    break;
                case emCheckSumMethod.CS_FF_A_B:
                    cs = CheckSum_FF_A_B(data);
                    break;
                case emCheckSumMethod.CS_100_A_B:
                    cs = CheckSum_100_A_B(data);
                    break;
                case emCheckSumMethod.FLETCHER:
                    cs = Checksum_Fletcher(data);
                    break;
				case emCheckSumMethod.XOR:
					cs = CheckSum_XOR(data);
					break;
				case emCheckSumMethod.CRC16Standard:
					cs = CheckSum_CRC16Standard(data);
					break;
				case emCheckSumMethod.CRC16CCITT:
					cs = CheckSum_CRC16CCITT(data);
					break;
				case emCheckSumMethod.CS_FF_OR:
					cs = Checksum_CS_FF_OR(data);
					break;
                default:
                    // Reached only for a value cast into emCheckSumMethod that no case names.
                    throw new NotImplementedException("Check Sum method error");
            }

			return cs;
		}

		/// <summary>
		/// XORs every byte into a start value of 255, which gives the complement of the plain XOR;
		/// e.g. {0x01, 0x02}: 0xFF^0x01 = 0xFE, then ^0x02 = 0xFC.
		/// </summary>
		public static byte[] Checksum_CS_FF_OR(byte[] data)
		{
			byte sum = 255;
			if(data != null)
			{
				for(int i = 0; i < data.Length; i++)
				{
					sum ^= data[i];
				}
				return new byte[]{sum};
			}
			else
				return null;
		}

        /// <summary>
        /// The data is copied with two zero bytes appended. c0 (the byte sum) and c1 (the sum of
        /// the running c0) wrap at 256 through byte arithmetic.
        /// </summary>
        public static byte[] Checksum_Fletcher(byte[] data) 
        {
            int len = data.Length + 2;
            byte[] buf = new byte[len];
            Array.Copy(data, buf, len - 2);
            buf[len-2] = 0x00;
            buf[len-1] = 0x00;

            byte c0 = 0x00;
            byte c1 = 0x00;
            for (int i = 0; i < len; i++) 
            {
                c0+= buf[i];
                c1+= c0;
            }
            // These two bytes make both running sums end at zero when appended to the data. E.g.
            // {0x01} gives c0 = 1 and c1 = 3, so the bytes are 1-3 = 0xFE and 3-2 = 0x01, and
            // {0x01, 0xFE, 0x01} sums back to 0 and 0.
            buf[len-2] = (byte)(c0-c1);
            buf[len-1] = (byte)(c1-2*c0);
            byte[] cs = {buf[len-2], buf[len-1]};
            return cs;
        }
        public static byte[] CheckSum_FF_A_B(byte[] data) 
        {
            int cs = 0;
			if(data != null)
			{
				for (int i = 0; i < data.Length; i++) 
				{
					cs += (int)data[i];
				}

				cs %= 256;
				// 255 minus the byte sum mod 256 is its one's complement; e.g. {0x10, 0x20} sums
				// to 48, giving 207 (0xCF).
				cs = 255 - cs;
				return new byte[]{(byte)cs};
			}
			else
				return null;
        }

        public static byte[] CheckSum_100_A_B(byte[] data) 
        {
            int cs = 0;

            for (int i = 0; i < data.Length; i++) 
            {
                cs += (int)data[i];
            }

            cs %= 256;
            // A sum of 48 gives 208 (0xD0), which brings the total to a multiple of 256. A sum
            // already at a multiple gives 256, which the byte cast turns into 0.
            cs = 256 - cs;
            return new byte[]{(byte)cs};
        }

        public static byte[] CheckSum_XOR(byte[] data)
        {
            int cs = 0;
            for (int i = 0; i < data.Length; i++)
            {
                cs ^= (int)data[i];
            }

            return new byte[] { (byte)cs };
        }

        public static byte[] CheckSum_A_B(byte[] data) 
        {
            int cs = 0;

            for (int i = 0; i < data.Length; i++) 
            {
                cs += (int)data[i];
            }

            // Keeps only the low 8 bits of the sum; e.g. {0xFF, 0x02} sums to 257, giving 0x01.
            cs %= 256;
            return new byte[]{(byte)cs};
        }

		// define CRC16 class and its methods.
		public enum Crc16Mode : ushort { Standard = 0xA001, CcittKermit = 0x8408 }
            
		public class Crc16 
		{
			/// <summary>
			/// The table is static, so every Crc16 instance shares it and each constructor refills
			/// it for its own mode. The CheckSum_CRC16 methods construct an instance just before
			/// computing.
			/// </summary>
			static ushort[] table = new ushort[256];
            
			public ushort ComputeChecksum(params byte[]  bytes) 
			{
				// The CRC starts at 0 and runs least significant bit first. Each byte is XORed
				// into crc's low byte to pick a table entry, and that entry is XORed with crc
				// shifted right by 8.
				ushort crc = 0;
				for (int i = 0; i < bytes.Length; ++i) 
				{
					byte index = (byte)(crc ^ bytes[i]);
					crc = (ushort)((crc >> 8) ^ table[index]);
				}
				return crc;
			}

			public byte[] ComputeChecksumBytes(params byte[]  bytes) 
			{
				ushort crc = ComputeChecksum(bytes);
				// BitConverter writes the 16-bit CRC in the platform's byte order, so on
				// little-endian machines the low byte comes first.
				return BitConverter.GetBytes(crc);
			}

			public Crc16(Crc16Mode mode) 
			{
				ushort polynomial = (ushort)mode;
				ushort value;
				ushort temp;
				// Entry i is the CRC of the single byte i. Eight right shifts XOR in the
				// polynomial whenever the bit shifted out is 1, matching the right-shifting use in
				// ComputeChecksum.
				for (ushort i = 0; i < table.Length; i++) 
				{
					value = 0;
					temp = i;
					for (byte j = 0; j < 8; j++) 
					{
						if (((value ^ temp) & 0x0001) != 0) 
						{
							value = (ushort)((value >> 1) ^ polynomial);
						}
						else 
						{
							value >>= 1;
						}
						temp >>= 1;
					}
					table[i] = value;
				}
			}
		}

		public static byte[] CheckSum_CRC16Standard(byte[] data)
		{
			Crc16 crc = new Crc16(Crc16Mode.Standard);
			byte[] cs = crc.ComputeChecksumBytes(data);
			return cs;
		}

		public static byte[] CheckSum_CRC16CCITT(byte[] data)
		{
			Crc16 crc = new Crc16(Crc16Mode.CcittKermit);
			byte[] cs = crc.ComputeChecksumBytes(data);
			return cs;
		}
	}



}
