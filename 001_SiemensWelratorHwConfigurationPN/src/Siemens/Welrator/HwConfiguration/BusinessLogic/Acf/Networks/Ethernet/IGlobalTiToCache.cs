using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    /// <summary>
    /// Keeps the Ti/To values computed for the isochronous mode of one controller interface while it is enabled for
    /// it, so they are computed once per change instead of once per device.
    /// </summary>
    public interface IGlobalTiToCache
    {
        bool IsEnabledFor(ICoreObject controllerInterface);

        /// <summary>Enables the cache for the controller interface and drops what it held.</summary>
        void EnableAndClearGlobalTiToCache(ICoreObject controllerInterface);

        void DisableGlobalTiToCache(ICoreObject controllerInterface);
    }
}
