/*
 * Imports shared DB interfaces during classic migration. It builds on SharedDBOfficialImporter,
 * but child import, type strings, member attributes, remanence, start values, user attributes and
 * informative-attribute checks are handled by a GenericMigrationImporter created around this
 * instance. It is always constructed with no import options. Only ProcessChildren keeps logic of
 * its own: it decides which XML nodes supply a member's children before passing them to the
 * delegated ImportChildren.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.ClassicMigration
{
  using System.Xml;
  using System.Xml.XPath;
  using PlcLanguages.BlockLogic;
  using PlcLanguages.Private.MemberService;
  using PlcLanguages.Public.BlockInterface;
  using PlcLanguages.Toolbox.Icplc.InfrastructureInterface;
  using PlcLanguages.Utilities.Toolbox;
  using Services.XmlExportImport;
  using Types.DOLExternal.MemberService;
  using Types.DOLExternal.MemberService.Startvalue;
  using Types.DOLExternal.TypeSystem;
  using Types.XmlSerialization.Storage;

  internal sealed class SharedDBMigrationImporter : SharedDBOfficialImporter
  {
    private GenericMigrationImporter _genericMigrationImporter;

    public SharedDBMigrationImporter(
      IMemberStructuralView view,
      XmlReader reader)
      : base(view, reader, BlockInterfaceImportOptions.None)
    {
      this._genericMigrationImporter = new GenericMigrationImporter(this);
    }

    /// <summary>
    /// External types whose block logic is a datatype read their children from the first
    /// SPL:Sections/SPL:Section node with createMember forced to false. If no such node exists,
    /// they read direct SPL:Member nodes with the caller's value. External types that are not
    /// datatypes, or that have no block logic, import no children. Non-external members always
    /// import their direct SPL:Member nodes.
    /// </summary>
    public override void ProcessChildren(
      bool createMember,
      XPathNavigator node,
      IMember member)
    {
      if (member.TypeData.IsExternalType)
      {
        IIECPLObject blockLogic = member.TypeData.GetExternalBlockLogic();
        if (blockLogic != null && IEPCLExtensions.IsDatatype(blockLogic.Blocktype))
        {
          // The SPL prefix is resolved through the OpennessXmlHandling namespace context.
          XPathNavigator xpathNavigator = node.SelectSingleNode("SPL:Sections/SPL:Section", OpennessXmlHandling.Instance);
          XPathNodeIterator memberList;
          if (xpathNavigator != null)
          {
            memberList = xpathNavigator.Select("SPL:Member", OpennessXmlHandling.Instance);
            this.ImportChildren(member, memberList, false);
            return;
          }
          memberList = node.Select("SPL:Member", OpennessXmlHandling.Instance);
          this.ImportChildren(member, memberList, createMember);
          return;
        }
      }
      else
      {
        XPathNodeIterator memberList = node.Select("SPL:Member", OpennessXmlHandling.Instance);
        this.ImportChildren(member, memberList, createMember);
      }
    }

    protected override void ImportChildren(
      IMemberContainer parent,
      XPathNodeIterator memberList,
      bool createMember = true)
    {
      this._genericMigrationImporter.ImportChildren(parent, memberList, createMember);
    }

    protected override string GetTypeStringForVersion(
      CreationParameters cps,
      string version,
      IMemberContainer parent)
    {
      return this._genericMigrationImporter.GetTypeStringForVersion(cps, version);
    }

    /// <summary>
    /// The attribute service argument is not used; the helper checks with the node and member
    /// alone.
    /// </summary>
    protected override void VerifyMemberAttribute(
      XPathNavigator attributeNode,
      IUserAttributeService memberAttrService,
      IMember member)
    {
      this._genericMigrationImporter.VerifyMemberAttribute(attributeNode, member);
    }

    protected override void ProcessRemanence(
      XPathNavigator node,
      IMember member,
      bool createdMember)
    {
      this._genericMigrationImporter.ProcessRemanence(node, member, createdMember);
    }

    /// <summary>
    /// attributeName is not forwarded, so the helper decides from the node and member alone.
    /// </summary>
    public override bool CheckIsInformativeAttribute(
      XPathNavigator node,
      IMember member,
      string attributeName)
    {
      return this._genericMigrationImporter.CheckIsInformativeAttribute(node, member);
    }

    protected override void ProcessStartValues(XPathNavigator node, IMember member)
    {
      this._genericMigrationImporter.ProcessStartValues(node, member);
    }

    /// <summary>
    /// Start values given directly to a data-view member are applied by the helper as well.
    /// </summary>
    protected override void SetStartValue(IMember dataViewMember, string value)
    {
      this._genericMigrationImporter.SetStartValue(dataViewMember, value);
    }

    protected override void ProcessUserAttributes(XPathNavigator node, IMember member)
    {
      this._genericMigrationImporter.ProcessUserAttributes(node, member);
    }
  }
}
