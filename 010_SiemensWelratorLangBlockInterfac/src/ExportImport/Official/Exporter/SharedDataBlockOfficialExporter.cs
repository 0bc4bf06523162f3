/*
 * Exports shared data block interfaces, choosing how member attributes are written from the XML
 * dialect. Under V5, offsets, HMI flags and set points are written only when the export options
 * request them, while user flags always go to their writer. Under V6 the base exporter's behaviour
 * is used, and any other dialect writes no member attributes.
 */
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

using Siemens.Welrator.PlcLanguages.BlockInterface.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using Siemens.Welrator.PlcLanguages.PLLang.AldeDor.Extensions;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter
{
  internal class SharedDataBlockOfficialExporter : OfficialExporterBase
  {
    public SharedDataBlockOfficialExporter(IDeclaration blockDeclaration, XmlExportInfo exportInfo, OfficialXmlDialect dialect)
      : base(blockDeclaration, exportInfo, dialect)
    {
    }

    protected override void WriteMemberAttributeListCore(IMember member, AldeDorExportOptions exportOptions)
    {
      if (Dialect == OfficialXmlDialect.V5)
      {
        // AttributesToExport is a flag set, so HasFlag tests one requested attribute and several
        // can be on at once.
        if (exportOptions.AttributesToExport.HasFlag(AttributeExportOption.Offset))
        {
          WriteOffsets(member);
        }

        if (exportOptions.AttributesToExport.HasFlag(AttributeExportOption.HMIFlags))
        {
          WriteHMIFlags(member, exportOptions);
        }

        // User flags have no flag check here; the options are passed along for the writer to
        // interpret.
        WriteUserFlags(member, exportOptions);
        if (exportOptions.AttributesToExport.HasFlag(AttributeExportOption.SetPoint))
        {
          WriteSetPoint(member, exportOptions);
        }
      }
      else if (Dialect == OfficialXmlDialect.V6)
      {
        base.WriteMemberAttributeListCore(member, exportOptions);
      }
    }
  }
}
