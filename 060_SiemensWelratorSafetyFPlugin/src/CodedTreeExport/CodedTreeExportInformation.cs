/*
 * Holds a counter that hands out sequential macro numbers.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport
{
    internal class CodedTreeExportInformation
    {
        public int MacroNumber { get; set; }
        /// <summary>
        /// Each read returns the current value, then increments it (5 returned, 6 stored).
        /// </summary>
        public int NewMacroNumber => MacroNumber++;
    }
}
