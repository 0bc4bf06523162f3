using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storing logic around the know how protection access with <see cref="Progress"/> to an fail-safe block
  /// </summary>
  public interface IPlainTreeStorage
  {
    /// <summary>
    /// Gets the coded block accesses.
    /// </summary>
    IList<IBlockAccessStorage> BlockAccesses { get; }

    /// <summary>
    /// Gets the locket peripheral coded accesses for <see cref="Progress"/>.
    /// </summary>
    IList<IPeripheryAccessStorage> PeripheryAccesses { get; }

    /// <summary>
    /// Gets the coded memory accesses.
    /// </summary>
    IList<IMemoryAccessStorage> MemoryAccesses { get; }

    /// <summary>
    /// Gets the coded stored input/output accesses.
    /// </summary>
    IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> StoredInputOutputAccesTypes { get; }

    /// <summary>
    /// Gets the coded locket peripheral optional access.
    /// </summary>
    IList<IOptionalParameterStorage> OptionalParameterStorages { get; }
  }
}
