/*
 * Turns a number into "base#digits" text for bases such as 2, 8 and 16. The constructor fixes the
 * minimum digit count from the type's bit width. Format takes the magnitude as a ulong, builds
 * digits least significant first with '_' every four digits, then reverses them after the sign and
 * base prefix. Subclasses only pick the base and the bits per digit; HexFormatter also changes the
 * value first.
 */
using System;
using System.Text;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class FormatterBase : IDisplayFormatter
    {
        /// <summary>
        ///     target base for conversion: HEX = 16, OCT = 8, BIN = 2
        /// </summary>
        private uint m_NumBase;

        /// <summary>
        ///     in BIN number of digit/case for 64 bit is 64, for 8 bit is 8
        ///     in HEX number of digit/case for 64 bit is 16, for 8 bit is 2
        ///     in OCT number of digit/case for 64 bit is 22, for 8 bit is 3
        /// </summary>
        private uint m_NumDigit;

        /// <summary>
        /// Protected so that HexFormatter can decide how to treat float types before formatting.
        /// </summary>
        protected TraceConfigurationSignalTypeCode m_TypeCode;

        /// <summary>
        /// The digit count is the bit count divided by bitInBase, rounded up. For example, 8 bits
        /// in octal is 8/3 = 2 with remainder 2, which gives 3 digits, and 64 bits in hex gives 16.
        /// </summary>
        protected FormatterBase(uint numBase, uint bitInBase, TraceConfigurationSignalTypeCode typeCode)
        {
            m_NumBase = numBase;
            var bitCount = typeCode.GetTypeBitsCount();
            m_NumDigit = bitCount / bitInBase;
            if (bitCount % bitInBase > 0)
                m_NumDigit++;

            m_TypeCode = typeCode;
        }

        public virtual string Format(double value)
        {
            var stringData = new StringBuilder();
            var negative = false;
            // Negative values are formatted by their magnitude and get a leading '-'. They are not
            // shown in two's complement.
            if (value < 0)
            {
                negative = true;
                value = -value;
            }

            ulong uValue;
            // Values at or above ulong.MaxValue, including +infinity, become ulong.MaxValue, and
            // NaN becomes 0. Other values go through Convert.ToUInt64, which rounds to the nearest
            // integer with ties to even.
            if (value >= ulong.MaxValue)
                uValue = ulong.MaxValue;
            else if (double.IsNaN(value))
                uValue = 0;
            else
                uValue = Convert.ToUInt64(value);
            // The loop runs at least m_NumDigit times, which pads with leading zeros. It keeps
            // going while digits remain, so longer values are never cut short.
            for (var i = 0; i < m_NumDigit || uValue != 0; i++)
            {
                // Each pass takes the lowest remaining digit. Remainders 10 to 15 map to 'A' to
                // 'F'.
                var lastDigit = (char)(uValue % m_NumBase);
                if (lastDigit > 9)
                    lastDigit += (char)('A' - 10);
                else
                    lastDigit += '0';
                stringData.Append(lastDigit);
                uValue /= m_NumBase;
                // A '_' goes after every fourth digit, counted from the low end, while still
                // inside the padded width. For example, 5 as an 8-bit binary value builds
                // "1010_0000", which reverses to "0000_0101".
                if (i + 1 < m_NumDigit && (i + 1) % 4 == 0)
                    stringData.Append('_');
            }

            // The four extra characters cover the sign, a two-digit base and the '#'.
            var stringBuilder = new StringBuilder(stringData.Length + 4);
            if (negative)
                stringBuilder.Append('-');
            // The base is written in decimal, for example "16#" or "2#", which is the prefix
            // ParserBase expects.
            stringBuilder.Append(m_NumBase);
            stringBuilder.Append('#');
            // Digits were collected low first, so copying them backwards puts the most significant
            // digit first.
            for (var i = stringData.Length - 1; i >= 0; i--)
                stringBuilder.Append(stringData[i]);
            return stringBuilder.ToString();
        }
    }
}
