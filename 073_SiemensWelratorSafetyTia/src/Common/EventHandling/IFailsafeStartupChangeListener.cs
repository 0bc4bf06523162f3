/*
 * Registers program-change events from an IFCpu object but unregisters them by CPU id and
 * persistence id, so unregistering needs no CPU object.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    public interface IFailsafeStartupChangeListener
    {
        void RegisterProgramChangedEvents(IFCpu cpu);
        void UnregisterProgramChangedEvents(string cpuId, string persistenceId);
    }
}
