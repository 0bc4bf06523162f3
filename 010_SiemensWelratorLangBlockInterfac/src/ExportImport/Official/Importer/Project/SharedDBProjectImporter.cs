/*
 * Imports a shared data block in project mode. ImportStructure is only a call to ImportSections,
 * and each member's internal id is processed before the inherited lookup or creation. Member ids
 * use the parent's id path unless the parent is a section. The attribute list covers local id,
 * setpoint, HMI, the three user flags, type reference and external type attributes. Remanence
 * handling comes from SharedDBOfficialImporter.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Linq;
using System.Linq.Expressions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.Project
{
  internal class SharedDBProjectImporter : SharedDBOfficialImporter
  {
    public SharedDBProjectImporter(IMemberStructuralView memberStructuralView, XmlReader xmlReader, BlockInterfaceImportOptions importOptions)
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
      this.ProcessInternalId(parent, node, cps);
      return base.GetMember(node, parent, cps, createMember, version);
    }

    protected override MemberID GetMemberId(IMemberContainer parent, int memberId)
    {
      List<uint> uintList = new List<uint>();
      // Unlike the data type importer, this tests IsSection. A member directly in a section gets
      // [memberId], and one under a struct with path [2] and memberId 4 gets [2,4].
      if (!parent.IsSection)
        uintList.AddRange(parent.MemberID.IdPath);
      uintList.Add((uint) memberId);
      return new MemberID(uintList.ToArray());
    }

    protected override void ProcessAttributeList(XPathNavigator node, IMember member)
    {
      XPathNavigator attributeList = node.GetAttributeList();
      if (member == null || attributeList == null)
        return;
      this.ProcessLocalID(attributeList, member);
      this.ProcessSetpoint(attributeList, member);
      this.ProcessHmiAttributes(attributeList, member);
      this.ProcessUserAttributes(attributeList, member);
      this.ProcessTypeRID(attributeList, member);
      this.ProcessExternalTypeNameAndNumber(attributeList, member);
    }

    protected override void ProcessUserAttributes(XPathNavigator node, IMember member)
    {
      // Each flag is read from its own attribute name into the IMember property selected by the
      // expression.
      this.ProcessSystemAttribute<bool>(node, member, (Expression<Func<IMember, bool>>) (x => x.IsUserDeletable), "UserDeletable", true, true);
      this.ProcessSystemAttribute<bool>(node, member, (Expression<Func<IMember, bool>>) (x => x.IsUserReadOnly), "UserReadOnly", true, true);
      this.ProcessSystemAttribute<bool>(node, member, (Expression<Func<IMember, bool>>) (x => x.IsUserVisible), "UserVisible", true, true);
    }
  }
}
