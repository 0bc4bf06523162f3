/*
 * Translates the Openness area enum AreaOpns to and from its member name, and to and from
 * Ident.OperandRange. All four lookup tables are static and are filled once by the static
 * constructor, so every public method only reads them. The range tables come from one hand-written
 * list, and its reverse is built by inverting that list. The string tables cover every value of
 * AreaOpns. The string-to-area lookup ignores case using the invariant culture, while the range
 * lookups fall back to None instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Openness;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    internal static class AreaOpnsMapper
    {
        /// <summary>
        /// Keyed without regard to case, so "input", "INPUT" and "Input" all resolve to
        /// AreaOpns.Input.
        /// </summary>
        private static IDictionary<string, AreaOpns> s_StringToAreaOpns;
        private static IDictionary<AreaOpns, string> s_AreaOpnsToString;
        private static IDictionary<Ident.OperandRange, AreaOpns> s_OperandRangeToAreaOpns;
        private static IDictionary<AreaOpns, Ident.OperandRange> s_AreaOpnsToOperandRange;
        private static bool s_IsInitialized;

        static AreaOpnsMapper()
        {
            // initializing members
            s_StringToAreaOpns = new PEDictionary<string, AreaOpns>(StringComparer.InvariantCultureIgnoreCase);
            s_AreaOpnsToString = new PEDictionary<AreaOpns, string>();
            s_OperandRangeToAreaOpns = new PEDictionary<Ident.OperandRange, AreaOpns>();
            s_AreaOpnsToOperandRange = new PEDictionary<AreaOpns, Ident.OperandRange>();
            if (!s_IsInitialized)
            {
                /* the mapping as defined in OpnsPlcArea*/
                s_AreaOpnsToOperandRange.Add(AreaOpns.None, Ident.OperandRange.None);
                s_AreaOpnsToOperandRange.Add(AreaOpns.Periphery, Ident.OperandRange.Periphery);
                s_AreaOpnsToOperandRange.Add(AreaOpns.PeripheryInput, Ident.OperandRange.PeripheryInput);
                s_AreaOpnsToOperandRange.Add(AreaOpns.PeripheryOutput, Ident.OperandRange.PeripheryOutput);
                s_AreaOpnsToOperandRange.Add(AreaOpns.Input, Ident.OperandRange.Input);
                s_AreaOpnsToOperandRange.Add(AreaOpns.Output, Ident.OperandRange.Output);
                s_AreaOpnsToOperandRange.Add(AreaOpns.Memory, Ident.OperandRange.Memory);
                s_AreaOpnsToOperandRange.Add(AreaOpns.FB, Ident.OperandRange.FB);
                s_AreaOpnsToOperandRange.Add(AreaOpns.FC, Ident.OperandRange.FC);
                s_AreaOpnsToOperandRange.Add(AreaOpns.DB, Ident.OperandRange.DB);
                s_AreaOpnsToOperandRange.Add(AreaOpns.DI, Ident.OperandRange.DI);
                s_AreaOpnsToOperandRange.Add(AreaOpns.Timer, Ident.OperandRange.Timer);
                s_AreaOpnsToOperandRange.Add(AreaOpns.Counter, Ident.OperandRange.Counter);
                s_AreaOpnsToOperandRange.Add(AreaOpns.Local, Ident.OperandRange.Local);

                // Inverting with Add requires every OperandRange to appear only once in the list
                // above, because each range is added as a new key.
                foreach (KeyValuePair<AreaOpns, Ident.OperandRange> pair in s_AreaOpnsToOperandRange)
                {
                    s_OperandRangeToAreaOpns.Add(pair.Value, pair.Key);
                }

                // The string tables cover every defined AreaOpns value, not only the ones listed
                // above; each value's ToString name, e.g. "PeripheryInput", is both the key and
                // the stored text.
                foreach (AreaOpns areaOpns in Enum.GetValues(typeof(AreaOpns)))
                {
                    // bring area to string format
                    string areaString = areaOpns.ToString();

                    s_AreaOpnsToString.Add(areaOpns, areaString);
                    s_StringToAreaOpns.Add(areaString, areaOpns);
                }

                s_IsInitialized = true;
            }
        }

        /// <summary>
        /// Parses without regard to case. Text that names no AreaOpns value, including empty text,
        /// is reported through OpnsStaticHelper2.ThrowWrongTypeException, which receives the
        /// offending text.
        /// </summary>
        public static AreaOpns StringToAreaOpns(string area)
        {
            AreaOpns opnsArea;
            if (!s_StringToAreaOpns.TryGetValue(area, out opnsArea))
            {
                OpnsStaticHelper2.ThrowWrongTypeException("Area", "Range", area, string.Empty);
            }

            return opnsArea;
        }

        /// <summary>
        /// Unlike the range methods, this uses the indexer with no fallback, so only values defined
        /// in AreaOpns are found.
        /// </summary>
        public static string AreaOpnsToString(AreaOpns area)
        {
            return s_AreaOpnsToString[area];
        }

        /// <summary>
        /// Mapping from Ident.OperandRange to AreaOpns.
        /// </summary>
        /// <param name="range">The operation range identifier.</param>
        /// <returns>The OpnsArea mapped to the OperandRange.</returns>
        public static AreaOpns OperandRangeToAreaOpns(Ident.OperandRange range)
        {
            // A range missing from the table yields AreaOpns.None, so callers cannot tell an
            // unmapped range from Ident.OperandRange.None.
            AreaOpns area;
            if (!s_OperandRangeToAreaOpns.TryGetValue(range, out area))
            {
                area = AreaOpns.None;
            }

            return area;
        }

        /// <summary>
        /// Mapping from AreaOpns to Ident.OperandRange.
        /// </summary>
        /// <param name="area">The Openness Area identifier.</param>
        /// <returns>The OperandRange mapped from Openness Area.</returns>
        public static Ident.OperandRange AreaOpnsToOperandRange(AreaOpns area)
        {
            // Same fallback in the other direction: an area with no list entry, such as an integer
            // cast to AreaOpns that names no member, maps to Ident.OperandRange.None.
            Ident.OperandRange range;
            if (!s_AreaOpnsToOperandRange.TryGetValue(area, out range))
            {
                range = Ident.OperandRange.None;
            }

            return range;
        }
    }
}
