/*
 * Holds the configuration values of one DFP frame, which several core objects can share, together
 * with its subframes. The constructor stores the caller's core-id list and creates empty lists for
 * the reduction ratios and send-clock factors, plus an empty sorted subframe collection. Most of
 * the other values are plain settable properties filled in by callers. GetTotalFrameLength
 * combines DataLength and FrameClass to give the frame's length in bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using PnIoFrameClass = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoFrameClass;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    internal class PnDfpFrameData : IPnDfpFrameData, IPnFrameData
    {
        /// <summary>
        /// The list is kept by reference, so later changes the caller makes to it show through
        /// CoreIds and CoreId.
        /// </summary>
        private readonly List<int> m_CoreIds;

        public PnDfpFrameData(List<int> coreIds)
        {
            m_CoreIds = coreIds;
            PossibleReductionRatios = new List<long>();
            SuppRRNonPow = new List<long>();
            SuppRRPow = new List<long>();
            SuppSendClockFactors = new List<long>();
            // Subframes stay ordered by their integer key. The private setter means callers change
            // this one collection's contents but cannot replace it.
            Subframes = new SortedList<int, IPnSubframeData>();
        }

        public IList<int> CoreIds
        {
            get { return m_CoreIds; }
        }

        /// <summary>
        /// Returns the first core id; an empty list makes the List indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int CoreId
        {
            get { return m_CoreIds[0]; }
        }

        /// <summary>
        /// Always empty for this frame type.
        /// </summary>
        public string Version
        {
            get { return String.Empty; }
        }

        public long FrameID { get; set; }

        public long RedundantFrameID { get; set; }

        public int StationNumber { get; set; }

        public long FrameType { get; set; }

        public byte FrameDirection { get; set; }

        public long FrameClass { get; set; }

        public long DataLength { get; set; }

        public long SharedDataLength { get; set; }

        public long DeviceLocalReductionRatio { get; set; }

        /// <summary>
        /// Fixed at 0 for this frame type rather than stored.
        /// </summary>
        public int ReductionGranularity
        {
            get
            {
                return 0;
            }
        }

        public long SendClockFactor { get; set; }

        public long MinFrameIntervall { get; set; }

        public List<long> SuppRRPow { get; set; }

        public List<long> SuppRRNonPow { get; set; }

        public List<long> SuppSendClockFactors { get; set; }

        public byte UpdateTimeMode { get; set; }

        public byte IoSyncRole { get; set; }

        public bool HasUsingData { get; set; }

        public int FrameMultiplier { get; set; }

        public long FixedPhaseNumber { get; set; }

        public int ProxyNumber { get; set; }

        /// <summary>
        /// Fixed at 2 for this frame type rather than stored.
        /// </summary>
        public int MinAutomaticUnsyncUpdateTime
        {
            get
            {
                return 2;
            }
        }

        public uint NumberOfARs { get; set; }

        public bool HasNotAssignedSubmodule { get; set; }

        public int SlotNumber { get; set; }

        public int SubSlotNumber { get; set; }

        public List<long> PossibleReductionRatios { get; set; }

        public long ControllerLocalReductionRatio { get; set; }

        public long DeviceLocalPhase { get; set; }

        public long ControllerLocalPhase { get; set; }

        public long Sequence { get; set; }

        public long DataHoldFactor { get; set; }

        public long WatchdogFactor { get; set; }

        public IList<ICoreObject> Modules { get; set; }

        public int GroupNo { get; set; }

        public int IOCRReferenceNo { get; set; }

        public bool SfCrc16 { get; set; }

        public uint DistributedWdFactor { get; set; }

        public uint DistributedRestartFactor { get; set; }

        public bool DfpRedundantPathLayout { get; set; }

        public SortedList<int, IPnSubframeData> Subframes
        {
            get;
            private set;
        }

		/// <summary>
		/// Data shorter than 40 bytes is padded to 40 before the fixed overhead is added. IrtFlex
		/// and Irt frames always add 48 and ignore the flag; other classes add 40 with the flag set
		/// or 46 without it. For example, DataLength 20 with class Irt gives 40+48=88. The same
		/// length in another class gives 80 with the flag or 86 without it, and DataLength 100 in
		/// another class without the flag gives 146.
		/// </summary>
		public long GetTotalFrameLength(bool useShortPreambleForRTC3)
		{
			int preambeNumBytes = useShortPreambleForRTC3 ? 40 : 46;
			long frameLen = Math.Max(DataLength, 40L);

			if (FrameClass == (long)PnIoFrameClass.IrtFlex || FrameClass == (long)PnIoFrameClass.Irt)
			{
				frameLen += 48L;
			}
			else
			{
				frameLen += preambeNumBytes;				
			}
			return frameLen;
		}
    }
}
