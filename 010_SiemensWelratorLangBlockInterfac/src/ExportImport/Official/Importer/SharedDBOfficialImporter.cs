/*
 * Imports a shared data block's interface through the official import, overriding only remanence
 * handling. A missing or empty Remanence attribute selects the default. Any other value goes to
 * ImportRemanence, and VerifyParameterArea accepts exactly two strings. Retain maps to
 * InternalRetain, NonRetain maps to InternalNonRetain, and any other value throws a recoverable
 * error on the Remanence attribute.
 */
using System.Xml;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer
{
  internal class SharedDBOfficialImporter : OfficialImporterBase
  {
    public SharedDBOfficialImporter(IMemberStructuralView view, XmlReader reader, BlockInterfaceImportOptions importOptions = BlockInterfaceImportOptions.None)
      : base(view, reader, importOptions)
    {
    }

    protected override void ProcessRemanence(XPathNavigator node, IMember member, bool createdMember)
    {
      // An empty string is treated like a missing attribute and selects the default instead of
      // failing.
      string remanenceValue = node.ParseStringAttribute("Remanence");
      if (string.IsNullOrEmpty(remanenceValue))
        this.SetDefaultRemanence(member);
      else
        this.ImportRemanence(remanenceValue, member, createdMember);
    }

    protected override Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea VerifyParameterArea(string remanenceValue, IMember member)
    {
      Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea parameterArea;
      // The match is exact and case-sensitive, so "retain" or " Retain" reaches the default branch
      // and throws.
      switch (remanenceValue)
      {
        case "Retain":
          parameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.InternalRetain;
          break;
        case "NonRetain":
          parameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.InternalNonRetain;
          break;
        default:
          throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, new MultilingualText[2]
          {
            XmlExportImport.CreateExceptionLocation(member),
            OfficialImporterBase.GetOpennessString("MsgInvalidAttribute", (object) "Remanence")
          });
      }
      return parameterArea;
    }
  }
}
