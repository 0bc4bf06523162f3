namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Specifies the context of the Export.
    /// </summary>
    public enum ExportContext
    {
        /// <summary>
        /// Members take implicit values 0 to 10 in declaration order; inserting a member shifts all
        /// values after it.
        /// </summary>
        PLC,
        Data,
        DataUDT, 
        DataSDT,
        DataFB,
        TypeExportImmediate,
        TypeExportUDT,
        TypeExportFB,
        TypeExportArrayElement,
        TypeExportArrayFB,
        TypeExportSDT,
        /// <summary>No particular context: the whole document (the PLC exporter's).</summary>
        NULL
    }
}
