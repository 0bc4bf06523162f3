using System;

namespace Siemens.Welrator.Safety.Interface.Common
{
	/// <summary>
	/// 24-bit checksum computed bitwise; results are always masked to the low 24 bits.
	/// </summary>
	public static class Crc24
	{
		/// <summary>
		/// A null buffer is not checked here and fails with NullReferenceException inside
		/// Calculate.
		/// </summary>
		public static uint Calc(byte[] buffer)
		{
			return Calculate(buffer);
		}

		/// <summary>
		/// Chars must be 0..255 because they are converted by Crc.ToByteArray, which throws
		/// otherwise.
		/// </summary>
		public static uint Calc(char[] buffer)
		{
			return Calculate(buffer);
		}

		public static uint Calc(byte[] buffer, uint startValue)
		{
			if (buffer == null) { throw new ArgumentNullException("buffer"); }

			return Calculate(buffer, startValue);
		}

		/// <summary>
		/// Calculates the value using a polynominum.
		/// </summary>
		private static uint Calculate(byte[] buffer)
		{
			return Calculate(buffer, 0);
		}

		private static uint Calculate(char[] buffer)
		{
			// Encoding.UTF8 cannot be used, because it uses 2 bytes if a char has values greater than 127.
			return Calculate(Common.Crc.ToByteArray(buffer));
		}

		/// <summary>
		/// berechnet 24-Bit CRC für Eingabestring
		/// Startwert gibt man ohne Reversion an, dann wird der CRC ohne Reversion berechnet
		/// Wenn der Startwert aber mit Reversion angegeben wird, dann wird der CRC mit Reversion berechnet. (Wie im IEC61131-3 gefordert)
		/// </summary>
		/// <returns></returns>
		private static UInt32 Calculate(byte[] buffer, UInt32 startValue)
		{
			// crc is a long so the shift never loses the bit that is tested before masking.
			long crc = startValue; // long, damit 32 Bit für Berechnung verwendet werden
			UInt32 poly = 0x015D6DCB; // Polynom (ohne Reversion)

			int length = buffer.Length; // Länge des Eingabestrings
			// Bytes are consumed from the last to the first, so reversing the input changes the
			// result.
			for (int j = 0; j < length; j++)
			{
				// Standard: Berechnung ohne Reversion
				byte value = buffer[length - j - 1];
				for (int p = 0; p < 8; p++)
				{
					int vPos = (int)((value >> (7 - p)) & 1);
					// Tests bit 23, the top bit of the 24-bit register.
					long mPos = (crc & 8388608); //0x0080.0000

					// == binds tighter than ^, so this is (top bit set) XOR (data bit set); the
					// polynom is applied when they differ.
					if (mPos == 8388608 ^ vPos != 0)
					{
						crc <<= 1;
						crc ^= poly;
					}
					else
					{
						crc <<= 1;
					}
				}
			}

			// Bits above 24 accumulated by the shifts are dropped only here.
			return (UInt32)(crc & 16777215); //0x00FFFFFF
		}
	}
}
