using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
  /// <summary>
  /// Offers extended xref-related information.
  /// </summary>
  [PublicUse]
  public interface IIdentXRefInfo
  {
    /// <summary>
    /// Describes all the locations within the blocks that refer to this ident.
    /// </summary>
    IEnumerable<CrossRefLocation> Locations { get; }
  }


  /// <summary>
  /// Interface for IIdentXRef lookup results.
  /// </summary>
  [PublicUse]
  public interface IIdentXRefLookupResult : IEnumerable<CrossRefLocation>
  {
    /// <summary>
    /// Indicates, if all locations in this object belong
    /// to a unique NetId
    /// </summary>
    bool IsUnique { get; }

    /// <summary>
    /// Indicates, if at least one location is available.
    /// The provided enummerator will always provide at
    /// least one match.
    /// </summary>
    bool HasMatch { get; }
  }
}
