using System;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storing logic around the usages of a failsafe block
  /// </summary>
  public interface IBlockUsagesStorage : IEquatable<IBlockUsagesStorage>
  {
    /// <summary>
    /// Gets the usage of the access
    /// </summary>
    UsageType Usage { get; }

    /// <summary>
    /// Gets the refernence to the block wheere the access is in.
    /// </summary>
    IBlockReferenceStorage UsedInBlock { get; }

    /// <summary>
    /// Gets the <see cref="IPlainGlobalAccess.IsLibraryParameterWithAllowedStandardReadWrite"/>
    /// </summary>
    bool IsLibraryParameterWithAllowedStandardReadWrite { get; }

    /// <summary>
    /// Gets the <see cref="IPlainGlobalAccess.IsAckOpAnyAck"/>.
    /// </summary>
    bool IsAckOpParameter { get; }

    /// <summary>
    /// Gets the <see cref="IPlainGlobalAccess.NetworkDisplayNumber"/>.
    /// </summary>
    int NetworkDisplayNumber { get; }

    /// <summary>
    /// Gets the <see cref="IPlainGlobalAccess.IdentRefId"/>.
    /// </summary>
    int IdentRefId { get; }
  }
}
