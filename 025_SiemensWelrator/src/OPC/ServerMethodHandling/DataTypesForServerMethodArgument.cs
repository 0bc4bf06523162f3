/*
 * Keeps a static table from numeric codes to the elementary type names allowed for server method
 * arguments; it is filled on demand and can be emptied again.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    internal static class DataTypesForServerMethodArgument
    {
        /// <summary>
        /// The table is static and mutable, so every caller shares one instance.
        /// </summary>
        internal static Dictionary<int, string> ValidDatatypes = new Dictionary<int, string>();

        internal static void CreateListOfValidTypes()
        {
            // Any entry means the table is already filled, so repeated calls add nothing; after
            // CleanUp the next call fills it again.
            if (ValidDatatypes.Count > 0)
            {
                return;
            }

            ValidDatatypes.Add(1, "BOOL");
            ValidDatatypes.Add(2, "SINT");
            ValidDatatypes.Add(4, "INT");
            ValidDatatypes.Add(6, "DINT");
            ValidDatatypes.Add(8, "LINT");
            ValidDatatypes.Add(3, "USINT");
            ValidDatatypes.Add(5, "UINT");
            ValidDatatypes.Add(7, "UDINT");
            ValidDatatypes.Add(9, "ULINT");
            ValidDatatypes.Add(10, "REAL");
            ValidDatatypes.Add(11, "LREAL");
            ValidDatatypes.Add(13, "LDT");
            ValidDatatypes.Add(12, "WSTRING");
        }

        internal static void CleanUp()
        {
            ValidDatatypes.Clear();
        }
    }
}
