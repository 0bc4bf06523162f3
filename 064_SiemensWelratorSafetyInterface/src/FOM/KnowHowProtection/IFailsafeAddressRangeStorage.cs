using System;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storage for an address range for a failsafe object (with overall bit address format).
  /// </summary>
  public interface IFailsafeAddressRangeStorage : IEquatable<IFailsafeAddressRangeStorage>
  {
    /// <summary>
    /// Gets the start of the address range.
    /// </summary>
    IFailsafeAddressStorage StartAdress { get; }

    /// <summary>
    /// Gets the end of the address range.
    /// </summary>
    IFailsafeAddressStorage EndAddress { get; }
  }
}
