/*
 * Compares offline block declarations with online type information and caches one CompareResult
 * per block RID. Compare returns a cached answer if one exists; otherwise it looks up the online
 * type info. Function blocks and shared DBs go to a BlockComparer that receives this session;
 * other blocks are compared by structure modification timestamp. The keep-value methods share one
 * KeepValueCache: it is handed to the comparer built in
 * DoesDbStructureModificationSupportKeepValues and read back, by RID, in CopyBlockMemorySegments
 * and GetEvaluationStatusForKeepValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer;
using Siemens.Welrator.Lang.BlockInterface.Compile.TargetRules;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.Comparer
{
  internal sealed class CompareSession : DlcBase, IConfiguredTypesComparer
  {
    /// <summary>
    /// Keyed by block RID; entries are added on demand by GetOrCreateCompareResult and are never
    /// removed in this class.
    /// </summary>
    private readonly PEDictionary<uint, CompareResult> m_CompareResults = new PEDictionary<uint, CompareResult>();

    private readonly KeepValueCache m_KeepValueCache = new KeepValueCache();
    #region Public and Protected functions

    public bool Compare(ICoreObject offlineObject, Object onlineContainer, GetTypeInfo typeInfoProvider)
    {
      // new since keep values: the metadata need to be fetched at first
      var declaration = Utilities.GetDeclaration(offlineObject);
      // The RID comes from the offline declaration and is the key for every cache lookup below.
      var rid = ConfiguredTypes.BlockRid(declaration).RID;

      // check is the data already available if yes, stop...
      if (HasCompareResult(rid))
      {
        // A cached entry is answered without touching the online container, including an earlier
        // false result.
        return IsCompatible(rid);
      }

      // now get the data
      var onlineTypeInfo = GetTypeInfo(onlineContainer, rid);
      // A missing online type info is stored as incompatible, so repeated calls for this RID hit
      // the cache.
      if (onlineTypeInfo == null)
      {
        // no typeinfo => incompatible
        SetCompatible(rid, false);
        return false;
      }

      // do we have to compare the block or just the structure
      if (declaration.BlockType == BlockClass.FB || declaration.IsSharedDB)
      {
        // This method does not store the BlockComparer's result; the session is passed to it, and
        // the using block disposes the comparer after Compare returns.
        using (var blockComparer = new BlockComparer(declaration, onlineContainer, typeInfoProvider, this))
        {
          return blockComparer.Compare();
        }
      }
      else
      {
        // is the structure the same
        var isStructCompatible = (onlineTypeInfo.ModificationTime == declaration.BlockTimestamps.StructureModified.ConvertESToPLCTime());
        SetCompatible(rid, isStructCompatible);
        return isStructCompatible;
      }
    }


    public bool HasCompareResult(uint rid)
    {
      return m_CompareResults.ContainsKey(rid);
    }

    public bool IsCompatible(uint rid)
    {
      var compareResult = GetCompareResult(rid);
      return (compareResult != null) && compareResult.IsCompatible;
    }

    public IList<IMemorySegment> ExtensionMemSegments(uint rid)
    {
      var compareResult = GetCompareResult(rid);
      return compareResult == null ? null : compareResult.ExtensionMemSegments;
    }

    /// <inheritdoc/>
    public IEnumerable<ICopyBlockMemorySegment> CopyBlockMemorySegments( uint rid )
    {
      // Item1 tells whether an evaluated result exists for this RID; Item2 is read only when it
      // does.
      var tuple = m_KeepValueCache.TryGetKeepValueBlockResult(rid);
      var evaluatedDbStructureModificationSupport = tuple.Item1;
      var dbResult = tuple.Item2;

      if (evaluatedDbStructureModificationSupport == false)
      {
        // An empty list is returned rather than null, so callers can enumerate without checking.
        return new List<ICopyBlockMemorySegment>();
      }

      return dbResult.GetAllMemorySegments();
    }

    /// <inheritdoc/>
    /// <exception cref="System.ArgumentNullException">
    /// offlineObject is null 
    /// or typeInfoProvider is null
    /// </exception>
    public bool DoesDbStructureModificationSupportKeepValues(ICoreObject offlineObject, GetTypeInfo typeInfoProvider)
    {
      if (offlineObject == null) throw new ArgumentNullException("offlineObject");
      if (typeInfoProvider == null) throw new ArgumentNullException("typeInfoProvider");

      var declaration = Utilities.GetDeclaration(offlineObject);

      var rid = ConfiguredTypes.BlockRid(declaration).RID;
      var offlineContainer = ComparerBase.GetOfflineContainer(declaration);
      // With no offline container the null-conditional gives null type info, and the method
      // returns false.
      var offlineTypeInfo = offlineContainer?.GetTypeInfo(rid);

      if (offlineTypeInfo == null)
      {
        return false;
      }

      var castedOfflineContainer = new TypeInfoContainerWrapper(offlineContainer);
      var omsPlusHelper = new OmsPlusHelper(typeInfoProvider);
      // The creator is given the shared m_KeepValueCache, the same instance that the other
      // keep-value methods read by RID.
      var keepValueComparerCreator = new KeepValueComparerCreator(m_KeepValueCache, omsPlusHelper);
      var dataBlockTypeInfoComparer = keepValueComparerCreator.CreateDataBlockTypeInfoComparer();

      var result = dataBlockTypeInfoComparer.DoesDbStructureModificationSupportKeepValues(new OfflineBlockMetadata(offlineTypeInfo, declaration, castedOfflineContainer));

      // Any evaluation result other than UnsupportedChange counts as supporting keep values.
      return result.EvaluationResult != EvaluationResult.UnsupportedChange;
    }

    /// <inheritdoc/>
    /// <exception cref="System.ArgumentNullException">
    /// offlineObject is null 
    /// </exception>
    public bool GetEvaluationStatusForKeepValues( ICoreObject offlineObject )
    {
      if (offlineObject == null) throw new ArgumentNullException("offlineObject");

      var declaration = Utilities.GetDeclaration(offlineObject);
      var rid = ConfiguredTypes.BlockRid(declaration).RID;

      var tuple = m_KeepValueCache.TryGetKeepValueBlockResult(rid);
      var hasResult = tuple.Item1;
      var result = tuple.Item2;

      // Returns false when no evaluation has been cached for the block; short-circuiting keeps
      // result unread in that case.
      return hasResult && result.EvaluationResult != EvaluationResult.UnsupportedChange;
    }
    #endregion
    #region Private function

    public void SetCompatible(uint rid, bool isCompatible)
    {
      // Creates the entry if needed, so HasCompareResult returns true afterwards even when the
      // flag is false.
      var result = GetOrCreateCompareResult(rid);
      result.IsCompatible = isCompatible;
    }

    /// <returns>The compare result or null</returns>
    public CompareResult GetCompareResult(uint rid)
    {
      // Returns null for an unknown RID instead of creating an entry; IsCompatible and
      // ExtensionMemSegments rely on this.
      if (!m_CompareResults.ContainsKey(rid))
      {
        return null;
      }

      return m_CompareResults[rid];
    }

    public void StoreExtensionSegment(uint rid, uint offset, uint size, bool isRetain)
    {
      var result = GetOrCreateCompareResult(rid);
      result.AddExtMemSegment(offset, size, isRetain);
    }

    /// <summary>
    /// Store multi instance extension segment
    /// </summary>
    /// <param name="parentRid">The rid from the block where is the multiinstance</param>
    /// <param name="extFBRid">The rid of the multiinstance's function block</param>
    /// <param name="offsets">Offsets from offline</param>
    public void StoreMultiInstExtensionSegments(uint parentRid, uint extFBRid, MultiInstanceOffset offsets)
    {
      var compareResult = GetOrCreateCompareResult(parentRid);
      // The function block's segments are read from its own entry under extFBRid, so that entry
      // must already be stored. The segments are then shifted by the instance's retain and
      // volatile offsets; a null or empty list adds nothing.
      compareResult.AddMultiInstExtMemSegments(offsets.Retain, offsets.Volatile, m_CompareResults[extFBRid].ExtensionMemSegments);
    }

    // if nothing is there add new instance to the list
    private CompareResult GetOrCreateCompareResult(uint rid)
    {
      if (!m_CompareResults.ContainsKey(rid))
      {
        m_CompareResults.Add(rid, new CompareResult());
      }

      return m_CompareResults[rid];
    }

    /// <summary>
    /// Method to get typeinfo
    /// </summary>
    private static TypeInfo GetTypeInfo(Object typeInfoContainer, uint rid)
    {
      var typeObject = new Object();
      // GetObjectFromID fills typeObject through the ref parameter; a failed call yields null,
      // which Compare treats as incompatible.
      if (typeInfoContainer.GetObjectFromID(rid, ref typeObject).Failed)
      {
        return null;
      }

      var typeInfo = new TypeInfo();
      // The raw object is bound to a TypeInfo wrapper; if binding fails, null is returned as well.
      if (typeInfo.SetObject(typeObject).Failed)
      {
        return null;
      }

      return typeInfo;
    }
    #endregion
  }
}
