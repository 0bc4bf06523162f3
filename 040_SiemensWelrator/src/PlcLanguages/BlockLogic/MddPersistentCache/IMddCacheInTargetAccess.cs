/*
 * Declares cache access per controller target. It covers reading the stored signed description,
 * writing it, removing it and checking whether it exists. It also has a bulk update that takes a
 * mode, the portal version and a map from each target to its description key.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

internal interface IMddCacheInTargetAccess
{
    ISignedMdd TryGetMddCache(ICoreObject controllerTarget);

    /// <summary>
    /// Writes only when the stored description differs.
    /// </summary>
    void WriteMddCacheIfDifferent(ICoreObject controllerTarget, ISignedMdd mddProperties,
        PortalVersion portalVersion);

    /// <summary>
    /// Besides the update result, it hands back a list of description keys for the targets whose
    /// cache is missing.
    /// </summary>
    MddCacheUpdateResult UpdateAllMddCaches_FromChangedHwcn(
        MddCacheUpdateMode mode, PortalVersion portalVersion,
        IDictionary<ICoreObject, string> targets2Mddkey, out List<string> mddKeysForTargetsWithMissingCache);

    void RemoveMddCache(ICoreObject controllerTarget);

    bool HasMddCache(ICoreObject controllerTarget);
}
