/*
 * Gives one PLC access to its library elements through two services looked up on the PLC: the
 * PLC-specific access (version ids, MDD support, OB numbers) and the data access (caches,
 * retrieval). Both are fetched anew on every use. A method reads them once into locals, so one
 * call works with one instance. LookupInLibrary hands this object to the criteria. The Find
 * overloads by type name, type id and address first turn their key into a version id and then
 * share the version-id overload. Where a service is missing, lookups give null, cache calls do
 * nothing and the cache lock is a no-op.
 */
using System;
using System.Threading.Tasks;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{
  /// <summary>
  /// The library access of one PLC (<see cref="VELVOTROInfo.PlcLibrary"/>). Lookups go through the
  /// PLC-specific access and the data access the PLC holds as services; where the PLC holds none,
  /// nothing is found.
  /// </summary>
  internal sealed class PlcLibTargetAccessor : VelvoTroLibTargetAccessInternal, VelvoTroLibraryLookup
  {
    #region Constructors

    /// <summary>
    /// The provider is the only state held. Everything else is read through its PLC on demand.
    /// </summary>
    public PlcLibTargetAccessor(PlcLibServiceProvider serviceProvider)
    {
      m_ServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
    }

    #endregion

    #region VelvoTroLibTargetAccess Members

    /// <summary>
    /// An element already below the PLC is returned as found; any other is copied to the PLC.
    /// </summary>
    public VelvoTroLibElement CopyToPlc(LookupCriteria criteria, LookupContext context)
    {
      VelvoTroLibElement libElement = LookupInLibrary(criteria, context);
      // A failed lookup (null) and an element already at the PLC both return unchanged, so nothing
      // is copied twice.
      if (libElement == null || libElement.Location == Location.PLC)
      {
        return libElement;
      }

      IIECPLObject copy = libElement.CopyToPlc();
      // The copied part is wrapped again with the same criteria. A failed copy or a missing data
      // access gives null.
      return copy == null ? null : DataAccess?.CreateFrom(copy, criteria);
    }

    public VelvoTroLibElement LookupInLibrary(LookupCriteria criteria, LookupContext context)
    {
      // The criteria decides which lookup it runs, with this object passed as the lookup to
      // search.
      return criteria.Find(this, context);
    }

    public ValidationResult IsValid(PlcLibElementVersionId versionId, string partName)
    {
      VelvoTroLibVersionManagement currentVersion = CurrentVersion;
      // Without a PLC-specific access every version is reported as unsupported.
      return currentVersion == null ? ValidationResult.Unsupported : currentVersion.IsValid(versionId, partName);
    }

    /// <summary>
    /// The version management is the PLC-specific access seen through another interface.
    /// </summary>
    public VelvoTroLibVersionManagement CurrentVersion => PlcSpecific;

    public VelvoTroLibMeta Meta => PLC.TryGetService<VelvoTroLibMeta>();

    #endregion

    #region VelvoTroLibTargetAccessInternal Members

    /// <summary>
    /// The cached lookups belong to the old profile.
    /// </summary>
    public void OnProfileChanged()
    {
      DataAccess?.ClearLookupCache();
    }

    /// <summary>
    /// Reads the library information of the PLC's family in the background.
    /// </summary>
    public void LoadMetaAsync()
    {
      VelvoTroLibMetaInternal meta = Meta as VelvoTroLibMetaInternal;
      if (meta != null)
      {
        // The task only reads PlcInfo and is not awaited, so the call returns at once and the
        // value read is dropped here.
        Task.Run(() => meta.PlcInfo);
      }
    }

    public void FillLookupCache()
    {
      VelvoTroLibDataAccess dataAccess = DataAccess;
      // The cache is filled only while empty, so repeated calls do not read from the PLC again.
      if (dataAccess != null && dataAccess.IsCacheEmpty)
      {
        dataAccess.FillLookupCacheFromPLC();
      }
    }

    public void CacheLibElement(PlcLibElementVersionId versionGuid, IIECPLObject part)
    {
      DataAccess?.CacheLibElement(versionGuid, part);
    }

    public void CacheInstructionProxy(PlcLibElementVersionId versionGuid, ICoreObject instructionProxy)
    {
      DataAccess?.CacheProxy(versionGuid, instructionProxy);
    }

    /// <summary>
    /// Without a data access there is no cache to lock.
    /// </summary>
    public IDisposable LockLibElementCache(bool disallowCopyToPlc)
    {
      // The ?? also covers a null lock from the data access, so callers always get something to
      // dispose.
      return DataAccess?.LockLibElementCache(disallowCopyToPlc) ?? new NoCacheLock();
    }

    public bool IsValidVersionOnCurrentTarget(PlcLibElementVersionId libElementVersionId)
    {
      VelvoTroLibPlcSpecificAccess plcSpecific = PlcSpecific;
      // False when the PLC has no PLC-specific access.
      return plcSpecific != null && plcSpecific.IsSupportedByMDD(libElementVersionId);
    }

    #endregion

    #region VelvoTroLibraryLookup Members

    public VelvoTroLibElement Find(LookupCriteria forConcretePart, LookupContext context, string typeName, LibElementVersion version)
    {
      VelvoTroLibPlcSpecificAccess plcSpecific = PlcSpecific;
      if (plcSpecific == null)
      {
        return null;
      }

      PlcLibElementVersionId versionId = plcSpecific.LookupByTypeName(context, typeName, version);
      // An invalid version id means the type name was not found, so the lookup ends with null.
      return versionId.IsValid ? Find(forConcretePart, context, versionId) : null;
    }

    /// <summary>
    /// The PLC is searched first unless the context asks for the library only.
    /// </summary>
    public VelvoTroLibElement Find(LookupCriteria forConcretePart, LookupContext context, PlcLibElementVersionId versionId)
    {
      VelvoTroLibPlcSpecificAccess plcSpecific = PlcSpecific;
      VelvoTroLibDataAccess dataAccess = DataAccess;
      if (plcSpecific == null || dataAccess == null)
      {
        return null;
      }

      // With this option the requested version is replaced by the one the PLC-specific access
      // names as current for it, before anything is retrieved.
      if (context != null && context.HasAny(LookupOption.SwitchToCurrentVersion))
      {
        versionId = plcSpecific.GetCurrentVersionId(versionId);
      }

      // A null context searches the PLC first (onlyInLibrary false). A context whose
      // SearchPlcFirst is false limits the search to the library (true).
      bool onlyInLibrary = context != null && !context.SearchPlcFirst;
      // IsSupportedByMDD is passed as a method, so the data access can test each version against
      // this PLC's MDD.
      return dataAccess.Retrieve(versionId, forConcretePart, plcSpecific.IsSupportedByMDD, onlyInLibrary);
    }

    public VelvoTroLibElement Find(LookupCriteria forConcretePart, LookupContext context, PlcLibElementTypeId typeId)
    {
      VelvoTroLibPlcSpecificAccess plcSpecific = PlcSpecific;
      if (plcSpecific == null)
      {
        return null;
      }

      // A type id stands for its current version on this PLC.
      PlcLibElementVersionId versionId = plcSpecific.GetCurrentVersionId(typeId);
      return versionId.IsValid ? Find(forConcretePart, context, versionId) : null;
    }

    public VelvoTroLibElement Find(LookupByAddress criteria, LookupContext context)
    {
      VelvoTroLibPlcSpecificAccess plcSpecific = PlcSpecific;
      if (plcSpecific == null)
      {
        return null;
      }

      // Block type, number and suffix are mapped to a version id, and the address criteria itself
      // is then the concrete part to find.
      PlcLibElementVersionId versionId = plcSpecific.GetTypeGuidByBlockTypeAndNumber(criteria.BlockType, criteria.Number, criteria.ConflictFreeSfx);
      return versionId.IsValid ? Find(criteria, context, versionId) : null;
    }

    public VelvoTroLibElement Find(LookupByClassicHeader criteria, LookupContext context)
    {
      VelvoTroLibPlcSpecificAccess plcSpecific = PlcSpecific;
      VelvoTroLibDataAccess dataAccess = DataAccess;
      if (plcSpecific == null || dataAccess == null)
      {
        return null;
      }

      // The data access returns every candidate for the header, and the PLC-specific access picks
      // one of them or none.
      IIECPLObject part = plcSpecific.SelectPart(dataAccess.RetrieveLibElements(criteria), criteria);
      return part == null ? null : dataAccess.CreateFrom(part, criteria);
    }

    /// <summary>
    /// An OB type given with the criteria (from the parser) is used as it is; otherwise the
    /// PLC-specific access determines it with the library number.
    /// </summary>
    public VelvoTroLibElement Find(LookupOrganizationBlock criteria)
    {
      VelvoTroLibPlcSpecificAccess plcSpecific = PlcSpecific;
      VelvoTroLibDataAccess dataAccess = DataAccess;
      if (plcSpecific == null || dataAccess == null)
      {
        return null;
      }

      if (criteria.OBType != null)
      {
        return dataAccess.RetrieveOB(criteria, criteria.OBType, true);
      }

      // The OB type comes back in the out parameter and is passed on to the retrieval.
      plcSpecific.DeterminateObLibraryNumber(criteria, out IOBType obType);
      return dataAccess.RetrieveOB(criteria, obType, false);
    }

    public VelvoTroLibElement Find(LookupByLibObject criteria)
    {
      // Null when the PLC has no data access.
      return DataAccess?.CreateCopyableFrom(criteria);
    }

    #endregion

    #region Private

    private VELVOTROInfo PLC => m_ServiceProvider.PLC;

    private VelvoTroLibPlcSpecificAccess PlcSpecific => PLC.TryGetService<VelvoTroLibPlcSpecificAccess>();

    private VelvoTroLibDataAccess DataAccess => PLC.TryGetService<VelvoTroLibDataAccess>();

    private readonly PlcLibServiceProvider m_ServiceProvider;

    private sealed class NoCacheLock : IDisposable
    {
      public void Dispose()
      {
      }
    }

    #endregion
  }
}
