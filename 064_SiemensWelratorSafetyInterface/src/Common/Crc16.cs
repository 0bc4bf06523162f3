/*
 * Computes 16-bit CRCs two ways, both processing data most significant bit first and both
 * continuing from a caller-supplied start value. Passing one result as the next start value chains
 * a CRC across several buffers. Calc uses the byte table s_Table over the first length bytes.
 * Calc_4EAB shifts bit by bit with polynomial 0x4EAB over the whole buffer. The public methods
 * only reject a null buffer and hand off to the private workers.
 */
namespace Siemens.Welrator.Safety.Interface.Common
{
	using System;

	/// <summary>
	/// 16 bit CRC calculations: a table driven version and a bitwise version with polynom 0x4EAB.
	/// </summary>
	public static class Crc16
	{
		/// <summary>
		/// Covers the whole buffer by passing buffer.Length as the length.
		/// </summary>
		public static ushort Calc(byte[] buffer, ushort startValue)
		{
			if(buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}

			return Crc16.Calc(buffer, buffer.Length, startValue);
		}

		public static ushort Calc_4EAB(byte[] buffer, ushort startValue)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}

			return Crc16.Calculate_4EAB(buffer, startValue);
		}

		/// <summary>
		/// length is not checked against the buffer: a value larger than buffer.Length raises
		/// IndexOutOfRangeException inside Calculate, and zero or a negative value returns
		/// startValue unchanged.
		/// </summary>
		public static ushort Calc(byte[] buffer, int length, ushort startValue)
		{
			if(buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}

			return Crc16.Calculate(buffer, length, startValue);
		}

		private static ushort Calculate(byte[] buffer, int length, ushort startValue)
		{
			for(int ii = 0; ii < length; ii++)
			{
				// The CRC's high byte XOR the data byte gives an index in 0..255, and that entry
				// is XORed with the CRC shifted left eight bits. The ushort cast drops bits pushed
				// above bit 15.
				startValue = (ushort)((Crc16.s_Table[((startValue >> 8) ^ buffer[ii])]) ^ (startValue << 8));
			}

			return startValue;
		}

		private static ushort Calculate_4EAB(byte[] byteBuffer, ushort startValue)
		{
			const ushort polynom4EAB = 0x4EAB;
			ushort res = startValue;
			foreach (var b in byteBuffer)
			{
				var b2 = b;
				// Each byte is consumed from bit 7 down to bit 0, so eight steps per byte.
				for (var j = 0; j < 8; j++)
				{
					// msb of b, (b&0x80) equals 0x80 -> 1
					var bit = (ushort) ((b2 & 0x80) > 0 ? 1 : 0);
					// msb of crc, (res&0x8000) equals 0x8000 -> 1
					var msb = (ushort) ((res & 0x8000) > 0 ? 1 : 0);
					// remove msb from res
					res &= 0x7FFF;
					// When the data bit differs from the CRC's old top bit, the polynomial is
					// XORed in after the shift. For example, res = 0x8000 with data bit 0 gives
					// msb 1, res masked to 0, and then 0 ^ 0x4EAB = 0x4EAB.
					if (bit != msb)
					{
						// important: *2 equals res<<1 EXCEPT we have to xor the polynom, because 1 is shifted out
						res = (ushort) ((res << 1) ^ polynom4EAB);
					}
					else
					{
						// if bits are equal it is easy
						res <<= 1;
					}

					// remove msb from b
					b2 &= 0x7F;
					// shift b for next bit
					b2 <<= 1;
				} // for all bits
			} // for all bytes

			// An empty buffer returns startValue unchanged.
			return res;
		}

		/// <summary>
		/// 256 entries, indexed by the value computed in Calculate. Entry 0 is 0, so an index of
		/// zero leaves only the shifted CRC.
		/// </summary>
		private static readonly ushort[] s_Table = new ushort[] {
		  0, 36867, 45061, 8198, 61449, 24586, 16396, 53263,
		  28689, 57362, 49172, 20503, 32792, 4123, 12317, 40990,
		  57378, 28705, 20519, 49188, 4139, 32808, 41006, 12333,
		  36915, 48, 8246, 45109, 24634, 61497, 53311, 16444,
		  20551, 49220, 57410, 28737, 41038, 12365, 4171, 32840,
		  8278, 45141, 36947, 80, 53343, 16476, 24666, 61529,
		  45157, 8294, 96, 36963, 16492, 53359, 61545, 24682,
		  49268, 20599, 28785, 57458, 12413, 41086, 32888, 4219,
		  41102, 12429, 4235, 32904, 20615, 49284, 57474, 28801,
		  53407, 16540, 24730, 61593, 8342, 45205, 37011, 144,
		  16556, 53423, 61609, 24746, 45221, 8358, 160, 37027,
		  12477, 41150, 32952, 4283, 49332, 20663, 28849, 57522,
		  61641, 24778, 16588, 53455, 192, 37059, 45253, 8390,
		  32984, 4315, 12509, 41182, 28881, 57554, 49364, 20695,
		  4331, 33000, 41198, 12525, 57570, 28897, 20711, 49380,
		  24826, 61689, 53503, 16636, 37107, 240, 8438, 45301,
		  53535, 16668, 24858, 61721, 8470, 45333, 37139, 272,
		  41230, 12557, 4363, 33032, 20743, 49412, 57602, 28929,
		  12605, 41278, 33080, 4411, 49460, 20791, 28977, 57650,
		  16684, 53551, 61737, 24874, 45349, 8486, 288, 37155,
		  33112, 4443, 12637, 41310, 29009, 57682, 49492, 20823,
		  61769, 24906, 16716, 53583, 320, 37187, 45381, 8518,
		  24954, 61817, 53631, 16764, 37235, 368, 8566, 45429,
		  4459, 33128, 41326, 12653, 57698, 29025, 20839, 49508,
		  29073, 57746, 49556, 20887, 33176, 4507, 12701, 41374,
		  384, 37251, 45445, 8582, 61833, 24970, 16780, 53647,
		  37299, 432, 8630, 45493, 25018, 61881, 53695, 16828,
		  57762, 29089, 20903, 49572, 4523, 33192, 41390, 12717,
		  8662, 45525, 37331, 464, 53727, 16860, 25050, 61913,
		  20935, 49604, 57794, 29121, 41422, 12749, 4555, 33224,
		  49652, 20983, 29169, 57842, 12797, 41470, 33272, 4603,
		  45541, 8678, 480, 37347, 16876, 53743, 61929, 25066};
	}
}
