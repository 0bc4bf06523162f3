using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The steps of a sync domain's planning run (the bits of its sequence options): clear the counters, plan the IRT schedule, calculate the send clock.</summary>
    [Flags]
    internal enum ExecOptions : byte
    {
        ClearSlaveCounters = 1,
        ClearSyncMasterCounters = 2,
        ExecCytato = 4,
        ExecSlc = 8
    }
}
