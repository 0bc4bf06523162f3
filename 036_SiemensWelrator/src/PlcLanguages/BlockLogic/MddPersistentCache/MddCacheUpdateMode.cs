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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ForceForChangedHardware = 3,
        Versions = 4,
        Full = 5,
    }
}
