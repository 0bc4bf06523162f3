/*
 * Imports an organization block in project mode. The structure check is skipped, internal ids are
 * processed before each lookup or creation, and the attribute list covers local id, At, type
 * reference and external type attributes. The Temp comment restoration, the Input rule and the
 * system section check come unchanged from OrganizationBlockImporter.
 */
using System.Xml;
using System.Xml.XPath;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.Project
{
  internal class OrganizationBlockProjectImporter : OrganizationBlockImporter
  {
    public OrganizationBlockProjectImporter(IMemberStructuralView memberStructuralView, XmlReader xmlReader, Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport.BlockInterfaceImportOptions importOptions)
      : base(memberStructuralView, xmlReader, importOptions)
    {
    }

    protected override void CheckStructure()
    {
    }

    protected override IMember GetMember(XPathNavigator node, IMemberContainer parent, CreationParameters cps, bool createMember, string version)
    {
      // The internal id is processed first; the inherited ImportMember then still applies any
      // saved Temp comment.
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
      this.ProcessTypeRID(attributeList, member);
      this.ProcessExternalTypeNameAndNumber(attributeList, member);
    }
  }
}
