using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The absolute access, pointer, path and string literal readers the interface and the statements call, on the
    /// patterns the other parts of this class hold.
    /// </summary>
    public sealed partial class ParserUtilities
    {
        /// <summary>P#[area] byte.bit, the area letters as either mnemonic writes them.</summary>
        private static readonly Regex s_rx_BitPointer = new Regex(@"^P\#\s*(?<Area>[A-Z]*)\s*(?<Byte>\d(_?\d)*)\.(?<Bit>\d(_?\d)*)$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture);

        /// <summary>
        /// Reads an absolute access (MW 10, E 1.0, DB5.DBX3.1, PEW 256, T 3, Z 1 and the international spellings) in
        /// the mnemonic's spelling: its range, width, byte address (the number for timers and counters) and bit.
        /// isComplex is set for an access qualified by a data block (DBn.DBX...), isIllegal when the text has the
        /// form of an access but a number is out of range (then the result is false). Block names, pointers and
        /// symbols are no access and give false.
        /// </summary>
        public static bool ParseAbsoluteAccess(string pattern, Mnemonic mnemonic, out OperandRange range, out OperandWidth width,
            out ushort byteAddress, out ushort bitAddress, out bool isComplex, out bool isIllegal)
        {
            range = OperandRange.None;
            width = OperandWidth.None;
            byteAddress = 0;
            bitAddress = 0;
            isComplex = false;
            isIllegal = false;
            if (pattern == null)
            {
                return false;
            }
            bool german = mnemonic == Mnemonic.German;
            string prefix = german ? "German" : "International";
            Match match = german ? s_rx_GermanAbsOperand.Match(pattern.Trim()) : s_rx_InternationalAbsOperand.Match(pattern.Trim());
            if (!match.Success)
            {
                return false;
            }
            string area;
            if (match.Groups["DBBlock"].Success)
            {
                // DBn.DBX byte.bit / DBn.DBB|DBW|DBD byte: the range is the data block's.
                isComplex = true;
                string dbWidth = match.Groups["DBBlockWidth"].Value.TrimStart('%');
                area = "DB";
                width = GetWidth(dbWidth[dbWidth.Length - 1]);
            }
            else if (match.Groups[prefix + "Timer"].Success || match.Groups[prefix + "Counter"].Success)
            {
                range = match.Groups[prefix + "Timer"].Success ? OperandRange.Timer : OperandRange.Counter;
                area = null;
            }
            else if (match.Groups[prefix + "RangeBit"].Success)
            {
                area = match.Groups[prefix + "RangeBit"].Value.TrimStart('%');
                // DIX and DBX name the bit width with their X.
                area = area.Length == 3 ? area.Substring(0, 2) : area;
                width = OperandWidth.Bit;
            }
            else
            {
                Group group = new[] { "RangeByte", "RangeWord", "RangeDWord" }.Select(name => match.Groups[prefix + name]).FirstOrDefault(g => g.Success);
                if (group == null)
                {
                    return false;
                }
                string areaAndWidth = group.Value.TrimStart('%');
                area = areaAndWidth.Substring(0, areaAndWidth.Length - 1);
                width = GetWidth(areaAndWidth[areaAndWidth.Length - 1]);
            }
            if (area != null)
            {
                range = GetAccessRange(area.ToUpperInvariant(), german);
            }
            string byteText = match.Groups["Byte"].Value;
            string bitText = match.Groups["Bit"].Value;
            // The periphery suffix (:P) is no part of the number.
            byteText = byteText.EndsWith(":P", StringComparison.OrdinalIgnoreCase) ? byteText.Substring(0, byteText.Length - 2) : byteText;
            bitText = bitText.EndsWith(":P", StringComparison.OrdinalIgnoreCase) ? bitText.Substring(0, bitText.Length - 2) : bitText;
            if (!ushort.TryParse(byteText.Replace("_", ""), out byteAddress)
                || (bitText.Length > 0 && (!ushort.TryParse(bitText.Replace("_", ""), out bitAddress) || bitAddress > 7)))
            {
                isIllegal = true;
                return false;
            }
            return range != OperandRange.None;
        }

        private static OperandWidth GetWidth(char widthLetter)
        {
            switch (char.ToUpperInvariant(widthLetter))
            {
                case 'X':
                    return OperandWidth.Bit;
                case 'B':
                    return OperandWidth.Byte;
                case 'W':
                    return OperandWidth.Word;
                case 'D':
                    return OperandWidth.DWord;
                default:
                    return OperandWidth.None;
            }
        }

        /// <summary>
        /// The range of an area's letters: inputs, outputs, memory, local data, the data block and the instance data
        /// block, the peripheral inputs and outputs.
        /// </summary>
        private static OperandRange GetAccessRange(string area, bool german)
        {
            switch (area)
            {
                case "M":
                    return OperandRange.Memory;
                case "L":
                    return OperandRange.Local;
                case "DB":
                    return OperandRange.Data;
                case "DI":
                    return OperandRange.XData;
            }
            if (german)
            {
                switch (area)
                {
                    case "E":
                        return OperandRange.Input;
                    case "A":
                        return OperandRange.Output;
                    case "PE":
                        return OperandRange.PInput;
                    case "PA":
                        return OperandRange.POutput;
                }
            }
            else
            {
                switch (area)
                {
                    case "I":
                        return OperandRange.Input;
                    case "Q":
                        return OperandRange.Output;
                    case "PI":
                        return OperandRange.PInput;
                    case "PQ":
                        return OperandRange.POutput;
                }
            }
            return OperandRange.None;
        }

        /// <summary>
        /// An area-less pointer P#byte.bit as the bit offset it stands for (byte * 8 + bit).
        /// </summary>
        public static uint ParseArOffset(string pattern, out bool success)
        {
            Match match = s_rx_ArOffsetConst.Match(pattern.Trim());
            success = false;
            if (!match.Success)
            {
                return 0;
            }
            ushort byteNumber = 0, bitNumber = 0;
            success = ushort.TryParse(match.Groups["UDec1"].Value.Replace("_", ""), out byteNumber)
                && ushort.TryParse(match.Groups["UDec2"].Value.Replace("_", ""), out bitNumber) && bitNumber <= 7;
            return success ? ((uint)byteNumber << 3) | bitNumber : 0;
        }

        /// <summary>
        /// A pointer P#[area] byte.bit in the 32-bit area pointer coding (see <see cref="GetBitPointerCoding"/>); the
        /// area letters are read in the mnemonic's spelling, without them the pointer is area-less.
        /// </summary>
        public static uint ParseBitPointer(string pattern, out bool success, Mnemonic mnemonic)
        {
            Match match = s_rx_BitPointer.Match(pattern.Trim());
            success = false;
            if (!match.Success)
            {
                return 0;
            }
            ushort byteNumber = 0, bitNumber = 0;
            if (!ushort.TryParse(match.Groups["Byte"].Value.Replace("_", ""), out byteNumber)
                || !ushort.TryParse(match.Groups["Bit"].Value.Replace("_", ""), out bitNumber) || bitNumber > 7)
            {
                return 0;
            }
            string area = match.Groups["Area"].Value;
            OperandRange range = area.Length == 0 ? OperandRange.None : GetRange(area, mnemonic);
            if (range == OperandRange.DUMMY)
            {
                return 0;
            }
            success = true;
            return range == OperandRange.None ? ((uint)byteNumber << 3) | bitNumber : GetBitPointerCoding(range, byteNumber, bitNumber);
        }

        /// <summary>
        /// The parts of a path (folder\folder\name, each part a name, a quoted name, . or ..); absolute when it starts
        /// with a backslash. Quoted parts are given without their quotes.
        /// </summary>
        public static string[] ParsePath(string pattern, out bool success, out bool absolute)
        {
            Match match = s_rx_Path.Match(pattern.Trim());
            success = match.Success;
            absolute = success && match.Groups["BackslashStart"].Success;
            if (!success)
            {
                return new string[0];
            }
            var parts = new List<Capture>();
            foreach (string name in new[] { "Ident", "SKZ", "Dot", "DotDot" })
            {
                parts.AddRange(match.Groups[name].Captures.Cast<Capture>());
            }
            return parts.OrderBy(c => c.Index)
                .Select(c => c.Value.TrimStart().StartsWith("\"") || c.Value.StartsWith("#\"") || c.Value.StartsWith("_.\"") ? ParseSKZ(c.Value, out _) : c.Value)
                .ToArray();
        }

        /// <summary>
        /// A STRING literal ('...' with $ escapes) as the S7 string: maximum and current length in one byte each,
        /// then the characters in the project's encoding. success0 is false when the literal is not closed or
        /// longer than 254 characters; encodingFailed and errorChar tell of a character the encoding lacks,
        /// hasInvalidChar of a $ escape that stands for no character.
        /// </summary>
        public static byte[] ParseString(string pattern, out bool success0, out bool encodingFailed, out char errorChar, out bool hasInvalidChar)
        {
            string text = ReadStringLiteral(pattern, s_rx_Dollar, out success0, out hasInvalidChar);
            encodingFailed = false;
            errorChar = '\0';
            byte[] chars = ProjectEncoding.GetBytes(text);
            string back = ProjectEncoding.GetString(chars);
            for (int i = 0; i < text.Length && !encodingFailed; i++)
            {
                if (i >= back.Length || back[i] != text[i])
                {
                    encodingFailed = true;
                    errorChar = text[i];
                }
            }
            success0 &= chars.Length <= 254;
            int length = Math.Min(chars.Length, 254);
            var result = new byte[length + 2];
            result[0] = (byte)length;
            result[1] = (byte)length;
            Array.Copy(chars, 0, result, 2, length);
            return result;
        }

        /// <summary>
        /// A WSTRING literal as the S7 wide string: maximum and current length in two bytes each (high byte first),
        /// then the UTF-16 characters high byte first. success0 is false when the literal is not closed or longer
        /// than 16382 characters.
        /// </summary>
        public static byte[] ParseWString(string pattern, out bool success0, out bool encodingFailed, out char errorChar, out bool hasInvalidChar)
        {
            string text = ReadStringLiteral(pattern, s_rx_WDollar, out success0, out hasInvalidChar);
            encodingFailed = false;
            errorChar = '\0';
            success0 &= text.Length <= 16382;
            int length = Math.Min(text.Length, 16382);
            var result = new byte[length * 2 + 4];
            result[0] = result[2] = (byte)(length >> 8);
            result[1] = result[3] = (byte)length;
            Encoding.BigEndianUnicode.GetBytes(text, 0, length, result, 4);
            return result;
        }

        /// <summary>
        /// The characters between the quotes of a string literal (any type prefix before the first quote aside), its
        /// $ escapes replaced.
        /// </summary>
        private static string ReadStringLiteral(string pattern, Regex dollar, out bool valid, out bool hasInvalidChar)
        {
            hasInvalidChar = false;
            string literal = pattern.Trim();
            valid = IsValidString(literal);
            int start = literal.IndexOf('\'');
            int end = literal.LastIndexOf('\'');
            string inner = start >= 0 && end > start ? literal.Substring(start + 1, end - start - 1) : string.Empty;
            try
            {
                return dollar.Replace(inner, ReplaceDollars);
            }
            catch (InvalidCharException)
            {
                hasInvalidChar = true;
                return dollar.Replace(inner, EliminateDollars);
            }
        }

        /// <summary>
        /// Whether a literal passed to a parameter is to be read again in the parameter's type: it is not qualified
        /// with its own type (INT#5 keeps INT) and has another type than the parameter.
        /// </summary>
        public static bool IsConstTypeUpdateNeccessary(TypeClass paramType, IConstant constant)
        {
            return constant != null && constant.Type != null
                && !constant.FormatFlags.HasFlag(Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.TypeQualified)
                && constant.Type.TypeClass != paramType;
        }
    }
}
