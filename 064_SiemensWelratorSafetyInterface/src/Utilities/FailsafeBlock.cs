using System.Globalization;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Helpers for the members and names of F-blocks, as the safety program's module data infos and online blocks
    /// (073) use them.
    /// </summary>
    public static class FailsafeBlock
    {
        /// <summary>
        /// Reads the value of the index-th member under the parent (the module data infos read a block's members by
        /// position). Decimal values and the PLC's radix forms (16#, 8#, 2#, also prefixed by W#, DW#, B#) are read, TRUE
        /// and FALSE as 1 and 0. A missing member or a value that is not a number gives 0 and false.
        /// </summary>
        public static bool ReadItem(ISyntaxCheck syntaxChecker, IMember parentItem, int index, out int value)
        {
            value = 0;
            if (parentItem?.Children == null || index < 0 || index >= parentItem.ChildrenCount)
            {
                return false;
            }

            return TryParseValue(parentItem.Children[index]?.GetValue(), out value);
        }

        /// <summary>
        /// The absolute name of a block: its class and number, e.g. "DB12".
        /// </summary>
        public static string GetAbsoluteName(BlockClass blockType, int blockNumber)
        {
            return blockType.ToString() + blockNumber.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The offsets of a member in its block as its memory layout holds them, both in bits as the callers add them:
        /// the offset its structure starts at (its absolute offset less the one inside the structure) and its offset
        /// inside the structure. A member without a layout gives 0 and 0.
        /// </summary>
        public static void CalculateOffsets(IMember member, out int byteOffset, out int bitOffset)
        {
            var layout = member?.MemoryLayout?.Member;
            bitOffset = layout?.GetRelativeOffset() ?? 0;
            byteOffset = (layout?.GetAbsoluteOffset() ?? 0) - bitOffset;
        }

        private static bool TryParseValue(string text, out int value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            text = text.Trim();
            if (string.Equals(text, "TRUE", System.StringComparison.OrdinalIgnoreCase))
            {
                value = 1;
                return true;
            }
            if (string.Equals(text, "FALSE", System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            int typePrefix = text.IndexOf('#');
            if (typePrefix > 0 && !char.IsDigit(text[0]))
            {
                // W#16#.., DW#16#.., B#16#..: the type prefix goes, the radix stays.
                text = text.Substring(typePrefix + 1);
            }

            int radixMark = text.IndexOf('#');
            if (radixMark > 0 && int.TryParse(text.Substring(0, radixMark), NumberStyles.None, CultureInfo.InvariantCulture, out int radix)
                && (radix == 2 || radix == 8 || radix == 16))
            {
                try
                {
                    value = (int)System.Convert.ToUInt32(text.Substring(radixMark + 1).Replace("_", string.Empty), radix);
                    return true;
                }
                catch (System.FormatException)
                {
                    return false;
                }
                catch (System.OverflowException)
                {
                    return false;
                }
            }

            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }
    }
}
