using System.Globalization;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner
{
    /// <summary>
    /// Reads an absolute address typed by the user (with or without %, international or German mnemonic): I0.0,
    /// %QW2, MD4, E1.7, AB3, T5, Z2. Bit addresses take a bit 0 to 7; byte, word and double word addresses and
    /// timers and counters none.
    /// </summary>
    internal static class AbsoluteScanner
    {
        private static readonly Regex s_Address = new Regex(
            @"^\s*%?(?<area>[IEQAMTCZ])(?<width>[BWD]?)\s*(?<byte>\d+)(\.(?<bit>[0-7]))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public static AbsoluteInfo Scan(string text)
        {
            Match match = text == null ? Match.Empty : s_Address.Match(text);
            if (!match.Success)
            {
                return AbsoluteInfo.Invalid;
            }
            AddressSection section = ToSection(char.ToUpperInvariant(match.Groups["area"].Value[0]));
            DataWidth width = ToWidth(match.Groups["width"].Value.ToUpperInvariant());
            bool hasBit = match.Groups["bit"].Success;
            bool timerOrCounter = section == AddressSection.Timer || section == AddressSection.Counter;
            // A bit address needs its bit; a byte, word or double word, a timer or a counter takes none.
            if (timerOrCounter ? (hasBit || width != DataWidth.None) : hasBit == (width != DataWidth.None))
            {
                return AbsoluteInfo.Invalid;
            }
            if (!int.TryParse(match.Groups["byte"].Value, NumberStyles.None, CultureInfo.InvariantCulture, out int byteAddress))
            {
                return AbsoluteInfo.Invalid;
            }
            int bit = hasBit ? match.Groups["bit"].Value[0] - '0' : -1;
            return new AbsoluteInfo(section, width, byteAddress, bit);
        }

        private static AddressSection ToSection(char area)
        {
            switch (area)
            {
                case 'I':
                case 'E':
                    return AddressSection.Input;
                case 'Q':
                case 'A':
                    return AddressSection.Output;
                case 'M':
                    return AddressSection.Memory;
                case 'T':
                    return AddressSection.Timer;
                default:
                    return AddressSection.Counter;
            }
        }

        private static DataWidth ToWidth(string width)
        {
            switch (width)
            {
                case "B":
                    return DataWidth.Byte;
                case "W":
                    return DataWidth.Word;
                case "D":
                    return DataWidth.DoubleWord;
                default:
                    return DataWidth.None;
            }
        }
    }
}
