using System;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storage for coded knowno how protection tree. This storage can be attached to a coded f block
  /// An get restored without checking whether it is out of date.
  /// </summary>
  public interface ICodedTreeStorage : IEquatable<ICodedTreeStorage>
  {
    /// <summary>
    /// Gets or sets a value indicating whether the coded block always needs to call drs_corr.
    /// </summary>
    bool AlwaysNeedsDCorr { get; set; }

    /// <summary>
    /// Storage for virtual interface members.
    /// </summary>
    IVirtualInterfaceStorage VirtualInterfaceStorage { get; }
  }
}
