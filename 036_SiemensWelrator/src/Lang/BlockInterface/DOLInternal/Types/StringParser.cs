using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types
{
    /// <summary>Reads the parts of a string type as a declaration writes it, e.g. "String[20]" or "WString[#Len]".</summary>
    public static class StringParser
    {
        /// <summary>
        /// The length written between the brackets of a String or WString type (a number or a constant's
        /// name); null for any other type and for a string type without length.
        /// </summary>
        public static string ParseStringLength(string typeName)
        {
            if (typeName == null)
            {
                return null;
            }
            string text = typeName.Trim();
            int open = text.IndexOf('[');
            if (open < 0 || !text.EndsWith("]", StringComparison.Ordinal))
            {
                return null;
            }
            string baseType = text.Substring(0, open).Trim();
            if (!baseType.Equals("String", StringComparison.OrdinalIgnoreCase) &&
                !baseType.Equals("WString", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string length = text.Substring(open + 1, text.Length - open - 2).Trim();
            return length.Length == 0 ? null : length;
        }
    }
}
