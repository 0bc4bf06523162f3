/*
 * Parses the XML results of the Cytato scheduling run for one sync domain, stores them in the
 * domain's SlcAndCytatoResults and writes phase, reduction ratio and length back into the caller's
 * frame data. ReadOutputXml walks the output document once and hands each known section to a
 * reader that consumes the XML reader up to that section's end tag. Messages fills a frame table
 * keyed by message ID. Switches then copies those frames per switch and port and collects red
 * period and phase assignments. TxRxPeriodsByPhase derives per-phase bandwidths from the updated
 * frame data. ReadErrorXml separately maps each Notice of the error document to a result entry
 * through ProcessErrorResults, and the frame dictionary given to the constructor is both filtered
 * against and changed in place.
 */
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
    /// <summary>
    /// Reads the scheduling algorithm's output and error XML for one sync domain and writes the
    /// results into the domain's SlcAndCytatoResults. Frame data supplied by the caller, keyed by
    /// frame ID, is updated in place.
    /// </summary>
    internal class CytatoOutputReader
    {
        #region Enums, Classes, ...

        /// <summary>
        /// Per-message record used in two roles: as the message-level entry built by ReadMessage,
        /// and as the per-switch copy built by ReadMsg and stored in SDB2008FramesBlocks.
        /// </summary>
        private class CytatoOutputFrame : ICytatoOutputFrame
        {
            /// <summary>
            /// Holds 1-based transmit port numbers; ReadMsg adds one to each 0-based TxPorts value
            /// before storing it through the Ports getter.
            /// </summary>
            private readonly List<int> m_Ports = new List<int>();

            /// <summary>
            /// All values start at zero, so a Message or Msg element that lacks an attribute leaves
            /// the matching field at 0.
            /// </summary>
            public CytatoOutputFrame()
            {
                Local = 0;
                MeaningFrameSendOffset = 0;
                SyncFrame = 0;
                RxPort = 0;
                EtherType = 0;
                FrameID = 0;
                RedundantFrameID = 0;
                Phase = 0;
                ReductionRatio = 0;
                Length = 0;
                Padding = 0;
                FrameSendOffset = 0;
            }

            public uint FrameSendOffset { get; set; }

            public int Length { get; set; }
            public int Padding { get; set; }
            public int ReductionRatio { get; set; }
            public int Phase { get; set; }
            public int FrameID { get; set; }
            public int RedundantFrameID { get; set; }
            public int EtherType { get; set; }
            public int RxPort { get; set; }
            public int SyncFrame { get; set; }
            public int MeaningFrameSendOffset { get; private set; }
            public int Local { get; set; }

            #region ICytatoOutputFrame Members

            /// <summary>
            /// the port list
            /// </summary>
            public IList<int> Ports
            {
                get { return m_Ports; }
            }

            /// <summary>
            /// Stays null unless the Message has at least one DfpFrame child; ReadMessages and
            /// ReadMsg test for null before using it, and ReadMsg shares the same list reference
            /// with each per-switch copy.
            /// </summary>
            public IList<ICytatoOutputSubframe> Subframes { get; set; }

            #endregion
        }

        /// <summary>
        /// One DfpFrame child of a Message, read by ReadDfpFrame; ReadMsg takes its length and
        /// padding when a Msg names this subframe ID.
        /// </summary>
        private class CytatoOutputSubframe : ICytatoOutputSubframe
        {
            #region ICytatoOutputSubframe Members

            public int SubframeId { get; set; }
            public int Length { get; set; }
            public int Padding { get; set; }

            #endregion
        }


        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private class CytatoOutputBandwidthsForPhases : ICytatoOutputBandwidthsForPhases
        {
            public CytatoOutputBandwidthsForPhases()
            {
                OutputBandwidth = 0;
                InputBandwidth = 0;
                Phase = 0;
            }

            #region ICytatoOutputBandwidthsForPhases Members

            /// <summary>
            /// Phase comes from a TxRxPeriod's Phase attribute; both bandwidths are set from the
            /// same End or MaxPortActivity value, each kept only if its direction uses the phase
            /// and set to 0 otherwise.
            /// </summary>
            public int Phase { get; set; }
            public int InputBandwidth { get; set; }
            public int OutputBandwidth { get; set; }

            #endregion
        }

        /// <summary>
        /// Start and end times of one period group on one port; TX fields come from TxPeriodGroup,
        /// RX fields from RxPeriodGroup, and both directions share one entry when they use the same
        /// group number on the same port.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private class CytatoOutputBeginEndAssignment : ICytatoOutputBeginEndAssignment
        {
            #region ICytatoOutputBeginEndAssignment Members

            public uint TX_RedPeriodBegin { get; set; }
            public uint TX_OrangePeriodBegin { get; set; }
            public uint TX_RedOrangePeriodEnd { get; set; }
            public uint RX_RedPeriodBegin { get; set; }
            public uint RX_OrangePeriodBegin { get; set; }
            public uint RX_RedOrangePeriodEnd { get; set; }

            #endregion
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private class CytatoOutputPhaseAssignment : ICytatoOutputPhaseAssignment
        {
            #region ICytatoOutputPhaseAssignment Members

            public int Phase { get; set; }
            public int TX_ReservedEnd { get; set; }
            public int TX_OrangeBegin { get; set; }
            public int TX_ReservedBegin { get; set; }
            public int RX_ReservedEnd { get; set; }
            public int RX_OrangeBegin { get; set; }
            public int RX_ReservedBegin { get; set; }

            #endregion

            /// <summary>
            /// -1 marks a direction to which no period group has assigned this phase;
            /// ReferenceDummyAssignments looks for that marker and replaces it.
            /// </summary>
            public CytatoOutputPhaseAssignment()
            {
                TX_ReservedEnd = -1;
                TX_OrangeBegin = -1;
                TX_ReservedBegin = -1;
                RX_ReservedEnd = -1;
                RX_OrangeBegin = -1;
                RX_ReservedBegin = -1;
            }
        }

        /// <summary>
        /// Compared with the Nr attribute of each Notice; Enum.Parse also accepts a numeric string
        /// that matches none of these members, and ProcessErrorResults then treats it as a
        /// non-error.
        /// </summary>
        private enum CytatoResultId
        {
            // ReSharper disable InconsistentNaming
            None = 0,
            ErrorIllegalReductionValue = 29,
            WarningSwitchBottleneck = 35,
            WarningPortBottleneck = 36,
            WarningErtec400SyncProblem = 37,
            ErrorSwitchNotreachable = 39,
            MaxLineRxDelayExceeded = 78,
            // ReSharper restore InconsistentNaming
        } ;

        #endregion

        /// <summary>
        /// Written into the EtherType of every per-switch frame by ReadMsg.
        /// </summary>
        private const int ProfinetEthertype = 0x88C2;
        private const string PnSyncDomainConfigurationAttribute = "PnSyncDomainConfiguration";
        /// <summary>
        /// Bit 0 of the sync domain configuration byte; when set, bandwidths come from the End
        /// attribute and TX red/orange period ends come from the domain's reserved IRT bandwidth.
        /// </summary>
        private const int IrtFlexConfigurationFlag = 1;
        /// <summary>
        /// For frame data with this FrameType, ReadMessages lets through only the first frame whose
        /// FrameID equals each of the two unicast constants below.
        /// </summary>
        private const long RtUnicastClass3FrameType = 1;
        private const long UnicastRtOutputApduFrameId = 128;
        private const long UnicastRtInputApduFrameId = 160;
        /// <summary>
        /// Compared with IPnFrameData.FrameDirection in GetUsedPhases; frames with any other
        /// direction contribute to neither phase set.
        /// </summary>
        private const int InputFrameDirection = 0;
        private const int OutputFrameDirection = 1;
        private readonly AcfSyncDomain m_SyncDomain;
        /// <summary>
        /// Keyed by frame ID; entries are changed in place by ReadMessages and
        /// SetDfpRedundantPathLayouts and read by GetUsedPhases, so the caller sees the results
        /// through its own dictionary.
        /// </summary>
        private readonly Dictionary<long, IPnFrameData> m_PnFrameDataMessageIds;

        private AcfSyncDomain SyncDomain { get { return m_SyncDomain; } }

        #region ctor

        public CytatoOutputReader(AcfSyncDomain syncDomain, Dictionary<long, IPnFrameData> pnFrameDataMessageIds)
        {
            m_SyncDomain = syncDomain;
            m_PnFrameDataMessageIds = pnFrameDataMessageIds;
        }

        #endregion

        #region ReadOutputXmlFile

        /// <summary>
        /// Read the output xml buffer from cytato
        /// </summary>
        /// <param name="outputXmlBuf">the output file buffer from cytato (containing sda)</param>
        /// <param name="byteCount">the length of the string buffer</param>
        /// <param name="irtTopIsland">the interfaces whose bandwidths are updated. If null, neither the
        /// bandwidths of the respective submodules nor the output fingerprint will be updated.</param>
        /// <param name="readForConsistencyCheck">flag, true -> read the results for the consistency check, false -> UI</param>
        public void ReadOutputXml(byte[] outputXmlBuf, int byteCount, IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland, bool readForConsistencyCheck)
        {
            // Only the consistency pass rebuilds the per-switch blocks; the UI pass leaves earlier
            // blocks in place and only refreshes switch values and bandwidths.
            if (readForConsistencyCheck)
            {
                m_SyncDomain.SlcAndCytatoResults.SDB2008FramesBlocks.Clear();
                m_SyncDomain.SlcAndCytatoResults.SDB2008BeginEndAssigmentBlocks.Clear();
                m_SyncDomain.SlcAndCytatoResults.SDB2008PhaseAssigmentBlocks.Clear();
                m_SyncDomain.SlcAndCytatoResults.SDB2008MaxLineRxDelays.Clear();
            }

            // Frame table keyed by message ID; ReadMessages fills it and ReadMsg looks up each Msg
            // in it, so in the consistency pass every MsgId used under Switches must already be
            // here, or the indexer throws.
            IDictionary<int, CytatoOutputFrame> messages = new Dictionary<int, CytatoOutputFrame>();

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // Read once here with 0 as the default, so a missing attribute behaves like a domain
            // without the IRT Flex bit.
            PnSyncDomainConfiguration syncDomainConfiguration = (PnSyncDomainConfiguration)SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<byte>(PnSyncDomainConfigurationAttribute, attributeAccessCode, (byte)0);

            // Only the first byteCount bytes of the buffer are parsed.
            using (XmlReader cytatoReader = SecureXmlTextReader.Create(new MemoryStream(outputXmlBuf, 0, byteCount)))
            {
                // Each section reader below advances the shared reader to its section's end tag,
                // so this loop resumes after the section instead of visiting its children again.
                while (cytatoReader.Read())
                {
                    if (cytatoReader.NodeType != XmlNodeType.Element)
                        continue;

                    switch (cytatoReader.Name)
                    {
                        case "OutputFingerprint":
                            // The fingerprint is kept only in the consistency pass;
                            // ReadOutputFingerPrint also skips it when irtTopIsland is null.
                            if (!readForConsistencyCheck)
                                break;

                            ReadOutputFingerPrint(cytatoReader, irtTopIsland);
                            break;

                        case "Switches":
                            // Only a Switches element directly below the root is read.
                            if (cytatoReader.Depth != 1)
                                break;

                            // Depending on the pass, either the full per-switch blocks or only the
                            // LocalRxPeriodNoSync values are read.
                            ReadSwitches(readForConsistencyCheck, cytatoReader, messages);
                            break;

                        case "Messages":
                            // Read at any depth and in both passes, so frame data is updated in
                            // the UI pass too.
                            ReadMessages(cytatoReader, messages);
                            break;

                        case "TxRxPeriodsByPhase":
                            // Only a TxRxPeriodsByPhase at depth 2 is read; GetUsedPhases uses the
                            // frame data as it stands at that point, so values from an earlier
                            // Messages section are included.
                            if (cytatoReader.Depth != 2)
                                break;

                            ReadBandwidhtsProPhases(cytatoReader, irtTopIsland, syncDomainConfiguration);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns each Notice element into a result entry and returns true when any processed
        /// notice is an error. A malformed document adds a SystemError entry and returns true.
        /// </summary>
        internal bool ReadErrorXml(byte[] errorXmlBuf, int byteCount, ICollection<CytatoHelper.CytatoResult> results)
        {
            // Stays false unless some notice maps to an error or the XML is malformed.
            bool result = false;
            try
            {
                using (XmlTextReader cytatoReader = SecureXmlTextReader.Create(new MemoryStream(errorXmlBuf, 0, byteCount)))
                {

                    while (cytatoReader.Read())
                    {
                        if (cytatoReader.NodeType != XmlNodeType.Element || cytatoReader.Name != "Notice")
                            continue;

                        // Reset for each Notice so that attributes of one notice never carry over
                        // into the next.
                        CytatoResultId resultId = CytatoResultId.None;
                        string resultText = "";
                        string switchNumber = "";
                        string portNumber = "";

                        string messageId = string.Empty;
                        string[] parameters = null;

                        while (cytatoReader.MoveToNextAttribute())
                        {
                            switch (cytatoReader.Name)
                            {
                                case "Nr":
                                    // Matches either a member name, ignoring case, or a number; a
                                    // value that is neither throws an exception that the
                                    // XmlException handler below does not catch.
                                    resultId = (CytatoResultId)Enum.Parse(typeof(CytatoResultId), cytatoReader.Value, true);
                                    break;

                                case "Switch":
                                    switchNumber = cytatoReader.Value;
                                    break;

                                // RxPort and TxPort share one variable, so if a notice carries
                                // both, the one later in attribute order wins.
                                case "RxPort":
                                    portNumber = cytatoReader.Value;
                                    break;

                                case "TxPort":
                                    portNumber = cytatoReader.Value;
                                    break;

                                case "Txt":
                                    resultText = cytatoReader.Value;
                                    break;
                            }
                        }

                        // adapt notice messages
                        bool isError = ProcessErrorResults(switchNumber, portNumber, resultText, ref resultId, ref messageId, ref parameters);
                        // A single error notice makes the whole method return true, even if every
                        // later notice is a warning.
                        result |= isError;

                        // ProcessErrorResults sets resultId to None for bottleneck warnings about
                        // failed redundant routing, which drops them here; an id it does not list
                        // keeps its value and is added as Successful with an empty message ID and
                        // null parameters.
                        if (resultId != CytatoResultId.None)
                        {
                            if (isError)
                            {
                                // ErrorIllegalReductionValue arrives here with an empty message ID
                                // and null parameters, because ProcessErrorResults only flags it
                                // as an error.
                                results.Add(new CytatoHelper.CytatoResult(CytatoConstants.CytatoResultType.AlgorithmError, messageId, parameters));
                            }
                            else
                            {
                                results.Add(new CytatoHelper.CytatoResult(CytatoConstants.CytatoResultType.Successful, messageId, parameters));
                            }
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                // Entries added before the malformed part stay in the collection; the SystemError
                // entry is appended after them.
                result = true;
                results.Add(new CytatoHelper.CytatoResult(CytatoConstants.CytatoResultType.SystemError, "RunCytatoAlgorithm failed: " + e.Message));
            }
            return result;
        }

        private void ReadOutputFingerPrint(XmlReader cytatoReader, IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland)
        {
            if (irtTopIsland == null)
                return;

            // ReadString returns the element's text content and leaves the reader at its end.
            SyncDomain.SlcAndCytatoResults.CytatoOutputFingerprint = cytatoReader.ReadString();
        }

        private void ReadSwitches(bool readForConsistencyCheck, XmlReader cytatoReader, IDictionary<int, CytatoOutputFrame> messages)
        {
            if (readForConsistencyCheck)
                ReadSwitchesForConsistency(cytatoReader, messages);
            else
                ReadSwitchesForUI(cytatoReader);
        }

        /// <summary>
        /// UI pass: after clearing earlier values, only the LocalRxPeriodNoSync end value of each
        /// Switch is collected.
        /// </summary>
        private void ReadSwitchesForUI(XmlReader cytatoReader)
        {
            m_SyncDomain.SlcAndCytatoResults.LocalRxPeriodNoSyncValues.Clear();
            while (cytatoReader.Read())
            {
                if (cytatoReader.NodeType == XmlNodeType.EndElement && cytatoReader.Name == "Switches")
                    break;

                if (cytatoReader.NodeType != XmlNodeType.Element || cytatoReader.Name != "Switch")
                    continue;

                ReadLocalRxPeriodNoSyncForUI(cytatoReader, m_SyncDomain.SlcAndCytatoResults.LocalRxPeriodNoSyncValues);
            }
        }

        private void ReadMessages(XmlReader cytatoReader, IDictionary<int, CytatoOutputFrame> messages)
        {
            // These flags persist across all messages, so for each unicast frame ID only the first
            // matching class 3 frame passes the check below.
            bool isOutputApdu = false;
            bool isInputApdu = false;
            // Keyed by message FrameID; only the first Message with a given ID is processed.
            HashSet<int> alreadyProcessedFrames = new HashSet<int>();
            IDictionary<int, int> firstDfpFrameSfId = new Dictionary<int, int>();
            while (cytatoReader.Read())
            {
                if (cytatoReader.NodeType == XmlNodeType.EndElement && cytatoReader.Name == "Messages")
                    break;

                if (cytatoReader.NodeType != XmlNodeType.Element || cytatoReader.Name != "Message")
                    continue;

                CytatoOutputFrame laf = ReadMessage(cytatoReader);

                // ignore duplicates
                if (alreadyProcessedFrames.Contains(laf.FrameID))
                    continue;

                alreadyProcessedFrames.Add(laf.FrameID);
                bool isRedundantFrame = laf.RedundantFrameID != 0;
                // Within a redundant pair the odd ID is the partner: its values are not written to
                // frame data, but it still goes into the message table when the frame data knows
                // its RedundantFrameID. Example: FrameID 101 with RedundantFrameID 100 is kept
                // only if key 100 exists.
                bool ignore = isRedundantFrame && laf.FrameID % 2 == 1;
                if (ignore && !m_PnFrameDataMessageIds.ContainsKey(laf.RedundantFrameID))
                    continue;

                // A message that is not an odd partner is kept only if the caller supplied frame
                // data for its own ID; all others are skipped entirely.
                if (!ignore && !m_PnFrameDataMessageIds.ContainsKey(laf.FrameID))
                    continue;

                // Subframes is non-null only when ReadMessage found at least one DfpFrame, so
                // index 0 exists; the first subframe IDs of both pair members are compared later
                // by SetDfpRedundantPathLayouts.
                if (isRedundantFrame && laf.Subframes != null)
                {
                    if (firstDfpFrameSfId.ContainsKey(laf.FrameID))
                        firstDfpFrameSfId[laf.FrameID] = laf.Subframes[0].SubframeId;
                    else
                        firstDfpFrameSfId.Add(laf.FrameID, laf.Subframes[0].SubframeId);
                }

                if (!ignore)
                {
                    IPnFrameData pnFrameData = m_PnFrameDataMessageIds[laf.FrameID];
                    // A null entry skips the message, so it is neither updated nor added to the
                    // message table.
                    if (pnFrameData == null)
                        continue;

                    pnFrameData.RedundantFrameID = laf.RedundantFrameID;
                    // Device and controller sides get the same reduction ratio and phase, and the
                    // phase is also stored as the fixed phase number.
                    pnFrameData.DeviceLocalReductionRatio = laf.ReductionRatio;
                    pnFrameData.ControllerLocalReductionRatio = laf.ReductionRatio;
                    pnFrameData.DeviceLocalPhase = laf.Phase;
                    pnFrameData.ControllerLocalPhase = laf.Phase;
                    // Payload length without padding: Length 44 with Padding 4 gives 40.
                    pnFrameData.DataLength = laf.Length - laf.Padding;
                    pnFrameData.FixedPhaseNumber = laf.Phase;

                    // A class 3 unicast frame is added only if it is the first one seen with the
                    // output APDU ID or the input APDU ID; any other such frame is skipped, though
                    // its frame data was already updated above.
                    if (pnFrameData.FrameType == RtUnicastClass3FrameType)
                    {
                        if (!isOutputApdu && pnFrameData.FrameID == UnicastRtOutputApduFrameId)
                        {
                            isOutputApdu = true;
                        }
                        else if (!isInputApdu && pnFrameData.FrameID == UnicastRtInputApduFrameId)
                        {
                            isInputApdu = true;
                        }
                        else
                            continue;
                    }
                }

                // Add cannot meet a duplicate key here, because duplicate IDs were skipped above.
                if (messages != null)
                    messages.Add(laf.FrameID, laf);
            }

            // Runs after all messages so that both members of each pair have been recorded.
            SetDfpRedundantPathLayouts(firstDfpFrameSfId);
        }

        /// <summary>
        /// For each even redundant frame ID whose odd partner (ID + 1) was also recorded, sets the
        /// frame data's DfpRedundantPathLayout to true when the two first subframe IDs differ.
        /// Example: 200 starting with subframe 3 and 201 with subframe 5 gives true; equal IDs give
        /// false.
        /// </summary>
        private void SetDfpRedundantPathLayouts(IDictionary<int, int> firstDfpFrameSfId)
        {
            foreach (KeyValuePair<int, int> redundantFrameSfId in firstDfpFrameSfId)
            {
                int redundantFrameID = redundantFrameSfId.Key;
                if (redundantFrameID % 2 == 1)
                    continue;

                int firstSfId = redundantFrameSfId.Value;
                if (!firstDfpFrameSfId.ContainsKey(redundantFrameID + 1))
                    continue;

                int secondSfId = firstDfpFrameSfId[redundantFrameID + 1];
                // An even ID is recorded only after its own key was found in the frame data, so
                // this lookup finds it; frame data that is not PnDfpFrameData is left unchanged.
                PnDfpFrameData pnFrameData = m_PnFrameDataMessageIds[redundantFrameID] as PnDfpFrameData;
                if (pnFrameData != null)
                    pnFrameData.DfpRedundantPathLayout = !(firstSfId == secondSfId);
            }
        }

        /// <summary>
        /// Works in two passes: the first finds the largest device reduction ratio per direction,
        /// the second lists every phase a frame occupies up to that maximum. Odd partners of
        /// redundant pairs are skipped in both, so each pair counts once.
        /// </summary>
        private void GetUsedPhases(out HashSet<long> inputFramePhases, out HashSet<long> outputFramePhases)
        {
            // Both maxima start at 1, so with no frames in a direction its bound stays 1.
            long maxInputRR = 1;
            long maxRR = 1;
            foreach (KeyValuePair<long, IPnFrameData> pair in m_PnFrameDataMessageIds)
            {
                IPnFrameData frameData = pair.Value;
                if (frameData.RedundantFrameID != 0 && frameData.FrameID % 2 == 1)
                    continue;

                switch (frameData.FrameDirection)
                {
                    case InputFrameDirection:
                        // This continue moves on to the next frame, which has the same effect as
                        // the break in the output case.
                        if (maxInputRR >= frameData.DeviceLocalReductionRatio)
                            continue;
                        maxInputRR = frameData.DeviceLocalReductionRatio;
                        break;
                    case OutputFrameDirection:
                        if (maxRR < frameData.DeviceLocalReductionRatio)
                            maxRR = frameData.DeviceLocalReductionRatio;
                        break;
                }
            }

            inputFramePhases = new HashSet<long>();
            outputFramePhases = new HashSet<long>();
            foreach (KeyValuePair<long, IPnFrameData> pair in m_PnFrameDataMessageIds)
            {
                IPnFrameData frameData = pair.Value;
                if (frameData.RedundantFrameID != 0 && frameData.FrameID % 2 == 1)
                    continue;

                switch (frameData.FrameDirection)
                {
                    case InputFrameDirection:
                        FillPhasesOfFrame(inputFramePhases, frameData, maxInputRR);
                        break;
                    case OutputFrameDirection:
                        FillPhasesOfFrame(outputFramePhases, frameData, maxRR);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the frame's phase and then each later phase spaced by its reduction ratio, up to
        /// and including maxRR. Example: phase 2, ratio 4 and maxRR 16 give 2, 6, 10 and 14.
        /// </summary>
        private static void FillPhasesOfFrame(ISet<long> framePhases, IPnFrameData frameData, long maxRR)
        {
            framePhases.Add(frameData.DeviceLocalPhase);
            for (long j = frameData.DeviceLocalPhase + frameData.DeviceLocalReductionRatio; j <= maxRR; j += frameData.DeviceLocalReductionRatio)
            {
                framePhases.Add(j);
            }
        }

        private void ReadBandwidhtsProPhases(XmlReader cytatoReader, IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland, PnSyncDomainConfiguration pnSyncDomainConfiguration)
        {
            // One list collects all periods; the same list instance is later stored for every
            // controller interface submodule.
            List<ICytatoOutputBandwidthsForPhases> bandwidthsForPhases = new List<ICytatoOutputBandwidthsForPhases>();
            Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato.CytatoOutputReader.CytatoOutputBandwidthsForPhases outputBandwidthsForPhases = null;
            HashSet<long> inputFramePhases;
            HashSet<long> outputFramePhases;
            GetUsedPhases(out inputFramePhases, out outputFramePhases);
            while (cytatoReader.Read())
            {
                if (cytatoReader.NodeType == XmlNodeType.EndElement && cytatoReader.Name == "TxRxPeriodsByPhase")
                    break;

                if (cytatoReader.NodeType != XmlNodeType.Element || cytatoReader.Name != "TxRxPeriod")
                {
                    continue;
                }
                // Attributes are applied in document order: Phase starts a new entry, and End or
                // MaxPortActivity update the most recently started one, so such a value before any
                // Phase is dropped.
                while (cytatoReader.MoveToNextAttribute())
                {
                    switch (cytatoReader.Name)
                    {
                        case "Phase":
                            outputBandwidthsForPhases = new CytatoOutputBandwidthsForPhases { Phase = int.Parse(cytatoReader.Value) };
                            bandwidthsForPhases.Add(outputBandwidthsForPhases);
                            break;

                        case "End":
                            // With the IRT Flex bit set, End supplies the bandwidth and
                            // MaxPortActivity is ignored; without it, the reverse.
                            if (((int)pnSyncDomainConfiguration & IrtFlexConfigurationFlag) != IrtFlexConfigurationFlag || outputBandwidthsForPhases == null)
                                break;
                            int value = int.Parse(cytatoReader.Value);
                            // The int phase is widened to long for Contains. Example: phase 3
                            // present only among input phases, with End 5000, gives input 5000 and
                            // output 0.
                            outputBandwidthsForPhases.InputBandwidth = inputFramePhases.Contains(outputBandwidthsForPhases.Phase) ? value : 0;
                            outputBandwidthsForPhases.OutputBandwidth = outputFramePhases.Contains(outputBandwidthsForPhases.Phase) ? value : 0;
                            break;

                        case "MaxPortActivity":
                            if (((int)pnSyncDomainConfiguration & IrtFlexConfigurationFlag) == IrtFlexConfigurationFlag || outputBandwidthsForPhases == null)
                                break;
                            int maxPortActivityValue = int.Parse(cytatoReader.Value);
                            outputBandwidthsForPhases.InputBandwidth = inputFramePhases.Contains(outputBandwidthsForPhases.Phase) ? maxPortActivityValue : 0;
                            outputBandwidthsForPhases.OutputBandwidth = outputFramePhases.Contains(outputBandwidthsForPhases.Phase) ? maxPortActivityValue : 0;
                            break;
                    }
                }
            }

            // Without irtTopIsland the parsed periods are discarded.
            if (irtTopIsland != null)
            {
                foreach (IConfigBase t in irtTopIsland.Keys)
                {
                    // Only controller interface submodules receive the list, keyed by submodule
                    // name with container and station, replacing any earlier list under that name.
                    if (Common.Utility.IsProfinetControllerInterfaceSubmodule(t))
                    {
                        string submduleName = AttributeUtilities.GetSubmoduleNameWithContainerAndStation(t.CoreObject);
                        m_SyncDomain.SlcAndCytatoResults.BandwidthsForPhases[submduleName] = bandwidthsForPhases;
                    }
                }
            }
        }

        /// <summary>
        /// Consistency pass: clears LocalRxPeriodNoSyncValues and reads each Switch in full through
        /// ReadSwitch, which fills them again.
        /// </summary>
        private void ReadSwitchesForConsistency(XmlReader cytatoReader, IDictionary<int, CytatoOutputFrame> messages)
        {
            m_SyncDomain.SlcAndCytatoResults.LocalRxPeriodNoSyncValues.Clear();
            while (cytatoReader.Read())
            {
                if (cytatoReader.NodeType == XmlNodeType.EndElement && cytatoReader.Name == "Switches")
                    break;

                if (cytatoReader.NodeType != XmlNodeType.Element || cytatoReader.Name != "Switch")
                    continue;

                ReadSwitch(cytatoReader, messages);
            }
        }

        /// <summary>
        /// Stores the End value of LocalRxPeriodNoSync elements within the current Switch under its
        /// Name. A missing name returns at once without moving the reader, and an unparseable End
        /// stops reading this switch; in both cases the caller's loop continues from where the
        /// reader stands.
        /// </summary>
        private static void ReadLocalRxPeriodNoSyncForUI(XmlReader cytatoReader, IDictionary<string, long> localRxPeriodNoSyncDict)
        {
            string switchName = cytatoReader.GetAttribute("Name");
            if (string.IsNullOrEmpty(switchName))
                return;

            while (cytatoReader.Read())
            {
                if (cytatoReader.NodeType == XmlNodeType.EndElement && cytatoReader.Name == "Switch")
                    break;

                if (cytatoReader.NodeType != XmlNodeType.Element || cytatoReader.Name != "LocalRxPeriodNoSync")
                    continue;

                long value;
                if (!long.TryParse(cytatoReader.GetAttribute("End"), out value))
                    return;

                localRxPeriodNoSyncDict.Add(switchName, value);
            }
        }

        /// <summary>
        /// Builds a per-switch copy of one Msg element, taking time, locality and ports from the
        /// Msg and length, phase, ratio, sync and redundancy from the message table entry, then
        /// appends it to the frame list that ReadSwitch created for this switch.
        /// </summary>
        private void ReadMsg(XmlReader cytatoReader, string switchName, bool txLocal, int rxPortNumber, IDictionary<int, CytatoOutputFrame> messages)
        {
            CytatoOutputFrame cytatoFrame = new CytatoOutputFrame();
            string strValue = cytatoReader.GetAttribute("MsgId");
            if (!string.IsNullOrEmpty(strValue))
                cytatoFrame.FrameID = int.Parse(strValue);

            int sfId = 0;
            strValue = cytatoReader.GetAttribute("SFId");
            if (!string.IsNullOrEmpty(strValue))
                sfId = int.Parse(strValue);

            strValue = cytatoReader.GetAttribute("Time");
            if (!string.IsNullOrEmpty(strValue))
                cytatoFrame.FrameSendOffset = uint.Parse(strValue);

            strValue = cytatoReader.GetAttribute("Local");
            // bool.Parse accepts "true" or "false" in any letter case; other text throws.
            if (!string.IsNullOrEmpty(strValue) && bool.Parse(strValue))
                cytatoFrame.Local = 1;

            strValue = cytatoReader.GetAttribute("TxPorts");
            if (!string.IsNullOrEmpty(strValue))
            {
                IEnumerable<int> portNumbers = GetIntList(strValue);
                foreach (int portNumber in portNumbers)
                {
                    cytatoFrame.Ports.Add(portNumber + 1);
                }
            }

            cytatoFrame.EtherType = ProfinetEthertype;

            // A locally sent frame gets receive port 0; otherwise the 0-based port of the
            // enclosing RxPort becomes 1-based, so Nr 0 becomes 1.
            if (txLocal)
                cytatoFrame.RxPort = 0;
            else
                cytatoFrame.RxPort = rxPortNumber + 1;

            int messageId;
            // A Msg without a numeric MsgId is not stored; with one, the message table must
            // already hold that ID.
            if (!int.TryParse(strValue = cytatoReader.GetAttribute("MsgId"), out messageId))
                return;

            CytatoOutputFrame msg = messages[messageId];

            // A Msg that names a subframe takes that subframe's length and padding; if the message
            // has no subframe with that ID, or the Msg names none (SFId 0 or missing), the
            // message's own values are used.
            if (msg.Subframes != null && sfId != 0)
            {
                bool sfFound = false;
                foreach (ICytatoOutputSubframe subframe in msg.Subframes)
                {
                    if (subframe.SubframeId == sfId)
                    {
                        sfFound = true;
                        cytatoFrame.Length = subframe.Length;
                        cytatoFrame.Padding = subframe.Padding;
                        break;
                    }
                }

                if (!sfFound)
                {
                    cytatoFrame.Length = msg.Length;
                    cytatoFrame.Padding = msg.Padding;
                }
            }
            else
            {
                cytatoFrame.Length = msg.Length;
                cytatoFrame.Padding = msg.Padding;
            }

            cytatoFrame.Phase = msg.Phase;
            cytatoFrame.ReductionRatio = msg.ReductionRatio;
            cytatoFrame.SyncFrame = msg.SyncFrame;
            cytatoFrame.RedundantFrameID = msg.RedundantFrameID;
            // The subframe list is shared by reference with the message table entry, not copied.
            cytatoFrame.Subframes = msg.Subframes;
            m_SyncDomain.SlcAndCytatoResults.SDB2008FramesBlocks[switchName].Add(cytatoFrame);
        }

        /// <summary>
        /// Reads one Switch element up to its end tag, replacing this switch's frame, begin/end and
        /// phase blocks with empty ones and filling them. RxPort and TxLocal at depth 3 set the
        /// receive context used by the Msg and LineRxDelay elements that follow.
        /// </summary>
        private void ReadSwitch(XmlReader cytatoReader, IDictionary<int, CytatoOutputFrame> messages)
        {
            // Collected per 1-based receive port and stored only when the Switch end tag is
            // reached; an early return below leaves this switch without a LineRxDelay entry.
            Dictionary<int, int> delayOfAllPorts = new Dictionary<int, int>();
            string name = cytatoReader.GetAttribute("Name");
            if (string.IsNullOrEmpty(name))
                return;

            m_SyncDomain.SlcAndCytatoResults.SDB2008FramesBlocks[name] = new List<ICytatoOutputFrame>();
            m_SyncDomain.SlcAndCytatoResults.SDB2008BeginEndAssigmentBlocks[name] = new Dictionary<int, List<ICytatoOutputBeginEndAssignment>>();
            m_SyncDomain.SlcAndCytatoResults.SDB2008PhaseAssigmentBlocks[name] = new Dictionary<int, List<ICytatoOutputPhaseAssignment>>();
            int rxPortNumber = 0;
            bool txLocal = false;

            while (cytatoReader.Read())
            {
                if (cytatoReader.NodeType == XmlNodeType.EndElement && cytatoReader.Name == "Switch")
                {
                    // forward resulting LineRxDelay
                    m_SyncDomain.SlcAndCytatoResults.SDB2008MaxLineRxDelays.Add(name, delayOfAllPorts);
                    return;
                }
                if (cytatoReader.NodeType != XmlNodeType.Element)
                    continue;

                switch (cytatoReader.Name)
                {
                    case "RxPort":
                    {
                        // Only an RxPort at depth 3 changes the current port; one at another depth
                        // leaves it as it is.
                        if (cytatoReader.Depth != 3)
                            continue;

                        // A non-numeric Nr abandons the rest of the switch and leaves the reader
                        // inside it for the caller's loop.
                        if (!int.TryParse(cytatoReader.GetAttribute("Nr"), out rxPortNumber))
                            return;
                        txLocal = false;
                        break;
                    }

                    case "TxLocal":
                    {
                        if (cytatoReader.Depth != 3)
                            continue;

                        // Stays set until the next depth 3 RxPort, so every Msg in between is
                        // treated as locally sent.
                        txLocal = true;
                        break;
                    }

                    case "Msg":
                        ReadMsg(cytatoReader, name, txLocal, rxPortNumber, messages);
                        break;

                    case "RedBeginEndGroup":
                        // The call consumes the reader up to the group's end tag.
                        ReadRedBeginEndAssignment(cytatoReader, name);
                        break;

                    case "LineRxDelay":
                        int delay;
                        if (int.TryParse(cytatoReader.GetAttribute("Delay"), out delay))
                        {
                            // convert the 0-based cytato port number to a 1-based index
                            delayOfAllPorts.Add(rxPortNumber + 1, delay);
                        }
                        else
                            return;
                        break;

                    case "LocalRxPeriodNoSync":
                        long value;
                        if (!long.TryParse(cytatoReader.GetAttribute("End"), out value))
                            return;
                        // Filled here as well, so LocalRxPeriodNoSyncValues, cleared by the
                        // caller, holds the switch End values after either pass.
                        m_SyncDomain.SlcAndCytatoResults.LocalRxPeriodNoSyncValues.Add(name, value);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the attributes of a Message and then its DfpFrame children; unknown attributes are
        /// ignored, and a non-numeric value makes int.Parse throw FormatException.
        /// </summary>
        private static CytatoOutputFrame ReadMessage(XmlReader cytatoReader)
        {
            CytatoOutputFrame msg = new CytatoOutputFrame();
            // Captured before moving to the attributes because IsEmptyElement is false on an
            // attribute node; without it, an empty Message would make the loop below read on into
            // following siblings until a later Message end tag.
            bool isNotEmpty = !cytatoReader.IsEmptyElement;
            while (cytatoReader.MoveToNextAttribute())
            {
                switch (cytatoReader.Name)
                {
                    case "MsgId":
                        msg.FrameID = int.Parse(cytatoReader.Value);
                        break;

                    case "RedundantMsgId":
                        msg.RedundantFrameID = int.Parse(cytatoReader.Value);
                        break;

                    case "Reduction":
                        msg.ReductionRatio = int.Parse(cytatoReader.Value);
                        break;

                    case "Phase":
                        msg.Phase = int.Parse(cytatoReader.Value);
                        break;

                    case "Sync":
                        msg.SyncFrame = int.Parse(cytatoReader.Value);
                        break;

                    case "Length":
                        msg.Length = int.Parse(cytatoReader.Value);
                        break;

                    case "Padding":
                        msg.Padding = int.Parse(cytatoReader.Value);
                        break;
                }
            }

            if (isNotEmpty)
            {
                // Only DfpFrame children are read, in document order, so Subframes[0] is the first
                // DfpFrame.
                while (cytatoReader.Read())
                {
                    if (cytatoReader.NodeType == XmlNodeType.EndElement && cytatoReader.Name == "Message")
                        break;
                    if(cytatoReader.NodeType != XmlNodeType.Element || cytatoReader.Name != "DfpFrame")
                        continue;

                    CytatoOutputSubframe subframe = ReadDfpFrame(cytatoReader);
                    if (msg.Subframes == null)
                    {
                        msg.Subframes = new List<ICytatoOutputSubframe>();
                    }
                    msg.Subframes.Add(subframe);

                }
            }
            return msg;
        }

        /// <summary>
        /// All three attributes are required: a missing one gives null to int.Parse, which throws
        /// ArgumentNullException.
        /// </summary>
        private static CytatoOutputSubframe ReadDfpFrame(XmlReader cytatoReader)
        {
            CytatoOutputSubframe msg = new CytatoOutputSubframe();
            string value = cytatoReader.GetAttribute("SFId");
            msg.SubframeId = int.Parse(value);
            value = cytatoReader.GetAttribute("Length");
            msg.Length = int.Parse(value);
            value = cytatoReader.GetAttribute("Padding");
            msg.Padding = int.Parse(value);
            return msg;
        }

        /// <summary>
        /// Reads the Port, RxPeriodGroup and TxPeriodGroup elements of one RedBeginEndGroup into
        /// per-port maps keyed by 0-based port and then by period group (begin/end) or phase (phase
        /// assignments). It fills unassigned phase directions and appends the entries under 1-based
        /// ports to this device's blocks.
        /// </summary>
        private void ReadRedBeginEndAssignment(XmlReader cytatoReader, string deviceName)
        {
            Dictionary<int, Dictionary<int, ICytatoOutputBeginEndAssignment>> beginEndAssignmentsOfAllPorts = new Dictionary<int, Dictionary<int, ICytatoOutputBeginEndAssignment>>();
            Dictionary<int, Dictionary<int, ICytatoOutputPhaseAssignment>> phaseAssignmentsOfAllPorts = new Dictionary<int, Dictionary<int, ICytatoOutputPhaseAssignment>>();
            int portNumber = 0;
            // Read again on each call with the same attribute and default as in ReadOutputXml.
            bool hasDomainIRTFlex = (SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<byte>(PnSyncDomainConfigurationAttribute, new AttributeAccessCode(), (byte)0) & IrtFlexConfigurationFlag) == IrtFlexConfigurationFlag;

            while (cytatoReader.Read())
            {
                if (cytatoReader.NodeType == XmlNodeType.EndElement && cytatoReader.Name == "RedBeginEndGroup")
                    break;

                if (cytatoReader.NodeType != XmlNodeType.Element)
                    continue;

                switch (cytatoReader.Name)
                {
                    case "Port":
                    {
                        // Period groups after this Port belong to it, and those before any Port go
                        // to port 0; a non-numeric Nr returns before anything read so far is
                        // stored.
                        if (!int.TryParse(cytatoReader.GetAttribute("Nr"), out portNumber))
                            return;
                        break;
                    }

                    case "RxPeriodGroup":
                        ReadRxPeriodGroup(cytatoReader, beginEndAssignmentsOfAllPorts, portNumber, phaseAssignmentsOfAllPorts);
                        break;

                    case "TxPeriodGroup":
                        ReadTxPeriodGroup(hasDomainIRTFlex, cytatoReader, beginEndAssignmentsOfAllPorts, portNumber, phaseAssignmentsOfAllPorts);
                        break;
                }
            }

            foreach (KeyValuePair<int, Dictionary<int, ICytatoOutputBeginEndAssignment>> beginEndAssignment in beginEndAssignmentsOfAllPorts)
            {
                m_SyncDomain.SlcAndCytatoResults.SDB2008BeginEndAssigmentBlocks[deviceName].Add( // convert the 0-based port numbers to 1-based indices
                    beginEndAssignment.Key + 1, new List<ICytatoOutputBeginEndAssignment>());
                foreach (ICytatoOutputBeginEndAssignment outputBeginEndAssignment in beginEndAssignment.Value.Values)
                {
                    m_SyncDomain.SlcAndCytatoResults.SDB2008BeginEndAssigmentBlocks[deviceName][beginEndAssignment.Key + 1].Add(outputBeginEndAssignment);
                }
            }

            // Runs before the copy below, so that no stored phase assignment of this group still
            // holds -1 in either direction.
            ReferenceDummyAssignments(phaseAssignmentsOfAllPorts);

            foreach (KeyValuePair<int, Dictionary<int, ICytatoOutputPhaseAssignment>> phaseAssignment in phaseAssignmentsOfAllPorts)
            {
                m_SyncDomain.SlcAndCytatoResults.SDB2008PhaseAssigmentBlocks[deviceName].Add( // convert the 0-based port numbers to 1-based indices
                    phaseAssignment.Key + 1, new List<ICytatoOutputPhaseAssignment>());
                foreach (ICytatoOutputPhaseAssignment outputPhaseAssignment in phaseAssignment.Value.Values)
                {
                    m_SyncDomain.SlcAndCytatoResults.SDB2008PhaseAssigmentBlocks[deviceName][phaseAssignment.Key + 1].Add(outputPhaseAssignment);
                }
            }
        }

        /// <summary>
        /// For each port, phases with no RX (or TX) period group get one more than the highest
        /// group number assigned in that direction on that port. Example: RX groups 0 and 2 on
        /// phases 1 and 2, with phase 3 only in TX, give phase 3 the RX values 3. If no phase of a
        /// port has an RX group, the maximum stays -1 and the dummy value is 0.
        /// </summary>
        private static void ReferenceDummyAssignments(Dictionary<int, Dictionary<int, ICytatoOutputPhaseAssignment>> phaseAssignmentsOfAllPorts)
        {
            foreach (var allPortsWithPhaseAssignment in phaseAssignmentsOfAllPorts)
            {
                int maxRxPhaseValue = -1;
                int maxTxPhaseValue = -1;
                List<int> dummyRxPhases = new List<int>();
                List<int> dummyTxPhases = new List<int>();

                foreach (var phasePair in allPortsWithPhaseAssignment.Value)
                {
                    int phaseIndex = phasePair.Key;
                    ICytatoOutputPhaseAssignment phaseAssignment = phasePair.Value;
                    // Only the orange begin is checked, because the period-group readers set all
                    // three fields of a direction together.
                    if (phaseAssignment.RX_OrangeBegin > maxRxPhaseValue)
                        maxRxPhaseValue = phaseAssignment.RX_OrangeBegin;

                    if (phaseAssignment.TX_OrangeBegin > maxTxPhaseValue)
                        maxTxPhaseValue = phaseAssignment.TX_OrangeBegin;

                    if (phaseAssignment.RX_OrangeBegin == -1)
                        dummyRxPhases.Add(phaseIndex);

                    if (phaseAssignment.TX_OrangeBegin == -1)
                        dummyTxPhases.Add(phaseIndex);
                }

                maxTxPhaseValue++;
                maxRxPhaseValue++;

                for (int i = 0; i < dummyRxPhases.Count; i++)
                {
                    // The cast holds because only the period-group readers fill these
                    // dictionaries, and they always store CytatoOutputPhaseAssignment.
                    CytatoOutputPhaseAssignment assignment = (CytatoOutputPhaseAssignment)allPortsWithPhaseAssignment.Value[dummyRxPhases[i]];
                    assignment.RX_OrangeBegin = maxRxPhaseValue;
                    assignment.RX_ReservedBegin = maxRxPhaseValue;
                    assignment.RX_ReservedEnd = maxRxPhaseValue;
                }
                for (int i = 0; i < dummyTxPhases.Count; i++)
                {
                    CytatoOutputPhaseAssignment assignment = (CytatoOutputPhaseAssignment)allPortsWithPhaseAssignment.Value[dummyTxPhases[i]];
                    assignment.TX_OrangeBegin = maxTxPhaseValue;
                    assignment.TX_ReservedBegin = maxTxPhaseValue;
                    assignment.TX_ReservedEnd = maxTxPhaseValue;
                }
            }
        }

        /// <summary>
        /// Records one TxPeriodGroup for the current port: the group's start and end in the
        /// begin/end entry keyed by its Nr, and the group number in the TX fields of each phase it
        /// lists.
        /// </summary>
        private void ReadTxPeriodGroup(bool hasDomainIRTFlex, XmlReader cytatoReader, IDictionary<int, Dictionary<int, ICytatoOutputBeginEndAssignment>> beginEndAssignmentsOfAllPorts, int portNumber, IDictionary<int, Dictionary<int, ICytatoOutputPhaseAssignment>> phaseAssignmentsOfAllPorts)
        {
            Dictionary<int, ICytatoOutputBeginEndAssignment> beginEndAssignmentsOfPorts;
            Dictionary<int, ICytatoOutputPhaseAssignment> phaseAssignmentOfPorts;
            CytatoOutputBeginEndAssignment cytatoBeginEndAssignment;
            Dictionary<int, ICytatoOutputBeginEndAssignment> inner;
            // The two per-port maps are always created together, so when the begin/end map has the
            // port, the phase map has it too.
            if (beginEndAssignmentsOfAllPorts.TryGetValue(portNumber, out inner))
            {
                beginEndAssignmentsOfPorts = inner;
                phaseAssignmentOfPorts = phaseAssignmentsOfAllPorts[portNumber];
            }
            else
            {
                beginEndAssignmentsOfPorts = new Dictionary<int, ICytatoOutputBeginEndAssignment>();
                beginEndAssignmentsOfAllPorts.Add(portNumber, beginEndAssignmentsOfPorts);
                phaseAssignmentOfPorts = new Dictionary<int, ICytatoOutputPhaseAssignment>();
                phaseAssignmentsOfAllPorts.Add(portNumber, phaseAssignmentOfPorts);
            }

            string strValue = cytatoReader.GetAttribute("Nr");
            // Nr is required; a missing or non-numeric value throws.
            int periodGroupNumber = int.Parse(strValue);

            ICytatoOutputBeginEndAssignment innerBeginEndAssignment;
            if (!beginEndAssignmentsOfPorts.TryGetValue(periodGroupNumber, out innerBeginEndAssignment))
            {
                cytatoBeginEndAssignment = new CytatoOutputBeginEndAssignment();
                beginEndAssignmentsOfPorts.Add(periodGroupNumber, cytatoBeginEndAssignment);
            }
            else
            {
                // An RX group with the same Nr on this port shares this entry; the cast holds
                // because only the period-group readers add entries, always of this class.
                cytatoBeginEndAssignment = (CytatoOutputBeginEndAssignment)innerBeginEndAssignment;
            }

            strValue = cytatoReader.GetAttribute("Start");
            if (!string.IsNullOrEmpty(strValue))
            {
                uint startTime = uint.Parse(strValue);
                cytatoBeginEndAssignment.TX_RedPeriodBegin = startTime;
            }

            strValue = cytatoReader.GetAttribute("End");
            if (!string.IsNullOrEmpty(strValue))
            {
                uint endTime = uint.Parse(strValue);
                // End marks where the orange period begins; the red/orange end is either that same
                // time or, with IRT Flex, the domain's reserved IRT bandwidth cast to uint.
                cytatoBeginEndAssignment.TX_OrangePeriodBegin = endTime;

                if (hasDomainIRTFlex) // use maximum irt domain bandwidth with IRTFlex
                    cytatoBeginEndAssignment.TX_RedOrangePeriodEnd = (uint)SyncDomain.ReservedIrtBandwidth;
                else
                    cytatoBeginEndAssignment.TX_RedOrangePeriodEnd = endTime;
            }

            strValue = cytatoReader.GetAttribute("Phase");
            // Without Phase the group keeps its times but assigns no phases.
            if (string.IsNullOrEmpty(strValue))
                return;

            IEnumerable<int> phaseValues = GetIntList(strValue);
            foreach (int phaseValue in phaseValues)
            {
                ICytatoOutputPhaseAssignment innerPhaseAssignment;
                CytatoOutputPhaseAssignment cytatoCytatoOutputPhaseAssignment;
                if (!phaseAssignmentOfPorts.TryGetValue(phaseValue, out innerPhaseAssignment))
                {
                    cytatoCytatoOutputPhaseAssignment = new CytatoOutputPhaseAssignment();
                    cytatoCytatoOutputPhaseAssignment.Phase = phaseValue;
                    phaseAssignmentOfPorts.Add(phaseValue, cytatoCytatoOutputPhaseAssignment);
                }
                else
                {
                    cytatoCytatoOutputPhaseAssignment = (CytatoOutputPhaseAssignment)innerPhaseAssignment;
                }

                // A phase listed in several TX groups keeps the group read last.
                cytatoCytatoOutputPhaseAssignment.TX_OrangeBegin = periodGroupNumber;
                cytatoCytatoOutputPhaseAssignment.TX_ReservedBegin = periodGroupNumber;
                cytatoCytatoOutputPhaseAssignment.TX_ReservedEnd = periodGroupNumber;
            }
        }

        /// <summary>
        /// RX counterpart of ReadTxPeriodGroup; it differs only in writing RX fields and in always
        /// ending the red/orange period at End, with no IRT Flex case.
        /// </summary>
        private static void ReadRxPeriodGroup(XmlReader cytatoReader, IDictionary<int, Dictionary<int, ICytatoOutputBeginEndAssignment>> beginEndAssignmentsOfAllPorts, int portNumber, IDictionary<int, Dictionary<int, ICytatoOutputPhaseAssignment>> phaseAssignmentsOfAllPorts)
        {
            Dictionary<int, ICytatoOutputBeginEndAssignment> beginEndAssignmentsOfPorts;
            Dictionary<int, ICytatoOutputPhaseAssignment> phaseAssignmentOfPorts;
            CytatoOutputBeginEndAssignment cytatoBeginEndAssignment;
            Dictionary<int, ICytatoOutputBeginEndAssignment> inner;
            if (beginEndAssignmentsOfAllPorts.TryGetValue(portNumber, out inner))
            {
                beginEndAssignmentsOfPorts = inner;
                phaseAssignmentOfPorts = phaseAssignmentsOfAllPorts[portNumber];
            }
            else
            {
                beginEndAssignmentsOfPorts = new Dictionary<int, ICytatoOutputBeginEndAssignment>();
                beginEndAssignmentsOfAllPorts.Add(portNumber, beginEndAssignmentsOfPorts);
                phaseAssignmentOfPorts = new Dictionary<int, ICytatoOutputPhaseAssignment>();
                phaseAssignmentsOfAllPorts.Add(portNumber, phaseAssignmentOfPorts);
            }

            string strValue = cytatoReader.GetAttribute("Nr");
            int periodGroupNumber = int.Parse(strValue);

            ICytatoOutputBeginEndAssignment innerBeginEndAssignment;
            if (!beginEndAssignmentsOfPorts.TryGetValue(periodGroupNumber, out innerBeginEndAssignment))
            {
                cytatoBeginEndAssignment = new CytatoOutputBeginEndAssignment();
                beginEndAssignmentsOfPorts.Add(periodGroupNumber, cytatoBeginEndAssignment);
            }
            else
            {
                cytatoBeginEndAssignment = (CytatoOutputBeginEndAssignment)innerBeginEndAssignment;
            }

            strValue = cytatoReader.GetAttribute("Start");
            if (!string.IsNullOrEmpty(strValue))
            {
                uint startTime = uint.Parse(strValue);
                cytatoBeginEndAssignment.RX_RedPeriodBegin = startTime;
            }

            strValue = cytatoReader.GetAttribute("End");
            if (!string.IsNullOrEmpty(strValue))
            {
                uint endTime = uint.Parse(strValue);
                cytatoBeginEndAssignment.RX_OrangePeriodBegin = endTime;
                cytatoBeginEndAssignment.RX_RedOrangePeriodEnd = endTime;
            }

            strValue = cytatoReader.GetAttribute("Phase");
            if (string.IsNullOrEmpty(strValue))
                return;

            IEnumerable<int> phaseValues = GetIntList(strValue);
            foreach (int phaseValue in phaseValues)
            {
                ICytatoOutputPhaseAssignment innerPhaseAssignment;
                CytatoOutputPhaseAssignment cytatoCytatoOutputPhaseAssignment;
                if (!phaseAssignmentOfPorts.TryGetValue(phaseValue, out innerPhaseAssignment))
                {
                    cytatoCytatoOutputPhaseAssignment = new CytatoOutputPhaseAssignment();
                    cytatoCytatoOutputPhaseAssignment.Phase = phaseValue;
                    phaseAssignmentOfPorts.Add(phaseValue, cytatoCytatoOutputPhaseAssignment);
                }
                else
                {
                    cytatoCytatoOutputPhaseAssignment = (CytatoOutputPhaseAssignment)innerPhaseAssignment;
                }

                // As for TX, the last RX group that lists a phase wins.
                cytatoCytatoOutputPhaseAssignment.RX_OrangeBegin = periodGroupNumber;
                cytatoCytatoOutputPhaseAssignment.RX_ReservedBegin = periodGroupNumber;
                cytatoCytatoOutputPhaseAssignment.RX_ReservedEnd = periodGroupNumber;
            }
        }

        /// <summary>
        /// Splits a comma-separated list and parses each part: "0,2,5" gives 0, 2 and 5, while an
        /// empty part such as in "1,,2" throws FormatException.
        /// </summary>
        private static IEnumerable<int> GetIntList(string intListString)
        {
            List<int> intList = new List<int>(16);
            string[] phaseValueStrings = intListString.Split(',');
            foreach (string phaseValueString in phaseValueStrings)
            {
                intList.Add(int.Parse(phaseValueString));
            }

            return intList;
        }

        /// <summary>
        /// Maps a notice id to a message key and parameters and returns whether it is an error. The
        /// ids for an unreachable switch, an illegal reduction value and an exceeded maximum line
        /// receive delay return true, and warnings return false. A bottleneck notice whose text
        /// contains "redundant routing failed" has resultId set to None, so the caller drops it.
        /// Unlisted ids leave messageId and parameters unchanged.
        /// </summary>
        private bool ProcessErrorResults(string switchName, string portNumber, string resultText, ref CytatoResultId resultId, ref string messageId, ref string[] parameters)
        {
            bool returnValue = false;

            switch (resultId)
            {
                case CytatoResultId.ErrorSwitchNotreachable:
                    string controllerName = string.Empty;
                    // Without a sync master the controller parameter stays empty.
                    if (SyncDomain.SyncMaster != null)
                    {
                        controllerName = AttributeUtilities.GetSubmoduleNameWithContainer(SyncDomain.SyncMaster.CoreObject);
                    }

                    messageId = "CC_ERROR_CYTATO_SWITCH_NOT_REACHABLE";
                    parameters = new[] { controllerName, switchName };

                    returnValue = true;
                    break;

                case CytatoResultId.WarningErtec400SyncProblem:
                    messageId = "CC_WARNING_CYTATO_ERTEC400_SYNC_PROB";
                    parameters = new[] { portNumber, switchName };
                    break;

                case CytatoResultId.WarningPortBottleneck:

                    if (resultText.Contains("redundant routing failed"))
                    {
                        resultId = CytatoResultId.None;
                    }
                    else
                    {
                        messageId = "CC_WARNING_CYTATO_PORT_BOTNCK";
                        parameters = new[] { portNumber, switchName };
                    }

                    break;

                case CytatoResultId.WarningSwitchBottleneck:
                    if (resultText.Contains("redundant routing failed"))
                    {
                        resultId = CytatoResultId.None;
                    }
                    else
                    {
                        messageId = "CC_WARNING_CYTATO_SWITCH_BOTNCK";
                        parameters = new[] { switchName };
                    }

                    break;

                case CytatoResultId.ErrorIllegalReductionValue:
                    returnValue = true;
                    break;

                case CytatoResultId.MaxLineRxDelayExceeded:
                    messageId = "CC_ERROR_CYTATO_MAXLINERXDELAY_EXCEEDED";
                    // The parameter is the domain name, not the switch or port named in the
                    // notice.
                    parameters = new[] { m_SyncDomain.Name };
                    returnValue = true;
                    break;
            }

            return returnValue;
        }
        #endregion
    }
}
