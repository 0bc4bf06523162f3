using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

/// <summary>
/// Storing logic around the access to a failsafe block
/// </summary>
public interface IBlockAccessStorage : IBaseGlobalAccessStorage, IEquatable<IBlockAccessStorage>
{
  /// <summary>
  /// Gets the data member that was accessed.
  /// </summary>
  IDataMemberStorage DataMember { get; }
}
