/*
 * Builds display text for absolute operand addresses from a range, a width, a data block number
 * and an address. The int overload splits a bit address into byte and bit, except for timers and
 * counters, whose address is used whole. The ushort overload passes no access modifiers. The full
 * overload joins a block prefix, the range and width mnemonics, the address and the slice and
 * simple modifiers, then adds a P# or % prefix. All mnemonic text comes from the
 * IMnemonicConstants argument.
 */
using System.Text;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    public static class DisplayStringUtilities
    {
        public static string GetAbsString(int dbNo, OperandRange range, OperandWidth width, int address, bool percent, IMnemonicConstants mc)
        {
            // Example: address 13 gives byte 1, bit 5. For a timer, 13 stays byte 13 with bit 0.
            var byteAddress = (ushort)address;
            ushort bitAddres = 0;
            if (range != OperandRange.Timer && range != OperandRange.Counter)
            {
                byteAddress = (ushort)(address / 8);
                bitAddres = (ushort)(address % 8);
            }

            return GetAbsString(dbNo, range, width, byteAddress, bitAddres, percent, mc);
        }

        public static string GetAbsString(int dbNo, OperandRange range, OperandWidth width, ushort byteAddress, ushort bitAddres, bool percent, IMnemonicConstants mc)
        {
            return GetAbsString(dbNo, range, width, byteAddress, bitAddres, percent, SimpleAccessModifier.None, AccessModifier.None, mc);
        }

        /// <summary>
        /// Returns a human readable String representation of a storage object like MW7, M1.1 or MD123.4 (MemoryAddress). Also includes Access Modifiers like P, U, I or O as well as slice access modifiers.
        /// </summary>
        public static string GetAbsString(int dbNo, OperandRange range, OperandWidth width, ushort byteAddress, ushort bitAddres, bool percent, SimpleAccessModifier simAccModifier, AccessModifier modifier, IMnemonicConstants mc)
        {
            // Outside timers and counters, Int, Real, Char and Time widths are shown as a bit
            // address and marked with a P# prefix.
            var isParameter = false;
            switch (width)
            {
                case OperandWidth.Int:
                case OperandWidth.Real:
                case OperandWidth.Char:
                case OperandWidth.Time:
                    if (range != OperandRange.Timer && range != OperandRange.Counter)
                    {
                        width = OperandWidth.Bool;
                        isParameter = true;
                    }

                    break;
                // A String width is shown with the Word mnemonic.
                case OperandWidth.String:
                    width = OperandWidth.Word;
                    break;
            }

            var currentWidth = width;

            var result = "";
            // A nonzero block number adds a prefix of the range mnemonic, the block number and a
            // dot. Zero adds no prefix.
            if (dbNo != 0)
            {
                result = $"{mc.RangeString(range)}{dbNo}.";
            }

            string add;
            if (currentWidth == OperandWidth.String)
            {
                if (range == OperandRange.LocalStack)
                {
                    result = mc.RangeString(range);
                }
                else
                {
                    var wstring = mc.WidthString(currentWidth);
                    var rstring = mc.RangeString(range);
                    result = result + rstring + wstring;
                }
            }
            else
            {
                // The text so far is followed by the range mnemonic and then the width mnemonic.
                var wstring = mc.WidthString(currentWidth);
                var rstring = mc.RangeString(range);
                result = result + rstring + wstring;
                if (currentWidth == OperandWidth.Bool)
                {
                    // Bool operands in the Input and Qutput ranges get an extra X after the
                    // mnemonics.
                    if (range == OperandRange.Qutput || range == OperandRange.Input)
                    {
                        result += "X";
                    }
                }
            }

            add = byteAddress.ToString();

            // Bool addresses get the bit after a dot, so byte 1 bit 5 gives "1.5". Other widths
            // show only the byte.
            if (width == OperandWidth.Bool)
            {
                result = $"{result}{add}.{bitAddres}";
            }
            else
            {
                result += add;
            }

            // The modifiers go after the address: the slice text first, then :P or :QI.
            result = InsertModifier(result, simAccModifier, modifier);

            // P# replaces the % prefix, so the percent argument has no effect for these widths.
            if (isParameter)
            {
                return "P#" + result;
            }

            return percent ? "%" + result : result;
        }

        public static string InsertModifier(string str, SimpleAccessModifier simpleAccessModifier, AccessModifier accessModifier)
        {
            // Null or empty input returns an empty string, with no modifiers added.
            if (!string.IsNullOrEmpty(str))
            {
                str = AddSliceModifier(new StringBuilder(str), accessModifier);

                str = AddSimpleAccessModifier(str, simpleAccessModifier);

                return str;
            }

            return string.Empty;
        }

        public static string AddSimpleAccessModifier(string str, SimpleAccessModifier simpleAccessModifier)
        {
            // Any value not listed leaves the string unchanged.
            switch (simpleAccessModifier)
            {
                case SimpleAccessModifier.P:
                    str += ":P";
                    break;
                case SimpleAccessModifier.QI:
                    str += ":QI";
                    break;
                case SimpleAccessModifier.None:
                    break;
            }

            return str;
        }

        public static string AddSliceModifier(StringBuilder stringBuilder, AccessModifier slice)
        {
            // A slice appends ".%" plus the enum member name in upper case. None returns the text
            // unchanged.
            return slice == AccessModifier.None ? stringBuilder.ToString() : stringBuilder.Append(".%" + slice.ToString().ToUpperInvariant()).ToString();
        }
    }
}
