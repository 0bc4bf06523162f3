namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    /// <summary>
    /// Modes for updating the persistent caches.
    /// </summary>
    public enum MddCacheUpdateMode
    {
        /// <summary>
        /// UpdateAlways is zero, so it is the default mode.
        /// </summary>
        UpdateAlways = 0,
        UpdateIfHwcnChanged = 1,
        UpdateIfPortalMddVersionAndHwcnChanged = 2,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        InAutoLoad = 3,
    }
}
