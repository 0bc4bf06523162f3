/*
 * Builds the XML input document for an IRT planning run over one sync domain and returns it as
 * UTF-8 bytes, reporting failures through a result object. Write checks the sync masters, then
 * emits in fixed order the debug flags, global settings copied from sync domain attributes, the
 * distinct switch types, the switch and link topology, and the messages; the run mode decides
 * which elements appear. The switch-type and link lists are refilled on each call:
 * WriteSwitchTypes groups and names the types that WriteSwitch later looks up, and WriteLinks uses
 * the link list to write each cable once. Helpers signal errors by changing the shared result
 * object, and Write then returns without bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.MrpiDevice;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using PnSecurityHelper = Siemens.Welrator.HwConfiguration.PNFunctions._Helper.SecurityClass23Helper;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
    /// <summary>
    /// Holds one sync domain and one helper for its lifetime. Each call to Write clears the
    /// switch-type and link lists first, so one instance can produce several input documents in a
    /// row. The caller's two dictionaries are filled as side effects of a single call.
    /// </summary>
    internal class CytatoInputWriter
    {
        #region private member
        /// <summary>
        /// Source of every domain-wide value written: the sync masters, participants, red-shift and
        /// fast-IO flags, the send clock factor and the string attributes copied into Globals.
        /// WriteGlobals also writes MaxReductionRatio back into its SlcAndCytatoResults.
        /// </summary>
        private readonly AcfSyncDomain m_SyncDomain;
        /// <summary>
        /// Distinct switch types in order of first appearance among the island keys.
        /// CreateSwitchType fills it and WriteSwitchTypes gives each entry its name. WriteSwitch
        /// reads it back through GetSwitchType, so it must be filled before the topology is
        /// written.
        /// </summary>
        private readonly List<SwitchType> m_SwitchTypes;
        /// <summary>
        /// Links already written in the current call. Lookups use Link.Equals, which treats a link
        /// and its reverse as equal, so a cable seen from both of its ports is written once.
        /// </summary>
        private readonly List<Link> m_Links;
        /// <summary>
        /// Supplies FramePreamble and StartTime, which only the SecondRun mode writes into Globals.
        /// </summary>
        private readonly CytatoHelper m_CytatoHelper;
        #endregion

        #region private properties
        private AcfSyncDomain SyncDomain
        {
            get
            {
                return m_SyncDomain;
            }
        }

        /// <summary>
        /// Written as RedShiftTxOffset: 0 when the sync domain does not support red shift,
        /// otherwise the fixed value 8690.
        /// </summary>
        private int CytatoYellow
        {
            get
            {
                if (!SyncDomain.RedShiftSupported)
                {
                    return 0;
                }
                return 8690;
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public CytatoInputWriter(AcfSyncDomain syncDomain, CytatoHelper cytatoHelper)
        {
            m_SyncDomain = syncDomain;
            // Both lists start empty here and are cleared again at the start of each Write, so
            // entries from a previous run never affect the switch names or the link deduplication.
            m_SwitchTypes = new List<SwitchType>();
            m_Links = new List<Link>();
            m_CytatoHelper = cytatoHelper;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Write.
        /// </summary>
        public CytatoHelper.CytatoResult Write(IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland, AcfSyncDomain.CytatoAndSlcRunMode mode, Dictionary<long, IPnFrameData> pnFrameDataMessageIds, IDictionary<string, IConfigBase> interfacesOfSwitchNames, out byte[] inputXml)
        {
            // Stays null on every early return, so a caller must check the result type before it
            // reads the bytes.
            inputXml = null;
            // If the sync master is missing, duplicated or outside the island, the precondition
            // result is returned unchanged and no XML is started.
            CytatoHelper.CytatoResult result = CheckPreconditions(irtTopIsland);
            if (result.ResultType != CytatoConstants.CytatoResultType.Successful)
            {
                return result;
            }
            // Without this clearing, switch types from an earlier call would shift the numbering
            // of Switch1, Switch2 and so on, and earlier links would suppress links that should be
            // written.
            m_SwitchTypes.Clear();
            m_Links.Clear();
            // The writer encodes UTF-8 into an in-memory stream. The finished text is read back
            // from that same stream below, before the writer is disposed.
            using (XmlTextWriter inputXmlWriter = new XmlTextWriter(new System.IO.MemoryStream(), Encoding.UTF8))
            {
                inputXmlWriter.Formatting = Formatting.Indented;
                inputXmlWriter.WriteStartDocument();
                // The root element name depends on the mode: PrepRun gives IRT_PreplanningInput,
                // and every other mode gives IRT_PlanningInput.
                string strStartElement = (mode == AcfSyncDomain.CytatoAndSlcRunMode.PrepRun) ? "IRT_PreplanningInput" : "IRT_PlanningInput";
                inputXmlWriter.WriteStartElement(strStartElement);
                // The root always carries the fixed Name "1". Description takes the project name,
                // or the environment root's name as a fallback.
                inputXmlWriter.WriteAttributeString("Name", "1");
                inputXmlWriter.WriteAttributeString("Description", GetProjectName());
                WriteDebugInfo(inputXmlWriter);
                WriteGlobals(irtTopIsland, mode, inputXmlWriter);
                // This call must precede WriteTopology, because it assigns the switch type names
                // that each Switch element refers to in its Type attribute.
                WriteSwitchTypes(irtTopIsland, mode, inputXmlWriter);
                // The result is an object shared with the helper. WriteSwitch sets SystemError on
                // it when an interface has no switch type, which the check below then reports.
                WriteTopology(irtTopIsland, interfacesOfSwitchNames, mode, result, inputXmlWriter);
                if (result.ResultType != CytatoConstants.CytatoResultType.Successful)
                {
                    inputXmlWriter.Close();
                    return result;
                }
                // WriteMessages always sets the result type itself. NoMessagesToSend is not
                // Successful, so an island without any message also returns early, and inputXml
                // stays null.
                WriteMessages(irtTopIsland, result, mode, inputXmlWriter, pnFrameDataMessageIds);
                if (result.ResultType != CytatoConstants.CytatoResultType.Successful)
                {
                    inputXmlWriter.Close();
                    return result;
                }
                inputXmlWriter.WriteEndElement();
                // An empty XML comment follows the closed root element, just before the document
                // end.
                inputXmlWriter.WriteComment(String.Empty);
                inputXmlWriter.WriteEndDocument();
                inputXmlWriter.Flush();
                // The writer has left the stream positioned at its end. Flushing first and then
                // rewinding lets the reader see the whole document.
                inputXmlWriter.BaseStream.Position = 0;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(inputXmlWriter.BaseStream, Encoding.UTF8, false))
                {
                    // The text read back is encoded again to UTF-8, giving the byte array handed
                    // to the caller.
                    inputXml = Encoding.UTF8.GetBytes(sr.ReadToEnd().ToCharArray());
                }
            }
            return result;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Check Preconditions.
        /// </summary>
        private CytatoHelper.CytatoResult CheckPreconditions(IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland)
        {
            // The checks run in order and only the first failure is recorded: no primary sync
            // master, more than one primary, more than one secondary, or a primary that is not a
            // key of the island. Each error carries a message ID and one parameter. The first
            // three use the domain name, and the last uses the submodule name of the sync master.
            CytatoHelper.CytatoResult result = new CytatoHelper.CytatoResult(CytatoConstants.CytatoResultType.Successful, string.Empty);

            IConfigBase syncMasterInterface = SyncDomain.SyncMaster;
            if (syncMasterInterface == null)
            {
                result.ResultType = CytatoConstants.CytatoResultType.AlgorithmError;
                result.MessageId = "CC_ERROR_NO_SYNC_MASTER";
                result.MessageParameters = new[] { SyncDomain.DomainName };  
            }
            else if (DomainManagementUtility.GetNumberOfSyncMastersInSyncDomain(SyncDomain.ConfigObject) > 1)
            {
                result.ResultType = CytatoConstants.CytatoResultType.AlgorithmError;
                result.MessageId = "CC_ERROR_SYNC_MASTER_COUNT";
                result.MessageParameters = new[] { SyncDomain.DomainName };
            }
            else if (DomainManagementUtility.GetNumberOfSecondarySyncMastersInSyncDomain(SyncDomain.ConfigObject) > 1)
            {
                result.ResultType = CytatoConstants.CytatoResultType.AlgorithmError;
                result.MessageId = "CC_ERROR_SYNC_MASTER_COUNT";
                result.MessageParameters = new[] { SyncDomain.DomainName };
            }
            else if (!irtTopIsland.ContainsKey(syncMasterInterface))
            {
                result.ResultType = CytatoConstants.CytatoResultType.AlgorithmError;
                result.MessageId = "CC_ERROR_SYNC_MASTER_IS_NOT_COMPRISED";
                result.MessageParameters = new[] { AttributeUtilities.GetSubmoduleNameWithContainer(syncMasterInterface.CoreObject) };
            }
            return result;
        }

        /// <summary>
        /// Write debug info.
        /// </summary>
        private void WriteDebugInfo(XmlWriter inputXmlWriter)
        {
            // The eleven Show flags are constant, all "true", and do not depend on the mode or on
            // the domain.
            inputXmlWriter.WriteStartElement("DebugInfo");
            inputXmlWriter.WriteElementString("ShowDuration", "true");
            inputXmlWriter.WriteElementString("ShowRxPort", "true");
            inputXmlWriter.WriteElementString("ShowTxPort", "true");
            inputXmlWriter.WriteElementString("ShowLocalPeriod", "true");
            inputXmlWriter.WriteElementString("ShowRxPeriod", "true");
            inputXmlWriter.WriteElementString("ShowTxPeriod", "true");
            inputXmlWriter.WriteElementString("ShowTxRxPeriod", "true");
            inputXmlWriter.WriteElementString("ShowPortSummary", "true");
            inputXmlWriter.WriteElementString("ShowSwitchSummary", "true");
            inputXmlWriter.WriteElementString("ShowPhaseSummary", "true");
            inputXmlWriter.WriteElementString("ShowPathSummary", "true");
            inputXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Write globals.
        /// </summary>
        private void WriteGlobals(IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland, AcfSyncDomain.CytatoAndSlcRunMode mode, XmlWriter inputXmlWriter)
        {
            inputXmlWriter.WriteStartElement("Globals");
            // One access code serves every attribute read in this method. The first read uses it
            // directly, and each later read passes GetNew().
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();

            // The attribute is copied verbatim as text. When it is absent, the default empty
            // string yields an empty ByteLengthFactor element rather than no element. The other
            // Cytato attributes below follow the same pattern.
            string faktorAttribute = SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnCytatoByteLengthFactor", attrAccessCode, string.Empty);
            inputXmlWriter.WriteElementString("ByteLengthFactor", faktorAttribute);
            // FramePreamble and StartTime appear only in SecondRun, and they come from the helper,
            // not from the domain attributes.
            if (mode == AcfSyncDomain.CytatoAndSlcRunMode.SecondRun)
            {
                inputXmlWriter.WriteElementString("FramePreamble", m_CytatoHelper.FramePreamble.ToString());
            }
            // FrameHeader is 20 when the debug setting enables the VLAN tag for RTC3, otherwise
            // 16. The byte casts change only the type being formatted, not the text.
            inputXmlWriter.WriteElementString("FrameHeader", NetworkDebugSettings.IsVLANTagEnabledForRTC3(SyncDomain.ConfigObject.CoreObject) ? ((byte)20).ToString() : ((byte)16).ToString());
            inputXmlWriter.WriteElementString("FrameTrailer", ((byte)8).ToString());
            if (mode == AcfSyncDomain.CytatoAndSlcRunMode.SecondRun)
            {
                inputXmlWriter.WriteElementString("StartTime", m_CytatoHelper.StartTime.ToString());
            }
            // RedShift and RedShiftTxOffset both follow RedShiftSupported. A supported domain gets
            // "true" and 8690, and any other domain gets "false" and 0.
            inputXmlWriter.WriteElementString("RedShift", SyncDomain.RedShiftSupported == true ? "true" : "false");
            inputXmlWriter.WriteElementString("RedShiftTxOffset", CytatoYellow.ToString());
            faktorAttribute = SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnCytatoMaxTimeLag", attrAccessCode.GetNew(), string.Empty);
            inputXmlWriter.WriteElementString("MaxTimeLag", faktorAttribute);
            faktorAttribute = SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnCytatoMinInterLsduGap", attrAccessCode.GetNew(), string.Empty);
            inputXmlWriter.WriteElementString("MinInterLsduGap", faktorAttribute);
            faktorAttribute = SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnCytatoStartAlignedBorder", attrAccessCode.GetNew(), string.Empty);
            inputXmlWriter.WriteElementString("StartAlignedBorder", faktorAttribute);
            faktorAttribute = SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnCytatoAdaptTimeLag", attrAccessCode.GetNew(), string.Empty);
            inputXmlWriter.WriteElementString("AdaptTimeLag", faktorAttribute);
            faktorAttribute = SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnCytatoShortestPaths", attrAccessCode.GetNew(), string.Empty);
            inputXmlWriter.WriteElementString("ShortestPaths", faktorAttribute);
            // SendSyncLast is written only for fast-IO domains. It is omitted otherwise, never
            // written as false.
            if (SyncDomain.IsFastIoSupported)
            {
                inputXmlWriter.WriteElementString("SendSyncLast", "true");
            }
            faktorAttribute = SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnCytatoShareEdges", attrAccessCode.GetNew(), string.Empty);
            inputXmlWriter.WriteElementString("ShareEdges", faktorAttribute);

            // The same comma-separated list goes into both Reductions and MaxPhases. Computing it
            // also stores MaxReductionRatio on the sync domain, so every Globals write updates
            // that value.
            string reductions = GetUsedReductionsOfIRTTopIsland(irtTopIsland);
            inputXmlWriter.WriteElementString("Reductions", reductions);
            inputXmlWriter.WriteElementString("MaxPhases", reductions);

            faktorAttribute = SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnCytatoAdditionalLinkDelay", attrAccessCode.GetNew(), string.Empty);
            inputXmlWriter.WriteElementString("AdditionalLinkDelay", faktorAttribute);
            // The value is the send clock factor times 31250, with a factor of 0 treated as 32.
            // For example, factor 16 gives 500000.
            inputXmlWriter.WriteElementString("MaxTxRxTime", CalculateMaxTxRxTime().ToString());
            inputXmlWriter.WriteElementString("FrameMinDataLength", 40.ToString());
            // UseOldFso is emitted only in SecondRun and only when the advanced startup mode is
            // inactive.
            if (mode == AcfSyncDomain.CytatoAndSlcRunMode.SecondRun && !SyncDomain.IsAdvancedStartupModeActive)
            {
                inputXmlWriter.WriteElementString("UseOldFso", "true");
            }
            inputXmlWriter.WriteElementString("SFFrameAppendix", 6.ToString());
            inputXmlWriter.WriteElementString("SFCRC16", 2.ToString());
            inputXmlWriter.WriteElementString("SFEndDelimiter", 2.ToString());
            inputXmlWriter.WriteElementString("ReportResourceConflicts", "true");
            // The preplanning extras, MaxSizeRED and MaxPackgroupSwitches, are appended last
            // inside Globals.
            if (mode == AcfSyncDomain.CytatoAndSlcRunMode.PrepRun)
            {
                WritePrePlanningGlobals(inputXmlWriter);
            }
            inputXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Write switch types.
        /// </summary>
        private void WriteSwitchTypes(IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland, AcfSyncDomain.CytatoAndSlcRunMode mode, XmlWriter inputXmlWriter)
        {
            inputXmlWriter.WriteStartElement("SwitchTypes");
            // Switch type names are numbered from 1, in the order the types were first created.
            int switchNumber = 1;
            // The first pass only groups the interfaces. Interfaces whose planning values compare
            // equal share one SwitchType, so the second pass writes each distinct type once.
            foreach (IConfigBase switchObject in irtTopIsland.Keys)
            {
                CreateSwitchType(switchObject);
            }
            foreach (var switchType in m_SwitchTypes)
            {
                switchType.Name = "Switch" + (switchNumber++).ToString();
                inputXmlWriter.WriteStartElement("SwitchType");
                inputXmlWriter.WriteAttributeString("Name", switchType.Name);
                // Only PrepRun writes MaxBridgeDelay, MaxBridgeDelayFFW and StartupMode.
                // MaxBridgeDelayFFW is skipped when it is 0, which happens whenever FFW is not
                // used.
                if (mode == AcfSyncDomain.CytatoAndSlcRunMode.PrepRun)
                {
                    inputXmlWriter.WriteElementString("MaxBridgeDelay", switchType.MaxBridgeDelay.ToString());
                    if (switchType.MaxBridgeDelayFFW != 0)
                    {
                        inputXmlWriter.WriteElementString("MaxBridgeDelayFFW", switchType.MaxBridgeDelayFFW.ToString());
                    }
                    inputXmlWriter.WriteElementString("StartupMode", switchType.StartupMode);
                }
                // StoreAndForward maps to "Relative", and every other forwarding mode maps to
                // "Absolute".
                inputXmlWriter.WriteElementString("ForwardingMode", switchType.ForwardingMode == PnIrtForwardingMode.StoreAndForward ? "Relative" : "Absolute");
                inputXmlWriter.WriteElementString("MaxBufferTime", switchType.MaxBufferTime.ToString());
                inputXmlWriter.WriteElementString("AdditionalLsduGap", switchType.AdditionalLsduGap.ToString());
                inputXmlWriter.WriteElementString("AdditionalReductionGap", switchType.AdditionalReductionGap.ToString());
                // Boolean ToString gives "True" or "False". Lowercasing turns these into the XML
                // words "true" and "false".
                inputXmlWriter.WriteElementString("Proxy", switchType.Proxy.ToString().ToLower(System.Threading.Thread.CurrentThread.CurrentUICulture));
                inputXmlWriter.WriteElementString("ERTEC400Sync", switchType.Ertec400Sync.ToString().ToLower(System.Threading.Thread.CurrentThread.CurrentUICulture));
                // MaxDfpFeed and PeerToPeerJitter appear in every mode except PrepRun, the reverse
                // of the PrepRun-only block above.
                if (mode != AcfSyncDomain.CytatoAndSlcRunMode.PrepRun)
                {
                    inputXmlWriter.WriteElementString("MaxDfpFeed", switchType.MaxDfpFeed.ToString());
                    inputXmlWriter.WriteElementString("PeerToPeerJitter", switchType.PeerToPeerJitter.ToString());
                }
                inputXmlWriter.WriteElementString("MaxTimeLag", switchType.MaxTimeLag.ToString());
                inputXmlWriter.WriteElementString("SFCRC16", switchType.SfCrc16.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture));
                if (mode == AcfSyncDomain.CytatoAndSlcRunMode.PrepRun)
                {
                    WritePrePlanningExForSwitchType(inputXmlWriter, switchType);
                }
                inputXmlWriter.WriteStartElement("Ports");
                foreach (var port in switchType.Ports)
                {
                    inputXmlWriter.WriteStartElement("Port");
                    // Nr is already zero-based, because AddPort subtracted one from PnPortNumber.
                    // Port number 1 is written as Nr 0, matching the FromPort and ToPort values of
                    // the links.
                    inputXmlWriter.WriteAttributeString("Nr", port.Number.ToString());
                    inputXmlWriter.WriteAttributeString("RxDelay", port.RxDelay.ToString());
                    inputXmlWriter.WriteAttributeString("TxDelay", port.TxDelay.ToString());
                    // ShortPreamble100MBitSupported is written only when true, and the FO or CU
                    // media type only in PrepRun.
                    if (mode == AcfSyncDomain.CytatoAndSlcRunMode.PrepRun)
                    {
                        if (port.ShortPreamble100MBitSupported)
                        {
                            inputXmlWriter.WriteAttributeString("ShortPreamble100MBitSupported", "true");
                        }
                        inputXmlWriter.WriteAttributeString("MediaType", port.IsFiberOptic ? "FO" : "CU");
                    }
                    inputXmlWriter.WriteEndElement();
                }
                inputXmlWriter.WriteEndElement();
                inputXmlWriter.WriteEndElement();
            }
            inputXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Write topology.
        /// </summary>
        private void WriteTopology(IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland, IDictionary<string, IConfigBase> interfacesOfSwitchNames, AcfSyncDomain.CytatoAndSlcRunMode mode, CytatoHelper.CytatoResult result, XmlWriter inputXmlWriter)
        {
            // A Switch element is written for each island key, then the links. Switches and
            // Topology are closed here, while Links is opened inside WriteLinks.
            inputXmlWriter.WriteStartElement("Topology");
            inputXmlWriter.WriteStartElement("Switches");

            foreach (IConfigBase switchObject in irtTopIsland.Keys)
            {
                WriteSwitch(inputXmlWriter, switchObject, result, mode, interfacesOfSwitchNames);
            }
            inputXmlWriter.WriteEndElement();

            WriteLinks(inputXmlWriter, irtTopIsland);
            // This closes the Links element that WriteLinks opened and left open. The next line
            // closes Topology.
            inputXmlWriter.WriteEndElement();
            inputXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Write switch.
        /// </summary>
        private void WriteSwitch(XmlWriter inputXmlWriter, IConfigBase interfaceSubmodule, CytatoHelper.CytatoResult result, AcfSyncDomain.CytatoAndSlcRunMode mode, IDictionary<string, IConfigBase> interfacesOfSwitchNames)
        {
            // The lookup succeeds only for interfaces grouped by WriteSwitchTypes. On a miss, the
            // shared result becomes SystemError with a description, and no Switch element is
            // written.
            SwitchType switchType = GetSwitchType(interfaceSubmodule);
            if (switchType == null)
            {
                result.ResultType = CytatoConstants.CytatoResultType.SystemError;
                result.Description = "SwitchType cannot be found.";
                inputXmlWriter.Flush();
                inputXmlWriter.Close();
                return;
            }
            inputXmlWriter.WriteStartElement("Switch");
            string switchName = GetSwitchName(interfaceSubmodule);
            // Records each written switch name with its interface for the caller. IDictionary.Add
            // throws on an existing key, so names must be unique within the island, and the
            // caller's dictionary must not already hold them.
            interfacesOfSwitchNames.Add(switchName, interfaceSubmodule);
            inputXmlWriter.WriteAttributeString("Name", switchName);
            inputXmlWriter.WriteAttributeString("Type", switchType.Name);
            // The layout coordinates are always 0.
            inputXmlWriter.WriteAttributeString("X", "0");
            inputXmlWriter.WriteAttributeString("Y", "0");
            // The mode-specific attributes are added to the open Switch element. PrepRun writes
            // the DFP and optional-device attributes, and every other mode writes the actual
            // bridge delay.
            if (mode == AcfSyncDomain.CytatoAndSlcRunMode.PrepRun)
            {
                WritePrePlanningExForSwitch(inputXmlWriter, interfaceSubmodule);
            }
            else
            {
                WriteSecondRunExForSwitch(inputXmlWriter, interfaceSubmodule);
            }
            inputXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Write links.
        /// </summary>
        private void WriteLinks(XmlWriter inputXmlWriter, IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland)
        {
            inputXmlWriter.WriteStartElement("Links");

            // Walks every port of every island interface and each port it is linked to. Each pair
            // becomes a Link whose ends are the interfaces owning the two ports.
            foreach (IConfigBase switchInterface in irtTopIsland.Keys)
            {
                foreach (IConfigBase portModule in NavigationUtilities.GetPortModules(switchInterface))
                {
                    foreach (IConfigBase linkedPort in portModule.LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts))
                    {
                        Link link = new Link(portModule, linkedPort);
                        // A link is written only when both interfaces are in the island and it was
                        // not yet recorded. For example, port A1 linked to port B2 is written
                        // while visiting A. Visiting B later builds B2 to A1, which equals the
                        // stored link, so it is skipped.
                        if (irtTopIsland.ContainsKey(link.From) && irtTopIsland.ContainsKey(link.To) && link.To != null && !m_Links.Contains(link))
                        {
                            m_Links.Add(link);
                            inputXmlWriter.WriteStartElement("Link");
                            // LinkDelay comes from the signal delay of the From port only. The
                            // port texts are PnPortNumber minus one.
                            inputXmlWriter.WriteAttributeString("LinkDelay", link.LinkDelay.ToString());
                            inputXmlWriter.WriteAttributeString("FromSwitch", link.FromSwitchText);
                            inputXmlWriter.WriteAttributeString("FromPort", link.FromPortText);
                            inputXmlWriter.WriteAttributeString("ToSwitch", link.ToSwitchText);
                            inputXmlWriter.WriteAttributeString("ToPort", link.ToPortText);
                            inputXmlWriter.WriteEndElement();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Write messages.
        /// </summary>
        private void WriteMessages(IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland, CytatoHelper.CytatoResult result, AcfSyncDomain.CytatoAndSlcRunMode mode, XmlWriter inputXmlWriter, System.Collections.Generic.Dictionary<long, IPnFrameData> pnFrameDataMessageIds)
        {
            // The caller's map is emptied, then filled with each written frame and with the sync
            // frames found in red. Add throws if a FrameID repeats, so FrameIDs must be unique
            // across the island.
            pnFrameDataMessageIds.Clear();

            inputXmlWriter.WriteStartElement("Messages");
            int messageCount = 0;
            // When the sync frame is in red, the sync messages come first: the primary always, and
            // the secondary when one is configured. Both count toward messageCount.
            if (SyncDomain.SyncFrameInRed)
            {
                WriteSyncMessage(irtTopIsland, inputXmlWriter, true);
                messageCount++;
                if (SyncDomain.SecondarySyncMaster != null)
                {
                    WriteSyncMessage(irtTopIsland, inputXmlWriter, false);
                    messageCount++;
                }
            }

            int maxFrameDataLength;
            // MaxFrameLength is a CommonAttribute, so nethier GSDML nor MachineTailor can modify the value.
            SyncDomain.ConfigObject.AttributeAccess.GetTypeAttribute("PnCytatoMaxFrameLength").GetValueAsInt32(out maxFrameDataLength);

            // Only the first sync frame with FrameID 128 and the first with 160 are recorded.
            // These are the IDs that WriteSyncMessage uses for the primary and secondary message.
            bool primarySyncFoundInRed = false;
            bool secondarySyncFoundInRed = false;
            //Create interface to IODevice mapping to be used again and again.
            Dictionary<int, List<int>> interfaceToIODeviceMapping = CytatoHelper.BuildInterfaceAndIODeviceMapping(
                                        SyncDomain.Participants);
            // Island keys with a null frame collection contribute no messages.
            foreach (IConfigBase sender in irtTopIsland.Keys)
            {
                ICollection<IPnFrameData> frameDataCollection = irtTopIsland[sender];
                if (frameDataCollection != null)
                {
                    // Collects the hash codes of the Ids of the IO devices under this sender's IO
                    // controller whose parent selects security class 2 or 3. A frame gets the
                    // special length limit only when its CoreId equals one of these codes.
                    IConfigObjectCollection ioDevices = NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(sender));
                    IList<int> deviceAssignedIdsWithSC23Activated = new List<int>();
                    foreach (IConfigBase ioDevice in ioDevices)
                    {
                        if (PnSecurityHelper.IsSecurityClass23Selected(ioDevice.LinkAccess.ParentObject))
                        {
                            int x = ioDevice.CoreObject.Id.GetHashCode();
                            deviceAssignedIdsWithSC23Activated.Add(x);
                        }
                    }
                    foreach (IPnFrameData frameData in frameDataCollection)
                    {
                        // Sync frames are never written as messages here, because WriteSyncMessage
                        // already wrote them. They are only recorded, and only when the sync frame
                        // is in red. Otherwise they are skipped entirely.
                        if (frameData.FrameType == (long)FrameType.SyncFrame)
                        {
                            if (SyncDomain.SyncFrameInRed)
                            {
                                if (!primarySyncFoundInRed && frameData.FrameID == 128)
                                {
                                    pnFrameDataMessageIds.Add(frameData.FrameID, frameData);
                                    primarySyncFoundInRed = true;
                                }
                                else if (!secondarySyncFoundInRed && frameData.FrameID == 160)
                                {
                                    pnFrameDataMessageIds.Add(frameData.FrameID, frameData);
                                    secondarySyncFoundInRed = true;
                                }
                            }
                        }
                        else
                        {
                            // The helper resolves the frame's real sender. A null sender skips the
                            // frame: it is neither recorded nor counted.
                            IConfigBase frameDataSender = CytatoHelper.GetSenderOfFrame(frameData, SyncDomain, sender, interfaceToIODeviceMapping);
                            if (frameDataSender != null)
                            {
                                IConfigObjectCollection receivers = CytatoHelper.GetReceiversOfFrame(frameData, SyncDomain, sender, interfaceToIODeviceMapping);
                                // The flag starts true when the sender itself is outside the
                                // island. Any receiver outside the island also sets it, and the
                                // check stops at the first one found.
                                bool receiverOutsideSyncDomain = !irtTopIsland.ContainsKey(frameDataSender);
                                foreach (IConfigBase receiver in receivers)
                                {
                                    if (!irtTopIsland.ContainsKey(receiver))
                                    {
                                        receiverOutsideSyncDomain = true;
                                        break;
                                    }
                                }
                                if (receiverOutsideSyncDomain)
                                {
                                    // A frame that crosses the island border aborts the whole
                                    // document. The result becomes AlgorithmError, the writer is
                                    // closed, and Write returns that result without bytes.
                                    result.ResultType = CytatoConstants.CytatoResultType.AlgorithmError;
                                    inputXmlWriter.Flush();
                                    inputXmlWriter.Close();
                                    return;
                                }
                                // For direct data exchange, the length is capped at
                                // PnMulticastMaxOutputLength times PnMulticastMaxSender. For
                                // example, 40 and 4 give a cap of 160, so a frame of 200 bytes is
                                // cut to 160.
                                if (PnDxUtility.ExistsDirectDataExchange(sender))
                                {
                                    int max = sender.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), -1);
                                    int senders = sender.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxSender", new AttributeAccessCode(), -1);
                                    int configSize = max * senders;
                                    if (frameData.DataLength > configSize)
                                    {
                                        // The frame's own DataLength is changed, so any later
                                        // reader of this frame sees the capped length.
                                        frameData.DataLength = configSize;
                                    }
                                }
                                else
                                {
                                    //Do not change the device size for IO-Device as those devices send multicast frames (from irt point of view) to all other devices.
                                    int frameDataLengthLimit = maxFrameDataLength;
                                    // The SC23 limit replaces the attribute limit rather than
                                    // being combined with it, so it applies whether it is larger
                                    // or smaller than that attribute value.
                                    if (deviceAssignedIdsWithSC23Activated.Contains(frameData.CoreId))
                                    {
                                        // The limit of 1464 applies to this frame only; other
                                        // frames keep the attribute value.
                                        frameDataLengthLimit = 1464;
                                    }
                                    if (frameData.DataLength > frameDataLengthLimit)
                                    {
                                        frameData.DataLength = frameDataLengthLimit;
                                    }
                                }
                                // The frame is recorded after any length capping, so the map holds
                                // frames with the lengths actually written.
                                pnFrameDataMessageIds.Add(frameData.FrameID, frameData);
                                // A DFP frame produces one message per subframe. Any other frame
                                // produces exactly one message.
                                if (frameData is IPnDfpFrameData)
                                {
                                    WriteDfpMessages(inputXmlWriter, frameData, frameDataSender, receivers);
                                }
                                else
                                {
                                    WriteMessage(inputXmlWriter, frameData, frameDataSender, receivers, mode);
                                }
                                messageCount++;
                            }
                        }
                    }
                }
            }

            inputXmlWriter.WriteEndElement();
            // messageCount includes the sync messages, so an island with only sync messages still
            // counts as Successful. A count of zero gives NoMessagesToSend.
            result.ResultType = (messageCount == 0) ? CytatoConstants.CytatoResultType.NoMessagesToSend : CytatoConstants.CytatoResultType.Successful;
        }

        /// <summary>
        /// Write DFP messages.
        /// </summary>
        private void WriteDfpMessages(XmlWriter inputXmlWriter, IPnFrameData frameData, IConfigBase sender, IBaseConfigObjectCollection receivers)
        {
            IPnDfpFrameData dfpframedata = frameData as IPnDfpFrameData;
            // Writes nothing for a frame that is not DFP, a null sender, or an empty receiver
            // list. The caller still counts the frame once.
            if (dfpframedata == null || sender == null || receivers == null || receivers.Count == 0)
            {
                return;
            }

            // Direction 1 fixes the sender and takes one receiver per subframe. Direction 0 fixes
            // receivers[0] as the receiver and steps through the senders. For any other direction,
            // both ends stay null and are written as empty switch names.
            IConfigBase inBoundSender = dfpframedata.FrameDirection == 1 ? sender : null;
            IConfigBase outBoundReceivers = dfpframedata.FrameDirection == 0 ? receivers[0] : null;

            int k = 0;
            foreach (IPnSubframeData subframedata in dfpframedata.Subframes.Values)
            {
                if (dfpframedata.FrameDirection == 0)
                {
                    // Inbound with receivers R0, R1, R2 and three subframes: k moves 0 to 1 and
                    // gives R1, then 1 to 2 and gives R2. Then k equals Count minus one, so the
                    // frame's sender sends the third subframe, and every subframe goes to R0.
                    inBoundSender = k == receivers.Count - 1 ? sender : receivers[++k];
                }
                else if (dfpframedata.FrameDirection == 1)
                {
                    // Outbound, subframe i goes to receivers[i] in order, so the subframe order
                    // must match the receiver order.
                    outBoundReceivers = receivers[k++];
                }

                inputXmlWriter.WriteStartElement("Message");
                inputXmlWriter.WriteAttributeString("MsgId", dfpframedata.FrameID.ToString());
                if (frameData.RedundantFrameID != 0)
                {
                    inputXmlWriter.WriteAttributeString("RedundantMsgId", dfpframedata.RedundantFrameID.ToString());
                }
                inputXmlWriter.WriteAttributeString("SFId", subframedata.SubframeId.ToString());

                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // MsgDetail is "1" only when the debug setting enables MRT diagnostics and the
                // domain's PnIrtMrpdDiagnosis attribute is true. All three message writers compute
                // it the same way.
                Boolean status = NetworkDebugSettings.IsMrtDiagnosticsEnabled(SyncDomain.ConfigObject.CoreObject) && SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnIrtMrpdDiagnosis", attributeAccessCode, false);
                inputXmlWriter.WriteAttributeString("MsgDetail", status ? "1" : "0");
                // Length is the subframe length, not the DataLength of the DFP frame.
                inputXmlWriter.WriteAttributeString("Length", subframedata.SubframeLength.ToString());
                // Direction 0 is written as "inbound", and every other value as "outbound".
                string dfpdirection = dfpframedata.FrameDirection == 0 ? "inbound" : "outbound";
                inputXmlWriter.WriteElementString("Direction", dfpdirection);
                inputXmlWriter.WriteElementString("ShareEdges", "false");
                inputXmlWriter.WriteElementString("Reduction", frameData.DeviceLocalReductionRatio.ToString());
                inputXmlWriter.WriteElementString("Phase", "0");

                inputXmlWriter.WriteStartElement("Sender");
                inputXmlWriter.WriteAttributeString("Switch", inBoundSender == null ? string.Empty : AttributeUtilities.GetSubmoduleNameWithContainerAndStation(inBoundSender.CoreObject));
                inputXmlWriter.WriteEndElement();

                inputXmlWriter.WriteStartElement("Receiver");
                inputXmlWriter.WriteAttributeString("Switch", outBoundReceivers == null ? string.Empty : AttributeUtilities.GetSubmoduleNameWithContainerAndStation(outBoundReceivers.CoreObject));
                // A redundant frame marks the receiver with Redundancy 2.
                if (dfpframedata.RedundantFrameID != 0)
                {
                    inputXmlWriter.WriteAttributeString("Redundancy", "2");
                }
                inputXmlWriter.WriteEndElement();
                inputXmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Write message.
        /// </summary>
        private void WriteMessage(XmlWriter inputXmlWriter, IPnFrameData frameData, IConfigBase sender, IConfigObjectCollection receivers, AcfSyncDomain.CytatoAndSlcRunMode mode)
        {
            inputXmlWriter.WriteStartElement("Message");
            inputXmlWriter.WriteAttributeString("MsgId", frameData.FrameID.ToString());
            if (frameData.RedundantFrameID != 0)
            {
                inputXmlWriter.WriteAttributeString("RedundantMsgId", frameData.RedundantFrameID.ToString());
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            bool status = NetworkDebugSettings.IsMrtDiagnosticsEnabled(SyncDomain.ConfigObject.CoreObject) && SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIrtMrpdDiagnosis", attributeAccessCode, false);
            inputXmlWriter.WriteAttributeString("MsgDetail", status ? "1" : "0");

            // In PrepRun the padding bytes are added to the frame's own DataLength after the
            // capping in WriteMessages. With a padding of 2, a frame capped to 1464 is written
            // with Length 1466.
            if (mode == AcfSyncDomain.CytatoAndSlcRunMode.PrepRun)
            {
                int dfpSfBeginNumPaddingBytes = NetworkDebugSettings.GetDfpSfBeginNumPaddingBytes(SyncDomain.ConfigObject.CoreObject);
                frameData.DataLength += dfpSfBeginNumPaddingBytes;

            }

            inputXmlWriter.WriteAttributeString("Length", frameData.DataLength.ToString());
            // Sync="1" is set here for frames typed as sync frames, separately from the Sync ids 1
            // and 2 that WriteSyncMessage writes.
            if (frameData.FrameType == (long)FrameType.SyncFrame)
            {
                inputXmlWriter.WriteAttributeString("Sync", "1");
            }
            inputXmlWriter.WriteAttributeString("WatchdogFactor", frameData.WatchdogFactor.ToString());
            inputXmlWriter.WriteElementString("ShareEdges", "false");
            inputXmlWriter.WriteElementString("Reduction", frameData.DeviceLocalReductionRatio.ToString());
            inputXmlWriter.WriteElementString("Phase", "0");

            // In PrepRun, at most one IsSecure check runs. With the engineering feature on, the
            // security-activated check runs. With it off and the base feature on, the
            // selected-class or protection-mode check runs. With both off, none runs. Other modes
            // never write IsSecure.
            if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3-Engineering") &&
                    FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3") &&
                    mode == AcfSyncDomain.CytatoAndSlcRunMode.PrepRun)
            {
                WriteIsSecureElement(inputXmlWriter, sender, receivers);
            }

            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3-Engineering") &&
                    mode == AcfSyncDomain.CytatoAndSlcRunMode.PrepRun)
            {
                WriteIsSecureElementOnSecurityActivated(inputXmlWriter, sender, receivers);
            }

            // IsSecure, if written, precedes Sender. One Sender is written, followed by one
            // Receiver per receiver, and each Receiver gets Redundancy 2 for redundant frames.
            inputXmlWriter.WriteStartElement("Sender");
            inputXmlWriter.WriteAttributeString("Switch", sender == null ? string.Empty : AttributeUtilities.GetSubmoduleNameWithContainerAndStation(sender.CoreObject));
            inputXmlWriter.WriteEndElement();

            foreach (IConfigBase receiver in receivers)
            {
                inputXmlWriter.WriteStartElement("Receiver");
                inputXmlWriter.WriteAttributeString("Switch", receiver == null ? string.Empty : AttributeUtilities.GetSubmoduleNameWithContainerAndStation(receiver.CoreObject));
                if (frameData.RedundantFrameID != 0)
                {
                    inputXmlWriter.WriteAttributeString("Redundancy", "2");
                }
                inputXmlWriter.WriteEndElement();
            }
            inputXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Write isSecure attribute for frame
        /// </summary>
        private void WriteIsSecureElement(XmlWriter inputXmlWriter, IConfigBase sender, IConfigObjectCollection receivers)
        {
            // Add Is Secure attribute according to the flag on sender side 
            var device = NavigationUtilities.GetDevice(sender);

            // Nothing is written when no device is found for the sender. A central device is
            // treated as an IO controller sender, and any other device as an IO device sender.
            if (device != null)
            {
                if (AttributeUtilities.IsCentralDevice(device))
                {
                    WriteIsSecureElementToIocSender(inputXmlWriter, sender, receivers);
                }
                else
                {
                    WriteIsSecureElementToIodSender(inputXmlWriter, sender);
                }
            }
        }
        /// <summary>
        /// Uses the same dispatch as WriteIsSecureElement, but calls the checks that read the
        /// security-activated attributes instead of the selected-class and protection-mode checks.
        /// </summary>
        private void WriteIsSecureElementOnSecurityActivated(XmlWriter inputXmlWriter, IConfigBase sender, IConfigObjectCollection receivers)
        {
            // Add Is Secure attribute according to the flag on sender side 
            var device = NavigationUtilities.GetDevice(sender);

            if (device != null)
            {
                if (AttributeUtilities.IsCentralDevice(device))
                {
                    WriteIsSecureElementToIocSenderSecurityActivated(inputXmlWriter, sender, receivers);
                }
                else
                {
                    WriteIsSecureElementToIodSenderSecurityActivated(inputXmlWriter, sender);
                }
            }
        }
        /// <summary>
        /// Write IsSecure attribute for frame if sender is IoDevice
        /// </summary>
        private void WriteIsSecureElementToIodSender(XmlWriter inputXmlWriter, IConfigBase sender)
        {
            // IsSecure is written when the sender's head module has a nonzero
            // SelectedPnSecurityClass. A missing attribute reads as 0, and the element is never
            // written as false.
            IConfigBase senderHeadModule = (IConfigBase)NavigationUtilities.GetHeadmodule(sender);
            if (senderHeadModule != null && senderHeadModule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("SelectedPnSecurityClass", new AttributeAccessCode(), 0) != 0)
            {
                inputXmlWriter.WriteElementString("IsSecure", "true");
            }
        }
        private void WriteIsSecureElementToIodSenderSecurityActivated(XmlWriter inputXmlWriter, IConfigBase sender)
        {
            IConfigBase senderHeadModule = (IConfigBase)NavigationUtilities.GetHeadmodule(sender);
            // This variant decides on the head module's IsPnSecurityClass2And3DecentralActivated
            // flag, which defaults to false when absent.
            if (senderHeadModule != null && senderHeadModule.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("IsPnSecurityClass2And3DecentralActivated", new AttributeAccessCode(), false))
            {
                inputXmlWriter.WriteElementString("IsSecure", "true");
            }
        }

        /// <summary>
        /// Write IsSecure attribute for frame if sender is IoController
        /// </summary>
        private void WriteIsSecureElementToIocSender(XmlWriter inputXmlWriter, IConfigBase sender, IConfigObjectCollection receivers)
        {
            // The helper decides from the sender together with its receivers, based on the
            // protection mode of the connected IO devices.
            if (PnSecurityHelper.IsConnectedIodProtectionModeSet(sender, receivers))
            {
                inputXmlWriter.WriteElementString("IsSecure", "true");
            }
        }
        private void WriteIsSecureElementToIocSenderSecurityActivated(XmlWriter inputXmlWriter, IConfigBase sender, IConfigObjectCollection receivers)
        {
            // The helper decides from the sender together with its receivers, based on whether
            // security is activated on the connected IO devices.
            if (PnSecurityHelper.IsConnectedIodSecurityActivated(sender, receivers))
            {
                inputXmlWriter.WriteElementString("IsSecure", "true");
            }
        }

        /// <summary>
        /// Get project name.
        /// </summary>
        private string GetProjectName()
        {
            // A null, empty or whitespace-only project name falls back to the Name of the
            // environment root's core attributes. When that attribute set is missing, an empty
            // string is returned.
            string projectName = AttributeUtilities.GetProjectName(SyncDomain.ConfigObject.CoreObject);
            if (!string.IsNullOrWhiteSpace(projectName)) { return projectName; }
            ICoreAttributes coreAttr = SyncDomain.ConfigObject.HwcnBasicsFacade.GetConfigCoreContext(SyncDomain.ConfigObject.CoreObject).CoreContext.EnvironmentRootObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            if (coreAttr == null) { return string.Empty; }
            return coreAttr.Name;
        }

        /// <summary>
        /// Get used reductions of irt topology island.
        /// </summary>
        private string GetUsedReductionsOfIRTTopIsland(IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland)
        {
            // Keeps an ascending list without duplicates. BinarySearch returns the bitwise
            // complement of the insertion point for a missing value, and Insert at ~index keeps
            // the order. Frames with automatic update time or a ratio of 0 are ignored.
            List<long> reductionRates = new List<long>(5);

            foreach (IConfigBase switchObject in irtTopIsland.Keys)
            {
                ICollection<IPnFrameData> frames = irtTopIsland[switchObject];
                if (frames != null)
                {
                    foreach (IPnFrameData frameData in frames)
                    {
                        if (frameData.UpdateTimeMode != UpdateTimeMode.Automatic && frameData.DeviceLocalReductionRatio != 0)
                        {
                            int index = reductionRates.BinarySearch(frameData.DeviceLocalReductionRatio);
                            if (index < 0)
                            {
                                reductionRates.Insert(~index, frameData.DeviceLocalReductionRatio);
                            }
                        }
                    }
                }
            }

            // store the calculated max. reduction ratio, required later for calculation of maximum red-shift time
            SyncDomain.SlcAndCytatoResults.MaxReductionRatio = (reductionRates.Count > 0) ? reductionRates[reductionRates.Count - 1] : 1;

            // For example, ratios 4, 1, 4 and 8 give the list 1, 4, 8. Each is appended as ", n",
            // the leading ", " is removed to give "1, 4, 8", and MaxReductionRatio becomes 8.
            StringBuilder builder = new StringBuilder(15);
            foreach (long reductionRate in reductionRates)
            {
                builder.AppendFormat(", {0}", reductionRate);
            }
            if (reductionRates.Count > 0)
            {
                builder.Remove(0, 2);
                return builder.ToString();
            }
            else
            {
                // minimum reduction rate required by Cytato
                return "1";
            }
        }

        /// <summary>
        /// Calculate max. Tx Rx Time.
        /// </summary>
        private long CalculateMaxTxRxTime()
        {
            // For example, a send clock factor of 8 gives 250000, and a factor of 0 is treated as
            // 32, giving 1000000.
            return ((SyncDomain.SendClockFactor == 0 ? 32 : SyncDomain.SendClockFactor) * 31250);
        }

        /// <summary>
        /// Create switch type.
        /// </summary>
        private void CreateSwitchType(IConfigBase interfaceSubmodule)
        {
            // Builds a candidate from the interface's attributes and scans the existing types
            // linearly with Equals. On a match, the interface joins that type and the candidate is
            // dropped. Otherwise the candidate becomes a new type at the end of the list.
            SwitchType switchType = new SwitchType(interfaceSubmodule, SyncDomain);

            foreach (SwitchType existingSwitchType in m_SwitchTypes)
            {
                if (switchType.Equals(existingSwitchType))
                {
                    existingSwitchType.AddSwitch(interfaceSubmodule);
                    return;
                }
            }
            switchType.AddSwitch(interfaceSubmodule);
            m_SwitchTypes.Add(switchType);
        }

        /// <summary>
        /// Get switch type.
        /// </summary>
        private SwitchType GetSwitchType(IConfigBase interfaceSubmodule)
        {
            // Returns the first type whose SwitchesOfType holds the interface. Within one Write,
            // each island key is added to exactly one type, so the result is unique. The result is
            // null only for an interface that was never grouped.
            foreach (SwitchType nextSwitchType in m_SwitchTypes)
            {
                if (nextSwitchType.SwitchesOfType.Contains(interfaceSubmodule))
                {
                    return nextSwitchType;
                }
            }
            return null;
        }

        /// <summary>
        /// Write sync message.
        /// </summary>
        private void WriteSyncMessage(IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland, XmlWriter inputXmlWriter, bool isPrimarySyncMessage)
        {
            IConfigBase syncMasterInterface;

            // Starts from the island interfaces that have an IO connector with the adjusted sync
            // role Slave. The masters are appended below according to which message is being
            // built.
            List<IConfigBase> syncReceivers = GetSynchronizedSlaves(irtTopIsland);

            IConfigBase primarySyncMasterInterface = SyncDomain.SyncMaster;
            IConfigBase secondarySyncMasterInterface = SyncDomain.SecondarySyncMaster;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            int frameId;
            int syncId;
            // The primary message uses MsgId 128 and Sync 1, is sent by the primary master, and
            // also reaches the secondary master if there is one. The secondary message uses MsgId
            // 160 and Sync 2, is sent by the secondary master, and reaches the primary master.
            if (isPrimarySyncMessage)
            {
                frameId = 128;
                syncId = 1;
                syncMasterInterface = primarySyncMasterInterface;
                if (secondarySyncMasterInterface != null)
                {
                    syncReceivers.Add(secondarySyncMasterInterface);
                }
            }
            else
            {
                frameId = 160;
                syncId = 2;
                syncMasterInterface = secondarySyncMasterInterface;
                syncReceivers.Add(primarySyncMasterInterface);
            }

            inputXmlWriter.WriteStartElement("Message");
            inputXmlWriter.WriteAttributeString("MsgId", frameId.ToString());
            Boolean status = NetworkDebugSettings.IsMrtDiagnosticsEnabled(SyncDomain.ConfigObject.CoreObject) && SyncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnIrtMrpdDiagnosis", attributeAccessCode, false);
            inputXmlWriter.WriteAttributeString("MsgDetail", status ? "1" : "0");
            // Sync messages have a fixed Length of 74, shared edges, and Reduction 1.
            inputXmlWriter.WriteAttributeString("Length", 74.ToString());
            inputXmlWriter.WriteAttributeString("Sync", syncId.ToString());
            inputXmlWriter.WriteElementString("ShareEdges", "true");
            inputXmlWriter.WriteElementString("Reduction", "1");
            inputXmlWriter.WriteElementString("Phase", "0");
            inputXmlWriter.WriteStartElement("Sender");
            inputXmlWriter.WriteAttributeString("Switch", syncMasterInterface == null ? string.Empty : AttributeUtilities.GetSubmoduleNameWithContainerAndStation(syncMasterInterface.CoreObject));
            inputXmlWriter.WriteEndElement();
            foreach (IConfigBase receiver in syncReceivers)
            {
                // Receivers outside the island are dropped. A master that is not an island key
                // therefore gets no Receiver element.
                if (irtTopIsland.ContainsKey(receiver))
                {
                    inputXmlWriter.WriteStartElement("Receiver");
                    inputXmlWriter.WriteAttributeString("Switch", AttributeUtilities.GetSubmoduleNameWithContainerAndStation(receiver.CoreObject));
                    inputXmlWriter.WriteEndElement();
                }
            }
            inputXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Get synchronized slaves.
        /// </summary>
        private List<IConfigBase> GetSynchronizedSlaves(IDictionary<IConfigBase, ICollection<IPnFrameData>> actualIsland)
        {
            List<IConfigBase> slaves = new List<IConfigBase>();
            foreach (IConfigBase topologyModule in actualIsland.Keys)
            {
                // A null connector list is skipped. An interface is added once for each of its
                // connectors with the Slave role.
                List<ICoreObject> iOConnectors = NavigationUtilities.GetIOConnectors(topologyModule.CoreObject);
                if (iOConnectors != null)
                {
                    foreach (ICoreObject ioConnector in iOConnectors)
                    {
                        if (PnAttributeUtility.GetAdjustedSyncRole(ioConnector) == PnIrtSyncRole.Slave)
                        {
                            slaves.Add(topologyModule);
                        }
                    }
                }
            }
            return slaves;
        }

        /// <summary>
        /// Get switch name.
        /// </summary>
        private static string GetSwitchName(IConfigBase interfaceSubmodule)
        {
            // Returns an empty string for null. The same name is used as the Switch name and as
            // the AssignedController reference, so both refer to a switch in the same way.
            if (interfaceSubmodule != null)
            {
                return AttributeUtilities.GetSubmoduleNameWithContainerAndStation(interfaceSubmodule.ConfigObject.CoreObject);
            }
            return string.Empty;
        }

        /// <summary>
        /// Is FFW Supported.
        /// </summary>
        private static bool IsFFWSupported(IConfigBase interfaceSubmodule)
        {
            // FFW needs the Advanced startup mode. A null or empty list of startup modes, or a
            // list without Advanced, gives false.
            List<PnIrtArStartupMode> supportedIrtArStartupModes = Utility.GetSupportedIrtArStartupModes(interfaceSubmodule);

            if (supportedIrtArStartupModes == null ||
                supportedIrtArStartupModes.Count == 0 ||
                !supportedIrtArStartupModes.Contains(
                    PnIrtArStartupMode.Advanced))
            {
                return false;
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // For an I-device or a non-controller interface, only a nonzero
            // PnIrtSwitchBridgingDelayFFW decides, and the FFW mode below is never read. A
            // controller interface needs a nonzero PnIrtSwitchBridgingDelayFFWIOC and then falls
            // through to the mode check.
            if (AttributeUtilities.IsIDevice(interfaceSubmodule) ||
                !Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule.ConfigObject))
            {
                if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtSwitchBridgingDelayFFW",
                    attributeAccessCode.GetNew(), 0) == 0)
                {
                    return false;
                }
                return true;
            }
            else if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule.ConfigObject) && interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtSwitchBridgingDelayFFWIOC",
                    attributeAccessCode.GetNew(), 0) == 0)
            {
                return false;
            }

            PnIrtFFWMode localFFWMode = (PnIrtFFWMode)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtFFWMode",
                attributeAccessCode.GetNew(), 0u);
            // Automatic allows FFW only with at most one active port. The loop returns false as
            // soon as a second port that is not deactivated appears. For example, with ports
            // active, deactivated, active, the third port makes the counter 2. Always gives true,
            // and any other mode gives false.
            switch (localFFWMode)
            {
                case PnIrtFFWMode.Automatic:
                    {
                        IConfigObjectCollection ports = NavigationUtilities.GetPortModules(interfaceSubmodule);
                        int counter = 0;
                        foreach (IConfigObject portModule in ports)
                        {
                            if (!portModule.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated",
                                attributeAccessCode.GetNew(), false))
                            {
                                counter++;
                            }
                            if (counter > 1)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                case PnIrtFFWMode.Always:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Write elements of PreplanningEx.
        /// </summary>
        private void WritePrePlanningGlobals(System.Xml.XmlWriter inputXmlWriter)
        {
            // A null writer writes nothing. MaxSizeRED comes from the domain utility, and
            // MaxPackgroupSwitches is always 63.
            if (inputXmlWriter == null) { return; }
            inputXmlWriter.WriteElementString("MaxSizeRED", DomainManagementUtility.GetMaxSizeRed(SyncDomain).ToString());
            inputXmlWriter.WriteElementString("MaxPackgroupSwitches", 63.ToString());
        }

        /// <summary>
        /// Write attributes of PreplanninEx for SwitchType.
        /// </summary>
        private void WritePrePlanningExForSwitchType(System.Xml.XmlWriter inputXmlWriter, SwitchType switchType)
        {
            if (inputXmlWriter == null) { return; }
            // MaxDfpFrames is omitted when it is 0. The other three preplanning values are always
            // written.
            inputXmlWriter.WriteElementString("DWD_RestartFactor", switchType.DistributedWatchdogRestartFactor.ToString());
            inputXmlWriter.WriteElementString("SupportsDfpInRing", switchType.SupportsDfpInRing ? "true" : "false");
            if (switchType.MaxDfpFrames != 0)
            {
                inputXmlWriter.WriteElementString("MaxDfpFrames", switchType.MaxDfpFrames.ToString());
            }
            inputXmlWriter.WriteElementString("MinFSO", switchType.MinFSO.ToString());
        }

        /// <summary>
        /// Write attributes of PreplanninEx for Switch.
        /// </summary>
        private void WritePrePlanningExForSwitch(System.Xml.XmlWriter inputXmlWriter, IConfigBase interfaceSubmodule)
        {
            // Adds attributes to the open Switch element. A non-controller interface, or an
            // I-device with decentral parametrization, takes the device branch. A controller
            // interface otherwise takes the controller branch.
            if (inputXmlWriter == null || interfaceSubmodule == null) { return; }
            bool hasDfpSubframeAlignment = NetworkDebugSettings.HasDfpSubframeAlignment(interfaceSubmodule.CoreObject);

            // The unsigned attribute becomes a boolean: any nonzero value counts as true.
            bool parametrizationDecentral = Convert.ToBoolean(interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>(
                "PnPdevParametrizationDecentral", new AttributeAccessCode(), 0));
            if (!Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule) ||
                (AttributeUtilities.IsIDevice(interfaceSubmodule) & parametrizationDecentral))
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                if (interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtMaxDfpFrames",
                    attributeAccessCode, 0) > 0)
                {
                    // DfpDevice and AssignedController are written together with
                    // AlignDFP_Subframes, and only when the device reports a positive
                    // PnIrtMaxDfpFrames.
                    inputXmlWriter.WriteAttributeString("DfpDevice", "true");
                    IConfigObject configController = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
                    inputXmlWriter.WriteAttributeString("AssignedController", GetSwitchName(configController));
                    // The debug setting forces "true". Otherwise the boolean attribute is
                    // lowercased to "true" or "false".
                    string dfpSubframeAlignment = hasDfpSubframeAlignment ? "true" : interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<bool>(
                        "PnIrtAlignDfpSubframes", attributeAccessCode.GetNew(), false).ToString().ToLower(CultureInfo.InvariantCulture);
                    inputXmlWriter.WriteAttributeString("AlignDFP_Subframes", dfpSubframeAlignment);
                }
                // Check for MachineTailor
                if (MachineTailorUtility.IsOptionalDeviceEnabled(interfaceSubmodule))
                {
                    // IsOptional is written in the device branch only when MachineTailor marks the
                    // device optional. The controller branch never writes it.
                    inputXmlWriter.WriteAttributeString("IsOptional", "true");
                }
            }
            else if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule))
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                if (interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIrtMaxDfpFramesIOC",
                    attributeAccessCode, 0) > 0)
                {
                    // DfpController is written when the controller reports a positive
                    // PnIrtMaxDfpFramesIOC.
                    inputXmlWriter.WriteAttributeString("DfpController", "true");
                }
            }
        }

        /// <summary>
        /// Write attributes of SecondRun for Switch.
        /// </summary>
        private void WriteSecondRunExForSwitch(System.Xml.XmlWriter inputXmlWriter, IConfigBase interfaceSubmodule)
        {
            if (inputXmlWriter == null || interfaceSubmodule == null) { return; }
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // In modes other than PrepRun, the actual bridging delay is written, or 0 when the
            // attribute is absent.
            uint bridgeDelay = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtSwitchActualBridgingDelay", attributeAccessCode, 0);
            inputXmlWriter.WriteAttributeString("BridgeDelay", bridgeDelay.ToString());

            // Check for MachineTailor
            if (MachineTailorUtility.IsOptionalDeviceEnabled(interfaceSubmodule))
            {
                inputXmlWriter.WriteAttributeString("IsOptional", "true");
            }
        }
        #endregion

        #region private classes
        /// <summary>
        /// Class - SwitchType.
        /// </summary>
        private class SwitchType
        {
            // when adding new data member: Don't forget to extend the .Equales method accordingly!
            public string Name { get; set; }
            /// <summary>
            /// Every value below is read from attributes once in the constructor and cannot be
            /// changed from outside. Only Name is set later, by WriteSwitchTypes.
            /// </summary>
            public int MaxBridgeDelay { get; private set; }
            /// <summary>
            /// Stays 0 when the domain has FFW off or the interface does not support FFW, and
            /// WriteSwitchTypes then omits the element.
            /// </summary>
            public int MaxBridgeDelayFFW { get; private set; }
            public int MaxBufferTime { get; private set; }
            /// <summary>
            /// This is the interface's PnIrtMinRTC3Gap (default 1120) minus the domain's
            /// PnCytatoMinInterLsduGap. For example, 1120 and 960 give 160.
            /// </summary>
            public uint AdditionalLsduGap { get; private set; }
            public int AdditionalReductionGap { get; private set; }
            public bool Proxy { get; private set; }
            public bool Ertec400Sync { get; private set; }
            public List<Port> Ports { get; private set; }
            /// <summary>
            /// Holds the interfaces that share this type. Neither this list nor Name is part of
            /// Equals.
            /// </summary>
            public List<IConfigBase> SwitchesOfType { get; private set; }
            public uint MaxDfpFeed { get; private set; }
            public uint PeerToPeerJitter { get; private set; }
            public bool SfCrc16 { get; private set; }
            public uint MaxTimeLag { get; private set; }
            public uint DistributedWatchdogRestartFactor { get; private set; }
            public bool SupportsDfpInRing { get; private set; }
            public uint MaxDfpFrames { get; private set; }
            /// <summary>
            /// Holds "Advanced;Legacy", "Advanced", "Legacy" or an empty string, depending on which
            /// startup modes are supported.
            /// </summary>
            public string StartupMode { get; private set; }
            public PnIrtForwardingMode ForwardingMode { get; private set; }
            public uint MinFSO { get; private set; }
            /// <summary>
            /// When the submodule is null, only Name is set. Every other property keeps its
            /// default, including null Ports and SwitchesOfType.
            /// </summary>
            public SwitchType(IConfigBase submodule, AcfSyncDomain syncDomain)
            {
                Name = "";
                if (submodule == null) { return; }
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                MaxBridgeDelay = submodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSwitchBridgingDelay", attributeAccessCode.GetNew(), 0);

                // The FFW delay is read only when the domain enables FFW and IsFFWSupported
                // agrees. The same device-or-controller test as in IsFFWSupported picks the
                // attribute.
                if (syncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIrtSyncDomainFFW",
                    new AttributeAccessCode(), false) &&
                    IsFFWSupported(submodule))
                {
                    if (AttributeUtilities.IsIDevice(submodule) ||
                !Utility.IsProfinetControllerInterfaceSubmodule(submodule.ConfigObject))
                    {
                        MaxBridgeDelayFFW = submodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSwitchBridgingDelayFFW",
                        attributeAccessCode.GetNew(), 0);
                    }
                    else if (Utility.IsProfinetControllerInterfaceSubmodule(submodule.ConfigObject))
                    {
                        MaxBridgeDelayFFW = submodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSwitchBridgingDelayFFWIOC",
                        attributeAccessCode.GetNew(), 0);
                    }
                }
                else
                {
                    MaxBridgeDelayFFW = 0;
                }

                MaxBufferTime = submodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSwitchMaxBufferTime", attributeAccessCode.GetNew(), 0);

                // AdditionalLsduGap has a min. value (4 Byte RTC3 portion) and a max. Value (15 Byte RTC3 portion)
                uint minInterLsduGap = submodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtMinRTC3Gap", attributeAccessCode.GetNew(), 1120u);
                // The domain attribute is parsed as an unsigned number, and the subtraction below
                // is done in unsigned arithmetic.
                uint tmpValue = uint.Parse(syncDomain.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnCytatoMinInterLsduGap", attributeAccessCode.GetNew(), string.Empty));
                AdditionalLsduGap = minInterLsduGap - tmpValue;
                AdditionalReductionGap = submodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSwitchAdditionalReductionGap", attributeAccessCode.GetNew(), 0);
                Proxy = submodule.AttributeAccess.GetAnyAttribute<bool>("PnSwitchProxy", attributeAccessCode.GetNew(), false);
                uint pnImplType = submodule.AttributeAccess.GetAnyAttribute("PnImplementationType", attributeAccessCode.GetNew(), Convert.ToUInt32(
                    PnDevImplementationType.PnIOImplType));
                // This is true only when the implementation type is ERTEC400_PNIO. A missing
                // attribute defaults to PnIOImplType.
                Ertec400Sync = pnImplType == (uint)PnDevImplementationType.ERTEC400_PNIO;

                SwitchesOfType = new List<IConfigBase>();
                Ports = new List<Port>();
                // Ports are added in the order the navigation returns them. Equals later ignores
                // that order.
                IConfigObjectCollection ports = NavigationUtilities.GetPortModules(submodule);
                if (ports != null)
                {
                    foreach (IConfigObject port in ports)
                    {
                        AddPort(port);
                    }
                }
                ForwardingMode = (PnIrtForwardingMode)submodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtForwardingMode",
                    attributeAccessCode.GetNew(), 0u);
                // MaxDfpFeed and the peer-to-peer jitter are read only for non-controller
                // interfaces. A jitter of 0, from a controller or from an absent attribute, is
                // replaced by PnIrtPllWindow, which defaults to 1000.
                uint peerToPeerJitter = 0;
                if (!Utility.IsProfinetControllerInterfaceSubmodule(submodule.ConfigObject.CoreObject))
                {
                    MaxDfpFeed = submodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtMaxDfpFeed",
                        attributeAccessCode.GetNew(), 0u);
                    peerToPeerJitter = submodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtPeerToPeerJitter",
                        attributeAccessCode.GetNew(), 0u);
                }
                if (peerToPeerJitter == 0)
                {
                    peerToPeerJitter = (uint)submodule.AttributeAccess.GetAnyAttribute<int>("PnIrtPllWindow",
                        attributeAccessCode.GetNew(), 1000);
                }
                PeerToPeerJitter = peerToPeerJitter;

                // getting the corresponding Attribute based on the ProfinetConfigController Or ProfinetConfigDevice
                if (Utility.IsProfinetControllerInterfaceSubmodule(submodule.ConfigObject.CoreObject))
                {
                    // Controllers take SfCrc16 from subframe CRC support, and devices take it from
                    // DFP outbound truncation support.
                    SfCrc16 = submodule.AttributeAccess.GetAnyAttribute<bool>("PnIrtSubframeCRCSupported",
                        attributeAccessCode.GetNew(), false);
                }
                else
                {
                    SfCrc16 = submodule.AttributeAccess.GetAnyAttribute<bool>("PnIrtDfpOutboundTruncationSupported",
                        attributeAccessCode.GetNew(), false);
                }

                // Any forwarding mode other than store-and-forward gets 4000000.
                if (ForwardingMode != PnIrtForwardingMode.StoreAndForward)
                {
                    MaxTimeLag = 4000000; //default value
                }
                else
                {
                    uint pnIrtMaxRetentionTime = submodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtMaxRetentionTime", attributeAccessCode.GetNew(), 0);
                    // IsOkay reflects the retention-time read just made, so 20000 is used whenever
                    // that read did not succeed.
                    MaxTimeLag = (uint)(attributeAccessCode.IsOkay ? pnIrtMaxRetentionTime : 20000); //default value
                }
                DistributedWatchdogRestartFactor = submodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtRestartFactorForDistributedWD", attributeAccessCode.GetNew(), 0);
                SupportsDfpInRing = submodule.AttributeAccess.GetAnyAttribute<bool>("PnIrtDfpInRingSupported", attributeAccessCode.GetNew(), false);
                bool parametrizationDecentral = Convert.ToBoolean(submodule.AttributeAccess.GetAnyAttribute<uint>(
                    "PnPdevParametrizationDecentral", attributeAccessCode.GetNew(), 0));
                // MaxDfpFrames comes from the device attribute for decentral I-devices and for
                // non-controllers, and from the IOC attribute for other controllers.
                if ((AttributeUtilities.IsIDevice(submodule) && parametrizationDecentral) ||
                        !Utility.IsProfinetControllerInterfaceSubmodule(submodule.ConfigObject))
                {
                    MaxDfpFrames = submodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtMaxDfpFrames", attributeAccessCode.GetNew(), 0);
                }
                else if (Utility.IsProfinetControllerInterfaceSubmodule(submodule.ConfigObject))
                {
                    MaxDfpFrames = submodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtMaxDfpFramesIOC", attributeAccessCode.GetNew(), 0);
                }
                List<PnIrtArStartupMode> supportedIrtArStartupModes = Utility.GetSupportedIrtArStartupModes(submodule);
                bool advanced = supportedIrtArStartupModes.Contains(PnIrtArStartupMode.Advanced);
                bool legacy = supportedIrtArStartupModes.Contains(PnIrtArStartupMode.Legacy);
                // For example, Advanced plus Legacy gives "Advanced;Legacy", and Legacy alone
                // gives "Legacy".
                StartupMode = (advanced ? "Advanced" : string.Empty) + (advanced & legacy ? ";" : string.Empty) + (legacy ? "Legacy" : string.Empty);
                // MinFSO defaults to 5000 when the interface lacks the attribute.
                MinFSO = submodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtMinFrameSendOffset", attributeAccessCode.GetNew(), 5000u);
            }
            public override int GetHashCode()
            {
                // All instances share one hash code, so any hash-based lookup falls back to
                // Equals. Equal types therefore always hash alike.
                return 0;
            }
            public override bool Equals(object obj)
            {
                // Compares every planning value and the port set. Name and SwitchesOfType are left
                // out, so interfaces with identical values share one type whatever their names.
                SwitchType otherSwitchType = obj as SwitchType;

                if (otherSwitchType == null)
                {
                    return false;
                }
                if (otherSwitchType.MaxBridgeDelay != MaxBridgeDelay ||
                    otherSwitchType.MaxBridgeDelayFFW != MaxBridgeDelayFFW ||
                    otherSwitchType.MaxBufferTime != MaxBufferTime ||
                    otherSwitchType.AdditionalLsduGap != AdditionalLsduGap ||
                    otherSwitchType.AdditionalReductionGap != AdditionalReductionGap ||
                    otherSwitchType.Proxy != Proxy ||
                    otherSwitchType.Ertec400Sync != Ertec400Sync ||
                    otherSwitchType.Ports.Count != Ports.Count ||
                    otherSwitchType.ForwardingMode != ForwardingMode ||
                    otherSwitchType.DistributedWatchdogRestartFactor != DistributedWatchdogRestartFactor ||
                    otherSwitchType.MaxDfpFeed != MaxDfpFeed ||
                    otherSwitchType.PeerToPeerJitter != PeerToPeerJitter ||
                    otherSwitchType.SfCrc16 != SfCrc16 ||
                    otherSwitchType.SupportsDfpInRing != SupportsDfpInRing ||
                    otherSwitchType.MaxDfpFrames != MaxDfpFrames ||
                    otherSwitchType.StartupMode != StartupMode ||
                    otherSwitchType.MinFSO != MinFSO ||
                    otherSwitchType.MaxTimeLag != MaxTimeLag)
                {
                    return false;
                }
                // With equal counts, each of the other type's ports must be in this list. Port is
                // a struct compared field by field, so ports in a different order still match.
                foreach (Port port in otherSwitchType.Ports)
                {
                    if (!Ports.Contains(port))
                    {
                        return false;
                    }
                }
                return true;
            }
            public void AddSwitch(IConfigBase interfaceSubmodule)
            {
                // A null interface is ignored.
                if (interfaceSubmodule != null)
                {
                    SwitchesOfType.Add(interfaceSubmodule);
                }
            }
            private void AddPort(IConfigObject portObject)
            {
                Port port;
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // The port number is stored zero-based. An absent PnPortNumber therefore becomes
                // -1.
                port.Number = portObject.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", attributeAccessCode.GetNew(), 0) - 1;
                port.RxDelay = portObject.AttributeAccess.GetAnyAttribute<int>("PnIrtPortRxDelay", attributeAccessCode.GetNew(), 0);
                port.TxDelay = portObject.AttributeAccess.GetAnyAttribute<int>("PnIrtPortTxDelay", attributeAccessCode.GetNew(), 0);
                port.ShortPreamble100MBitSupported = portObject.AttributeAccess.GetAnyAttribute<bool>(
                    "PnIrtShortPreamble100MBitSupported", attributeAccessCode.GetNew(), false);
                // The assigned invalid value 0 for unsigned integers generates true due to the value not being set yet
                portObject.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", attributeAccessCode.GetNew(), 0);
                // The value read is ignored. Only whether the PnFiberOptic read succeeded sets
                // IsFiberOptic.
                port.IsFiberOptic = attributeAccessCode.IsOkay;
                Ports.Add(port);
            }
        }

        /// <summary>
        /// Class - Link
        /// </summary>
        private class Link
        {
            /// <summary>
            /// Taken from the From port's PnIrtSignalDelayTime, converted from unsigned to long.
            /// </summary>
            private readonly long m_LinkDelay;
            /// <summary>
            /// The interfaces owning the two ports. Both stay null when either port given to the
            /// constructor is null.
            /// </summary>
            private readonly IConfigBase m_From;
            private readonly IConfigBase m_To;
            private readonly IConfigBase m_FromPort;
            private readonly IConfigBase m_ToPort;
            #region public properties
            public long LinkDelay
            {
                get
                {
                    return m_LinkDelay;
                }
            }
            public IConfigBase From
            {
                get
                {
                    return m_From;
                }
            }
            public IConfigBase To
            {
                get
                {
                    return m_To;
                }
            }
            private IConfigBase FromPort
            {
                get
                {
                    return m_FromPort;
                }
            }
            private IConfigBase ToPort
            {
                get
                {
                    return m_ToPort;
                }
            }
            public string FromSwitchText
            {
                get
                {
                    // The name is the interface's submodule name with container and station, the
                    // same text WriteSwitch uses for the Switch name, so links refer to written
                    // switches.
                    if (m_From == null)
                    {
                        return "";
                    }
                    StringBuilder builder = new StringBuilder(AttributeUtilities.GetSubmoduleNameWithContainerAndStation(From.CoreObject));
                    return builder.ToString();
                }
            }
            public string FromPortText
            {
                get
                {
                    if (m_FromPort == null)
                    {
                        return "";
                    }
                    // The value is PnPortNumber minus one, matching the zero-based Nr written for
                    // the ports of the switch types.
                    return (m_FromPort.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", new AttributeAccessCode(), 0) - 1).ToString();
                }
            }
            public string ToSwitchText
            {
                get
                {
                    if (m_To == null)
                    {
                        return "";
                    }
                    StringBuilder builder = new StringBuilder(AttributeUtilities.GetSubmoduleNameWithContainerAndStation(To.CoreObject));
                    return builder.ToString();
                }
            }
            public string ToPortText
            {
                get
                {
                    if (m_ToPort == null)
                    {
                        return "";
                    }
                    return (m_ToPort.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", new AttributeAccessCode(), 0) - 1).ToString();
                }
            }
            #endregion
            /// <summary>
            /// Both ports are required. If either is null, every field stays null and LinkDelay
            /// stays 0.
            /// </summary>
            public Link(IConfigBase fromPort, IConfigBase toPort)
            {
                if (fromPort != null && toPort != null)
                {
                    m_FromPort = fromPort;
                    m_LinkDelay = Convert.ToInt64(m_FromPort.ConfigObject.AttributeAccess.GetAnyAttribute<uint>(
                        "PnIrtSignalDelayTime", new AttributeAccessCode(), 0));
                    m_From = m_FromPort.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Interface);
                    m_ToPort = toPort;
                    m_To = m_ToPort.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Interface);
                }
            }
            public override int GetHashCode()
            {
                // All links share one hash code, so list and hash lookups rely on Equals alone.
                return 0;
            }
            public override bool Equals(object obj)
            {
                Link otherLink = obj as Link;
                if (otherLink == null)
                {
                    return false;
                }
                // A link equals another running the same way or the exact reverse. For example, A
                // port 1 to B port 2 equals B port 2 to A port 1, but not A port 1 to B port 3.
                if (otherLink.From == From && otherLink.To == To && otherLink.FromPort == FromPort && otherLink.ToPort == ToPort ||
                        otherLink.From == To && otherLink.To == From && otherLink.FromPort == ToPort && otherLink.ToPort == FromPort)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Structure used for the Port-Number relevant data
        /// </summary>
        private struct Port
        {
            /// <summary>
            /// Zero-based: PnPortNumber minus one.
            /// </summary>
            public int Number;
            /// <summary>
            /// Read as int attributes and widened to long.
            /// </summary>
            public long RxDelay;
            public long TxDelay;
            public bool ShortPreamble100MBitSupported;
            public bool IsFiberOptic;
        }
        #endregion
    }
}
