/*
 * Imports organization block interfaces during classic migration. It keeps the reading flow of
 * OrganizationBlockImporter but hands type-string resolution, child import, member-attribute
 * checks and informative-attribute checks to a GenericMigrationImporter created around this
 * instance. It is always constructed with no import options. The memberAttrService, parent and
 * attributeName arguments of the overridden methods are not passed to the helper.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.ClassicMigration
{
  using System.Xml;
  using System.Xml.XPath;
  using Core.Storage;
  using PlcLanguages.BlockLogic;
  using PlcLanguages.Public.BlockInterface;
  using PlcLanguages.Toolbox.Icplc.InfrastructureInterface;
  using PlcLanguages.Utilities.Toolbox;
  using Services.XmlExportImport;
  using Types.DOLExternal.TypeSystem;
  using Types.XmlSerialization.Export;

  internal sealed class OrganizationBlockMigrationImporter : OrganizationBlockImporter
  {
    /// <summary>
    /// Each importer instance creates its own helper in the constructor, handing it this importer.
    /// </summary>
    private GenericMigrationImporter _genericMigrationImporter;

    public OrganizationBlockMigrationImporter(
      IMemberStructuralView view,
      XmlReader reader)
      : base(view, reader, BlockInterfaceImportOptions.None)
    {
      this._genericMigrationImporter = new GenericMigrationImporter(this);
    }

    protected override string GetTypeStringForVersion(
      CreationParameters cps,
      string version,
      IMemberContainer parent)
    {
      return this._genericMigrationImporter.GetTypeStringForVersion(cps, version);
    }

    protected override void ImportChildren(
      IMemberContainer parent,
      XPathNodeIterator memberList,
      bool createMember = true)
    {
      this._genericMigrationImporter.ImportChildren(parent, memberList, createMember);
    }

    protected override void VerifyMemberAttribute(
      XPathNavigator attributeNode,
      IUserAttributeService memberAttrService,
      IMember member)
    {
      this._genericMigrationImporter.VerifyMemberAttribute(attributeNode, member);
    }

    public override bool CheckIsInformativeAttribute(
      XPathNavigator node,
      IMember member,
      string attributeName)
    {
      return this._genericMigrationImporter.CheckIsInformativeAttribute(node, member);
    }
  }
}
