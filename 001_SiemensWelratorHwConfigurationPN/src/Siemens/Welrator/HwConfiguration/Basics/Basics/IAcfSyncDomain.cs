/*
 * Declares what a sync domain offers: a Cytato and SLC sequence run, its sync master and secondary
 * sync master, send clock and timing values, bandwidth figures, and SDB2008 frame, phase and
 * begin/end block lists for an interface submodule.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IAcfSyncDomain
    {
        /// <summary>
        /// Both parameters have defaults, so callers may run the sequence without passing an export
        /// path or file selection.
        /// </summary>
        long ExecuteCytatoAndSlcSequence(string exportPathForANP = "", byte filesToGen = 31);

        IConfigBase SyncMaster { get; }

        int SendClockFactor { get; }

        SlcAndCytatoResults SlcAndCytatoResults { get; }

        bool AssignAsSyncMaster(IConfigBase candidate, PnInterfaceType interfaceType);

        List<ICytatoOutputFrame> GetSDB2008FrameBlocks(IConfigBase interfaceSubmodule);

        long MaxBandwidthForCyclic { get; }

        bool IsAdvancedStartupModeActive { get; }

        /// <summary>
        /// The setter takes a long, while SendClockFactor reads back as an int.
        /// </summary>
        void ChangeSendClockFactor(long sendClockFactor);

        long CalculatedBandwidthForCyclic { get; }

        IConfigBase SecondarySyncMaster { get; }

        bool IsFragmentationActive { get; }

        uint SyncSendFactor { get; }

        uint ReservedIntervalEnd { get; }

        uint ReservedIntervalBegin { get; }

        int PtcpTimeoutFactor { get; }

        uint PllWindow { get; }

        uint MaxYellowSafetyMargin { get; }

        uint MaxMinYellowTime { get; }

        bool IsIRTflexEnabled { get; }

        bool IsFFWActive { get; }

        byte[] GetSyncDomainUuid();

        /// <summary>
        /// These per-port lookups take both the interface submodule and a port number.
        /// </summary>
        List<ICytatoOutputPhaseAssignment> GetSDB2008PhaseAssignmentBlocks(IConfigBase interfaceSubmodule, int portNumber);

        int GetSDB2008MaxLineRxDelays(IConfigBase interfaceSubmodule, int portNumber);

        List<ICytatoOutputBeginEndAssignment> GetSDB2008BeginEndAssignmentBlocks(IConfigBase interfaceSubmodule, int portNumber);
    }
}
