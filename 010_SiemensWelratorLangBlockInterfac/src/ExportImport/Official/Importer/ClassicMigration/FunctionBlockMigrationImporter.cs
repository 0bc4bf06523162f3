/*
 * Imports the interface of a function block during classic migration by sending most steps to a
 * shared GenericMigrationImporter. The only logic of its own is in ProcessChildren, which decides
 * which XML nodes hold a member's children. Those children can come from a data type's first
 * section, from sections matched to existing children by name, or from direct member nodes. The
 * helper calls back into this importer's overridable methods, including ProcessChildren, for every
 * member it imports. Nested members are therefore handled by recursion that moves back and forth
 * between the two classes.
 */
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Xml;
using System.Xml.XPath;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.ClassicMigration
{
  internal sealed class FunctionBlockMigrationImporter : FunctionBlockOfficialImporter
  {
    /// <summary>
    /// Built with this importer as its back-reference, so calls the helper makes on the base type
    /// (creating members, importing attributes, processing children) reach the overrides here.
    /// </summary>
    private readonly GenericMigrationImporter _genericMigrationImporter;

    /// <summary>
    /// The base is given no import options, so any option-dependent behaviour in the base importer
    /// stays at its defaults.
    /// </summary>
    public FunctionBlockMigrationImporter(IMemberStructuralView view, XmlReader reader) : base(view, reader, BlockInterfaceImportOptions.None)
    {
      _genericMigrationImporter = new GenericMigrationImporter(this);
    }

    /// <summary>
    /// The result depends on what kind of type the member has: external data types, other external
    /// blocks and non-external types each read their member nodes in a different way.
    /// </summary>
    public override void ProcessChildren(bool createMember, XPathNavigator node, IMember member)
    {
      if (member.TypeData.IsExternalType)
      {
        IIECPLObject externalBlockLogic = member.TypeData.GetExternalBlockLogic();
        // An external type with no block logic imports no children at all, because this branch has
        // no else.
        if (externalBlockLogic != null)
        {
          BlockClass blocktype = externalBlockLogic.Blocktype;

          if (blocktype.IsDatatype())
          {
            // Only the first section is taken, and its members are imported with createMember
            // false, so they are matched by position to children that must already exist on the
            // member.
            XPathNavigator node2 = node.SelectSingleNode("SPL:Sections/SPL:Section", OpennessXmlHandling.Instance);
            if (node2 != null)
            {
              XPathNodeIterator memberList = node2.Select("SPL:Member", OpennessXmlHandling.Instance);
              ImportChildren(member, memberList, createMember: false);
            }
            else
            {
              // Without sections, direct member nodes are imported, and the caller's createMember
              // flag decides whether they are created or looked up.
              XPathNodeIterator memberList2 = node.Select("SPL:Member", OpennessXmlHandling.Instance);
              ImportChildren(member, memberList2, createMember);
            }
          }
          else
          {
            // For external types that are not data types, each section corresponds to a child
            // member of the same name.
            XPathNodeIterator xPathNodeIterator = node.Select("SPL:Sections/SPL:Section", OpennessXmlHandling.Instance);
            if (xPathNodeIterator.Count > 0)
            {
              foreach (XPathNavigator item in xPathNodeIterator)
              {
                string name = item.ParseStringAttribute("Name");
                // If the member has no children, every section is passed over without importing
                // anything.
                if (member.Children != null)
                {
                  IMember iMember = member.Children[name];
                  XPathNodeIterator memberList3 = item.Select("SPL:Member", OpennessXmlHandling.Instance);
                  // A section whose name matches no child is skipped silently, and no error is
                  // raised.
                  if (iMember != null)
                  {
                    ImportChildren(iMember, memberList3, createMember: false);
                  }
                }
              }
              // Returning here keeps direct member nodes from being imported a second time once
              // sections were present.
              return;
            }
            XPathNodeIterator memberList4 = node.Select("SPL:Member", OpennessXmlHandling.Instance);
            ImportChildren(member, memberList4, createMember);
          }
        }
      }
      else
      {
        XPathNodeIterator memberList5 = node.Select("SPL:Member", OpennessXmlHandling.Instance);
        ImportChildren(member, memberList5, createMember);
      }
    }

    protected override void ImportChildren(IMemberContainer parent, XPathNodeIterator memberList, bool createMember = true)
    {
      _genericMigrationImporter.ImportChildren(parent, memberList, createMember);
    }

    /// <summary>
    /// The parent is not passed on, so the resolved type string depends only on the creation
    /// parameters and the version.
    /// </summary>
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

    /// <summary>
    /// The helper checks only the UserDeletable, UserReadOnly and UserVisible system attributes.
    /// </summary>
    protected override void ProcessUserAttributes(XPathNavigator node, IMember member)
    {
      _genericMigrationImporter.ProcessUserAttributes(node, member);
    }
  }
}
