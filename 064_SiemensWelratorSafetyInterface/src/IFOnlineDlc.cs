/*
 * Gives access to failsafe online work. Three overloads get or create the online service from a
 * device, a controller target or a connection. Other members obtain connections and map core
 * objects between their offline and online forms.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Provides access to the failsafe online services, connections and online objects.
    /// </summary>
    public interface IFOnlineDlc
    {
        IFailsafeOnlineService GetOrCreateFailsafeOnlineService(IProgrammableDevice device);

        IFailsafeOnlineService GetOrCreateFailsafeOnlineService(ICoreObject controllerTarget);

        IFailsafeOnlineService GetOrCreateFailsafeOnlineService(IFailsafeConnection connection);

        IFailsafeConnection GetOrCreateConnection(ICoreObject controllerTarget);

        /// <summary>
        /// Try pattern: the bool result tells whether fConnection was obtained from the load
        /// connection decorator.
        /// </summary>
        bool TryGetOrCreateLoadConnection(ILoadConnectionDecorator loadConnection, out IFailsafeConnection fConnection);

        IDirectSplHookOmsAccess GetDirectSplHookOmsAccess(IOMSConnection omsConnection);

        ICoreObject GetOnlineObject(ICoreObject offlineObject);

        ICoreObject GetOnlineObject(ICoreObject offlineObject, bool orCreate);

        /// <summary>
        /// Takes both the offline object and an online parent, unlike the GetOnlineObject lookups.
        /// </summary>
        ICoreObject CreateTransientOnlinePartnerWhenNotExisting(ICoreObject offlineObject, ICoreObject onlineParent);

        ICoreObject GetOfflineObject(ICoreObject onlineObject);

        void DeleteOnlineObject(ICoreObject onlineCoreObject);
    }
}
