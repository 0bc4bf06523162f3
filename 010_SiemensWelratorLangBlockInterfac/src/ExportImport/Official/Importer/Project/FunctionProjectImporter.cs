/*
 * Imports a function's interface in project mode. The structure check is skipped, and each
 * member's internal id is processed before the inherited lookup or creation. Its attribute list
 * covers local id, At, user-defined attributes, type reference and external type attributes, with
 * no setpoint, HMI or user flags.
 */
using System.Xml;
using System.Xml.XPath;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.Project
{
  internal class FunctionProjectImporter : FunctionOfficialImporter
  {
    public FunctionProjectImporter(IMemberStructuralView memberStructuralView, XmlReader xmlReader, Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport.BlockInterfaceImportOptions importOptions)
      : base(memberStructuralView, xmlReader, importOptions)
    {
    }

    protected override void CheckStructure()
    {
    }

    protected override IMember GetMember(XPathNavigator node, IMemberContainer parent, CreationParameters cps, bool createMember, string version)
    {
      // The internal id is processed with cps before the base lookup or creation runs.
      this.ProcessInternalId(parent, node, cps);
      return base.GetMember(node, parent, cps, createMember, version);
    }

    protected override void ProcessAttributeList(XPathNavigator node, IMember member)
    {
      XPathNavigator attributeList = node.GetAttributeList();
      if (member == null || attributeList == null)
        return;
      this.ProcessLocalID(attributeList, member);
      OfficialImporterBase.ProcessAt(attributeList, member);
      OfficialImporterBase.ProcessUserDefinedAttributes(attributeList, member);
      this.ProcessTypeRID(attributeList, member);
      this.ProcessExternalTypeNameAndNumber(attributeList, member);
    }
  }
}
