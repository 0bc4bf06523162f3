/*
 * Imports a data type in project mode. The structure check is skipped, and each member's internal
 * id is processed before the inherited lookup or creation. Member ids are built by adding the XML
 * id to the parent member's id path. The attribute list covers local id, setpoint, HMI, type
 * reference and external type attributes, with no user flags.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.Project
{
  internal class DatatypeProjectImporter : DatatypeOfficialImporter
  {
    public DatatypeProjectImporter(IMemberStructuralView memberStructuralView, XmlReader xmlReader, Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport.BlockInterfaceImportOptions importOptions)
      : base(memberStructuralView, xmlReader, importOptions)
    {
    }

    protected override void CheckStructure()
    {
    }

    /// <summary>
    /// The internal id is processed with the same cps before the base method, so the base lookup or
    /// creation runs after it.
    /// </summary>
    protected override IMember GetMember(XPathNavigator node, IMemberContainer parent, CreationParameters cps, bool createMember, string version)
    {
      this.ProcessInternalId(parent, node, cps);
      return base.GetMember(node, parent, cps, createMember, version);
    }

    protected override MemberID GetMemberId(IMemberContainer parent, int memberId)
    {
      // Only a parent that is itself a member adds its path. For a parent path [3,1] and memberId
      // 5 the result is [3,1,5], and under a non-member parent it is just [5].
      List<uint> uintList = new List<uint>();
      if (parent is IMember)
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
      this.ProcessTypeRID(attributeList, member);
      this.ProcessExternalTypeNameAndNumber(attributeList, member);
    }
  }
}
