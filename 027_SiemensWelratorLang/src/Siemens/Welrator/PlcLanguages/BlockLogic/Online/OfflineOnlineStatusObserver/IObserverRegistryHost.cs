using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OfflineOnlineStatusObserver
{
    /// <summary>
    /// The registry of the offline/online status observer ("Simatic.PlcLanguages.Online.OfflineOnlineStatusObserverRegistry"):
    /// the blocks registered for a context (e.g. by the IEC checker), whose status the target cache reads first.
    /// </summary>
    public interface IObserverRegistryHost
    {
        /// <summary>The registered blocks by class and number, in the order they were registered.</summary>
        IEnumerable<KeyValuePair<BlockClass, int>> RegisteredBlocks(RegistrationContext registrationContext);
    }
}
