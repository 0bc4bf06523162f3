/*
 * Keeps the metadata cache directly on a controller target as three expando attributes with fixed
 * names: an XML blob, its signature and the portal version that last touched it. Reading wraps
 * blob and signature into a signed object, and writing rewrites the blob only when the signature
 * differs. A bulk update after a hardware-configuration change refreshes each target that holds a
 * cache. Targets without one are returned as MDD keys in an out list, the form
 * MddCacheContainer.UpdateAllMddCaches_FromChangedHwcn takes to match against its shared entries.
 * HasMddCache is what MddCacheContainer calls through IMddCacheInTargetAccess to decide whether a
 * target still needs a container entry.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Siemens.Automation.CommonServices.ReleaseManagement;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.HwConfiguration.Basics.Meta;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  internal class MddCacheInTargetAccess : IMddCacheInTargetAccess
  {
    internal interface IServices
    {
      IHwcnMetaCache HwcnMetaCache { get; }
      IReleaseManagementService ReleaseManagementService { get; }
      ISignedMdd Create_SignedMdd(IMddPropertiesInternal mddProperties, string signature);
      IMddPropertiesInternalReaderWriter MddPropertiesInternalReaderWriter { get; }
    }

    private readonly MddCacheInTargetAccess.IServices m_Services;

    /// <summary>
    /// Fixed names, unlike the container's keyed prefixes, because each target holds at most one
    /// cache.
    /// </summary>
    private const string c_TargetExpandoNameForMdd = "Siemens.Welrator.Lang.Model.MetaAttributes";
    private const string c_TargetExpandoNameForSignature = "Siemens.Welrator.Lang.Model.MetaAttributes.Signature";
    private const string c_TargetExpandoNameForVersion = "Siemens.Welrator.Lang.Model.MetaAttributes.Version";

    public MddCacheInTargetAccess(MddCacheInTargetAccess.IServices services)
    {
      m_Services = services ?? throw new ArgumentNullException("services");
    }

    #region IMddCacheInTargetAccess

    ISignedMdd? IMddCacheInTargetAccess.TryGetMddCache(ICoreObject controllerTarget)
    {
      IMddPropertiesInternal? mddProperties = TryGetMddCache(controllerTarget);
      if (mddProperties == null)
      {
        return null;
      }

      // The signature may be null if only the blob exists; it is passed on as read.
      return m_Services.Create_SignedMdd(mddProperties, TryGetMddCacheSignature(controllerTarget));
    }

    public void WriteMddCacheIfDifferent(ICoreObject controllerTarget, ISignedMdd mddProperties, PortalVersion portalVersion)
    {
      string? signature = TryGetMddCacheSignature(controllerTarget);
      // A missing or different signature triggers a full rewrite of blob, signature and version;
      // an equal one only refreshes the version stamp.
      if (signature == null || signature != mddProperties.Signature)
      {
        WriteMddCache(controllerTarget, mddProperties, portalVersion);
      }
      else
      {
        WriteMddCacheVersion(controllerTarget, portalVersion);
      }
    }

    public MddCacheUpdateResult UpdateAllMddCaches_FromChangedHwcn(
      MddCacheUpdateMode mode,
      PortalVersion portalVersion,
      IDictionary<ICoreObject, string> targets2Mddkey,
      out List<string> mddKeysForTargetsWithMissingCache)
    {
      MddCacheUpdateResult result = default(MddCacheUpdateResult);
      // The list is always created, so callers get an empty list rather than null when every
      // target has a cache or the dictionary is empty.
      mddKeysForTargetsWithMissingCache = new List<string>();
      foreach (KeyValuePair<ICoreObject, string> targetToMddKeyPair in targets2Mddkey)
      {
        ICoreObject target = targetToMddKeyPair.Key;
        // Presence is judged by the blob expando name alone.
        if (HasMddCache(target))
        {
          result += UpdateMddCache_FromChangedHwcn(target, mode, portalVersion);
        }
        else
        {
          string mddKeyOfTargetWithMissingCache = targetToMddKeyPair.Value;
          // Targets without a key are not reported.
          if (mddKeyOfTargetWithMissingCache != null)
          {
            mddKeysForTargetsWithMissingCache.Add(mddKeyOfTargetWithMissingCache);
          }
        }
      }
      return result;
    }

    public bool HasMddCache(ICoreObject controllerTarget)
    {
      return HasExpando(controllerTarget, c_TargetExpandoNameForMdd);
    }

    public void RemoveMddCache(ICoreObject splControllerTarget)
    {
      // Removes the blob together with its signature and version expandos; HasMddCache reports
      // false from then on.
      RemoveExpando(splControllerTarget, c_TargetExpandoNameForMdd);
      RemoveExpando(splControllerTarget, c_TargetExpandoNameForSignature);
      RemoveExpando(splControllerTarget, c_TargetExpandoNameForVersion);
    }
    #endregion

    /// <exception cref="MddReadException">Throws an MddReadException in the case of an error on reading.</exception>
    private IMddPropertiesInternal? TryGetMddCache(ICoreObject controllerTarget)
    {
      CoreXmlBlob? CoreXmlBlob = controllerTarget.GetExpandoAttribute<CoreXmlBlob?>(c_TargetExpandoNameForMdd);
      return m_Services.MddPropertiesInternalReaderWriter.TryReadMddFromBlob(CoreXmlBlob);
    }

    private static string? TryGetMddCacheVersion(ICoreObject controllerTarget)
    {
      return controllerTarget.GetExpandoAttribute<string>(c_TargetExpandoNameForVersion);
    }

    private static string? TryGetMddCacheSignature(ICoreObject controllerTarget)
    {
      return controllerTarget.GetExpandoAttribute<string>(c_TargetExpandoNameForSignature);
    }

    private void WriteMddCache(ICoreObject controllerTarget, ISignedMdd mddProperties, PortalVersion portalVersion)
    {
      CoreXmlBlob CoreXmlBlob = m_Services.MddPropertiesInternalReaderWriter.WriteMddToBlob(mddProperties.Properties);
      controllerTarget.SetExpandoAttribute(c_TargetExpandoNameForMdd, CoreXmlBlob);
      controllerTarget.SetExpandoAttribute(c_TargetExpandoNameForSignature, mddProperties.Signature);
      WriteMddCacheVersion(controllerTarget, portalVersion);
    }

    private static void WriteMddCacheVersion(ICoreObject controllerTarget, PortalVersion portalVersion)
    {
      controllerTarget.SetExpandoAttribute(c_TargetExpandoNameForVersion, portalVersion.Version);
    }

    private MddCacheUpdateResult UpdateMddCache_FromChangedHwcn(ICoreObject controllerTarget, MddCacheUpdateMode mode, PortalVersion portalVersion)
    {
      // Targets without a config type name and version are skipped before any stored value is
      // read.
      NameVersion? configTypeNameAndVersion = ConfigTypeUtilities.GetConfigTypeNameAndVersion(controllerTarget, false);
      if (configTypeNameAndVersion == null)
      {
        return MddCacheUpdateResult.Ignored;
      }

      string? mddVersion = TryGetMddCacheVersion(controllerTarget);
      // In version-only mode, a cache already stamped with the current portal version is left
      // untouched.
      if (mddVersion != null && mddVersion == portalVersion.Version && mode == MddCacheUpdateMode.Versions)
      {
        // Meta-Version why already up-to-date.
        return MddCacheUpdateResult.AlreadyUpToDate;
      }

      // The container gives up only when all related targets lack products; here this single
      // target decides.
      if (AreProductsMissing(controllerTarget))
      {
        return MddCacheUpdateResult.CouldNotUpdate;
      }

      ISignedMdd? mddProperties = m_Services.HwcnMetaCache.TryGetMdd(configTypeNameAndVersion);
      if (mddProperties == null)
      {
        return MddCacheUpdateResult.CouldNotUpdate;
      }

      string? mddSignature = TryGetMddCacheSignature(controllerTarget);
      // Ordinal comparison; a missing stored signature counts as out of date.
      bool isOutOfDate = mddSignature == null || !string.Equals(mddProperties.Signature, mddSignature, StringComparison.Ordinal);
      // Full mode rewrites even an unchanged cache and reports UpdatedAlreadyUpToDate, while a
      // changed signature reports UpdatedOutOfDate. Otherwise only the version is stamped.
      if (mode == MddCacheUpdateMode.Full || isOutOfDate)
      {
        WriteMddCache(controllerTarget, mddProperties, portalVersion);
        if (!isOutOfDate)
        {
          return MddCacheUpdateResult.UpdatedAlreadyUpToDate;
        }

        return MddCacheUpdateResult.UpdatedOutOfDate;
      }

      WriteMddCacheVersion(controllerTarget, portalVersion);
      return MddCacheUpdateResult.AlreadyUpToDate;
    }

    private static bool HasExpando(ICoreObject coreObject, string expandoName)
    {
      // True as soon as the name exists in the attribute set, whatever its value.
      return coreObject.GetExpandoAttributes().Names.Contains(expandoName);
    }

    private static void RemoveExpando(ICoreObject coreObject, string expandoName)
    {
      RemoveExpando(coreObject.GetExpandoAttributes(), expandoName);
    }

    private static void RemoveExpando(IGenericAttributeSet? expandos, string expandoName)
    {
      // Clearing is done by setting the attribute to null.
      expandos!.SetAttribute(expandoName, null);
    }

    private bool AreProductsMissing(ICoreObject target)
    {
      return !m_Services.ReleaseManagementService.AreProductsInstalled(new[] { target });
    }
  }
}
