/*
 * Converts byte arrays to and from hex text that has a "16#" prefix and underscore separators,
 * writing the last byte first so that StringToByteArray undoes ToHexString. It also tests whether
 * 4 or 8 bytes hold a subnormal single or double value by masking the exponent and fraction
 * fields. A single shared instance is created on first use.
 */
using System;
using System.Linq;
using System.Text;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class ByteArrayConverter : IByteArrayConverter
    {
        /// <summary>
        /// The exponent and fraction fields of an IEEE 754 single; the two long masks below are the
        /// same fields of a double.
        /// </summary>
        private const int s_EBufferMaskInt = unchecked((int)0x7F800000);
        private const int s_FBufferMaskInt = 0x007FFFFF;
        private const long s_EBufferMaskLong = 0x7ff0000000000000L;
        private const long s_FBufferMaskLong = 0x000fffffffffffffL;
        private static IByteArrayConverter s_Instance;

        public static IByteArrayConverter Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new ByteArrayConverter();
                }
                return s_Instance;
            }
        }

        public string ToHexString(byte[] bytes)
        {
            var sb = new StringBuilder("16#");
            // Writes from the last byte to the first with an underscore after each even index
            // except 0, e.g. {01,02,03,04} gives "16#0403_0201".
            for (var i = bytes.Length - 1; i >= 0; i--)
            {
                var b = bytes[i];
                sb.Append(b.ToString("X2"));
                if (i % 2 == 0 && i > 0)
                {
                    sb.Append('_');
                }
            }

            return sb.ToString();
        }

        public bool IsHexValue(char[] sampleLine, int startIndex)
        {
            var firstCharacterAfterDoubleQuotationMarkIndex = startIndex + 2;

            // True only when the character two places after startIndex exists and is '#'; an index
            // past the end gives false instead of throwing.
            return firstCharacterAfterDoubleQuotationMarkIndex < sampleLine.Length && sampleLine[firstCharacterAfterDoubleQuotationMarkIndex] == '#';
        }

        public byte[] StringToByteArray(string hexString)
        {
            // Removes the prefix and underscores, reads digit pairs from left to right and then
            // reverses them, so "16#0403_0201" gives {01,02,03,04}; an odd number of hex digits
            // makes Substring throw.
            hexString = hexString.Replace("16#", "").Replace("_", "");

            var bytes = Enumerable.Range(0, hexString.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16))
                .ToArray();

            Array.Reverse(bytes);
            return bytes;
        }

        public bool IsDenormal(byte[] bytes)
        {
            if (bytes.Length == 4)
            {
                // BitConverter reads the bytes in machine byte order before the masks are applied.
                var floatBits = BitConverter.ToInt32(bytes, 0);
                
                return IsDenormal(floatBits);
            }
            else if(bytes.Length == 8)
            {
                long doubleBits = BitConverter.ToInt64(bytes, 0);

                return IsDenormal(doubleBits);
            }
            else
            {
                // Any length other than 4 or 8 is rejected.
                throw new ArgumentException("Wrong number of bytes.");
            }
        }
        private bool IsDenormal(int floatBits)
        {
            // Subnormal means a zero exponent with a nonzero fraction, so zero itself is not
            // reported as subnormal.
            if (((floatBits & s_EBufferMaskInt) == 0x0) && ((floatBits & s_FBufferMaskInt) != 0x0))
            {
                return true;
            }
            return false;
        }

        private bool IsDenormal(long doubleBits)
        {
            if (((doubleBits & s_EBufferMaskLong) == 0x0L) && ((doubleBits & s_FBufferMaskLong) != 0x0))
            {
                return true;
            }
            return false;
        }
    }
}
