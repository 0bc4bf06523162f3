/*
 * Holds the timing and layout values of one frame (phases, reduction ratios, frame IDs, lengths
 * and slot addresses) as settable properties, plus one derived length. A new instance starts with
 * a single core id and empty ratio and clock lists. The copy constructor takes its values from
 * another instance. GetTotalFrameLength combines DataLength and FrameClass into the frame's length
 * in bytes.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNFrameData
{
    internal class PnFrameData : IPnFrameData
    {
        /// <summary>
        /// Starts with exactly one id from the int constructor. CoreId reads index 0 and throws
        /// ArgumentOutOfRangeException if the list has been emptied through CoreIds.
        /// </summary>
        private readonly List<int> m_CoreIds;

        public long ControllerLocalPhase { get; set; }

        public long ControllerLocalReductionRatio { get; set; }

        public int CoreId => m_CoreIds[0];

        /// <summary>
        /// Exposes the live list rather than a copy, so ids added through it are seen by CoreId and
        /// by any copy sharing the list.
        /// </summary>
        public IList<int> CoreIds => m_CoreIds;

        public long DataHoldFactor { get; set; }

        public long DeviceLocalPhase { get; set; }

        public long DeviceLocalReductionRatio { get; set; }

        public long FixedPhaseNumber { get; set; }

        public long FrameClass { get; set; }

        public byte FrameDirection { get; set; }

        public long FrameID { get; set; }

        public long DataLength { get; set; }

        public long SharedDataLength { get; set; }

        public int FrameMultiplier { get; set; }

        public long FrameType { get; set; }

        public bool HasUsingData { get; set; }

        public byte IoSyncRole { get; set; }

        public int MinAutomaticUnsyncUpdateTime { get; set; }

        public long MinFrameIntervall { get; set; }

        public List<long> PossibleReductionRatios { get; set; }

        public int ProxyNumber { get; set; }

        public int MinAutomaticUnsyncRR { get; set; }

        public uint NumberOfARs { get; set; }

        public bool HasNotAssignedSubmodule { get; set; }

        /// <summary>
        /// Fixed at 0 for every instance; it has no setter.
        /// </summary>
        public int ReductionGranularity => 0;

        public long RedundantFrameID { get; set; }

        public long SendClockFactor { get; set; }

        public long Sequence { get; set; }

        public int SlotNumber { get; set; }

        public int StationNumber { get; set; }

        public int SubSlotNumber { get; set; }

        public List<long> SuppRRNonPow { get; set; }

        public List<long> SuppRRPow { get; set; }

        public List<long> SuppSendClockFactors { get; set; }

        public byte UpdateTimeMode { get; set; }

        /// <summary>
        /// Settable only inside the class. It starts as an empty string, or as the source's value
        /// in the copy constructor.
        /// </summary>
        public string Version { get; private set; }

        public long WatchdogFactor { get; set; }

        public int GroupNo { get; set; }

        public int IOCRReferenceNo { get; set; }


        public PnFrameData(int coreId)
        {
            m_CoreIds = new List<int> { coreId };
            // The four lists start empty rather than null, so callers can enumerate or add to them
            // without a null check.
            PossibleReductionRatios = new List<long>();
            SuppRRNonPow = new List<long>();
            SuppRRPow = new List<long>();
            SuppSendClockFactors = new List<long>();
            Version = string.Empty;
        }

        /// <summary>
        /// Values are copied by assignment. The core id list and the four long lists are
        /// references, so the source and the copy share them, and a change made through either is
        /// seen by both.
        /// </summary>
        public PnFrameData(PnFrameData pnFrameData)
        {
            ControllerLocalPhase = pnFrameData.ControllerLocalPhase;
            ControllerLocalReductionRatio = pnFrameData.ControllerLocalReductionRatio;
            m_CoreIds = new List<int>();
            DataHoldFactor = pnFrameData.DataHoldFactor;
            DataLength = pnFrameData.DataLength;
            SharedDataLength = pnFrameData.SharedDataLength;
            DeviceLocalPhase = pnFrameData.DeviceLocalPhase;
            DeviceLocalReductionRatio = pnFrameData.DeviceLocalReductionRatio;
            FixedPhaseNumber = pnFrameData.FixedPhaseNumber;
            FrameClass = pnFrameData.FrameClass;
            FrameDirection = pnFrameData.FrameDirection;
            FrameID = pnFrameData.FrameID;
            FrameMultiplier = pnFrameData.FrameMultiplier;
            FrameType = pnFrameData.FrameType;
            HasUsingData = pnFrameData.HasUsingData;
            IoSyncRole = pnFrameData.IoSyncRole;
            m_CoreIds = pnFrameData.m_CoreIds;
            MinAutomaticUnsyncRR = pnFrameData.MinAutomaticUnsyncRR;
            MinAutomaticUnsyncUpdateTime = pnFrameData.MinAutomaticUnsyncUpdateTime;
            MinFrameIntervall = pnFrameData.MinFrameIntervall;
            NumberOfARs = pnFrameData.NumberOfARs;
            HasNotAssignedSubmodule = pnFrameData.HasNotAssignedSubmodule;
            PossibleReductionRatios = pnFrameData.PossibleReductionRatios;
            ProxyNumber = pnFrameData.ProxyNumber;
            RedundantFrameID = pnFrameData.RedundantFrameID;
            SendClockFactor = pnFrameData.SendClockFactor;
            Sequence = pnFrameData.Sequence;
            SlotNumber = pnFrameData.SlotNumber;
            StationNumber = pnFrameData.StationNumber;
            SubSlotNumber = pnFrameData.SubSlotNumber;
            SuppRRNonPow = pnFrameData.SuppRRNonPow;
            SuppRRPow = pnFrameData.SuppRRPow;
            SuppSendClockFactors = pnFrameData.SuppSendClockFactors;
            UpdateTimeMode = pnFrameData.UpdateTimeMode;
            Version = pnFrameData.Version;
            WatchdogFactor = pnFrameData.WatchdogFactor;
        }

        /// <summary>
        /// Calculates the total length of a frame in bytes (*before* marshaller fragmentation!)
        /// </summary>
        public long GetTotalFrameLength(bool useShortPreambleForRTC3)
        {
            var preambleLength = useShortPreambleForRTC3 ? 40 : 46;
            // The data part counts as at least 40 bytes. For example, DataLength 20 is treated as
            // 40, while DataLength 100 stays 100.
            var totalLength = Math.Max(DataLength, 40);

            //Asynchronous frames => additional overhead
            if (FrameClass == (long)PNTypes.ItfClassOfTrafficType.Unsynchronized ||
                FrameClass == (long)PNTypes.ItfClassOfTrafficType.Standard)
            {
                totalLength += 48;
            }
            else
            {
                totalLength += preambleLength;
            }

            return totalLength;
        }
    }
}
