/*
 * Handles the port connect, disconnect and switch commands, plus one command that only sets the
 * programmable-peer flag, as a command target attached to a working context. Execute reads the
 * port, partner and cable arguments and stops early for ports flagged as not interconnectable or
 * read-only. It then changes the port's port-to-port link collection through ConnectPortToPort,
 * DisconnectPort or SwitchPort. These helpers update the leading-port and boundary attributes
 * through SetPortAttributes, and connect and switch also set cable data and subnet membership
 * through ConnectToSubnet. The remaining members answer the framework's questions about
 * responsibility, undo behaviour, menu state and undo text.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
	/// <summary>
	/// This class executes the interconnection command on port level. Business logic for 
	/// connection/disconnection of a port with is partner port should be kept here. This commandtarget
	/// also supports undo.
	/// </summary>
	public class PortInterconnectionCommandTarget : ICommandTarget, IDlc
	{
		#region consts
		/// <summary>
		/// The command definition ID for connecting a port to another port.
		/// </summary>
		const string m_ConnectPort = "Hwcn.ConnectPort";

		/// <summary>
		/// The command definition ID for dicconnecting a port from another port.
		/// </summary>
		const string m_DisconnectPort = "Hwcn.DisconnectPort";

		/// <summary>
		/// The command definition ID for updating port interconnection.
		/// </summary>
		const string m_SwitchPort = "Hwcn.SwitchPort";

        /// <summary>
        /// The command definition ID for indicate programmable peer is set by UserProgram.
        /// </summary>
        const string m_SwitchBetweenAnyPartnerPartnerSetByUserProgram = "Hwcn.SwitchBetweenAnyPartnerPartnerSetByUserProgram";
        #endregion

        #region fields
        /// <summary>
        /// Set by Attach and cleared by Detach; no command logic here reads it, so it only backs
        /// the WorkingContext property.
        /// </summary>
        private IWorkingContext m_WorkingContext;
		#endregion

		#region public_methods
        /// <summary>
        /// Called by HW to determine whether the command target is responsible for this command.
        /// </summary>
        /// <param name="command">the command to evaluate</param>
        /// <returns>true - if the command is understood by the command target, false otherwise</returns>
        public bool IsResponsible(ICommand command)
        {
            // Responsible only for connect, disconnect, switch and the user-program partner
            // command, and only when at least one command object is present.
            bool isResponsible = false;
            // A null command leaves the result false rather than throwing, which UpdateCommandUI
            // relies on when it passes a null command through.
            if (command != null)
            {
                string commandId = command.CommandID;
                if (commandId == m_ConnectPort || commandId == m_DisconnectPort || commandId == m_SwitchPort
                    || commandId == m_SwitchBetweenAnyPartnerPartnerSetByUserProgram)
                {
                    // A recognised command ID with a null or empty CommandObjects collection is
                    // still rejected, so both conditions must hold.
                    if (null != command.CommandObjects && command.CommandObjects.Count > 0)
                    {
                        isResponsible = true;
                    }
                }
            }
            return (isResponsible);
        }

        /// <summary>
        /// Called to execute a command, either Do or Redo.
        /// </summary>
        /// <param name="command">the command to execute</param>
        public CommandResult Execute(ICommand command)
		{
			// The default result is NotHandled, so every path that breaks out early (read-only
			// port, missing partner) reports NotHandled rather than failure.
			CommandResult commandResult = new CommandResult(CommandReturnCodes.NotHandled, null);

			if (command != null)
			{
				IConfigBase port = command.Arguments["Port"] as IConfigBase;
                IConfigBase newPartner = command.Arguments["NewPartnerPort"] as IConfigBase;

                // IsNotInterconnectible returns false when either port is null, so this early
                // return only fires when both ports exist and at least one is flagged as not
                // interconnectable.
                if (IsNotInterconnectible(port, newPartner))
                {
                    return commandResult;
                }

                object partnerPortCableData = command.Arguments["PartnerPortCableData"];
                // The argument is optional; when absent the flag stays false, so connect and
                // disconnect then clear PnIoProgrammablePeer.
                object argIsProgrammablePeerSelected = command.Arguments["Hwcn.IsProgrammablePeerSelected"];
                bool isProgrammablePeerSelected = false;

                if (argIsProgrammablePeerSelected != null)
                {
                    isProgrammablePeerSelected = (bool)argIsProgrammablePeerSelected;
                }

				int dataID = (int)DeviceItemData.PortToPorts;

				// The port's own port-to-port link collection is fetched once and disposed at the
				// end of the block; every branch below edits this collection in place.
				using (IConfigLinkCollection links = port.AcfManager.LinkAccess.GetLinkCollection(dataID))
				{
					// The switch runs only when a new partner was passed; with no partner (or no
					// link collection) only the user-program partner command is handled, in the
					// else branch.
					if ((newPartner != null)  && (links != null))
					{
						switch (command.CommandID)
						{
							case m_ConnectPort:
                                bool connectToSubnet = true;

                                // ConnectToSubnet is optional and defaults to true, so a connect
                                // without this argument also attaches the ports to a subnet.
                                if (command.Arguments["ConnectToSubnet"] != null)
                                {
                                    connectToSubnet = (bool)command.Arguments["ConnectToSubnet"];
                                }

                                // Both ports are checked for IsReadOnly or IsSessionReadOnly
                                // before anything changes; either one breaks out with NotHandled
                                // and the model stays untouched.
                                if (ModelChangeDisallowed(newPartner))
                                {
                                    break;
                                }

                                if (ModelChangeDisallowed(port))
                                {
                                    break;
                                }

								// An existing link to the same partner is not added twice, but the
								// programmable-peer flags below are still written and the command
								// still reports Success.
								if (!links.Contains(newPartner))
								{
									this.ConnectPortToPort(port, newPartner, links, connectToSubnet);
								}

                                newPartner.AttributeAccess.SetAnyAttribute<bool>("PnIoProgrammablePeer", isProgrammablePeerSelected);
                                port.AttributeAccess.SetAnyAttribute<bool>("PnIoProgrammablePeer", isProgrammablePeerSelected);
								commandResult.ReturnCode = CommandReturnCodes.Success;

								break;
							case m_DisconnectPort:

                                if (ModelChangeDisallowed(newPartner))
                                {
                                    break;
                                }

                                if (ModelChangeDisallowed(port))
                                {
                                    break;
                                }

                                // Cable data is written before DisconnectPort removes the link.
                                // The value goes both into the partner's ConfigObject line length
                                // and into the partner's signal delay time; Convert.ToUInt32
                                // throws for a negative or non-numeric value.
                                if (partnerPortCableData != null)
                                {
                                    uint irtLineDelay = Convert.ToUInt32(partnerPortCableData);
                                    newPartner.ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIrtLineLength", irtLineDelay);
                                    newPartner.AttributeAccess.SetAnyAttribute<uint>("PnIrtSignalDelayTime", irtLineDelay);
                                }
                              
                                // Local cable data is applied to the requesting port in the same
                                // way, independently of whether partner cable data was supplied.
                                object localPortCableData = command.Arguments["LocalPortCableData"];

                                if (localPortCableData != null)
                                {
                                    uint irtLineDelay = Convert.ToUInt32(localPortCableData);
                                    port.ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIrtLineLength", irtLineDelay);
                                    port.AttributeAccess.SetAnyAttribute<uint>("PnIrtSignalDelayTime", irtLineDelay);
                                }

								this.DisconnectPort(port, newPartner, links);
                                // Unlike connect, only the requesting port's programmable-peer
                                // flag is written here; the partner keeps its current value.
                                port.AttributeAccess.SetAnyAttribute<bool>("PnIoProgrammablePeer", isProgrammablePeerSelected);
								commandResult.ReturnCode = CommandReturnCodes.Success;

								break;
							case m_SwitchPort:
								// The old partner is read only for this case; it must be linked to
								// the port for SwitchPort to move the link from it to the new
								// partner.
								IConfigBase oldPartner = command.Arguments["OldPartnerPort"] as IConfigBase;

								// All three ports (new partner, port and old partner) must be
								// writable before the switch starts, so a partly applied switch
								// cannot leave one side read-only.
								if (ModelChangeDisallowed(newPartner) || ModelChangeDisallowed(port))
                                {
                                    break;
                                }

                                if (ModelChangeDisallowed(oldPartner))
                                {
                                    break;
                                }

								this.SwitchPort(port, newPartner, oldPartner, links);
								commandResult.ReturnCode = CommandReturnCodes.Success;

								break;
						}
					}
					else if (command.CommandID == m_SwitchBetweenAnyPartnerPartnerSetByUserProgram)
                    {
                        // For this command the flag is the only change, and the result is Success
                        // even though no link is touched.
                        port.AttributeAccess.SetAnyAttribute<bool>("PnIoProgrammablePeer", isProgrammablePeerSelected);
                        commandResult.ReturnCode = CommandReturnCodes.Success;
                    }
                }
			}

			return commandResult;
		}

		#endregion

        /// <summary>
        /// Connects the given port to the partner port.
        /// </summary>
        /// <param name="port">The rear port making the request from the interface view.</param>
        /// <param name="partnerPort">The front of the new port to link to selected from the system constant.</param>
        /// <param name="portLinks">Current port-to-port links of the current port.</param>
        /// <param name="connectToSubnet">The connect to subnet.</param>
        private void ConnectPortToPort(IConfigBase port, IConfigBase partnerPort, IBaseConfigObjectCollection portLinks, bool connectToSubnet = true)
        {
            // The inconsistency check runs before the link is added, so it sees the model as it
            // was before the connection.
            ToolChangerUtility.CheckWWInconsistenciesAtConnectPort(port, partnerPort);
            portLinks.Add(partnerPort);
            // SetPortAttributes in Connect mode zeroes PnPTPBoundary on both ports and picks the
            // leading port; see that method.
            SetPortAttributes(port, partnerPort, null, (int)InterConnectionModifyVariants.Connect);

            if (connectToSubnet)
            {
                // Subnet handling only attaches nodes that are not yet on a subnet; ports already
                // on a subnet are left there.
                ConnectToSubnet(port, partnerPort);
            }

            // One default cable data value is derived from the pair (partner first, then port) and
            // written to both ends so that the two sides agree.
            CableData defaultCableData = PortUtility.GetDefaultCableDataForPortInterConnection(partnerPort, port);
            PortUtility.SetCableData(port, defaultCableData);
            PortUtility.SetCableData(partnerPort, defaultCableData);

            string deviceName = NavigationUtilities.GetDevice(port).ConfigObjectType.Name;
            string partnerDeviceName = NavigationUtilities.GetDevice(partnerPort).ConfigObjectType.Name;
            // The line length is read after the cable data has been applied, and falls back to 0
            // when the attribute cannot be read; the value is only used for the log event.
            uint cableDelay = partnerPort.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineLength", new AttributeAccessCode(), 0u);
            PortInterconnectionEventSource.Logger.PortsConnected(deviceName, partnerDeviceName, cableDelay);
        }

        /// <summary>
        /// Connects the to another port.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="partnerPort">The partner port.</param>
        /// <param name="oldPartnerPort">The port link.</param>
        /// <param name="portLinks">The port-port links collection</param>
        private void SwitchPort(IConfigBase port, IConfigBase partnerPort, IConfigBase oldPartnerPort, IBaseConfigObjectCollection portLinks)
        {
            // The old link is removed before the new one is checked and added. SetPortAttributes
            // then sees the old partner's link count without this port, which decides whether the
            // old partner loses its leading flag.
            ToolChangerUtility.TryRemoveWWInconsistency(port, oldPartnerPort);        
            portLinks.Remove(oldPartnerPort);
            ToolChangerUtility.CheckWWInconsistenciesAtConnectPort(port, partnerPort);
            
            // The old partner's counter is raised here, and SetPortAttributes raises the new
            // partner's, so both sides whose link changed are counted.
            Utility.IncreaseSLCCounterByPort(oldPartnerPort);
            portLinks.Add(partnerPort);
            SetPortAttributes(port, partnerPort, oldPartnerPort, (int)InterConnectionModifyVariants.Switch);

            // Unlike connect, a switch always runs the subnet handling, with no argument to turn
            // it off.
            ConnectToSubnet(port, partnerPort);

            CableData defaultCableData = PortUtility.GetDefaultCableDataForPortInterConnection(partnerPort, port);
            PortUtility.SetCableData(port, defaultCableData);
            PortUtility.SetCableData(partnerPort, defaultCableData);
        }

		/// <summary>
		/// Removes the link between the two ports, raises the partner's counter, and then lets
		/// SetPortAttributes clear the leading flag on any side left with no links, before logging
		/// the disconnect with both device type names.
		/// </summary>
		private void DisconnectPort(IConfigBase port, IConfigBase partnerPort, IBaseConfigObjectCollection portLinks)
		{
            // The inconsistency is cleared while the link still exists, then the link is removed;
            // SetPortAttributes must come after the removal because it checks the remaining link
            // counts.
            ToolChangerUtility.TryRemoveWWInconsistency(port, partnerPort);
            portLinks.Remove(partnerPort);
            Utility.IncreaseSLCCounterByPort(partnerPort);
            SetPortAttributes(port, partnerPort, null, (int)InterConnectionModifyVariants.Disconnect);

            string deviceName = NavigationUtilities.GetDevice(port).ConfigObjectType.Name;
            string partnerDeviceName = NavigationUtilities.GetDevice(partnerPort).ConfigObjectType.Name;

            PortInterconnectionEventSource.Logger.PortsDisconnected(deviceName, partnerDeviceName);
        }

        /// <summary>
        /// Set attribute values that are dependant on port linking property.
        /// </summary>
        /// <param name="port">The current port.</param>
        /// <param name="partnerPort">The partner port.</param>
        /// <param name="oldPartnerPort">The old partner port.</param>
        /// <param name="mode">The mode.</param>
        private void SetPortAttributes(IConfigBase port, IConfigBase partnerPort, IConfigBase oldPartnerPort, int mode)
        {
            // Every mode, including an unknown one, raises the counter on the partner port before
            // the mode switch.
            Utility.IncreaseSLCCounterByPort(partnerPort);
            int portToPortDataId = (int)DeviceItemData.PortToPorts;
            switch (mode)
            {
                case (int)InterConnectionModifyVariants.Connect:
                    port.AttributeAccess.SetAnyAttribute<uint>("PnPTPBoundary", 0u);
                    partnerPort.AttributeAccess.SetAnyAttribute<uint>("PnPTPBoundary", 0u);
                    // If the partner accepts multiple connections, the partner becomes the leading
                    // port, otherwise the requesting port does. For example, connecting port A to
                    // a partner B with PnIsMultipleConnectionEnabled = true sets B's
                    // PnIsLeadingPort, and A's value is left unchanged.
                    if (partnerPort.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled", new AttributeAccessCode(), false))
                    {
                        partnerPort.AttributeAccess.SetAnyAttribute<bool>("PnIsLeadingPort", true);
                    }
                    else
                    {
                        port.AttributeAccess.SetAnyAttribute<bool>("PnIsLeadingPort", true);
                    }  
                    break;
                case (int)InterConnectionModifyVariants.Switch:
                    port.AttributeAccess.SetAnyAttribute<uint>("PnPTPBoundary", 0u);
                    partnerPort.AttributeAccess.SetAnyAttribute<uint>("PnPTPBoundary", 0u);
                    // The port's leading flag is read before anything in this case is written, so
                    // the check below uses its value from before the switch.
                    bool isLeadingPort = port.AttributeAccess.GetAnyAttribute<bool>("PnIsLeadingPort", new AttributeAccessCode(), false);
                    // Leading flags change only if the old partner was leading. The old partner
                    // keeps its flag while it still has other links, and the new partner becomes
                    // leading only if the requesting port is not. For example, old partner leading
                    // with no links left and port not leading gives: old partner false, new
                    // partner true.
                    if (oldPartnerPort.AttributeAccess.GetAnyAttribute<bool>("PnIsLeadingPort", new AttributeAccessCode(), false))
                    {                    
                        using (IConfigLinkCollection linkedObjects = oldPartnerPort.AcfManager.LinkAccess.GetLinkCollection(portToPortDataId))
                        {
                            if (linkedObjects.Count == 0)
                            {
                                oldPartnerPort.AttributeAccess.SetAnyAttribute<bool>("PnIsLeadingPort", false);
                            }
                        }

                        if (!isLeadingPort)
                        {
                            partnerPort.AttributeAccess.SetAnyAttribute<bool>("PnIsLeadingPort", true);
                        }
                    }  
                    break;
                case (int)InterConnectionModifyVariants.Disconnect:
                    // After the link removal each side is checked separately; a port that still
                    // has other links, such as a multiple-connection port, keeps its leading flag.
                    using (IConfigLinkCollection links = port.AcfManager.LinkAccess.GetLinkCollection(portToPortDataId))
                    {
                        if (links.Count == 0)
                        {
                            port.AttributeAccess.SetAnyAttribute<bool>("PnIsLeadingPort", false);
                        }
                    }

                    using (IConfigLinkCollection links = partnerPort.AcfManager.LinkAccess.GetLinkCollection(portToPortDataId))
                    {
                        if (links.Count == 0)
                        {
                            partnerPort.AttributeAccess.SetAnyAttribute<bool>("PnIsLeadingPort", false);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #region public_IConfigUserCommand
        /// <summary>
        /// Implements additional behavior to undo a command
        /// </summary>
        /// <param name="command">command which has to undone</param>
        /// <returns>the command target's undo indicator</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Unlike IsResponsible, a null command here throws ArgumentNullException instead of
            // returning a default.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            
            // All four command IDs handled by Execute, including the flag-only one, report
            // UndoListCount; any other command gets Default.
            if (command.CommandID == m_ConnectPort || command.CommandID == m_DisconnectPort || command.CommandID == m_SwitchPort
                || command.CommandID == m_SwitchBetweenAnyPartnerPartnerSetByUserProgram)
			{
				return TargetUndoBehavior.UndoListCount;
			}
			else
			{
				return TargetUndoBehavior.Default;
			}
		}

		/// <summary>
		/// Hook to execute additional behavior in a macro recording. Not implemented here.
		/// </summary>
		/// <returns>code for macro recoridng</returns>
		public string CreateMacro(ICommand command)
		{
			// Returns null, so no macro code is recorded for these commands.
			return null;
		}

        /// <summary>
        /// Updates the commandmenu entry by the information given in this method.
        /// </summary>
        /// <param name="command">the command definition</param>
        /// <param name="updateUI">the object to be updated</param>
        /// <returns>true - if the command target is responsible for the command</returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            // Responsibility is worked out first so the same answer is returned whether or not the
            // UI object can be updated.
            bool isResponsible = IsResponsible(command);

            // With no command or no UI object, nothing is written and the responsibility result is
            // returned as is (false for a null command).
            if (command == null || updateUI == null)
            {
                return isResponsible;
            }

            // Visible and Enabled always move together: both true for a command this target
            // handles, both false otherwise.
            if (isResponsible)
            {
                updateUI.Visible = true;
                updateUI.Enabled = true;
            }
            else
            {
                updateUI.Visible = false;
                updateUI.Enabled = false;
            }

            return (isResponsible);
        }

		#endregion

		#region public_ICommandTarget
/// <summary>
/// Returns a name and the detailed description of this command.
/// </summary>
/// <param name="command">CommandDefinition Id</param>
/// <param name="simpleDescription">simple description</param>
/// <param name="detailedDescription">detailed description</param>
/// <param name="tooltipText">tooltip text</param>
		public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			// A null command gets the literal "default" for all three texts rather than an
			// exception.
			if (command == null)
			{
    			simpleDescription = "default";
				detailedDescription = "default";
				tooltipText = "default";
				return;
			}
			
			switch (command.CommandID)
			{
				case m_ConnectPort:
				{
					IConfigObject partner = command.Arguments["NewPartnerPort"] as IConfigObject;
					// The undo text is built from a resource key formatted with the localized port
					// label and the partner's name, read from the same NewPartnerPort argument
					// that Execute uses.
					simpleDescription = new MultiLanguageString("Undo_Connect", typeof(PNFunctions), new object[] { Utility.GetResourceString("Undo_Port"), PortUtility.GetPortName(partner) });
					detailedDescription = "ReturnDetailedDescription";
					tooltipText = "ReturnTooltipText";
					break;
				}
				case m_DisconnectPort:
				{
					IConfigObject partner = command.Arguments["NewPartnerPort"] as IConfigObject;
					// For a disconnect, NewPartnerPort holds the port being disconnected, so the
					// text names the partner that loses the link.
					simpleDescription = new MultiLanguageString("Undo_Disconnect", typeof(PNFunctions), new object[] { Utility.GetResourceString("Undo_Port"), PortUtility.GetPortName(partner) });
					detailedDescription = "ReturnDetailedDescription";
					tooltipText = "ReturnTooltipText";
					break;
				}
				case m_SwitchPort:
				{
					IConfigObject partner = command.Arguments["NewPartnerPort"] as IConfigObject;
					IConfigObject partnerOld = command.Arguments["OldPartnerPort"] as IConfigObject;
					// The format arguments go in the order label, old partner name, connector
					// word, new partner name, matching the direction of the switch.
					simpleDescription = new MultiLanguageString("Undo_Switch", typeof(PNFunctions), new object[] { Utility.GetResourceString("Undo_Port"), PortUtility.GetPortName(partnerOld), Utility.GetResourceString("Undo_To"), PortUtility.GetPortName(partner) });
					detailedDescription = "ReturnDetailedDescription";
					tooltipText = "ReturnTooltipText";
					break;
				}
				// The user-program partner command also lands here and gets the "default" texts,
				// although GetUndoBehavior puts it on the undo list.
				default:
				{
					simpleDescription = "default";
					detailedDescription = "default";
					tooltipText = "default";
					break;
				}
			}
		}
		#endregion

		#region attachment_methods
		/// <summary>
		/// Called by the framework when command target is used.
		/// </summary>
		public bool Attach(IWorkingContext workingContext)
		{
			// Always accepts the context and reports success.
			m_WorkingContext = workingContext;
			return true;
		}


		public PreDetachResults CanUnload
		{
			get
			{ 
				// Always accepts unloading; no state needs to be saved before detach.
				return PreDetachResults.Accepted; 
			}
		}

		public string ClassName
		{
			get
			{
				return this.GetType().FullName;
			}
		}

		public IDlc Clone(IWorkingContext workingContext)
		{
			// The clone is a fresh, unattached instance; the working context argument is not
			// stored, so the clone needs its own Attach call.
			PortInterconnectionCommandTarget result = new PortInterconnectionCommandTarget();
			return result;
		}

		public void Detach()
		{
			// Clearing the context here is the counterpart of Attach.
			m_WorkingContext = null;
		}
		public void PostAttach()
		{
		}

		public void PreDetach()
		{
		}

		public IWorkingContext WorkingContext
		{
			get { return m_WorkingContext; }
		}

		/// <summary>
		/// Puts both ports' Ethernet nodes on a subnet when neither already has one; if one side
		/// already has a subnet, only the other node is attached to it.
		/// </summary>
		private void ConnectToSubnet(IConfigBase leadingPort, IConfigBase partnerPort)
        {
            // With no project nothing is done, because subnets can only be searched for or created
            // inside the project.
            IConfigBase project = leadingPort.GetProject();

            if (project != null)
            {
                IConfigBase ethernetNodeLeadingPort = leadingPort.GetInterfaceOfPort().GetNode();

                IConfigBase subnetLeadingPort = null;
                if (ethernetNodeLeadingPort != null)
                {
                    subnetLeadingPort = ethernetNodeLeadingPort.ConfigObject.GetSubnet();
                }

                IConfigBase ethernetNodePartnerPort = partnerPort.GetInterfaceOfPort().GetNode();

                IConfigBase subnetPartnerPort = null;
                if (ethernetNodePartnerPort != null)
                {
                    subnetPartnerPort = ethernetNodePartnerPort.ConfigObject.GetSubnet();
                }

                // The first two calls attach a node that has no subnet to the other side's subnet
                // and return true. The last two tests also return when either side already has a
                // subnet, even if its partner had no node to attach. Past this point both subnets
                // are null.
                if (this.IfSubnetExistForOnePortConnectTheOtherToIt(subnetLeadingPort, subnetPartnerPort, ethernetNodePartnerPort) ||
                    this.IfSubnetExistForOnePortConnectTheOtherToIt(subnetPartnerPort, subnetLeadingPort, ethernetNodeLeadingPort) ||
                    (subnetPartnerPort != null) || (subnetLeadingPort != null))
                {
                    return;
                }

                // Only a subnet of Ethernet type with NetDefaultSubnetIE set counts as the
                // default; the first match found wins.
                IConfigObjectCollection subnets = project.LinkAccess.GetLinkedObjects((int)SubnetData.InRelations.ProjectSubnets);

                IConfigBase defaultSubnet = null;

                if (subnets != null && subnets.Count > 0)
                {
                    foreach (IConfigBase subnet in subnets)
                    {
                        if (subnet.AttributeAccess.GetAnyAttribute<int>("NetType", new AttributeAccessCode(), 0) == (int)Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.Nettype.Netethernet &&
                            subnet.AttributeAccess.GetAnyAttribute<bool>("NetDefaultSubnetIE", new AttributeAccessCode(), false))
                        {
                            defaultSubnet = subnet;
                            break;
                        }
                    }

                    // If the project has subnets but none is a default Ethernet one, a new default
                    // subnet is created, just as for a project with no subnets.
                    if (defaultSubnet == null)
                    {
                        CreateDefaultSubnet((int)Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.Nettype.Netethernet, true, leadingPort.HwcnBasicsFacade, project, out defaultSubnet);
                    }
                }
                else
                {
                    CreateDefaultSubnet((int)Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.Nettype.Netethernet, true, leadingPort.HwcnBasicsFacade, project, out defaultSubnet);
                }
                // if defaultSubnet == null then something wrong during subnet creation. Let's suppose that everything is ok.
                if (defaultSubnet != null)
                {
                    // Both subnets are known to be null here, so each call attaches its node to
                    // the default subnet whenever that node exists.
                    IfSubnetExistForOnePortConnectTheOtherToIt(defaultSubnet, subnetLeadingPort, ethernetNodeLeadingPort);
                    IfSubnetExistForOnePortConnectTheOtherToIt(defaultSubnet, subnetPartnerPort, ethernetNodePartnerPort);
                }
            }
        }

        /// <summary>
        /// Acts only when the first subnet exists, the second side has no subnet and the second
        /// side has a node. It then calls the subnet's ConnectToSubnet method with that node as
        /// Source and returns true; otherwise it changes nothing and returns false.
        /// </summary>
        private bool IfSubnetExistForOnePortConnectTheOtherToIt(IConfigBase subnetPort1,
            IConfigBase subnetPort2, IConfigBase ethernetNodePort2)
        {
            if ((subnetPort1 != null) && (subnetPort2 == null) && (ethernetNodePort2 != null))
            {
                IMethodData interconnectToSubnet = subnetPort1.HwcnBasicsFacade.CreateMethodData();
                interconnectToSubnet.Name = "ConnectToSubnet"; // method name
                interconnectToSubnet.Arguments["Source"] = ethernetNodePort2;
                subnetPort1.BaseActions.CallMethod(interconnectToSubnet);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a subnet of the given net type under the project through a create action. It
        /// returns true with the new subnet when the action reports Ok, and returns false with
        /// newSubnet null otherwise.
        /// </summary>
        private bool CreateDefaultSubnet(int subnetType, bool isDefault, IHwcnBasicsFacade facade, IConfigBase project, out IConfigBase newSubnet)
        {
            if (facade == null)
            {
                throw new ArgumentNullException("facade");
            }

            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            newSubnet = null;
            IActionManager actionManager = facade.CreateCreateActionManager();
            IConfigObjectTypeInfo subnetType1 = facade.HwcnMetaService.GetConfigObjectTypeInfo("SubnetIE", new DlcVersion(11, 0, 0, 0));
            ICreateActionData subnets = facade.CreateCreateActionData();
            subnets.Init(facade.FeedbackService.DefaultContext);
            // The new item is transient exactly when the project's core object is, and NetType is
            // passed as a custom argument for the create action.
            subnets.AddItem(subnetType1, project, project.CoreObject.IsTransient).CustomArguments.Add("NetType", subnetType);
            actionManager.Execute(subnets);

            if (subnets.ReturnCode == ActionReturnCode.Ok)
            {
                newSubnet = subnets.FirstItem.Target;

                if (isDefault)
                {
                    // The default flag is set only after a successful create, so a failed create
                    // never leaves a partly flagged subnet behind.
                    newSubnet.AttributeAccess.SetAnyAttribute<bool>("NetDefaultSubnetIE", true);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing attribute reads as false, so an object without either read-only attribute
        /// counts as changeable.
        /// </summary>
        private bool ModelChangeDisallowed(IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute<bool>("IsReadOnly", new AttributeAccessCode(), false)
                || configObject.AttributeAccess.GetAnyAttribute<bool>("IsSessionReadOnly", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Returns false for a null port or partner, so null arguments pass this check and are
        /// dealt with later in Execute.
        /// </summary>
        private bool IsNotInterconnectible(IConfigBase port, IConfigBase partnerPort)
        {
            if (port == null || partnerPort == null)
            {
                return false;
            }

            return port.AttributeAccess.GetAnyAttribute<bool>("PnIsNotInterconnectable", new AttributeAccessCode(), false) ||
                   partnerPort.AttributeAccess.GetAnyAttribute<bool>("PnIsNotInterconnectable", new AttributeAccessCode(), false);
        }
        
        #endregion        
    }
}
