/*
 * Bit-set helpers over Mc7RegisterSet values that treat the value as a 16-bit mask: a subset test,
 * bit removal, and a readable listing of the named registers present. The three extensions are
 * independent, and none of them changes its input.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions
{
    internal static class Mc7RegisterSetExtensions
    {
        public static bool IsDefined(this Mc7RegisterSet @this, Mc7RegisterSet mask)
        {
            return (@this & mask) == mask;
        }

        public static Mc7RegisterSet Remove(this Mc7RegisterSet @this, Mc7RegisterSet other)
        {
            // Clears the bits of other by and-ing with their complement through ushort, so bits of
            // other that are not set in @this are ignored. For example, {ACCU1, RLO} minus {RLO,
            // BR} gives {ACCU1}.
            return (Mc7RegisterSet) ((ushort) @this & ~(ushort) other);
        }

        public static string AsString(this Mc7RegisterSet registerSet)
        {
            // Names are appended in this fixed order, each followed by ", ". So ACCU1|RLO gives
            // "ACCU1, RLO, " with a trailing separator, and Empty gives an empty string. A name is
            // listed when its flag overlaps the set, and bits not tested below never appear.
            string registerSetAsString = "";
            if ((registerSet & Mc7RegisterSet.ACCU1) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.ACCU1.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.ACCU2) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.ACCU2.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.ACCU3) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.ACCU3.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.ACCU4) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.ACCU4.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.BR) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.BR.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.A1) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.A1.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.A0) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.A0.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.OV) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.OV.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.OS) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.OS.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.AR1) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.AR1.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.AR2) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.AR2.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.DB) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.DB.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.DI) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.DI.ToString() + ", ";
            }
            if ((registerSet & Mc7RegisterSet.RLO) != Mc7RegisterSet.Empty)
            {
                registerSetAsString += Mc7RegisterSet.RLO.ToString() + ", ";
            }
            return registerSetAsString;
        }
    }
}
