using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    public interface IIsoCentralCpu
    {
        /// <summary>The send clock factors the CPU's own (local) send clock can take.</summary>
        IList<long> SupportedSendClockFactors { get; }

        /// <summary>The values the CPU's sync mode ("PnIsoSynchronizationMode") can take: 0 (the local send clock), then the position numbers of its PROFINET interfaces.</summary>
        IList<int> SyncModePositionNumbers { get; }
    }
}
