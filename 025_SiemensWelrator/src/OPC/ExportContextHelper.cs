/*
 * Classifies export contexts: IsTypeExport is true only for the five type-export values (array FB,
 * FB, struct, SDT and UDT) and false for every other context.
 */
using Siemens.Welrator.Lang.Attributes;
using Siemens.Welrator.Lang.DBInterface;
using Siemens.Welrator.Lang.DBInterface.Internal.CTS;
using Siemens.Welrator.Lang.DBInterface.Internal.StructureProviders.Blocks;
using Siemens.Automation.DomainServices.StructureProvider;
namespace Siemens.Welrator.OPC
{
  public static class ExportContextHelper
  {
    public static bool IsTypeExport(ExportContext context)
    {
      return (context == ExportContext.TypeExportArrayFB)
        || (context == ExportContext.TypeExportFB)
        || (context == ExportContext.TypeExportStruct)
        || (context == ExportContext.TypeExportSDT)
        || (context == ExportContext.TypeExportUDT);
    }
  }
}
