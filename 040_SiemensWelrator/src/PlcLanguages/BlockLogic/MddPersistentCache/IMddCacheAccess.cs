using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    #region IMddCacheAccess

    /// <summary>
    /// This is the freely accessible API for access of the mddCaches from every client.
    /// As a freely accessible API it offers stable method signatures independent of implementation changes and
    /// reduced user friendliness for implementation swaps.
    /// </summary>
    internal interface IMddCacheAccess
    {
        /// <summary>
        /// Version-free access; the matching container methods also take a portal version.
        /// </summary>
        ISignedMdd TryGetMddCache(ICoreObject controllerTarget);

        void WriteMddCacheIfDifferent(ICoreObject controllerTarget, ISignedMdd mddProperties);

        /// <summary>
        /// Same refresh as the container method, without a portal version or target lists.
        /// </summary>
        MddCacheUpdateResult UpdateAllPersistentCaches_FromChangedHwcn(MddCacheUpdateMode mode);
    }

    #endregion IMddCacheAccess
}
