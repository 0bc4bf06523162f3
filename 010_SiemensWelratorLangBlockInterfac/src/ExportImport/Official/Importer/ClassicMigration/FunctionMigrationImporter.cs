/*
 * Imports a function's interface during classic migration. The return member is processed by an
 * override written here. Child import, type-string resolution, attribute checks, remanence and
 * start values are all sent to a shared GenericMigrationImporter. The helper holds this importer
 * as its back-reference and calls its base methods while creating members and walking their
 * children. Nested members are therefore handled by recursion that passes through both objects.
 */
using System.Linq.Expressions;
using System.Xml;
using System.Xml.XPath;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.ClassicMigration
{
  internal sealed class FunctionMigrationImporter : FunctionOfficialImporter
  {
    public FunctionMigrationImporter(IMemberStructuralView view, XmlReader reader) : base(view, reader)
    {
      // The helper only stores the reference it is given, so passing this before the derived
      // constructor has finished is enough for later calls.
      _genericMigrationImporter = new GenericMigrationImporter(this);
    }

    /// <summary>
    /// The data type is imported before anything else, because the type checks and child import
    /// that follow read the member's type. The attribute list is read once and used both for the
    /// return-member check and for user-defined attributes. Comments come next, and the children go
    /// last.
    /// </summary>
    protected override void ProcessReturnMember(XPathNavigator returnMemberNode, IMember returnMember)
    {
      ImportDataType(returnMemberNode, returnMember);
      XPathNavigator attributeList = returnMemberNode.GetAttributeList();
      CheckAttributeListOfReturnMember(attributeList, returnMember);
      ProcessUserDefinedAttributes(attributeList, returnMember);
      ProcessComments(returnMemberNode, returnMember);
      ImportChildrenOfReturnMember(returnMemberNode, returnMember);
    }

    /// <summary>
    /// Child import goes through the helper. It walks the member nodes with a running index, so
    /// that members which are not created can be found by their position.
    /// </summary>
    protected override void ImportChildren(IMemberContainer parent, XPathNodeIterator memberList, bool createMember = true)
    {
      _genericMigrationImporter.ImportChildren(parent, memberList, createMember);
    }

    protected override string GetTypeStringForVersion(CreationParameters cps, string version, IMemberContainer parent)
    {
      return _genericMigrationImporter.GetTypeStringForVersion(cps, version);
    }

    /// <summary>
    /// The helper throws only when the attribute is not informative and the member's type is
    /// invalid, so the attribute service passed in plays no part in the result.
    /// </summary>
    protected override void VerifyMemberAttribute(XPathNavigator attributeNode, IUserAttributeService memberAttrService, IMember member)
    {
      _genericMigrationImporter.VerifyMemberAttribute(attributeNode, member);
    }

    protected override void ProcessRemanence(XPathNavigator node, IMember member, bool createdMember)
    {
      _genericMigrationImporter.ProcessRemanence(node, member, createdMember);
    }

    /// <summary>
    /// The attribute name is not used. The answer comes from whether the node is informative for
    /// the member, and an undetermined result counts as false.
    /// </summary>
    public override bool CheckIsInformativeAttribute(XPathNavigator node, IMember member, string attributeName)
    {
      return _genericMigrationImporter.CheckIsInformativeAttribute(node, member);
    }

    protected override void ProcessStartValues(XPathNavigator node, IMember member)
    {
      _genericMigrationImporter.ProcessStartValues(node, member);
    }

    /// <summary>
    /// Under classic migration the helper normalises the value and may skip the write altogether.
    /// </summary>
    protected override void SetStartValue(IMember dataViewMember, string value)
    {
      _genericMigrationImporter.SetStartValue(dataViewMember, value);
    }

    /// <summary>
    /// Assigned once in the constructor and never replaced.
    /// </summary>
    private GenericMigrationImporter _genericMigrationImporter;
  }
}
