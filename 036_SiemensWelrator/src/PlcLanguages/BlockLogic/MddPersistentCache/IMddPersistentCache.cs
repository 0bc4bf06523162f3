using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    /// <summary>
    /// Persistent cache of the hardware configuration properties of controller targets.
    /// </summary>
    public interface IMddPersistentCache
    {
        /// <summary>
        /// Gets the cached properties of the controller target.
        /// </summary>
        IMddProperties GetMddProperties(ICoreObject controllerTarget);

        /// <summary>
        /// Gets the properties of the controller target without using the cache.
        /// </summary>
        IMddProperties GetMddPropertiesUncached(ICoreObject controllerTarget);

        /// <summary>
        /// Updates the persistent cache of a changed controller target.
        /// </summary>
        void UpdatePersistentCache_OfChangedTarget(ICoreObject controllerTarget);

        /// <summary>
        /// Updates the persistent cache of a copied controller target.
        /// </summary>
        void UpdatePersistentCache_OfCopiedTarget(ICoreObject destinationTarget, ICoreObject sourceTarget);

        /// <summary>
        /// Invalidates the in-memory cache of the controller target.
        /// </summary>
        void InvalidateInMemoryCache(ICoreObject controllerTarget);

        /// <summary>
        /// Updates all persistent caches from the changed hardware configuration.
        /// </summary>
        MddCacheUpdateResult UpdateAllPersistentCaches_FromChangedHwcn(MddCacheUpdateMode updateMode);

        /// <summary>
        /// Writes the persistent caches of all SPL targets.
        /// </summary>
        void WritePersistentCachesOfAllSplTargets(ICorePersistence persistence);
    }
}
