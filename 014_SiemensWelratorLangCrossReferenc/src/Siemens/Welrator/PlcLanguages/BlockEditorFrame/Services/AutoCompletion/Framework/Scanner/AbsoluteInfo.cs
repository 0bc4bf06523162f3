/*
 * Holds an absolute address as fixed values and turns it back into text. GetAddress writes % and
 * then an area letter picked by the mnemonic. It adds a width letter if there is one, then the
 * byte number, and a dot and the bit only when the bit is 0 or more.
 */
using System.Globalization;
using System.Text;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner
{
    /// <summary>
    /// An absolute address as the scanner read it (area, width, byte and bit), written out in the mnemonic
    /// asked for: %I0.0, %QW2, %MD4 (international) or %E0.0, %AW2, %MD4 (German).
    /// </summary>
    internal class AbsoluteInfo
    {
        public static readonly AbsoluteInfo Invalid = new AbsoluteInfo(AddressSection.None, DataWidth.None, 0, -1);

        public AbsoluteInfo(AddressSection section, DataWidth width, int byteAddress, int bitAddress)
        {
            Section = section;
            Width = width;
            ByteAddress = byteAddress;
            BitAddress = bitAddress;
        }

        public AddressSection Section { get; }

        public DataWidth Width { get; }

        public int ByteAddress { get; }

        /// <summary>The bit of a bit address; -1 for a byte, word or double word (and for a timer or counter).</summary>
        public int BitAddress { get; }

        /// <summary>
        /// Invalid fails this check because it has no area.
        /// </summary>
        public bool IsValid => Section != AddressSection.None && ByteAddress >= 0;

        public string GetAddress(Mnemonic mnemonic)
        {
            // Three mnemonic values count as German; every other value gives the international
            // letters.
            bool german = mnemonic == Mnemonic.German || mnemonic == Mnemonic.GERMAN || mnemonic == Mnemonic.DE;
            var text = new StringBuilder("%");
            switch (Section)
            {
                case AddressSection.Input:
                    text.Append(german ? 'E' : 'I');
                    break;
                case AddressSection.Output:
                    text.Append(german ? 'A' : 'Q');
                    break;
                case AddressSection.Memory:
                    text.Append('M');
                    break;
                case AddressSection.Timer:
                    text.Append('T');
                    break;
                case AddressSection.Counter:
                    text.Append(german ? 'Z' : 'C');
                    break;
                default:
                    // An address without a known area, such as Invalid, yields an empty string,
                    // not a lone %.
                    return string.Empty;
            }
            // With no width, as for a bit, timer or counter, no letter is added. Example: Output,
            // Word, byte 2, bit -1 in German gives %AW2.
            switch (Width)
            {
                case DataWidth.Byte:
                    text.Append('B');
                    break;
                case DataWidth.Word:
                    text.Append('W');
                    break;
                case DataWidth.DoubleWord:
                    text.Append('D');
                    break;
            }
            // Invariant culture keeps the digits plain whatever the user's locale.
            text.Append(ByteAddress.ToString(CultureInfo.InvariantCulture));
            // Example: Input, no width, byte 0, bit 7 gives %I0.7, or %E0.7 in German.
            if (BitAddress >= 0)
            {
                text.Append('.').Append(BitAddress.ToString(CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }
    }
}
