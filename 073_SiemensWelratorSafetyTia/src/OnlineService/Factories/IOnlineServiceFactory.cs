/*
 * Returns a failsafe online service looked up or created from a controller target, a failsafe
 * connection or a programmable device, and gives direct SPL hook OMS access for an OMS connection.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal interface IOnlineServiceFactory
    {
        IFailsafeOnlineService GetOrCreateFailsafeOnlineService(ICoreObject controllerTarget);

        IFailsafeOnlineService GetOrCreateFailsafeOnlineService(IFailsafeConnection connection);

        IFailsafeOnlineService GetOrCreateFailsafeOnlineService(IProgrammableDevice device);

        IDirectSplHookOmsAccess GetDirectSplHookOmsAccess(IOMSConnection omsConnection);
    }
}
