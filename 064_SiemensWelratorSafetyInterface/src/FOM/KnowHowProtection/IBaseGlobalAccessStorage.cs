using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

/// <summary>
/// Base interface for store information about global accesses
/// The global storing info about block usage and to which variable was used
/// </summary>
public interface IBaseGlobalAccessStorage
{
  /// <summary>
  /// Gets the access type that occurred.
  /// </summary>
  AccessType AccessType { get; }

  /// <summary>
  /// list with all usages
  /// </summary>
  IList<IBlockUsagesStorage> BlockUsages { get; }
}
