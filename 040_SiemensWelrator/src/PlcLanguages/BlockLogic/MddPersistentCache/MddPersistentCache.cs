using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
  /// <summary>
  /// Serves MDD properties of controller or card reader targets from an in-memory table, a
  /// persistent per-target cache and the HWCN meta cache; all instances share one static in-memory
  /// table.
  /// </summary>
  internal class MddPersistentCache : IMddPersistentCacheInternal, IMddPersistentCache
  {
    #region Construction

    public MddPersistentCache(IServices services)
    {
      m_Services = services ?? throw new ArgumentNullException(nameof(services));
    }

    #endregion

    #region IMddPersistentCache Members

    // GetMddProperties()
    // Offline: uses MemCache (and in Portal also file cache)
    // Online: reads from HWCN meta
    public IMddProperties GetMddProperties(ICoreObject controllerTarget)
    {
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget(controllerTarget, nameof(controllerTarget));
      VelvoTroVersionInfo versionInfo = GetVersionInfo(controllerTarget);

      // Don't use the Offline Meta Cache in Compiler.
      if (IecplUtilitiesFacade.Instance.IsScopeOffline(controllerTarget))
      {
        CheckArgumentIsFromCorrectPersistence(controllerTarget, nameof(controllerTarget));

        // The table holds its entries weakly per target object, so a deleted or unloaded target
        // drops its cached properties without explicit removal.
        return s_MemoryCachedMddProperties.GetValue(controllerTarget, ReadPropertiesFromTarget);
      }

      // Online targets are read from the HWCN meta cache on every call and are never put into the
      // in-memory table.
      var signedMdd = ReadPropertiesFromHwcnMeta(controllerTarget, versionInfo);
      return m_Services.Create_MddProperties(signedMdd.Properties);
    }

    // GetMddPropertiesUncached()
    // Offline: always reads from Portal (the PAG) without updating the file cache
    public IMddProperties GetMddPropertiesUncached(ICoreObject controllerTarget)
    {
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget(controllerTarget, nameof(controllerTarget));
      // Version info is read directly from the target instead of through the target info cache, so
      // a stale cached entry cannot affect the result.
      var signedMdd = ReadPropertiesFromHwcnMeta(controllerTarget, GetUncachedVersionInfo(controllerTarget));

      return m_Services.Create_MddProperties(signedMdd.Properties);
    }

    // UpdatePersistentCache_OfChangedTarget()
    // This function is expected to be called only from SplChangedTargetBehavior
    // Offline: updates File Cache if running in OfflineRuntime, else (in Portal) nothing
    // Online: nothing
    public void UpdatePersistentCache_OfChangedTarget(ICoreObject controllerTarget)
    {
      CheckArgumentIsTargetFromCorrectPersistence(controllerTarget, nameof(controllerTarget));
      // The persistent cache is written before the in-memory entry is removed, so the next read
      // refills it from the updated persistent data.
      m_Services.MddCacheAccess.WriteMddCacheIfDifferent(controllerTarget, ReadPropertiesFromHwcnMeta(controllerTarget));
      InvalidateInMemoryCache(controllerTarget);
    }

    // UpdatePersistentCache_OfCopiedTarget()
    // This function is expected to be called only from SplCopyablePropertiesBehavior
    // Offline: updates the PersistentCache of the destinationTarget, trying to get the Properties from the HWCN and fallback to copy them from sourceTarget
    // Online: nothing
    public void UpdatePersistentCache_OfCopiedTarget(ICoreObject destinationTarget, ICoreObject sourceTarget)
    {
      CheckArgumentIsTargetFromCorrectPersistence(destinationTarget, nameof(destinationTarget));
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget(sourceTarget, nameof(sourceTarget));

      // A destination without name/version or MLFB yields no config type, which takes the fallback
      // below instead of throwing.
      var targetConfigType = TargetConfigType.TryCreateFromVersionInfo(GetVersionInfo(destinationTarget));
      var signedMdd = TryReadPropertiesFromHwcnMeta(targetConfigType);
      if (signedMdd == null)
      {
        // The source may live in another persistence, so its own cache instance is used to read
        // the source's persistent cache.
        signedMdd = m_Services.Get_MddPersistentCacheInternal(sourceTarget.Persistence).TryReadPropertiesForTarget(sourceTarget);
      }

      // When neither HWCN nor the source gives properties, the destination cache is left
      // untouched.
      if (signedMdd != null)
      {
        m_Services.MddCacheAccess.WriteMddCacheIfDifferent(destinationTarget, signedMdd);
      }
    }

    // InvalidateInMemoryCache()
    // Offline: Clear in memory cache, so the next call of GetMddProperties() will use the persistent cache to update the in memory cache
    // Online: Clear in memory cache, so the next call of GetMddProperties() will read the MddProperties from the controllerTarget
    public void InvalidateInMemoryCache(ICoreObject controllerTarget)
    {
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget(controllerTarget, nameof(controllerTarget));

      s_MemoryCachedMddProperties.Remove(controllerTarget);
    }

    // UpdateAllPersistentCaches_FromChangedHwcn()
    // This function is expected to be called only from HwcnMetaOfflineCacheManager when someone switches the PLC in the PAG
    // Nothing happens when if not running in Portal
    // Offline: clears the in memory cache and updates the caches of project and library
    // Online: nothing
    public MddCacheUpdateResult UpdateAllPersistentCaches_FromChangedHwcn(MddCacheUpdateMode updateMode)
    {
      // The table is replaced instead of cleared, which drops every target's entry at once,
      // including targets of other persistences.
      s_MemoryCachedMddProperties = new ConditionalWeakTable<ICoreObject, IMddProperties>();

      return m_Services.MddCacheAccess.UpdateAllPersistentCaches_FromChangedHwcn(updateMode);
    }

    // WritePersistentCachesOfAllSplTargets()
    // This function is expected to be called only from HwcnMetaOfflineCacheManager when someone creates a new PAG project, since this is the only place were we know the path of the new PAG project
    // Offline: clears the in memory cache and writes new cached properties for all SPL Targets in project and library
    // Online: nothing
    public void WritePersistentCachesOfAllSplTargets(ICorePersistence persistence)
    {
      // Only the persistence this instance was built for is accepted; other persistences have
      // their own instance.
      if (persistence != m_Services.CorePersistence)
      {
        throw new ArgumentException("This persistence is not the same persistence the MddPersistentCache uses.", nameof(persistence));
      }

      // The in-memory table is dropped first so no read returns properties from before the
      // rewrite.
      s_MemoryCachedMddProperties = new ConditionalWeakTable<ICoreObject, IMddProperties>();

      // These caches will be written new from OS or HWCN.
      m_Services.ProjectMddCacheVersionAccess.WriteProjectMddCacheVersion(ProjectMddCacheVersion.NoneAsNoTargets);

      foreach (var splTarget in m_Services.CorePersistence.GetAllSplInitializedTargetsInProjectAndLibrary())
      {
        // Throws on the first target whose MDD the HWCN cannot supply, leaving later targets
        // unwritten.
        m_Services.MddCacheAccess.WriteMddCacheIfDifferent(splTarget, ReadPropertiesFromHwcnMeta(splTarget));
      }
    }

    // TryReadPropertiesForTarget()
    // This function is not expected to be used by Compiler or CodeAnalyzer usecases and can only be used Offline
    public ISignedMdd TryReadPropertiesForTarget(ICoreObject controllerTarget)
    {
      CheckArgumentIsTargetFromCorrectPersistence(controllerTarget, nameof(controllerTarget));

      return m_Services.MddCacheAccess.TryGetMddCache(controllerTarget);
    }

    #endregion

    #region Private Methods and Classes

    private ISignedMdd ReadPropertiesFromHwcnMeta(ICoreObject controllerTarget)
    {
      return ReadPropertiesFromHwcnMeta(controllerTarget, GetVersionInfo(controllerTarget));
    }

    /// <summary>
    /// Throws when there is no version info, when it has neither name/version nor MLFB, or when the
    /// HWCN cache has no MDD for it.
    /// </summary>
    private ISignedMdd ReadPropertiesFromHwcnMeta(ICoreObject controllerTarget, VelvoTroVersionInfo versionInfo)
    {
      if (versionInfo == null)
      {
        throw new InvalidOperationException("Can't get HWCN info for controllertarget: '" + controllerTarget.GetAttributeSet<ICoreAttributes>().Name + "'");
      }
      // The description is built only when an exception needs it.
      string GetTargetDescription() => MddPersistentCache.GetTargetDescription(controllerTarget, versionInfo);
      var targetConfigType = TargetConfigType.CreateFromVersionInfo(versionInfo, GetTargetDescription);

      var signedMdd = TryReadPropertiesFromHwcnMeta(targetConfigType);
      if (signedMdd == null)
      {
        throw new InvalidOperationException("Can't get MDD from HWCN for controllertarget:\n" + GetTargetDescription());
      }

      return signedMdd;
    }

    /// <summary>
    /// Name/version takes precedence over the order number; a null config type or one with neither
    /// yields null.
    /// </summary>
    private ISignedMdd TryReadPropertiesFromHwcnMeta(TargetConfigType? targetConfigType)
    {
      if (targetConfigType is { } configType)
      {
        if (configType.NameVersion != null)
        {
          return m_Services.HwcnMetaCache.TryGetMdd(configType.NameVersion);
        }
        if (!string.IsNullOrEmpty(configType.OrderNumber))
        {
          return m_Services.HwcnMetaCache.TryGetMdd(configType.OrderNumber!);
        }
      }

      return null;
    }

    /// <summary>
    /// Value factory for the in-memory table; throws when the persistent cache holds nothing for
    /// the target, so nothing is stored.
    /// </summary>
    private IMddProperties ReadPropertiesFromTarget(ICoreObject controllerTarget)
    {
      var signedMdd = m_Services.MddCacheAccess.TryGetMddCache(controllerTarget);
      if (signedMdd == null)
      {
        var versionInfo = GetVersionInfo(controllerTarget);
        throw new InvalidOperationException("Can't get cached MDD for controllertarget:\n" + GetTargetDescription(controllerTarget, versionInfo));
      }

      return m_Services.Create_MddProperties(signedMdd.Properties);
    }

    private VelvoTroVersionInfo? GetVersionInfo(ICoreObject controllerTarget)
    {
      return m_Services.TargetInfoCache.GetTargetInfoContainer(controllerTarget).VersionInfo;
    }

    /// <summary>
    /// Returns null for a null target or when the target offers no HWCN info.
    /// </summary>
    private static VelvoTroVersionInfo? GetUncachedVersionInfo(ICoreObject? controllerTarget)
    {
      if (controllerTarget is null)
      {
        return null;
      }

      if (!OfflineTargetInfoDataProviderFactory.CreateTargetInfoDataProvider(controllerTarget).TryGetPlcHwcnInfo(out var plcHwcnInfo))
      {
        return null;
      }

      return new PlcVersionInfo(controllerTarget, plcHwcnInfo);
    }

    private static string GetTargetDescription(ICoreObject controllerTarget, VelvoTroVersionInfo versionInfo)
    {
      return $"Name: '{controllerTarget.GetAttributeSet<ICoreAttributes>().Name}'\n" +
             $"Type: {controllerTarget.GetObjectType()}\n" +
             $"Environment: {controllerTarget.Context.EnvironmentType}\n" +
             $"CoreObjectType: {controllerTarget.GetObjectType().Name}\n" +
             $"ConfigObjectTypeName: '{versionInfo.ConfigTypeName}'\n" +
             $"ConfigObjectTypeVersion: '{versionInfo.ConfigTypeVersion}'\n" +
             $"Mlfb: '{versionInfo.Mlfb}'";
    }

    private void CheckArgumentIsTargetFromCorrectPersistence(ICoreObject controllerTarget, string argumentName)
    {
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget(controllerTarget, argumentName);
      CheckArgumentIsFromCorrectPersistence(controllerTarget, argumentName);
    }

    /// <summary>
    /// Compares persistence by reference.
    /// </summary>
    private void CheckArgumentIsFromCorrectPersistence(ICoreObject coreObject, string argumentName)
    {
      if (coreObject.Persistence != m_Services.CorePersistence)
      {
        throw new ArgumentException("This argument is not from the same persistence as MddPersistentCache.", argumentName);
      }
    }

    private readonly IServices m_Services;
    private static ConditionalWeakTable<ICoreObject, IMddProperties> s_MemoryCachedMddProperties = new ConditionalWeakTable<ICoreObject, IMddProperties>();

    /// <summary>
    /// Holds exactly one key for an HWCN lookup: either a name/version or an order number, never
    /// both.
    /// </summary>
    private sealed class TargetConfigType
    {
      public Siemens.Welrator.HwConfiguration.Basics.Meta.NameVersion? NameVersion { get; }
      public string? OrderNumber { get; }

      private TargetConfigType(Siemens.Welrator.HwConfiguration.Basics.Meta.NameVersion nameVersion)
      {
        NameVersion = nameVersion ?? throw new ArgumentNullException(nameof(nameVersion));
        OrderNumber = null;
      }


      private TargetConfigType(string orderNumber)
      {
        NameVersion = null;
        OrderNumber = orderNumber ?? throw new ArgumentNullException(nameof(orderNumber));
      }


      public static TargetConfigType? TryCreateFromVersionInfo(VelvoTroVersionInfo versionInfo)
      {
        string configTypeName = versionInfo.ConfigTypeName;
        string configTypeVesion = versionInfo.ConfigTypeVersion;

        // Both name and version must be non-empty; otherwise the MLFB is tried, e.g. name 'X' with
        // empty version falls back to the MLFB.
        if (!string.IsNullOrEmpty(configTypeName) && !string.IsNullOrEmpty(configTypeVesion))
        {
          return new TargetConfigType(ConfigTypeUtilities.CreateNameVersion(configTypeName, configTypeVesion));
        }

        string mlfb = versionInfo.Mlfb;
        if (!string.IsNullOrEmpty(mlfb))
        {
          return new TargetConfigType(mlfb);
        }

        return null;
      }


      /// <summary>
      /// Like TryCreateFromVersionInfo, but throws when neither key can be built.
      /// </summary>
      public static TargetConfigType CreateFromVersionInfo(VelvoTroVersionInfo versionInfo, Func<string> getTargetDescription)
      {
        var targetConfigType = TryCreateFromVersionInfo(versionInfo);
        if (targetConfigType != null)
        {
          return targetConfigType;
        }

        throw new ArgumentException("Name/Version and MLFB of VersionInfo are NULL for controllerTarget:\n" + getTargetDescription(), nameof(versionInfo));
      }
    }

    #endregion

    #region Constructor Services

    internal interface IServices
    {
      ICorePersistence CorePersistence { get; }
      ITargetInfoCache TargetInfoCache { get; }
      IHwcnMetaCache HwcnMetaCache { get; }
      IMddCacheAccess MddCacheAccess { get; }

      IMddProperties Create_MddProperties(IMddPropertiesInternal properties);
      IMddPersistentCacheInternal Get_MddPersistentCacheInternal(ICorePersistence persistence);
      IProjectMddCacheVersionAccess ProjectMddCacheVersionAccess { get; }
    }

    #endregion
  }
}
