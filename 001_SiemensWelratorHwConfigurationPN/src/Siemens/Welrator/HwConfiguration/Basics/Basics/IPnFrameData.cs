/*
 * Frame data for sync domain planning covers a frame's timing, its identity and its size. Timing
 * is held as send clock and reduction ratio values, phases, and watchdog and data hold factors.
 * Identity is held as frame id, redundant frame id, and station, slot and subslot numbers. Size is
 * held as data and shared data lengths. IPnDfpFrameData adds subframes, and
 * IDomainDirtyFlag.GetPnFrameList hands out lists of frames keyed by int.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A PROFINET IO frame as the planning of a sync domain sees it (implemented by PnFrameData).</summary>
    public interface IPnFrameData
    {
        long DeviceLocalReductionRatio { get; set; }

        long SendClockFactor { get; set; }

        byte FrameDirection { get; set; }

        long FrameID { get; set; }

        long FrameClass { get; set; }

        /// <summary>
        /// CoreIds and CoreId have getters only, so the implementing class sets the core ids.
        /// </summary>
        IList<int> CoreIds { get; }

        long DataLength { get; set; }

        long FrameType { get; set; }

        long WatchdogFactor { get; set; }

        byte UpdateTimeMode { get; set; }

        long RedundantFrameID { get; set; }

        List<long> SuppSendClockFactors { get; set; }

        int StationNumber { get; set; }

        int SlotNumber { get; set; }

        int CoreId { get; }

        int SubSlotNumber { get; set; }

        long ControllerLocalReductionRatio { get; set; }

        int GroupNo { get; set; }

        int FrameMultiplier { get; set; }

        long DataHoldFactor { get; set; }

        long ControllerLocalPhase { get; set; }

        long Sequence { get; set; }

        List<long> PossibleReductionRatios { get; set; }

        byte IoSyncRole { get; set; }

        int IOCRReferenceNo { get; set; }

        long FixedPhaseNumber { get; set; }

        long DeviceLocalPhase { get; set; }

        List<long> SuppRRPow { get; set; }

        List<long> SuppRRNonPow { get; set; }

        int ProxyNumber { get; set; }

        long MinFrameIntervall { get; set; }

        bool HasUsingData { get; set; }

        bool HasNotAssignedSubmodule { get; set; }

        long SharedDataLength { get; set; }

        uint NumberOfARs { get; set; }

        /// <summary>
        /// Total length on the wire; the flag chooses the short preamble for RTC3 frames.
        /// </summary>
        long GetTotalFrameLength(bool useShortPreambleForRTC3);
    }
}
