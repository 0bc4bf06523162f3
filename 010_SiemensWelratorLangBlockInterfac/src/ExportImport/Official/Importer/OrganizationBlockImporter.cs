/*
 * Imports an organization block's interface from XML, adding rules for that block type to the
 * shared official import. Before the base import runs, it removes every existing member of the
 * Temp section and keeps each member's type name and default comment text in order. As later
 * members are imported, it takes the oldest saved entry and copies that comment onto the new
 * member when the type names match. Input section members are never created, members of system
 * sections must be informative, and a missing Remanence attribute selects the default remanence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer
{
  internal class OrganizationBlockImporter : OfficialImporterBase
  {
    private List<KeyValuePair<string, string>> m_DefaultComments;

    public OrganizationBlockImporter(IMemberStructuralView view, XmlReader reader, BlockInterfaceImportOptions importOptions)
      : base(view, reader, importOptions)
    {
    }

    protected override void ImportStructure()
    {
      // A Datatype attribute on the sections root is rejected with a recoverable error before
      // anything is changed.
      XPathNavigator xpathNavigator = this.Navigator.SelectSingleNode("/SPL:Sections", OpennessXmlHandling.Instance);
      string attribute = xpathNavigator.GetAttribute("Datatype", "");
      if (!string.IsNullOrEmpty(attribute))
      {
        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, new MultilingualText[2]
        {
          XmlExportImport.CreateExceptionLocation((IMemberContainer) this.View),
          OfficialImporterBase.GetOpennessString("MsgAttributeList", (object) "Datatype", (object) "Section")
        });
      }
      // The Temp section's existing members are cleared here so the XML can rebuild them while
      // their comments survive.
      IMemberContainer section = MemberViewUtils.GetSection((IMemberContainer) this.View, Section.Temp, true);
      if (section.ChildrenCount > 0)
      {
        // The 10 only sets the starting capacity and does not limit how many entries are kept.
        this.m_DefaultComments = new List<KeyValuePair<string, string>>(10);
        // The first child is taken each time, so the loop ends only because Delete removes it from
        // the section and lowers ChildrenCount.
        while (section.ChildrenCount > 0)
        {
          IMember member = section.First<IMember>();
          CoreTextAttribute comments = member.GetComments(CommentSource.Default, false);
          // A member without default comments is stored with null text, and that null is written
          // back later if the types match.
          this.m_DefaultComments.Add(new KeyValuePair<string, string>(member.TypeName, comments != null ? comments.DefaultText : (string) null));
          member.Delete();
        }
      }
      base.ImportStructure();
    }

    protected override void ImportSection(IMemberContainer section, XPathNodeIterator memberList, bool createMember)
    {
      // For the section named Input, createMember is forced to false whatever the caller passed,
      // so the base import does not create members there.
      base.ImportSection(section, memberList, createMember && section.Name != "Input");
    }

    protected override IMember ImportMember(XPathNavigator node, IMemberContainer parent, bool createMember, IMember member = null)
    {
      IMember member1 = base.ImportMember(node, parent, createMember, member);
      // Saved comments are matched by import order, not by name. For saved [(Int,"a"),(Bool,"b")],
      // the first imported Int gets "a", and if the next import is a Real, the Bool entry fails to
      // match and the whole list is dropped.
      if (!this.m_DefaultComments.IsNullOrEmpty<KeyValuePair<string, string>>())
      {
        KeyValuePair<string, string> valuePair = this.m_DefaultComments[0];
        this.m_DefaultComments.RemoveAt(0);
        // Setting the list to null once it is used up makes later imports skip this block.
        if (this.m_DefaultComments.Count == 0)
          this.m_DefaultComments = (List<KeyValuePair<string, string>>) null;
        if (member1.TypeName == valuePair.Key)
        {
          CoreTextAttribute comments = member1.GetComments(CommentSource.Default, false);
          if (comments != null)
          {
            comments.DefaultText = valuePair.Value;
            member1.SetComment(comments);
          }
        }
        else
          this.m_DefaultComments = (List<KeyValuePair<string, string>>) null;
      }
      return member1;
    }

    public override void CheckNode(XPathNavigator node, IMemberContainer parent)
    {
      base.CheckNode(node, parent);
      if (!parent.IsSection || !Utilities.IsOBSystemSection(((IMember) parent).Section))
        return;
      // A null result from IsInformative counts as false, so the node must be marked informative
      // or the exception below is thrown.
      if (XPathNavigatorExtensions.IsInformative(node, parent, true).GetValueOrDefault(false))
        return;
      throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, new MultilingualText[2]
      {
        XmlExportImport.CreateExceptionLocation(parent),
        OfficialImporterBase.GetOpennessString("MsgOBSystemMemberMustBeInformative")
      });
    }

    protected override void ProcessRemanence(XPathNavigator node, IMember member, bool createdMember)
    {
      string remanenceValue = node.ParseStringAttribute("Remanence");
      // A missing or empty Remanence attribute selects the default instead of being treated as an
      // error.
      if (string.IsNullOrEmpty(remanenceValue))
        this.SetDefaultRemanence(member);
      else
        this.ImportRemanence(remanenceValue, member, createdMember);
    }
  }
}
