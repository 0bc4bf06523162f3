/*
 * Memoizes keep-value comparison outcomes by rid, so later requests for the same struct or block
 * reuse the stored result instead of computing it again. Struct results and block results sit in
 * separate dictionaries, so one rid may have an entry in each. StructTypeInfoComparer reads and
 * fills the struct side. One instance is shared by every comparer a KeepValueComparerCreator
 * builds.
 */
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Struct;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
  internal class KeepValueCache
  {
    private readonly Dictionary<uint, StructKeepValueResult> m_KeepValueStructResults = new Dictionary<uint, StructKeepValueResult>();
    private readonly Dictionary<uint, KeepValueBlockResult> m_KeepValueBlockResults = new Dictionary<uint, KeepValueBlockResult>();

    /// <summary>
    /// A miss returns (false, null). Because the add methods reject null, a hit always carries a
    /// non-null result.
    /// </summary>
    public (bool, StructKeepValueResult) TryGetKeepValueStructResult(uint structRid)
    {
      StructKeepValueResult structKeepValueResult;
      if (!this.m_KeepValueStructResults.TryGetValue(structRid, out structKeepValueResult))
        return (false, (StructKeepValueResult) null);
      return (true, structKeepValueResult);
    }

    public void AddKeepValueStructResult(uint structRid, StructKeepValueResult structKeepValueResult)
    {
      if (structKeepValueResult == null)
        throw new ArgumentNullException(nameof (structKeepValueResult));
      // The indexer overwrites any earlier result for the same rid rather than throwing on a
      // duplicate key.
      this.m_KeepValueStructResults[structRid] = structKeepValueResult;
    }

    public (bool success, KeepValueBlockResult result) TryGetKeepValueBlockResult(uint rid)
    {
      KeepValueBlockResult valueBlockResult;
      if (!this.m_KeepValueBlockResults.TryGetValue(rid, out valueBlockResult))
        return (false, (KeepValueBlockResult) null);
      return (true, valueBlockResult);
    }

    public void AddKeepValueBlockResult(uint blockRid, KeepValueBlockResult keepValueBlockResult)
    {
      if (keepValueBlockResult == null)
        throw new ArgumentNullException(nameof (keepValueBlockResult));
      this.m_KeepValueBlockResults[blockRid] = keepValueBlockResult;
    }
  }
}
