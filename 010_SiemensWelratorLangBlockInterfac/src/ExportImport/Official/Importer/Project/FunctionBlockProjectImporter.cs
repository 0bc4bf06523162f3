/*
 * Imports a function block's interface in project mode. ImportStructure is replaced by a plain
 * ImportSections call, and each member's internal id is processed before the inherited lookup or
 * creation. The attribute list is read in a fixed order: local id, At, the three user flags,
 * setpoint, HMI, user-defined attributes, type reference and external type attributes. No other
 * project importer shown here reads this many attribute groups.
 */
using System;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.XPath;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.Project
{
  internal class FunctionBlockProjectImporter : FunctionBlockOfficialImporter
  {
    public FunctionBlockProjectImporter(IMemberStructuralView memberStructuralView, XmlReader xmlReader, BlockInterfaceImportOptions importOptions)
      : base(memberStructuralView, xmlReader, importOptions)
    {
    }

    protected override void ImportStructure()
    {
      // Only the sections are imported, so any other work in the inherited ImportStructure is
      // skipped.
      this.ImportSections();
    }

    protected override IMember GetMember(XPathNavigator node, IMemberContainer parent, CreationParameters cps, bool createMember, string version)
    {
      // The internal id is handled before the base method so that it applies to the member the
      // base finds or creates.
      this.ProcessInternalId(parent, node, cps);
      return base.GetMember(node, parent, cps, createMember, version);
    }

    protected override void ProcessAttributeList(XPathNavigator node, IMember member)
    {
      XPathNavigator attributeList = node.GetAttributeList();
      // Nothing is read unless both the member and its attribute list are present.
      if (member == null || attributeList == null)
        return;
      this.ProcessLocalID(attributeList, member);
      OfficialImporterBase.ProcessAt(attributeList, member);
      this.ProcessUserAttributes(attributeList, member);
      this.ProcessSetpoint(attributeList, member);
      this.ProcessHmiAttributes(attributeList, member);
      OfficialImporterBase.ProcessUserDefinedAttributes(attributeList, member);
      this.ProcessTypeRID(attributeList, member);
      this.ProcessExternalTypeNameAndNumber(attributeList, member);
    }

    protected override void ProcessUserAttributes(XPathNavigator node, IMember member)
    {
      // Each user flag is read from its own attribute name into the IMember property selected by
      // the expression.
      this.ProcessSystemAttribute<bool>(node, member, (Expression<Func<IMember, bool>>) (x => x.IsUserDeletable), "UserDeletable", true, true);
      this.ProcessSystemAttribute<bool>(node, member, (Expression<Func<IMember, bool>>) (x => x.IsUserReadOnly), "UserReadOnly", true, true);
      this.ProcessSystemAttribute<bool>(node, member, (Expression<Func<IMember, bool>>) (x => x.IsUserVisible), "UserVisible", true, true);
    }
  }
}
