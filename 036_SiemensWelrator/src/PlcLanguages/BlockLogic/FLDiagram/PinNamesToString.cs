using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Diagnostics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram
{
    /// <summary>
    /// Extends <see cref="PinNames"/> 
    /// </summary>
    public static class PinNamesToString
    {
        /// <summary>
        /// A shared static cache with no lock. Concurrent callers at worst compute the same string
        /// more than once, provided PEDictionary tolerates concurrent writes.
        /// </summary>
        private static readonly PEDictionary<Int32, String> s_EnumTostring = new PEDictionary<int, string>();

        /// <summary>
        /// FaF to replace the relatively slow enum.ToString() operation.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static String AsString(this PinNames t)
        {
            // Entries are keyed by the integer value, so enum members that share a value share one
            // cached string.
            var isKnownPinName = s_EnumTostring.TryGetValue((int)t, out var enumToString);
            if (!isKnownPinName)
            {
                enumToString = t.ToString();
                s_EnumTostring[(int)t] = enumToString;
            }

            return enumToString;
        }
    }
}
