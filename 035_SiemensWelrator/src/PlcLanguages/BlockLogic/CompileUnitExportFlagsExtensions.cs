namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// What a set of export flags asks for (as the Openness export reads them).
    /// </summary>
    public static class CompileUnitExportFlagsExtensions
    {
        /// <summary>Whether the Openness export also writes read-only (informative) data.</summary>
        public static bool WithReadOnly(this CompileUnitExportFlags flags)
        {
            return (flags & CompileUnitExportFlags.OpennessFormatWithReadOnly) != 0;
        }
    }
}
