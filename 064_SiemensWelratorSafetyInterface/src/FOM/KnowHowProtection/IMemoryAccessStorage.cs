using System;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

/// <summary>
///   Describes a storage implementation for a  memory access (from F block).
/// </summary>
public interface IMemoryAccessStorage : IBaseGlobalAccessStorage, IEquatable<IMemoryAccessStorage>
{
  /// <summary>
  /// Gets the AddressRange the storage is in. 
  /// </summary>
  IFailsafeAddressRangeStorage AddressRange { get; }
}
