/*
 * Computes 64-bit CRCs in the reflected form, with the low bit first and the register shifting
 * right. Each instance uses its own 256-entry table generated from a polynomial at construction.
 * Every Calculate overload ends in the offset/count loop, so all of them share the table and chain
 * from a start value. The data-only overload starts from UInt64.MaxValue. The private constructor
 * also hashes the generated table and compares it with an expected CRC, and the shared
 * IdentificationCrc64 instance is built through it.
 */
using System;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface.Common
{
	public class Crc64 : ICrc64
	{
		private readonly ulong[] m_Table;
		internal Crc64(ulong polynom)
		{
			m_Table = this.GenerateTable(polynom);
		}

		/// <summary>
		/// Runs after the chained constructor has built m_Table. BinaryWriter writes each entry as
		/// 8 little-endian bytes, so the 2048 bytes are hashed from UInt64.MaxValue, and any
		/// mismatch with crcOfTable throws.
		/// </summary>
		private Crc64(ulong polynom, ulong crcOfTable) : this(polynom)
		{
			using(var stream = new MemoryStream())
			{
				var writer = new BinaryWriter(stream);
				foreach (var value in m_Table)
				{
					writer.Write(value);
				}

				writer.Flush();

				stream.Position = 0;
				if(crcOfTable != Calculate(stream.ToArray()))
				{
					throw new InvalidOperationException("Calculation of table resulted in incorrect crc.");
				}
			}
		}

		/// <summary>
		/// Standard Crc64-calculation.
		/// </summary>
		/// <param name="data">data block</param>
		/// <returns>value</returns>
		public ulong Calculate(byte[] data)
		{
			if(data == null) { throw new ArgumentNullException("data"); }

			return Calculate(data, 0, data.Length, UInt64.MaxValue);
		}

		public ulong Calculate(UInt32 value, ulong startvalue)
		{
			//need to reverse the value because the crc algorithm works the other way round
			var converted = BitConverter.GetBytes(value);
			// Reversing on little-endian hosts feeds the four bytes most significant first on any
			// platform; for example, 0x01020304 is hashed as 01 02 03 04.
			if(BitConverter.IsLittleEndian)
			{
				Array.Reverse(converted);
			}
			
			return this.Calculate(converted, startvalue);
		}

		public ulong Calculate(byte[] data, ulong startvalue)
		{
			if (data == null) { throw new ArgumentNullException("data"); }

			return Calculate(data, 0, data.Length, startvalue);
		}

		/// <summary>
		/// offset and count are not range checked, and a zero or negative count returns startValue.
		/// </summary>
		public ulong Calculate(byte[] data, long offset, long count, ulong startValue)
		{
			if (data == null) { throw new ArgumentNullException("data"); }

			var result = startValue;

			while (count > 0)
			{
				// The low byte of the running CRC XOR the data byte selects the entry, which is
				// XORed with the CRC shifted right eight bits.
				result = this.m_Table[(byte)(result ^ data[offset])] ^ (result >> 8);
				offset++;
				count--;
			}
			return result;
		}

		private ulong[] GenerateTable(ulong poly)
		{		
			var table = new ulong[256];

			for (int i = 0; i < table.Length; i++)
			{
				ulong current = (ulong)i;
				for (int j = 0; j < 8; j++)
				{
					// If the low bit is set, shift right and XOR the polynomial. For example, i =
					// 1 gives poly on the first of its eight steps.
					if ((current & 1) != 0)
					{ current = (current >> 1) ^ poly; }
					else
					{ current >>= 1; }
				}
				table[i] = current;
			}

			return table;
		}

		/// <summary>
		/// Because it is built through the verifying constructor, a table mismatch surfaces when
		/// the Crc64 type is first initialized.
		/// </summary>
		public static readonly Crc64 IdentificationCrc64 = new Crc64(SafetyBasicDesignIdentificationPolynom, SafetyBasicDesignIdentificationPolynomTableCrc);

		public const UInt64 SafetyBasicDesignIdentificationPolynom = 0xAD93D23594C935A9;
		private const UInt64 SafetyBasicDesignIdentificationPolynomTableCrc = 1288080985536258860UL;
	}
}
