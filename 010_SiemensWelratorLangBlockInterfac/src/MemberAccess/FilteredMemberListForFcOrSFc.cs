using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using DOLExternal = Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
  /// <summary>
  /// Member list giving the same sort order as used for handshake (xinf) creation.
  /// Remarks:
  /// - Only used within blocks of type FC or SFC without sections in interface.
  ///
  /// "Interface subsection" tasks of FilteredMemberList
  /// =====================
  ///
  /// - Create data for interface (done)
  /// - Create data for SubSections (done)
  /// - Add release member from data for SubSections (done)
  /// - Create data for children (done)
  /// - Add release member from data for children (done)
  /// </summary>
  internal sealed class FilteredMemberListForFcOrSFc : FilteredMemberList
  {
    /// <summary>
    /// Members grouped per section; the sorted dictionary makes sections come out in enum order
    /// when appended, whatever order members arrive in.
    /// </summary>
    SortedDictionary<DOLExternal.Section, PEList<IMember>> m_SectionChildrenData;

    public FilteredMemberListForFcOrSFc(IMemberContainerPrivate parent)
      : base(parent)
    {
    }

    public override void Refresh()
    {
      base.Refresh();

      // Cleared after base refresh so stale section groups are not reused; InitializeData creates
      // a fresh dictionary.
      m_SectionChildrenData = null; // Obsolete, as we use the direct data for FC and SFC!
    }

    protected override PEList<IMember> InitializeData()
    {
      PEList<IMember> list = base.InitializeData();
      // Recreated on every data initialization so members from a previous pass are not appended
      // twice.
      m_SectionChildrenData = new SortedDictionary<DOLExternal.Section, PEList<IMember>>();
      return list;
    }

    protected override void AddMemberToData(PEList<IMember> data, IMember member, DOLExternal.Section memberSection)
    {
      // The passed list is ignored; members are collected per section and only added to the list
      // in AddSectionChildrenData.
      AddDataForFcAndSFcWithoutSections(member, memberSection);
    }

    protected override void AddSectionChildrenData(PEList<IMember> data)
    {
      // Sections are appended in ascending section order, matching the handshake sort order.
      foreach (PEList<IMember> sectionData in m_SectionChildrenData.Values)
      {
        data.AddRange(sectionData);
      }
    }

    void AddDataForFcAndSFcWithoutSections(IMember member, DOLExternal.Section memberSection)
    {
      // Call interface members are shown among the inputs; a Void-typed call member is dropped and
      // never listed.
      if (FilteredViewSettings.CanShowCallParameterElements && (memberSection == DOLExternal.Section.CallInterface))
      {
        if (!member.TypeData.IsType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Void))
        {
          CreateNewSectionChildrenListIfNecessary(DOLExternal.Section.Input, member);
        }
      }
      else
      {
        CreateNewSectionChildrenListIfNecessary(memberSection, member);
      }
    }

    void CreateNewSectionChildrenListIfNecessary(DOLExternal.Section memberSection, IMember member)
    {
      PEList<IMember> sectionChildren;
      // A section list is only created on its first member, so empty sections never appear.
      if (!m_SectionChildrenData.TryGetValue(memberSection, out sectionChildren))
      {
        // The member count of a block interface section is always small, so a capacity of 8 is considered sufficient.
        sectionChildren = new PEList<IMember>(8);
        m_SectionChildrenData[memberSection] = sectionChildren;
      }
      sectionChildren.Add(member);
    }
  }
}
