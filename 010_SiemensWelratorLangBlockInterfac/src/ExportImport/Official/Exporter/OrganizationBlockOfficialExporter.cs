/*
 * Exports organization block interfaces the same way as functions, except for how each member's
 * export options are chosen. Members in an OB system section keep their selected and informative
 * attributes but export only referenced attributes.
 */
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

using Siemens.Welrator.PlcLanguages.BlockInterface.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using Siemens.Welrator.PlcLanguages.PLLang.AldeDor.Extensions;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter
{
  internal class OrganizationBlockOfficialExporter : FunctionOfficialExporter
  {
    public OrganizationBlockOfficialExporter(IDeclaration blockDeclaration, XmlExportInfo exportInfo, OfficialXmlDialect dialect)
      : base(blockDeclaration, exportInfo, dialect)
    {
    }

    protected override AldeDorExportOptions GetSimaticExportOptions(IMember member)
    {
      // Registered export extensions decide first, and a null result falls back to the default
      // options.
      AldeDorExportOptions result = ExtensionManager.ExecuteAldeDorExportExtensions(member) ?? AldeDorExportOptions.Default;
      if (Utilities.IsOBSystemSection(member.Section))
      {
        // A new options object replaces the old one, so only the member export option changes
        // while both attribute sets carry over.
        result = new AldeDorExportOptions(MemberExportOption.ExportReferencedAttributesOnly, result.AttributesToExport, result.InformativeAttributes);
      }

      return result;
    }
  }
}
