using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storage for virtual interface members. The members are stored grouped into the sections of the virtual block interface (e.g. DriverCovers).
  /// Each group has a non-empty name and can hold a non-empty list of interface members.
  /// </summary>
  public interface IVirtualInterfaceStorage : IEquatable<IVirtualInterfaceStorage>
  {
    /// <summary>
    /// Adds the given interface member to the group with the given section.
    /// </summary>
    /// <remarks>
    /// E.g. Add(m_Channel1_QU0, Qualifiers);<br></br>
    /// If group "Qualifiers" exists, m_Channel1_QU0 is added, idempotently.
    /// If group "Qualifiers" doesn't exist, group "Qualifiers" is created and m_Channel1_QUO is added.
    /// </remarks>
    /// <param name="interfaceMember"></param>
    /// <param name="virtualSection"></param>
    void Add(IInterfaceMember interfaceMember, Section virtualSection);

    /// <summary>
    /// Returns the stored interface members of the group with the given section.
    /// </summary>
    IEnumerable<Tuple<IInterfaceMember, Section>> InterfaceMembers { get; }
  }
}
