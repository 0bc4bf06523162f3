// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider enum ExportContext, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public enum ExportContext
    {
        Data,
        DataUDT,
        DataFB,
        DataSDT,
        TypeExportArrayFB,
        TypeExportFB,
        TypeExportStruct,
        TypeExportSDT,
        TypeExportUDT,
        Inline,
    NULL,
        // The whole PLC, and the dictionary of its data types.
        PLC,
        DataTypeDictionaryExport,
    }
}
