using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// What the planning of a sync domain (the send list calculation and the scheduler) computed: the IRT and
    /// RT parts of the cycle, the phase and begin/end assignments, frames and line delays of each switch (by
    /// name) and port, and the IRT topology ports of each interface.
    /// </summary>
    public class SlcAndCytatoResults
    {
        public long CalculatedPartIrt { get; set; }

        public long CalculatedPartRt { get; set; }

        public long MaxReductionRatio { get; set; } = 1;

        public uint MaxRTC12FrameLength { get; set; }

        /// <summary>Identifies the planning output the results were read from.</summary>
        public string CytatoOutputFingerprint { get; set; }

        /// <summary>The end of the receive period without synchronisation, by switch; null until read.</summary>
        public Dictionary<string, long> LocalRxPeriodNoSyncValues { get; set; }

        public Dictionary<string, Dictionary<int, List<ICytatoOutputPhaseAssignment>>> SDB2008PhaseAssigmentBlocks { get; } =
            new Dictionary<string, Dictionary<int, List<ICytatoOutputPhaseAssignment>>>();

        public Dictionary<string, Dictionary<int, List<ICytatoOutputBeginEndAssignment>>> SDB2008BeginEndAssigmentBlocks { get; } =
            new Dictionary<string, Dictionary<int, List<ICytatoOutputBeginEndAssignment>>>();

        /// <summary>The largest line receive delay of each port, by switch.</summary>
        public Dictionary<string, Dictionary<int, int>> SDB2008MaxLineRxDelays { get; } = new Dictionary<string, Dictionary<int, int>>();

        public Dictionary<string, List<ICytatoOutputFrame>> SDB2008FramesBlocks { get; } = new Dictionary<string, List<ICytatoOutputFrame>>();

        public Dictionary<string, List<ICytatoOutputBandwidthsForPhases>> BandwidthsForPhases { get; } =
            new Dictionary<string, List<ICytatoOutputBandwidthsForPhases>>();

        /// <summary>The IRT topology ports of each interface, by the hash of the interface's object id.</summary>
        public Dictionary<int, HashSet<PortElement>> AllIrtTopPorts { get; } = new Dictionary<int, HashSet<PortElement>>();
    }
}
