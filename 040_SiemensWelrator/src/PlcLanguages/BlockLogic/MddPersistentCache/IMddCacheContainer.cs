using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    #region IMddCacheContainer

    /// <summary>
    /// This access interface shall be used by all clients to get access to the mdd-cache.
    /// The client has no need for an inner ProjectVersion, as this is evaluated by the AccessImplementation. The consequence: different Portal versions can share the same Hwcn, and each Portal version shall create and use its own version of the mdd-cache.<br/>
    /// </summary>
    internal interface IMddCacheContainer
    {
        /// <summary>
        /// Gives the cached device description for a controller target, or null when there is none.
        /// </summary>
        ISignedMdd TryGetMddCache(ICoreObject controllerTarget);

        /// <summary>
        /// Writes only when the given description differs from the cached one; the portal version
        /// picks which cache version is used.
        /// </summary>
        void WriteMddCacheIfDifferent(ICoreObject controllerTarget, ISignedMdd mddProperties, PortalVersion portalVersion);

        /// <summary>
        /// Refreshes every cache after catalog changes. Targets are mapped to their description
        /// keys, and keys of targets with no cache are passed in a separate list.
        /// </summary>
        MddCacheUpdateResult UpdateAllMddCaches_FromChangedHwcn(MddCacheUpdateMode mode, PortalVersion portalVersion, IDictionary<ICoreObject, string> targets2Mddkey, List<string> mddKeysForTargetsWithMissingCache);

        /// <summary>
        /// API to break sequential consistency in various use cases:
        /// - practically for testing the implementation
        /// - V13
        /// - descending versions
        /// </summary>
        /// <returns>true iff the MDD-container shall be used</returns>
        bool ShouldUseMddContainer(ICoreObject controllerTarget);
    }

    #endregion IMddCacheContainer
}
