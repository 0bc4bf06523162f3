/*
 * Imports a data type's XML during classic migration, with the inherited official data type import
 * driving the work. The steps it overrides (child import, type strings per version, member
 * attribute checks, remanence, informative attribute checks and start values) are all handed to
 * one GenericMigrationImporter. That helper is built around this instance in the constructor. Only
 * the arguments shown in each call reach the helper, so the parent, the attribute service and the
 * attribute name are not passed on.
 */
using System.Xml;
using System.Xml.XPath;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.ClassicMigration
{
  internal sealed class DataTypeMigrationImporter : DatatypeOfficialImporter
  {
    /// <summary>
    /// Created once in the constructor and used by every override, so all delegated steps share the
    /// same helper state.
    /// </summary>
    private GenericMigrationImporter _genericMigrationImporter;

    /// <summary>
    /// The base always gets BlockInterfaceImportOptions.None, because this constructor takes no
    /// options from its caller.
    /// </summary>
    public DataTypeMigrationImporter(IMemberStructuralView memberView, XmlReader xmlReader)
      : base(memberView, xmlReader, BlockInterfaceImportOptions.None)
    {
      // Passing this lets the helper work against this importer.
      _genericMigrationImporter = new GenericMigrationImporter(this);
    }

    protected override void ImportChildren(IMemberContainer parent, XPathNodeIterator memberList, bool createMember = true)
    {
      _genericMigrationImporter.ImportChildren(parent, memberList, createMember);
    }

    protected override string GetTypeStringForVersion(CreationParameters cps, string version, IMemberContainer parent)
    {
      return _genericMigrationImporter.GetTypeStringForVersion(cps, version);
    }

    protected override void VerifyMemberAttribute(XPathNavigator attributeNode, IUserAttributeService memberAttrService, IMember member)
    {
      _genericMigrationImporter.VerifyMemberAttribute(attributeNode, member);
    }

    protected override void ProcessRemanence(XPathNavigator node, IMember member, bool createdMember)
    {
      _genericMigrationImporter.ProcessRemanence(node, member, createdMember);
    }

    public override bool CheckIsInformativeAttribute(XPathNavigator node, IMember member, string attributeName)
    {
      return _genericMigrationImporter.CheckIsInformativeAttribute(node, member);
    }

    protected override void ProcessStartValues(XPathNavigator node, IMember member)
    {
      _genericMigrationImporter.ProcessStartValues(node, member);
    }

    protected override void SetStartValue(IMember dataViewMember, string value)
    {
      _genericMigrationImporter.SetStartValue(dataViewMember, value);
    }
  }
}
