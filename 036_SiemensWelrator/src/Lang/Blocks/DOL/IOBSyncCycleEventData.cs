/*
 * Holds synchronous cycle settings of an OB event. The cycle flag and the configured delay time
 * are read-only; PIP, application cycle, selected delay and bus number are settable and use mixed
 * numeric types (uint, float, ulong).
 */
namespace Siemens.Welrator.Lang.Blocks.DOL
{
    public interface IOBSyncCycleEventData
    {
        bool IsSynchronousCycleOB { get; }

        uint SynchronousPIP { get; set; }

        float IsochronApplicationCycle { get; set; }

        ulong ApplicationSelectedDelayTime { get; set; }

        uint HWCNConfiguredDelayTime { get; }

        uint HWCNConfiguredBusNumber { get; set; }
    }
}
