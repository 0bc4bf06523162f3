using System;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storage for a peripheral access.
  /// </summary>
  public interface IPeripheryAccessStorage : IBaseGlobalAccessStorage, IEquatable<IPeripheryAccessStorage>
  {
    /// <summary>
    /// Gets the address range of the peripheral access.
    /// </summary>
    IFailsafeAddressRangeStorage AddressRange { get; }

    /// <summary>
    /// Gets the peripheral access type.
    /// </summary>
    PeripheryType PeripheryType { get; }

    /// <summary>
    /// Gets the peripheral access used module.
    /// </summary>
    IFModuleReferenceStorage UsedModule { get; }
  }
}
