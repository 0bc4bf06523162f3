/*
 * Parses the XML output of an external calculation for a sync domain and writes the results back
 * into the configuration: bridging delays and short-preamble flags on switch interfaces and ports,
 * redundancy levels and frame IDs or multipliers on frame data, packgroup numbers on participants,
 * and DFP frame descriptions. Read drives one forward-only XmlReader. Each section reader consumes
 * nodes up to its own closing tag and returns, so the outer loop resumes after that section. The
 * frame-data dictionary and the helper come from the caller. The helper's flags, set from
 * CalculatedValues, steer how the Switches section is handled, and the helper also assembles DFP
 * frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using PnIrtMrpdRedundancyLevel = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIrtMrpdRedundancyLevel;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
	/// <summary>
	/// class to read the output xml of the cytato freeware Programm lpp
	/// </summary>
	internal class CytatoPrepOutputReader
	{
		#region Constants

		/// <summary>
		/// Element names expected in the output XML; the switch statements compare them
		/// case-sensitively with XmlReader.Name.
		/// </summary>
		private const string c_xmlNodeSwitches = "Switches";
		private const string c_xmlNodeSwitch = "Switch";
		private const string c_xmlNodeSwitchGroups = "SwitchGroups";
		private const string c_xmlNodeSwitchGroup = "SwitchGroup";
		private const string c_xmlNodeDfpFrames = "DfpFrames";
		private const string c_xmlNodeDfpFrame = "DfpFrame";
		private const string c_xmlNodeMessage = "Message";
		private const string c_xmlNodeCalculatedValues = "CalculatedValues";
		private const string c_xmlNodePorts = "Ports";
		private const string c_xmlNodePort = "Port";
		private const string c_xmlNodeRxPort = "RxPort";
		private const string c_xmlNodeMsg = "Msg";

		/// <summary>
		/// Attribute names read from those elements; GetAttribute returns null for any that is
		/// missing.
		/// </summary>
		private const string c_xmlAttributeNr = "Nr";
		private const string c_xmlAttributeUsingShortPreamble = "UsingShortPreamble";
		private const string c_xmlAttributeName = "Name";
		private const string c_xmlAttributeCalculatedBridgeDelay = "CalculatedBridgeDelay";
		private const string c_xmlAttributeLocal = "Local";
		private const string c_xmlAttributeMsgId = "MsgId";
		private const string c_xmlAttributeRedundancyLevel = "RedundancyLevel";
		private const string c_xmlAttributeId = "Id";
		private const string c_xmlAttributeSwitchGroup = "SwitchGroup";
		private const string c_xmlAttributeDirection = "Direction";
		private const string c_xmlAttributeSFCRC16 = "SFCRC16";
		private const string c_xmlAttributeDWDFactor = "DWD_Factor";
		private const string c_xmlAttributeDWDRestartFactor = "DWD_RestartFactor";
		private const string c_xmlAttributeSFID = "SFId";
		private const string c_xmlAttributeSFLength = "SFLength";
		private const string c_xmlAttributeAlignBytes = "AlignBytes";
		private const string c_xmlAttributeStartupMode = "StartupMode";
		private const string c_xmlAttributeFastForwarding = "FastForwarding";
		private const string c_xmlAttributeFramePreamble = "FramePreamble";
		private const string c_xmlAttributeStartTime = "StartTime";
		private const string c_xmlAttributeRedundancyExists = "RedundancyExists";

		#endregion Constants

		#region Fields

		/// <summary>
		/// The sync domain whose participants get their packgroup numbers reset and whose IRT
		/// top-port map is rebuilt on each Read.
		/// </summary>
		private readonly AcfSyncDomain m_SyncDomain;
		/// <summary>
		/// Receives the values read from CalculatedValues, RedundancyExists among them, and builds
		/// DFP frame members; it comes from the caller, so its values remain after a Read.
		/// </summary>
		private readonly CytatoHelper m_CytatoHelper;
		/// <summary>
		/// Frame data keyed by message ID; received messages and DFP subframes are resolved through
		/// it, and the redundancy handling changes RedundantFrameID and FrameMultiplier on its
		/// values.
		/// </summary>
		private readonly Dictionary<long, IPnFrameData> m_PnFrameDataMessageIds;

		#endregion Fields

		#region Properties

		private AcfSyncDomain SyncDomain
		{
			get { return this.m_SyncDomain; }
		}

		#endregion Properties


		/// <summary>
		/// initializes a new CytatoPrepOutputReader
		/// </summary>
		/// <param name="syncDomain">the sync domain to that the calculations apply</param>
        public CytatoPrepOutputReader(AcfSyncDomain syncDomain, CytatoHelper cytatoHelper, Dictionary<long, IPnFrameData> pnFrameDataMessageIds)
		{
			this.m_SyncDomain = syncDomain;
            this.m_CytatoHelper = cytatoHelper;
            this.m_PnFrameDataMessageIds = pnFrameDataMessageIds;
        }

		/// <summary>
		/// reads the LPP-ouput file 
		/// </summary>
		/// <param name="outputXmlBuf">the content of the output xml file of the cytato freeware programm lpp</param>
		/// <param name="byteCount">the number of valid bytes in the buffer</param>
		public List<CytatoHelper.CytatoResult> Read(byte[] outputXmlBuf, int byteCount, IDictionary<string, IConfigBase> interfacesOfSwitchNames)
		{
			// The port map is rebuilt on every call; EndSwitch refills it one Switch at a time.
			this.m_SyncDomain.SlcAndCytatoResults.AllIrtTopPorts.Clear();

            List<CytatoHelper.CytatoResult> results = new List<CytatoHelper.CytatoResult>();
            CytatoHelper.CytatoResult dfpResult = null;

			// Every participant starts at packgroup number 0, and only switches of a group named
			// by a DfpFrame get a number again in ReadDfpFrames.
			this.ClearAssignedPackgroupNumbersOfInterfaces();

            try
            {
                // Only the first byteCount bytes are parsed, so the buffer may be longer than the
                // document.
                using (XmlReader reader = SecureXmlTextReader.Create(
                    new System.IO.MemoryStream(outputXmlBuf, 0, byteCount)))
                {
                    // Each flag marks a section as handled; once all four are set, the loop stops
                    // without reading the rest of the document.
                    bool switchesRead = false;
                    bool switchGroupsRead = false;
                    bool dfpFramesRead = false;
                    bool calculatedValuesRead = false;

                    // Filled by the SwitchGroups section and needed by DfpFrames, which is why
                    // DfpFrames is read only after SwitchGroups.
                    Dictionary<string, IConfigObjectCollection> switchGroups = null;

                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.Name)
                            {
                                case c_xmlNodeSwitches:
                                    // The Switches handling uses RedundancyExists as the helper
                                    // holds it at that point, and ReadCalculatedValues sets it; if
                                    // Switches comes before CalculatedValues in the file, the
                                    // value the helper had before this section applies.
                                    switchesRead = ReadSwitchesForResult(interfacesOfSwitchNames, results, reader, switchesRead);
                                    break;

                                case c_xmlNodeSwitchGroups:
                                    switchGroupsRead = ReadSwitchGroupsForDfpResult(interfacesOfSwitchNames, ref dfpResult, reader, out switchGroups);
                                    break;
                                
                                case c_xmlNodeDfpFrames:
                                    // A DfpFrames section that comes before any SwitchGroups is
                                    // skipped; its child elements match no case here, so the loop
                                    // passes over them.
                                    if (switchGroupsRead)
                                    {
                                        dfpFramesRead = ReadDfpFramesForResult(results, dfpResult, reader, switchGroups);
                                    }
                                    break;

                                case c_xmlNodeCalculatedValues:
                                    // This returns false when an attribute is missing or invalid,
                                    // and the loop then runs on to the end of the document.
                                    calculatedValuesRead = this.ReadCalculatedValues(reader);
                                    break;
                            }
                        }

                        if (switchesRead && switchGroupsRead && dfpFramesRead && calculatedValuesRead)
                        {
                            break;
                        }
                    }
                }
            }
            catch (XmlException ex)
            {
                // Only XmlException becomes a SystemError result, and the results gathered so far
                // stay in the list; exceptions from Int32.Parse, UInt32.Parse, bool.Parse,
                // Enum.Parse or missing dictionary keys are not caught here and reach the caller.
                results.Add(new CytatoHelper.CytatoResult(CytatoConstants.CytatoResultType.SystemError, ex.Message));
            }

            return results;
		}

        /// <summary>
        /// This always reports the section as read. The modifications are returned only when
        /// SwitchGroups created the PackgroupsFound result; otherwise frames are still built and
        /// switches renumbered, but no result is added.
        /// </summary>
        private bool ReadDfpFramesForResult(ICollection<CytatoHelper.CytatoResult> results, CytatoHelper.CytatoResult dfpResult, XmlReader reader, IDictionary<string, IConfigObjectCollection> switchGroups)
        {
            List<CytatoHelper.DfpFrameModification> dfpFrameModifications = this.ReadDfpFrames(reader, switchGroups);
            if (dfpResult != null)
            {
                dfpResult.Parameters.Add("DfpFrameModifications", dfpFrameModifications);
                results.Add(dfpResult);
            }
            
            return true;
        }

        /// <summary>
        /// dfpResult is passed by ref so Read keeps it for the DfpFrames section. An empty
        /// SwitchGroups section gives an empty dictionary, which leaves dfpResult null.
        /// </summary>
        private bool ReadSwitchGroupsForDfpResult(IDictionary<string, IConfigBase> interfacesOfSwitchNames, ref CytatoHelper.CytatoResult dfpResult, XmlReader reader, out Dictionary<string, IConfigObjectCollection> switchGroups)
        {
            switchGroups = this.ReadSwitchGroups(reader, interfacesOfSwitchNames);
            if (switchGroups != null && switchGroups.Count > 0)
            {
                dfpResult = new CytatoHelper.CytatoResult(CytatoConstants.CytatoResultType.PackgroupsFound, "");
            }

            return true;
        }

        /// <summary>
        /// For a Switches element at any depth other than 1, the incoming flag is returned
        /// unchanged, so that element is neither processed nor counted as read.
        /// </summary>
        private bool ReadSwitchesForResult(IDictionary<string, IConfigBase> interfacesOfSwitchNames, ICollection<CytatoHelper.CytatoResult> results, XmlReader reader, bool switchesRead)
        {
            if (reader.Depth == 1)
            {
                this.ReadSwitches(reader, interfacesOfSwitchNames);

                if (this.m_CytatoHelper.RedundancyExists)
                {
                    results.Add(new CytatoHelper.CytatoResult(CytatoConstants.CytatoResultType.RedundantMessageFound, ""));
                }
                switchesRead = true;
            }

            return switchesRead;
        }

        private void ClearAssignedPackgroupNumbersOfInterfaces()
        {
            foreach (IConfigBase configBase in this.SyncDomain.Participants)
            {
                // The value is written as uint, the same type that ReadDfpFrames stores from
                // UInt32.Parse.
                configBase.AttributeAccess.SetAnyAttribute(
                    "PnIrtPackgroupNumber",
                    (uint) 0);
            }
        }

		/// <summary>
		/// reads the switches section
		/// </summary>
		/// <param name="reader">an xmlreader</param>
		/// <param name="interfacesOfSwitchNames">a dictionary with switch names as keys and RT-Interface CO´s as values</param>
		private void ReadSwitches(XmlReader reader, IDictionary<string, IConfigBase> interfacesOfSwitchNames)
		{
            // Per frame, this stays true only while every received message seen for the frame was
            // nonRed; EndSwitches clears RedundantFrameID for frames that are still true.
            Dictionary<IPnFrameData, bool> nonRedundantFrames = new Dictionary<IPnFrameData, bool>();
            // Per frame, this stays true only while no received message had a level other than
            // nonRed, redund or redundOneLatency; EndSwitches halves FrameMultiplier for frames
            // that are still true. ReadRxMsg receives it as redundantFrames.
            Dictionary<IPnFrameData, bool> nonPartialRedundantFrames = new Dictionary<IPnFrameData, bool>();
			
			//Interface für die ein Switch definiert werden soll
			IConfigObject interfaceSubmodule = null;
			// Collects the Port elements of the current Switch; EndSwitch stores the set and
			// replaces it with a new one.
			HashSet<PortElement> irtTopPortsOfInterface = new HashSet<PortElement>();

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case c_xmlNodePorts:
							this.ReadPorts(reader, irtTopPortsOfInterface);
							break;
                        
                        case c_xmlNodeSwitch:
                            // This is null when the switch name is missing or unknown. RxPort
                            // messages are then still read with a null interface, and EndSwitch
                            // stores no ports for that switch.
                            interfaceSubmodule = ReadSwitch(reader, interfacesOfSwitchNames);
                            break;

						case c_xmlNodeRxPort:
							this.ReadRxPort(reader, interfaceSubmodule, nonRedundantFrames, nonPartialRedundantFrames);
                            break;
					}
				}

				if (reader.NodeType == XmlNodeType.EndElement)
				{
					// goOut lets the Switches end tag leave the while loop, because a break inside
					// the switch statement only leaves the switch.
					bool goOut = false;
					switch (reader.Name)
					{
						case c_xmlNodeSwitch:
							// Both values are passed by ref so EndSwitch can reset them for the
							// next Switch.
							this.EndSwitch(ref interfaceSubmodule, ref irtTopPortsOfInterface);
							break;

						case c_xmlNodeSwitches:
                            // Frame fixes run once after all switches, because each frame's flags
                            // collect messages from every switch.
                            this.EndSwitches(nonRedundantFrames, nonPartialRedundantFrames);
							goOut = true;
							break;
					}
					if (goOut)
					{
						break;
					}
				}
			}
		}

        private void EndSwitches(Dictionary<IPnFrameData, bool> nonRedundantFrames, Dictionary<IPnFrameData, bool> nonPartialRedundantFrames)
        {
            if (this.m_CytatoHelper.RedundancyExists)
            {
                foreach (KeyValuePair<IPnFrameData, bool> valuePair in nonRedundantFrames)
                {
                    IPnFrameData pnFrameData = valuePair.Key;

                    if (valuePair.Value)
                    {
                        pnFrameData.RedundantFrameID = 0;
                    }
                }

                foreach (KeyValuePair<IPnFrameData, bool> valuePair in nonPartialRedundantFrames)
                {
                    IPnFrameData pnFrameData = valuePair.Key;

                    if (valuePair.Value)
                    {
                        // Integer division: a multiplier of 4 becomes 2, 3 becomes 1, and 1
                        // becomes 0.
                        pnFrameData.FrameMultiplier = pnFrameData.FrameMultiplier / 2;
                    }
                }
            }
            else
            {
                //no redundancy found therefore for all messages: multiplier has to be the setting value
                foreach (IPnFrameData pnFrameData in this.m_PnFrameDataMessageIds.Values)
                {
                    // Without redundancy, every known frame is handled this way, not only frames
                    // seen in RxPort messages.
                    pnFrameData.RedundantFrameID = 0;
                    pnFrameData.FrameMultiplier = pnFrameData.FrameMultiplier / 2;
                }
            }
        }

        private void EndSwitch(ref IConfigObject interfaceSubmodule, ref HashSet<PortElement> irtTopPortsOfInterface)
        {
            if (interfaceSubmodule != null)
            {
                // The map is keyed by the hash of the interface's core object Id. The set itself
                // is stored, which is why a new set is created at the end instead of clearing this
                // one.
                this.m_SyncDomain.SlcAndCytatoResults.AllIrtTopPorts.Add(interfaceSubmodule.ConfigObject.CoreObject.Id.GetHashCode(),
                    irtTopPortsOfInterface);
            }

            foreach (
                IConfigBase portModule in
                    NavigationUtilities.GetPortModules(interfaceSubmodule))
            {
                // A missing PnPortNumber reads as 0, which matches only a Port whose Nr was -1
                // after the shift in ReadPorts.
                int portNo = portModule.AttributeAccess.GetAnyAttribute(
                    "PnPortNumber",
                    new AttributeAccessCode(),
                    0);
                // A port module whose number matches no Nr read in Ports is skipped.
                PortElement irtPort = irtTopPortsOfInterface.FirstOrDefault(irtPortElement => irtPortElement.Nr == portNo);
                if (irtPort == null)
                {
                    continue;
                }
                portModule.AttributeAccess.SetAnyAttribute(
                    "PnIrtUsingShortPreamble", irtPort.UsingShortPreamble);
            }

            interfaceSubmodule = null;
            irtTopPortsOfInterface = new HashSet<PortElement>();
        }

		/// <summary>
		/// read the ports section in output lpp section Switches
		/// </summary>
		/// <param name="reader">an xmlreader</param>
		/// <param name="irtTopPortsOfInterface">a collection to add the ports</param>
		private void ReadPorts(XmlReader reader, ISet<PortElement> irtTopPortsOfInterface)
		{
			// Consumes nodes up to the closing Ports tag, so ReadSwitches continues after the
			// section.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == c_xmlNodePort)
					{
						string portNumber = reader.GetAttribute(c_xmlAttributeNr);
						// A Port without Nr ends the method at once; later Port elements of this
						// section are not collected, and the reader stays inside Ports.
						if (string.IsNullOrEmpty(portNumber))
						{
							return;
						}
						//Cytato Lib gives portnumbers minus 1
						PortElement irtPort = new PortElement(Int32.Parse(portNumber) + 1);

                        string usingShortPreamble = reader.GetAttribute(c_xmlAttributeUsingShortPreamble);
					
                        bool bUsingShortPreamble;
                        // A missing or non-boolean value leaves the PortElement's own default in
                        // place.
                        if (!string.IsNullOrEmpty(usingShortPreamble) && bool.TryParse(usingShortPreamble, out bUsingShortPreamble))
                        {
                            irtPort.UsingShortPreamble = bUsingShortPreamble;
                        }

						irtTopPortsOfInterface.Add(irtPort);
					}
				}

				if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.Name == c_xmlNodePorts)
					{
						break;
					}
				}
			}
		}
		private void ReadRxPort(XmlReader reader, IConfigObject interfaceSubmodule, IDictionary<IPnFrameData, bool> nonRedundantFrames, IDictionary<IPnFrameData, bool> redundantFrames)
		{
			// An RxPort without Nr is ignored. When RedundancyExists is false, its Msg children
			// are not read here and match no case in ReadSwitches, so redundancy levels are set
			// only when redundancy exists.
			string rxPortNumber = reader.GetAttribute(c_xmlAttributeNr);
			if (string.IsNullOrEmpty(rxPortNumber))
			{
				return;
			}

			if (this.m_CytatoHelper.RedundancyExists)
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == c_xmlNodeMsg)
					{
						this.ReadRxMsg(reader, interfaceSubmodule, nonRedundantFrames, redundantFrames);
					}
					else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == c_xmlNodeRxPort)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns null for a missing or unknown Name; for a known switch, the interface is
		/// returned whether or not a bridging delay is written.
		/// </summary>
		private IConfigObject ReadSwitch(XmlReader reader, IDictionary<string, IConfigBase> interfacesOfSwitchNames)
		{
		    IConfigObject interfaceSubmodule = null;

			//Switch Name 
			string switchName = reader.GetAttribute(c_xmlAttributeName);
			IConfigBase interfaceOfSwitch;
			if (switchName == null || !interfacesOfSwitchNames.TryGetValue(switchName, out interfaceOfSwitch))
			{
				return interfaceSubmodule;
			}
			interfaceSubmodule = (IConfigObject)interfaceOfSwitch;
			//Bridge Delay if calculated by Cytato 
			string bridgeDelayString = reader.GetAttribute(c_xmlAttributeCalculatedBridgeDelay);
			if (string.IsNullOrEmpty(bridgeDelayString))
			{
				return interfaceSubmodule;
			}
			UInt32 bridgeDelay;
			// The delay is written only if it parses as UInt32: "1200" is stored as 1200, while
			// "-5" leaves the attribute unchanged.
			if (!UInt32.TryParse(bridgeDelayString, out bridgeDelay))
			{
				return interfaceSubmodule;
			}
			interfaceSubmodule.AttributeAccess.SetAnyAttribute(
				"PnIrtSwitchActualBridgingDelay", bridgeDelay);

		    return interfaceSubmodule;
		}

        private void ReadRxMsg(XmlReader reader, IConfigObject interfaceSubmodule,
            IDictionary<IPnFrameData, bool> nonRedundantFrames, IDictionary<IPnFrameData, bool> redundantFrames)
		{
			#region RxMassage  Local TRue -> do further steps  else end of switch
			bool localMsg;
			// A Local value that parses as false skips the message; a missing or unparseable Local
			// is treated as local.
			if (Boolean.TryParse(reader.GetAttribute(c_xmlAttributeLocal), out localMsg) && localMsg == false)
			{
				return;
			}
			#endregion local
			#region RxMassage msgID
			string messageNumberStr = reader.GetAttribute(c_xmlAttributeMsgId);
			if (string.IsNullOrEmpty(messageNumberStr))
			{
				return;
			}
			// A non-numeric MsgId throws FormatException.
			Int32 messageNumber = Int32.Parse(messageNumberStr);
			// Example: 1793 becomes 1792 and 4095 becomes 4094, while 1792, 1791 and 4097 are used
			// unchanged.
			if (messageNumber >= 1792 && messageNumber <= 4095)
			{
				if (messageNumber % 2 == 1)
				{
					//Red FrameID are uneven (odd) and nonRed FrameId is red - 1
					--messageNumber;
				}
			}
			IPnFrameData pnFrameData;
			// The int ID widens to the dictionary's long key, and a message with an unknown ID is
			// skipped.
			if (this.m_PnFrameDataMessageIds.TryGetValue(messageNumber, out pnFrameData) == false)
			{
				return;
			}
			#endregion RxMassage msgID
			#region RxMassage Redundancy Level Attribute
			string redundancyLevelStr = reader.GetAttribute(c_xmlAttributeRedundancyLevel);
			// A missing level counts as nonRed. Otherwise the name is parsed ignoring case, and a
			// name outside the enum throws ArgumentException.
			var redundancyLevel =
				String.IsNullOrEmpty(redundancyLevelStr)
					? PnIrtMrpdRedundancyLevel.nonRed
					: (PnIrtMrpdRedundancyLevel)
						Enum.Parse(typeof(PnIrtMrpdRedundancyLevel), redundancyLevelStr, true);

			// The related device gets the level of every accepted message, before the flag
			// bookkeeping below.
			PnAttributeUtility.SetRedundancyLevelOfRelatedDevice(interfaceSubmodule, (uint)redundancyLevel, pnFrameData);

            // The nonRed branch only adds entries, so an earlier false for the frame is kept.
            if (redundancyLevel == PnIrtMrpdRedundancyLevel.nonRed)
		    {
                if (nonRedundantFrames.ContainsKey(pnFrameData) == false)
                {
                    nonRedundantFrames.Add(pnFrameData, true);
                }
                if (redundantFrames.ContainsKey(pnFrameData) == false)
                {
                    redundantFrames.Add(pnFrameData, true);
                }
		    }
		    else if (redundancyLevel == PnIrtMrpdRedundancyLevel.redund || redundancyLevel == PnIrtMrpdRedundancyLevel.redundOneLatency)
            {
                if (redundantFrames.ContainsKey(pnFrameData) == false)
                {
                    redundantFrames.Add(pnFrameData, true);
                }
                if (nonRedundantFrames.ContainsKey(pnFrameData) == false)
                {
                    nonRedundantFrames.Add(pnFrameData, false);
                }
                else
                {
                    nonRedundantFrames[pnFrameData] = false;
                }
            }
            else
            {
                // Any other level rules the frame out of both fixes, whatever was seen for it
                // before.
                if (nonRedundantFrames.ContainsKey(pnFrameData) == false)
                {
                    nonRedundantFrames.Add(pnFrameData, false);
                }
                else
                {
                    nonRedundantFrames[pnFrameData] = false;
                }
                if (redundantFrames.ContainsKey(pnFrameData) == false)
                {
                    redundantFrames.Add(pnFrameData, false);
                }
                else
                {
                    redundantFrames[pnFrameData] = false;
                }
            }
			#endregion RxMassage Redundancy Level Attribute
		}
        #region SwitchGroups: Switch einlesen

	    /// <summary>
	    /// An empty SwitchGroups element yields an empty dictionary without moving the reader.
	    /// Groups are keyed by their Id; Dictionary.Add throws ArgumentException for a duplicate Id
	    /// and ArgumentNullException for a missing one.
	    /// </summary>
	    private Dictionary<string, IConfigObjectCollection> ReadSwitchGroups(XmlReader reader, IDictionary<string, IConfigBase> interfacesOfSwitchNames)
		{
			Dictionary<string, IConfigObjectCollection> switchGroups = new Dictionary<string, IConfigObjectCollection>();
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement && reader.Name == c_xmlNodeSwitchGroups)
					{
						break;
					}
					if (reader.NodeType == XmlNodeType.Element && reader.Name == c_xmlNodeSwitchGroup)
					{
						string switchGroupName = reader.GetAttribute(c_xmlAttributeId);
                        var switches = this.ReadSwitchGroup(reader, interfacesOfSwitchNames);
						switchGroups.Add(switchGroupName, switches );
					}
				}
			}
			return switchGroups;
		}
		private IConfigObjectCollection ReadSwitchGroup(XmlReader reader, IDictionary<string, IConfigBase> interfacesOfSwitchNames)
		{
			// The group's interfaces are gathered in a collection created through the sync
			// domain's facade.
			IConfigObjectCollection switches = this.m_SyncDomain.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == c_xmlNodeSwitchGroup)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element && reader.Name == c_xmlNodeSwitch)
				{
					string switchName = reader.GetAttribute(c_xmlAttributeName);
					// Every switch named in a group must be a key of interfacesOfSwitchNames; an
					// unknown name throws KeyNotFoundException.
					switches.Add(interfacesOfSwitchNames[switchName]);
				}
			}
            return switches;
		}
        #endregion

        #region DFPFrames: Gruppe(Switch) und Message verbinden

        /// <summary>
        /// A DfpFrame start tag builds a new frame and its switch list, Message elements add
        /// subframes to the most recent frame, and the DfpFrame end tag hands the frame to the
        /// helper, so each frame gives one modification.
        /// </summary>
        private List<CytatoHelper.DfpFrameModification> ReadDfpFrames(XmlReader reader, IDictionary<string, IConfigObjectCollection> switchGroups)
        {
            List<CytatoHelper.DfpFrameModification> dfpFrameModifications = new List<CytatoHelper.DfpFrameModification>();
            if (!reader.IsEmptyElement)
            {
                PnDfpFrameData pnDfpFrameData = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == c_xmlNodeDfpFrames)
                    {
                        break;
                    }

                    if (reader.NodeType == XmlNodeType.Element && reader.Name == c_xmlNodeDfpFrame)
                    {
                        string switchGroupName = reader.GetAttribute(c_xmlAttributeSwitchGroup);
                        // The SwitchGroup attribute must name a group read earlier; otherwise the
                        // indexer throws KeyNotFoundException.
                        IConfigObjectCollection switches = switchGroups[switchGroupName];
                        List<int> switchIds = new List<int>();
                        foreach (IConfigBase configBase in switches)
                        {
                            ICoreObject ioDevice = NavigationUtilities.GetIODevice(configBase.ConfigObject.CoreObject, null);
                            // Switches are identified by the hash of their IO device's core object
                            // Id.
                            switchIds.Add(ioDevice.Id.GetHashCode());
                            // Group IDs must be numeric: group "3" sets packgroup number 3 on each
                            // of its switches, replacing the 0 written at the start of Read.
                            configBase.AttributeAccess.SetAnyAttribute(
                                "PnIrtPackgroupNumber",
                                UInt32.Parse(switchGroupName));
                        }
                        pnDfpFrameData = new PnDfpFrameData(switchIds);
                        string dataString = reader.GetAttribute(c_xmlAttributeDirection);
                        // The direction match is case-sensitive; any other value leaves
                        // FrameDirection unset here.
                        if (dataString == "inbound")
                        {
                            pnDfpFrameData.FrameDirection = (int) DFPFrameDataDirection.inbound;
                        }
                        else if (dataString == "outbound")
                        {
                            pnDfpFrameData.FrameDirection = (int)DFPFrameDataDirection.outbound;
                        }
                        dataString = reader.GetAttribute(c_xmlAttributeSFCRC16);
                        // SFCRC16, DWD_Factor and DWD_RestartFactor are required, because a
                        // missing one passes null to the parser, which throws
                        // ArgumentNullException.
                        pnDfpFrameData.SfCrc16 = bool.Parse(dataString);
                        dataString = reader.GetAttribute(c_xmlAttributeDWDFactor);
                        uint tmp = UInt32.Parse(dataString);
                        pnDfpFrameData.DistributedWdFactor = tmp;
                        dataString = reader.GetAttribute(c_xmlAttributeDWDRestartFactor);
                        pnDfpFrameData.DistributedRestartFactor = UInt32.Parse(dataString);
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name == c_xmlNodeMessage && pnDfpFrameData != null)
                    {
                        string dataString = reader.GetAttribute(c_xmlAttributeMsgId);
                        int msgId = Int32.Parse(dataString);
                        // Unlike ReadRxMsg, the ID is used as given, and an unknown ID throws
                        // KeyNotFoundException.
                        IPnFrameData pnFrameData = this.m_PnFrameDataMessageIds[msgId];
                        // The subframe is tied to the first core ID of the frame data.
                        PnSubframeData contSubFrame = new PnSubframeData(pnFrameData.CoreIds[0]);
                        contSubFrame.OriginalFrameId = msgId;
                        dataString = reader.GetAttribute(c_xmlAttributeSFID);
                        contSubFrame.SubframeId = Int32.Parse(dataString);
                        dataString = reader.GetAttribute(c_xmlAttributeSFLength);
                        contSubFrame.SubframeLength = Int32.Parse(dataString);
                        dataString = reader.GetAttribute(c_xmlAttributeAlignBytes);
                        contSubFrame.AlignmentByteCount = Int32.Parse(dataString);
                        pnDfpFrameData.Subframes.Add(contSubFrame.SubframeId, contSubFrame);

                        // Shared data length, AR count and station number are copied only for
                        // frames with a not-assigned submodule.
                        if (pnFrameData.HasNotAssignedSubmodule)
                        {
                            pnDfpFrameData.HasNotAssignedSubmodule = pnFrameData.HasNotAssignedSubmodule;
                            contSubFrame.SharedDataLength = pnFrameData.SharedDataLength;
                            contSubFrame.NumberOfARs = pnFrameData.NumberOfARs;
                            contSubFrame.StationNumber = pnFrameData.StationNumber;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == c_xmlNodeDfpFrame && pnDfpFrameData != null)
                    {
                            // The helper gets the complete frame and the whole message dictionary,
                            // and the list it returns is stored with the frame in the
                            // modification.
                            List<IPnFrameData> dfpMembers = this.m_CytatoHelper.FillDfpFrame(pnDfpFrameData, this.m_PnFrameDataMessageIds);
                            dfpFrameModifications.Add(new CytatoHelper.DfpFrameModification(dfpMembers, pnDfpFrameData));
                    }
                }
            }
            return dfpFrameModifications;
        }
        #endregion DFPFrames
	    /// <summary>
	    /// Reads five attributes into the helper in order and returns false at the first one that
	    /// is missing or invalid. Values read before it keep their new values, and a failed
	    /// TryParse writes its default into its field: with FramePreamble "x", FastForwarding is
	    /// set, FramePreamble becomes 0, and StartTime and RedundancyExists keep their old values.
	    /// </summary>
	    private bool ReadCalculatedValues(XmlReader reader)
	    {
	        this.m_CytatoHelper.StartupMode = reader.GetAttribute(c_xmlAttributeStartupMode);
	        // A missing StartupMode stores null in the helper before the method returns false.
	        if (string.IsNullOrEmpty(this.m_CytatoHelper.StartupMode))
	        {
	            return false;
	        }

	        if (!Boolean.TryParse(reader.GetAttribute(c_xmlAttributeFastForwarding),
	            out this.m_CytatoHelper.FastForwarding))
	        {
	            return false;
	        }

	        if (!UInt32.TryParse(reader.GetAttribute(c_xmlAttributeFramePreamble),
	            out this.m_CytatoHelper.FramePreamble))
	        {
	            return false;
	        }

	        if (!UInt32.TryParse(reader.GetAttribute(c_xmlAttributeStartTime),
	            out this.m_CytatoHelper.StartTime))
	        {
	            return false;
	        }

	        if (!Boolean.TryParse(reader.GetAttribute(c_xmlAttributeRedundancyExists),
	            out this.m_CytatoHelper.RedundancyExists))
	        {
	            return false;
	        }

	        return true;
	    }

	    /// <summary>
	    /// Splits on commas and parses each piece: "1,2,3" gives 1, 2, 3, and " 4, 5" gives 4, 5
	    /// because int.Parse accepts surrounding spaces. An empty piece, as in "1,,2" or "", throws
	    /// FormatException, and 16 is only the list's starting capacity.
	    /// </summary>
	    private static IEnumerable<int> GetIntList(string intListString)
	    {
            List<int> intList = new List<int>(16);
	        string[] strElements = intListString.Split(',');
	        foreach (string strElement in strElements)
	        {
	            intList.Add(int.Parse(strElement));
	        }

	        return intList;
	    }
	}
}
