/*
 * Packs an operand width and an access number into one AccessModifier value, and parses modifier
 * text into those two parts. The parser matches the text against a shared static regex and reads
 * its named groups AccessNumber and AccessType. It then checks the number against the width's
 * limit: bit below 64, byte below 8, word below 4 and dword below 2. The return value only says
 * whether the text matched, while a number that is out of range or too large for a ushort is
 * reported through noOverflow.
 */
using System;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Utility class for AccessModifier
    /// </summary>
    public static class AccessModifierUtils
    {
        /// <summary>
        /// The width goes into bit 8 and above, and the number is ORed into the low bits. For
        /// example, a width whose integer value is 2 with number 3 gives (2 &lt;&lt; 8) | 3 = 515.
        /// </summary>
        public static AccessModifier FromOperandWidthAndNumber(OperandWidth accessWidth, ushort accessNumber)
        {
            return (AccessModifier)((((int)accessWidth) << 8) | accessNumber);
        }

        /// <summary>
        /// Splits given string into OperandWidth and bit Number. Also checks for overflow errors.
        /// </summary>
        /// <param name="pattern">String Read from Operand Info</param>
        /// <param name="noOverflow">Out: is There an overflow in ModifierType</param>
        /// <param name="modifierWidth">ModifierWidth form given string</param>
        /// <param name="accessNumber">Access number of given number</param>
        /// <returns>true, if string contains a recognized modifier (optional whitespace, Type (X/B/W/D, optional whitespace, order number), otherwise false</returns>
        public static bool TryParseBitAccessModifier(string pattern, out bool noOverflow, out OperandWidth modifierWidth, out ushort accessNumber)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            // These defaults are what callers see when the text does not match at all.
            noOverflow = true;
            modifierWidth = default(OperandWidth);
            accessNumber = ushort.MaxValue;

            var match = ((Regex)s_rx_BitAccessModifier).Match(pattern);
            if (match.Success)
            {
                // Digits too large for a ushort, such as 70000, clear noOverflow and skip the
                // width switch, so modifierWidth stays at its default. On this path,
                // ushort.TryParse also sets accessNumber to 0.
                if (!ushort.TryParse(match.Groups["AccessNumber"].Value.ToUpperInvariant(), out accessNumber))
                {
                    noOverflow = false;
                }

                if (noOverflow)
                {
                    switch (match.Groups["AccessType"].Value.ToUpperInvariant())
                    {
                        case "X":
                            modifierWidth = OperandWidth.BitWidth;
                            // Any number that parsed is range-checked here. For example, "W3"
                            // passes, while "W4" still sets WordWidth but clears noOverflow.
                            if (accessNumber >= 64)
                            {
                                noOverflow = false;
                            }
                            break;
                        case "B":
                            modifierWidth = OperandWidth.ByteWidth;
                            if (accessNumber >= 8)
                            {
                                noOverflow = false;
                            }
                            break;
                        case "W":
                            modifierWidth = OperandWidth.WordWidth;
                            if (accessNumber >= 4)
                            {
                                noOverflow = false;
                            }
                            break;
                        case "D":
                            modifierWidth = OperandWidth.DWordWidth;
                            if (accessNumber >= 2)
                            {
                                noOverflow = false;
                            }
                            break;
                        default:
                            // An AccessType capture other than X, B, W or D throws rather than
                            // returning false.
                            throw new InvalidOperationException("Invalid Access Type");
                    }
                }
                // This returns true for every match, including overflow cases, so callers must
                // check noOverflow as well.
                return true;
            }
            return false;
        }

        /// <summary>
        /// One instance is shared by all calls, and the parser casts it to Regex before matching.
        /// </summary>
        static readonly BitAccessModifier s_rx_BitAccessModifier = new BitAccessModifier();
    }
}
