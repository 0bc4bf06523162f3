/*
 * Imports an array data block's interface in project mode, where the block's own member already
 * exists and is updated rather than created. The structure check is skipped. The section must pass
 * a child check for the Header member and a member named after the view, and only the second
 * SPL:Member node is applied to the normalized member. Its internal id and local id must match the
 * member's current Id and LocalId. Its attribute list then sets the local id, HMI, setpoint, user
 * flag, type reference and external type attributes.
 */
using System;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.Project
{
  internal sealed class ArrayDBProjectImporter : ArrayDBOfficialImporter
  {
    public ArrayDBProjectImporter(IMemberStructuralView memberStructuralView, XmlReader xmlReader, BlockInterfaceImportOptions importOptions)
      : base(memberStructuralView, xmlReader, importOptions)
    {
    }

    /// <summary>
    /// Left empty, so the base structure check does not run for this importer.
    /// </summary>
    protected override void CheckStructure()
    {
    }

    protected override void ImportMembers(XPathNavigator sectionNode)
    {
      // Requires the SPL:Member children to pass the check for count 2 with the names Header and
      // the view's name, and throws on Member/Name otherwise.
      if (!OfficialImporterBase.CheckValidChilds(sectionNode, "SPL:Member", 2, new string[2]
      {
        "Header",
        this.View.Name
      }))
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, new MultilingualText[2]
        {
          XmlExportImport.CreateExceptionLocation((IMemberContainer) this.View),
          OfficialImporterBase.GetOpennessString("MsgInvalidAttribute", (object) "Member/Name")
        });
      XPathNavigator navigator = sectionNode.SelectSingleNodeOrThrow("SPL:Member");
      // MoveToNext moves from the first member to the following sibling, and that sibling is the
      // only node imported.
      bool hasSecondMember = navigator.MoveToNext();
      // With SkipUnnamedMember set, a section with only one member is accepted and nothing is
      // imported; without the flag it is an error.
      if (!hasSecondMember && !this.ImportOptions.HasFlag((Enum) BlockInterfaceImportOptions.SkipUnnamedMember))
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, new MultilingualText[2]
        {
          XmlExportImport.CreateExceptionLocation((IMemberContainer) this.View),
          OfficialImporterBase.GetOpennessString("MsgMemberNotFound")
        });
      if (!hasSecondMember)
        return;
      XPathNavigator node = navigator;
      IMember normalizedThisMember = this.GetNormalizedThisMember();
      this.CheckInternalId(node, normalizedThisMember);
      // createMember is false and the existing member is passed in, so the node updates that
      // member under its current parent.
      this.ImportMember(node, normalizedThisMember.Parent, false, normalizedThisMember);
    }

    protected override void ProcessAttributeList(XPathNavigator node, IMember member)
    {
      XPathNavigator attributeList = node.GetAttributeList();
      // A null member or a node without an attribute list leaves the member unchanged.
      if (member == null || attributeList == null)
        return;
      this.ProcessLocalID(attributeList, member);
      this.ProcessHmiAttributes(attributeList, member);
      this.ProcessSetpoint(attributeList, member);
      this.ProcessUserAttributes(attributeList, member);
      this.ProcessTypeRID(attributeList, member);
      this.ProcessExternalTypeNameAndNumber(attributeList, member);
    }

    protected override void ProcessUserAttributes(XPathNavigator node, IMember member)
    {
      // The three user flags are read in the same way, each from its own attribute name and bound
      // to the matching IMember property.
      this.ProcessSystemAttribute<bool>(node, member, (Expression<Func<IMember, bool>>) (x => x.IsUserDeletable), "UserDeletable", true, true);
      this.ProcessSystemAttribute<bool>(node, member, (Expression<Func<IMember, bool>>) (x => x.IsUserReadOnly), "UserReadOnly", true, true);
      this.ProcessSystemAttribute<bool>(node, member, (Expression<Func<IMember, bool>>) (x => x.IsUserVisible), "UserVisible", true, true);
    }

    protected override void CheckLocalId(int localId, IMember member)
    {
      // Any difference between the XML local id and the member's LocalId throws, so project import
      // cannot change a LocalId here.
      if (localId != (long) member.LocalId)
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, new MultilingualText[2]
        {
          XmlExportImport.CreateExceptionLocation(member),
          OfficialImporterBase.GetOpennessString("MsgWrongAttributeValue", (object) "LocalId")
        });
    }

    private void CheckInternalId(XPathNavigator node, IMember member)
    {
      // A node without an internal id skips both the validity check and the comparison.
      int? internalId = this.GetInternalId(member, node);
      if (!internalId.HasValue)
        return;
      this.CheckInternalIdIsValid(internalId.Value, member);
      // The id must be valid and also equal the member's Id, so an id that is valid but different
      // is still rejected.
      if ((long) member.Id != internalId.Value)
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, new MultilingualText[2]
        {
          XmlExportImport.CreateExceptionLocation(member),
          OfficialImporterBase.GetOpennessString("MsgWrongAttributeValue", (object) "Id")
        });
    }
  }
}
