/*
 * Converts a char array to a byte array one char per byte, so the CRC routines can hash text, and
 * throws for chars that do not fit in a byte.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.Common
{
	/// <summary>
	/// Helper functions, which are CRC related.
	/// </summary>
	public static class Crc
	{
		public static byte[] ToByteArray(char[] charArray)
		{
			if(charArray == null)
			{
				throw new ArgumentNullException("charArray");
			}

			var output = new byte[charArray.Length];

			for(int i = 0; i < charArray.Length; ++i)
			{
				var c = (byte)charArray[i];
				output[i] = c;

				// The XOR of a char and its truncated byte is nonzero only above 255: 'A' (65)
				// passes, while U+0100 (256) truncates to 0 and throws.
				if((charArray[i] ^ c) != 0)
				{
					throw new InvalidOperationException("Char array for CRC is not ASCII, but the convert assumes it is!");
				}
			}

			return output;
		}
	}
}
