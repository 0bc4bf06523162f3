/*
 * Keeps per-controller metadata caches inside one shared root object of the persistence. Each
 * entry is stored as three expando attributes under an MDD key (an XML blob, its signature and the
 * portal version that last touched it), alongside one project-wide version attribute. Reads never
 * create the container, while writes create it on demand. Each full rewrite counts down a counter,
 * and when it reaches zero a cleanup pass deletes entries whose key no target lacking its own
 * in-target cache still needs. Bulk updates after a hardware-configuration change walk the
 * existing entries and refresh, stamp or drop each one.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;

  using JetBrains.Annotations;

  using Siemens.Automation.CommonServices.ReleaseManagement;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.HwConfiguration.Basics.Meta;
  using Siemens.Welrator.Lang.Model.Global;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  internal class MddCacheContainer : IMddCacheContainer, IProjectMddCacheVersionAccess
  {
    internal interface IServices
    {
      [NotNull]
      ICorePersistence CorePersistence { get; }

      [NotNull]
      IHwcnMetaCache HwcnMetaCache { get; }

      [NotNull]
      IMddCacheInTargetAccess MddCacheInTargetAccess { get; }

      [NotNull]
      IReleaseManagementService ReleaseManagementService { get; }

      [NotNull]
      IMddPropertiesInternalReaderWriter MddPropertiesInternalReaderWriter { get; }

      [NotNull]
      ISignedMdd Create_SignedMdd([NotNull] IMddPropertiesInternal mddProperties, string signature);
    }

    private readonly MddCacheContainer.IServices m_Services;
    private readonly int m_WritesUntilRemoveUnusedMdds;
    /// <summary>
    /// Starts at 1 rather than at the configured interval, so the first full rewrite after
    /// construction already triggers a cleanup. Afterwards it is reset to
    /// m_WritesUntilRemoveUnusedMdds, so with the default 10 the next cleanup follows ten more full
    /// rewrites. Version-only stamps do not count down.
    /// </summary>
    private int m_RemainingWritesUntilRemoveUnusedMdds = 1;

    /// <summary>
    /// Name under which the container is registered among the persistence root objects; both
    /// TryGetMddContainer and GetOrCreateMddContainer look it up by this name.
    /// </summary>
    private const string c_MddContainerName = "SplMddCache";
    /// <summary>
    /// Entry names are a prefix plus the MDD key, so key "K" gives "MDD_K", "MDDsig_K" and
    /// "MDDver_K". Only this blob prefix is used to enumerate keys, and neither the other prefixes
    /// nor the project version name begin with "MDD_", so they never yield a key.
    /// </summary>
    private const string c_MddContainerExpandoPrefixForMdd = "MDD_";
    private const string c_MddContainerExpandoPrefixForSignature = "MDDsig_";
    private const string c_MddContainerExpandoPrefixForVersion = "MDDver_";
    private const string c_MddContainerExpandoForProjectMddVersion = "ProjectMddVersion_Base64";

    public MddCacheContainer([NotNull] MddCacheContainer.IServices services, int writesUntilRemoveUnusedMdds = 10)
    {
      m_Services = services ?? throw new ArgumentNullException("services");
      m_WritesUntilRemoveUnusedMdds = writesUntilRemoveUnusedMdds;
    }

    #region IMddCacheContainer
    /// <exception cref="MddReadException">Throws an MddReadException in the case of an error on reading.</exception>
    public ISignedMdd TryGetMddCache(ICoreObject controllerTarget)
    {
      // A null key means the target yields no cache key, so no lookup is attempted; each missing
      // piece along the way returns null rather than creating anything.
      string mddKey = ConfigTypeUtilities.GenerateMddKey(controllerTarget, false);
      if (mddKey == null)
      {
        return null;
      }

      ICoreObject mddContainer = TryGetMddContainer();
      if (mddContainer == null)
      {
        return null;
      }

      IMddPropertiesInternal mddProperties = TryGetMddCache(mddContainer, mddKey);
      if (mddProperties == null)
      {
        return null;
      }

      // The signature is read separately and may be null if only the blob entry exists; it is
      // passed on as found.
      return m_Services.Create_SignedMdd(mddProperties, TryGetMddCacheSignature(mddContainer, mddKey));
    }

    /// <exception cref="Exception">Throws an Exception in the case of an OnlineProjectException or another error on writing back changed meta data.</exception>
    public void WriteMddCacheIfDifferent(ICoreObject controllerTarget, ISignedMdd mddProperties, PortalVersion portalVersion)
    {
      string mddKey = ConfigTypeUtilities.GenerateMddKey(controllerTarget, true);
      // Unlike the read path, writing creates the container if it is missing.
      ICoreObject mddContainer = GetOrCreateMddContainer();

      string signature = TryGetMddCacheSignature(mddContainer, mddKey);
      // A missing or differing signature triggers a full rewrite of blob, signature and version;
      // an equal signature only refreshes the version stamp, so the blob is not serialised again.
      if (signature == null || signature != mddProperties.Signature)
      {
        WriteMddCache(mddContainer, mddKey, mddProperties, portalVersion);
        m_RemainingWritesUntilRemoveUnusedMdds--;
      }
      else
      {
        WriteMddCacheVersion(mddContainer, mddKey, portalVersion);
      }

      // Cleanup receives the key just written as known-used; if the scan classes it as unused,
      // RemoveUnusedMddCaches throws InvalidOperationException after this write has already been
      // made.
      if (m_RemainingWritesUntilRemoveUnusedMdds <= 0)
      {
        m_RemainingWritesUntilRemoveUnusedMdds = m_WritesUntilRemoveUnusedMdds;
        RemoveUnusedMddCaches(mddContainer, mddKey);
      }
    }

    public MddCacheUpdateResult UpdateAllMddCaches_FromChangedHwcn(
      MddCacheUpdateMode mode,
      PortalVersion portalVersion,
      IDictionary<ICoreObject, string> targets2Mddkey,
      List<string> mddKeysForTargetsWithMissingCache)
    {
      MddCacheUpdateResult result = default(MddCacheUpdateResult);
      ICoreObject mddContainer = TryGetMddContainer();
      // With no container nothing is visited, the default result is returned and the caller's
      // missing-cache list stays unchanged.
      if (mddContainer != null)
      {
        // Keys come from the blob entries present, so a key that only has signature or version
        // entries is not visited.
        foreach (string mddKey in DetermineExistingMddCacheKeys(mddContainer.GetExpandoAttributes()))
        {
          // target with missing cache has an MddKey
          int foundMissingCacheOccurence = mddKeysForTargetsWithMissingCache.RemoveAll(s => s == mddKey);
          // target with mddCache who is in the same library/project
          List<ICoreObject> relatedTargets = targets2Mddkey.Where(tm => tm.Value == mddKey).Select(tm => tm.Key).ToList();
          // RemoveAll strips every occurrence of the key from the caller's list, so after the loop
          // the list holds only keys with no blob entry in the container. The number of removed
          // occurrences is multiplied with the per-key result before it is accumulated.
          result += foundMissingCacheOccurence * UpdateMddCache_FromChangedHwcn(mddContainer, mddKey, mode, portalVersion, relatedTargets);
        }
      }

      return result;
    }

    public bool ShouldUseMddContainer(ICoreObject controllerTarget)
    {
      // Library shell objects use the container, except those that are shell targets of unit
      // master copies.
      return controllerTarget.IsLibraryShellObject() && !controllerTarget.IsShellTargetOfUnitMasterCopy();
    }

    [CanBeNull]
    private ICoreObject TryGetMddContainer()
    {
      return m_Services.CorePersistence.RootObjects.GetObject(c_MddContainerName, false);
    }

    private ICoreObject GetOrCreateMddContainer()
    {
      ICoreObject mddContainer = TryGetMddContainer();
      if (mddContainer == null)
      {
        ICorePersistence persistence = m_Services.CorePersistence;
        mddContainer = MddCache.CreateInstance(persistence.LibraryContext);
        // The new container, created in the persistence's library context, is registered under the
        // fixed name so later lookups find it instead of creating a second one.
        persistence.RootObjects.Add(c_MddContainerName, mddContainer);
      }

      return mddContainer;
    }

    /// <exception cref="MddReadException">Throws an MddReadException in the case of an error on reading.</exception>
    [CanBeNull]
    private IMddPropertiesInternal TryGetMddCache(ICoreObject mddContainer, string mddKey)
    {
      CoreXmlBlob? CoreXmlBlob = mddContainer.GetExpandoAttribute<CoreXmlBlob?>(c_MddContainerExpandoPrefixForMdd + mddKey);
      // The blob may be null; what comes back then is decided by TryReadMddFromBlob, which can
      // throw MddReadException on unreadable data.
      return m_Services.MddPropertiesInternalReaderWriter.TryReadMddFromBlob(CoreXmlBlob);
    }

    [CanBeNull]
    private static string TryGetMddCacheVersion(ICoreObject mddContainer, string mddKey)
    {
      return mddContainer.GetExpandoAttribute<string>(c_MddContainerExpandoPrefixForVersion + mddKey);
    }

    [CanBeNull]
    private static string TryGetMddCacheSignature(ICoreObject mddContainer, string mddKey)
    {
      return mddContainer.GetExpandoAttribute<string>(c_MddContainerExpandoPrefixForSignature + mddKey);
    }

    private void WriteMddCache(ICoreObject mddContainer, string mddKey, ISignedMdd mddProperties, PortalVersion portalVersion)
    {
      CoreXmlBlob CoreXmlBlob = m_Services.MddPropertiesInternalReaderWriter.WriteMddToBlob(mddProperties.Properties);
      // Blob, signature and version are all written under the same key, keeping the three entries
      // together for the signature check and for RemoveMddCache.
      mddContainer.SetExpandoAttribute(c_MddContainerExpandoPrefixForMdd + mddKey, CoreXmlBlob);
      mddContainer.SetExpandoAttribute(c_MddContainerExpandoPrefixForSignature + mddKey, mddProperties.Signature);
      WriteMddCacheVersion(mddContainer, mddKey, portalVersion);
    }

    private static void WriteMddCacheVersion(ICoreObject mddContainer, string mddKey, PortalVersion portalVersion)
    {
      mddContainer.SetExpandoAttribute(c_MddContainerExpandoPrefixForVersion + mddKey, portalVersion.Version);
    }

    private MddCacheUpdateResult UpdateMddCache_FromChangedHwcn(
      ICoreObject mddContainer,
      string mddKey,
      MddCacheUpdateMode mode,
      PortalVersion portalVersion,
      IReadOnlyList<ICoreObject> relatedTargets)
    {
      string mddVersion = TryGetMddCacheVersion(mddContainer, mddKey);
      // In version-only mode, an entry already stamped with the current portal version is left
      // untouched before any target or product check.
      if (mddVersion != null && mddVersion == portalVersion.Version && mode == MddCacheUpdateMode.Versions)
      {
        // Meta-Version why already up-to-date.
        return MddCacheUpdateResult.AlreadyUpToDate;
      }

      // No target maps to this key any more, so all three entries are dropped. This must precede
      // the All test below, because All over an empty list is true and would report CouldNotUpdate
      // instead of removing the entry.
      if (!relatedTargets.Any())
      {
        RemoveMddCache(mddContainer.GetExpandoAttributes(), mddKey);
        return MddCacheUpdateResult.Ignored;
      }

      // The entry stays unchanged when every related target lacks installed products; one target
      // with products is enough to continue.
      if (relatedTargets.All(AreProductsMissing))
      {
        return MddCacheUpdateResult.CouldNotUpdate;
      }

      // Fresh metadata is looked up by the latest name and version derived from the key; if none
      // is found, the stored entry is kept as it was.
      NameVersion configTypeNameAndVersion = ConfigTypeUtilities.CreateLatestNameVersionFromMddKey(mddKey);
      ISignedMdd mddProperties = m_Services.HwcnMetaCache.TryGetMdd(configTypeNameAndVersion);
      if (mddProperties == null)
      {
        return MddCacheUpdateResult.CouldNotUpdate;
      }

      string mddSignature = TryGetMddCacheSignature(mddContainer, mddKey);
      // Ordinal comparison; a missing stored signature counts as out of date.
      bool isOutOfDate = mddSignature == null || !string.Equals(mddProperties.Signature, mddSignature, StringComparison.Ordinal);
      // Full mode rewrites even an unchanged entry and reports UpdatedAlreadyUpToDate, while a
      // changed signature in either mode reports UpdatedOutOfDate. Otherwise only the version
      // stamp is refreshed.
      if (mode == MddCacheUpdateMode.Full || isOutOfDate)
      {
        WriteMddCache(mddContainer, mddKey, mddProperties, portalVersion);
        if (!isOutOfDate)
        {
          return MddCacheUpdateResult.UpdatedAlreadyUpToDate;
        }

        return MddCacheUpdateResult.UpdatedOutOfDate;
      }

      WriteMddCacheVersion(mddContainer, mddKey, portalVersion);
      return MddCacheUpdateResult.AlreadyUpToDate;
    }

    private static IEnumerable<string> DetermineExistingMddCacheKeys(IGenericAttributeSet? expandos)
    {
      // A null attribute set yields no keys instead of failing.
      if (expandos == null)
      {
        yield break;
      }

      foreach (string expandoName in expandos.Names)
      {
        if (expandoName.StartsWith(c_MddContainerExpandoPrefixForMdd, StringComparison.InvariantCulture))
        {
          // Strips the prefix, so "MDD_K" yields "K".
          yield return expandoName.Substring(c_MddContainerExpandoPrefixForMdd.Length);
        }
      }
    }

    private IEnumerable<string> DetermineNeededMddCacheKeys(ICorePersistence persistence)
    {
      foreach (ICoreObject target in persistence.GetAllMddCacheRelevantTargetsInProjectAndLibrary())
      {
        // Only targets without their own in-target cache need a container entry, so a target that
        // holds its cache itself keeps no container key alive.
        if (NeedsMddContainer(target))
        {
          // Targets whose key cannot be generated are skipped.
          string mddKey = ConfigTypeUtilities.GenerateMddKey(target, false);
          if (mddKey != null)
          {
            yield return mddKey;
          }
        }
      }
    }

    private bool NeedsMddContainer(ICoreObject controllerTarget)
    {
      return !m_Services.MddCacheInTargetAccess.HasMddCache(controllerTarget);
    }

    private void RemoveUnusedMddCaches(ICoreObject mddContainer, string knownUsedMddKey = null)
    {
      // Hint: Call this method not too frequently, because it scans all target SoftPLCs
      //       and is therefore a bit expensive.
      IGenericAttributeSet expandos = mddContainer.GetExpandoAttributes();
      string[] existingMddCacheKeys = DetermineExistingMddCacheKeys(expandos).ToArray();
      string[] neededMddCacheKeys = DetermineNeededMddCacheKeys(mddContainer.Persistence).ToArray();
      // Set difference: keys that have a blob entry but no target needing them; duplicates among
      // the needed keys make no difference.
      string[] unusedMddCacheKeys = existingMddCacheKeys.Except(neededMddCacheKeys).ToArray();
      foreach (string unusedMddCacheKey in unusedMddCacheKeys)
      {
        // Guards the key just written by WriteMddCacheIfDifferent; the default null never matches,
        // since enumerated keys are substrings and never null.
        if (unusedMddCacheKey == knownUsedMddKey)
        {
          throw new InvalidOperationException(
            string.Format(
              CultureInfo.InvariantCulture,
              "Known used MddCacheContainer MddKey '{0}' was classified as unused. This is a development error in MddPersistentCache. Most probably " +
              "QueryExtensions.GetAllMddCacheRelevantTargetsInProjectAndLibrary() didn't return the current target, but should.",
              knownUsedMddKey));
        }

        // Removal goes through the attribute set fetched at the start of the scan.
        RemoveMddCache(expandos, unusedMddCacheKey);
      }
    }

    private static void RemoveMddCache(IGenericAttributeSet expandos, string mddKey)
    {
      RemoveExpando(expandos, c_MddContainerExpandoPrefixForMdd + mddKey);
      RemoveExpando(expandos, c_MddContainerExpandoPrefixForSignature + mddKey);
      RemoveExpando(expandos, c_MddContainerExpandoPrefixForVersion + mddKey);
    }

    private static void RemoveExpando(IGenericAttributeSet expandos, string expandoName)
    {
      // Setting an expando to null is how an entry is cleared here; RemoveMddCache applies it to
      // all three names of a key.
      expandos.SetAttribute(expandoName, null);
    }

    private bool AreProductsMissing(ICoreObject target)
    {
      // Asks release management about this single target only.
      return !m_Services.ReleaseManagementService.AreProductsInstalled(new[] { target });
    }
    #endregion

    #region IProjectMddCacheVersionAccess
    public ProjectMddCacheVersion ReadProjectMddCacheVersion()
    {
      ICoreObject mddContainer = TryGetMddContainer();
      // With no container the version read is null and is wrapped as is; reading never creates the
      // container.
      string version = mddContainer?.GetExpandoAttribute<string>(c_MddContainerExpandoForProjectMddVersion);
      return new ProjectMddCacheVersion(version);
    }

    public void WriteProjectMddCacheVersion(ProjectMddCacheVersion projectMddCacheVersion)
    {
      // Writing the project version creates the container if needed.
      ICoreObject mddContainer = GetOrCreateMddContainer();
      mddContainer.SetExpandoAttribute(c_MddContainerExpandoForProjectMddVersion, projectMddCacheVersion.Version);
    }

    /// <remarks>
    /// An 'Inconsistent' ProjectMddCacheVersion project version will not be overwritten.
    /// The ProjectMddCacheVersion.Version value 'None' (NoTargets) will be overwritten with the portal version if no Developer Version is active,
    /// otherwise with 'Inconsistent'.
    /// </remarks>
    public void UpdateProjectMddCacheVersionFromPortal(PortalVersion portalVersion)
    {
      ProjectMddCacheVersion version = ReadProjectMddCacheVersion();
      if (version.IsInconsistent)
      {
        // Inconsistent project version will be not overwritten.
        return;
      }

      if (version.IsNoneAsNoTargets)
      {
        WriteProjectMddCacheVersion(portalVersion.IsDeveloper ? ProjectMddCacheVersion.Inconsistent : ProjectMddCacheVersion.AllTargetsSameVersion(portalVersion.Version));
        return;
      }

      // A consistent stored version that differs from the portal version is downgraded to
      // Inconsistent. A matching one is left alone, so repeated calls with the same portal version
      // write nothing.
      if (!version.IsSameAs(portalVersion))
      {
        WriteProjectMddCacheVersion(ProjectMddCacheVersion.Inconsistent);
      }
    }
    #endregion
  }
}
