using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  /// <summary>
  /// Resolves a data member storage to the IOFfline blocks from the current fRuntimegroup
  /// </summary>
  internal interface IDataMemberStorageResolver {
    /// <summary>
    /// Has the same type as the table parameter, so callers can pass this property back into the
    /// resolve methods.
    /// </summary>
    IDictionary<string, IOfflineBlockBase> OldBlockNameTable { get; }

    /// <summary>
    /// Maps a stored data member back to a live data member, optionally going through the previous
    /// block names.
    /// </summary>
    IFDataMember ResolveDataMember(IDataMemberStorage dataMember, IDictionary<string, IOfflineBlockBase> oldBlockNameTable);

    /// <summary>
    /// Resolves a block name in the hidden data based on whether there is an old block name table.
    /// </summary>
    /// <param name="blockName">The block name to resolve.</param>
    /// <param name="oldBlockNameTable">Optional previous block name table.</param>
    /// <returns>The resolved block or null if not found.</returns>
    IOfflineBlockBase ResolveBlock(string blockName, IDictionary<string, IOfflineBlockBase> oldBlockNameTable);
  }
}
