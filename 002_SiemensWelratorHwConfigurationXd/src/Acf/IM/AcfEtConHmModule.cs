using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    [Acf("AcfEtConHmModule", 13, 0, 0, 0)]
    public class AcfEtConHmModule : AcfImModule
    {
        #region IAcfImModule members

        /// <summary>
        /// Gets the imType group id.
        /// </summary>
        /// <value>The im type group id.</value>
        public override ImTypeGroupId ImTypeGroupIdProperty
        {
            get
            {
                return ImTypeGroupId.None;
            }
        }

        /// <summary>
        /// Gets the import ports.
        /// </summary>
        /// <value>The import ports.</value>
        public override IConfigObjectCollection ImPorts
        {
            get
            {
                var collection =
                    ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);

                foreach (
                    IConfigBase elem in
                        ConfigObject.LinkAccess.GetObjects(LinkNavigator.LinkNavigatorNamespace,
                            "GetElementsStatic"))
                {
                    if (DeviceItemType.IsIm(elem))
                    {
                        collection.Add(elem);
                    }
                }

                return collection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is et200 sp device.
        /// </summary>
        /// <value><c>true</c> if this instance is et200 sp device; otherwise, <c>false</c>.</value>
        private bool IsEt200SpDevice
        {
            get
            {
                var device = ConfigObject.LinkAccess.GetLinkedObject((int) BaseDeviceItemData.LogicalContainer);

                return device != null && Subtype.IsET200SP(device);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is PC device.
        /// </summary>
        /// <value><c>true</c> if this instance is PC device; otherwise, <c>false</c>.</value>
        private bool IsPCDevice
        {
            get
            {
                var device = ConfigObject.LinkAccess.GetLinkedObject((int) BaseDeviceItemData.LogicalContainer);
                return device != null && Subtype.Get(device).PC;
            }
        }

        #endregion // IAcfImModule members
        #region Construction

        protected AcfEtConHmModule(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        #endregion // Construction

        #region IAcfCommon members

        /// <summary>
        /// Inits the acf overrides.
        /// </summary>
        /// <param name="mgr">The manager.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                return;
            }

            base.InitAcf(mgr);

            var baseActions = mgr.ConfigObject.BaseActions;
            baseActions.ExchangeInit += OnExchangeInit;
            // Every registration here has a matching removal in PrepareRemove, using the same
            // names and priority 5000; changing one side leaves a stale handler behind.
            baseActions.RegisterMethod("GetEtConConnectionState", CalculateEtConConnectionState);
            baseActions.RegisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethodGetBackPackAttributes);
            baseActions.RegisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethodSetBackPackAttributes);
            baseActions.Events.LinkCreated += OnLinkCreated;
        }

        /// <summary>
        /// Called when [exchange init].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActionInitEventArgs"/> instance containing the event data.</param>
        private void OnExchangeInit(object sender, ActionInitEventArgs e)
        {
            // Linking runs at step 9000, after the exchanged object has been created.
            e.ActionManager.RegisterForStep(9000, OnExchangePostCreate);
        }

        /// <summary>
        /// Called when [exchange post create].
        /// </summary>
        /// <param name="stepno">The stepno.</param>
        /// <param name="data">The data.</param>
        private void OnExchangePostCreate(int stepno, IActionData data)
        {
            // Skipped while the object is itself in an exchange action, and for objects that are
            // not ET-Cons.
            if (!Subtype.IsEtCon(data.CurrentObject) || data.CurrentObject.OperationalMode.HasFlag(OperationalModes.ExchangeAction))
            {
                return;
            }

            PasteIntoRack(Rack);
        }

        /// <summary>
        /// Called when [link created].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ConfigObjectEventArgs"/> instance containing the event data.</param>
        private void OnLinkCreated(object sender, ConfigObjectEventArgs e)
        {
            // Undo replays the links itself through the paste steps, so linking here as well would
            // connect the ports twice.
            if (e.CreatedDuringUndo)
            {
                // Links created during undo are handled via PasteFinal and other actions 
                // that are part of the action scenario.
                return;
            }

            var linkEventArgs = e as LinkCreatedEventArgs;
            if (linkEventArgs == null)
            {
                return;
            }

            // A Heads link means the module was given to a station or another rack, so its ports
            // are relinked to the current rack.
            if (linkEventArgs.Relation.Id == DeviceItemBaseData.Heads)
            {
                if (!Subtype.IsEtCon((IConfigObject)sender))
                {
                    return;
                }

                // paste the ET con hm module into rack if it has been assigned to a station or another racks.
                var rack = Rack;
                PasteIntoRack(rack);
                return;
            }

            // Check if an ET200SP/PC station is the recipent of the relation
            if (IsEt200SpDevice || IsPCDevice)
            {
                // During a device copy the container link is the point at which the ET200SP or PC
                // station gets this module, so the ports are relinked then.
                if (linkEventArgs.Relation.Id == BaseDeviceItemData.Container && ConfigObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.IsInDeviceCopy))
                {
                    PasteIntoRack(Rack);
                }
            }
        }

        /// <summary>
        /// Prepares the remove.
        /// </summary>
        public override void PrepareRemove()
        {
            base.PrepareRemove();

            var baseActions = AcfManager.BaseActions;

            if (baseActions != null)
            {
                baseActions.ExchangeInit -= OnExchangeInit;
                baseActions.UnregisterMethod("GetEtConConnectionState");
                baseActions.UnregisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethodGetBackPackAttributes);
                baseActions.UnregisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethodSetBackPackAttributes);
                baseActions.Events.LinkCreated -= OnLinkCreated;
            }
        }

        /// <summary>
        /// Pastes into rack.
        /// </summary>
        /// <param name="targetRack">Base Rack where ET-Con has to be moved or copied.</param>
        protected override void PasteIntoRack(IConfigBase targetRack)
        {
            if(targetRack == null)
            {
                return;
            }

            var rackNumber = GetRackNumber(targetRack);

            // A negative rack number disconnects every port before the parking-place check, so a
            // parked module is also left unlinked.
            if (rackNumber < 0 )
            {
                DisconnectImModule();
            }

            // A module at the parking place gets no extension rack and no port links.
            if (GeneralUtilities.IsAtParkingPlace(ConfigObject))
            {
                return;
            }

            // create extension rack if ET200SP does not yet have one
            CreateEt200AlExtensionRack();
            
            // Each port is disconnected first, so a paste replaces any earlier link rather than
            // adding a second one.
            foreach (IConfigBase elem in ImPorts)
            {
                var acfImPort = elem.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;

                if (acfImPort == null)
                {
                    continue;
                }

                acfImPort.DisconnectImPort();

                // A receiver is linked to rack 0 only when the target rack number is above 0. For
                // rack 0 it stays disconnected.
                if (acfImPort.IsImReceiver && rackNumber > 0)
                {
                    acfImPort.ConnectToImPort(GetRack(0), false);
                    ET200AlHelper.SetPositionNumberMappingOnConnect(acfImPort);
                    continue;
                }

                // Senders are linked only for a rack number of 0 or more; a negative number leaves
                // the module disconnected by the call above.
                if (!acfImPort.IsImSender || rackNumber < 0)
                {
                    continue;
                }

                IConfigBase station = targetRack.GetDevice();
                if(station == null)
                {
                    // A rack without a device ends the whole loop, so the remaining ports stay
                    // disconnected.
                    return;
                }

                ConnectImSenderOnPaste(targetRack, station, acfImPort, rackNumber);
            }
        }

        /// <summary>
        /// Connects the im sender.
        /// </summary>
        /// <param name="targetRack">The target rack.</param>
        /// <param name="station">The station.</param>
        /// <param name="acfPort">The import port of the im module.</param>
        /// <param name="rackNumber">The rack number.</param>
        private void ConnectImSenderOnPaste(IConfigBase targetRack, IConfigBase station, IAcfImPort acfPort, int rackNumber)
        {
            // #TFS 505940: ET-CONs can only be connected to the top ET200AL rack
            // (ET-CON in estate of a station). The function PasteIntoRack is called
            // in different states on different ET-CON actions. Here is checked
            // if an ET-CON is connected with the main rack to select the right IM-Port.
            IConfigObjectCollection racksInEstate = targetRack.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
            foreach (IConfigBase elem in station.GetElements())
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // Only the access code is checked, not the value, so a rack counts here whenever
                // it has the attribute at all, even when it reads false.
                elem.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("IsConnectedWithMainRack", attributeAccessCode, false);
                if (attributeAccessCode.IsOkay)
                {
                    racksInEstate.Add(elem);
                }
            }

            // Only one station.
            var racksInEstateCount = racksInEstate.Count;
            // Exactly one rack answering IsConnectedWithMainRack is linked directly; zero or
            // several fall through to the lookup by position number.
            if (racksInEstateCount == 1)
            {
                acfPort.ConnectToImPort(racksInEstate[0], false);
            }

            // More ET200AL
            else
            {
                var positNumb = acfPort.ImPortOwner.ConfigObject.GetPositionNumber();
                // The owner at position 1 links to the rack numbered one above the target, any
                // other owner to two above; with target rack 1, ports at position 1 go to rack 2
                // and the rest to rack 3. If no rack has that number, null is passed.
                acfPort.ConnectToImPort(positNumb == 1
                                            ? GetRack(racksInEstate, rackNumber + 1)
                                            : GetRack(racksInEstate, rackNumber + 2), false);
            }

            ET200AlHelper.SetPositionNumberMappingOnConnect(acfPort);
        }

        /// <summary>
        /// Pastes the final.
        /// </summary>
        /// <param name="stepNo">The step no.</param>
        /// <param name="data">The data.</param>
        protected override void PasteFinal(int stepNo, IActionData data)
        {
            if (data == null) return;
            var rolesMoveCopy = (data as IPasteActionData).GetRoles(ConfigObject);
            // Only replace, move and copy roles start any linking; any other paste leaves the
            // ports as they are.
            if ((rolesMoveCopy & ActionObjectRoles.ReplacedObject) != 0 ||
                (rolesMoveCopy & ActionObjectRoles.ReplacingObject) != 0 ||
                (rolesMoveCopy & ActionObjectRoles.Moved) != 0 ||
                (rolesMoveCopy & ActionObjectRoles.Copied) != 0)
            {
                var rackContext = Rack;
                // A copy has no source rack to carry links from, so it is linked fresh. Moves and
                // exchanges pass the stored source rack on.
                if ((rolesMoveCopy & ActionObjectRoles.Copied) != 0)
                {
                    PasteIntoRack(rackContext);
                }
                else
                {
                    var sourceRack = data.CustomArguments[SourceRackForImModule] as IConfigBase;
                    PasteFinalMove(rackContext, sourceRack);
                }
            }           
        }
      
       #endregion // IAcfCommon members

        #region Protected Methods
       
        /// <summary>
        /// Gets the rack that is stored in the parameterized position.
        /// If the position is 1 the rack is an extension rack.
        /// </summary>
        /// <param name="rackNumber">The rack number.</param>
        /// <returns></returns>
        protected override IConfigBase GetRack(int rackNumber)
        {
            return base.GetRack(rackNumber, AcfManager.ConfigObject.LinkAccess.GetLinkedObject((int)HWObjectData.InRelations.LogicalContainer));
        }

        protected IConfigBase GetRack(IConfigObjectCollection racks, int rackNumber)
        {
            if (racks == null)
            {
                return null;
            }

            // Returns the first rack whose position number matches, or null when none match or the
            // collection is empty.
            return racks.Count == 0 ? null : racks.Cast<IConfigBase>().FirstOrDefault(rack => rackNumber == rack.GetPositionNumber());
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Determines whether this instance can move or copy the specified paste data.
        /// </summary>
        /// <param name="PasteData">The paste data.</param>
        /// <returns><c>true</c> if this instance can move or copy the specified paste data; otherwise, <c>false</c>.</returns>
        protected override bool CanMoveOrCopy(IPasteActionData PasteData)
        {
            return true;
        }

        /// <summary>
        /// Disconnects the im module.
        /// </summary>
        public override void DisconnectImModule()
        {
            foreach (IConfigBase elem in ImPorts)
            {
                var acfImPort = elem.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;

                if (acfImPort == null)
                {
                    continue;
                }

                IConfigBase partnerImPort = null;
                if (acfImPort.IsImSender)
                {
                    partnerImPort = acfImPort.PartnerImPort;
                }

                // The partner is taken before the disconnect, since the link is gone afterwards.
                // Receivers pass null to the mapping update.
                acfImPort.DisconnectImPort();
                UpdateRackPositionNumbers();
                ET200AlHelper.SetPositionNumberMappingOnDisconnect(partnerImPort);
            }
        }

        /// <summary>
        /// Handles the Case when an icon (e.g. ET200SP) is deleted.
        /// The second rack of an ET200AL is set to the rack data of the first rack.
        /// </summary>
        private void UpdateRackPositionNumbers()
        {
            var device = ConfigObject.GetDevice();
            if(device == null)
            {
                return;
            }

            // Update PositionNumber
            if (Subtype.Get(device).ET200AL)
            {
                var elements = device.GetElements();
                // Only a device with exactly three elements is renumbered; any other count is left
                // unchanged.
                if (elements.Count == 3)
                {
                    var attributeAccessCode = new AttributeAccessCode();
                    // The two flags share one access code and are combined with a
                    // non-short-circuit OR, so both are always read. Positions are reset to 1 and
                    // 2 only when both reads succeed and neither rack is linked to the main rack.
                    var noExtensionRack = elements[1].AttributeAccess.GetAnyAttribute<bool>("IsConnectedWithMainRack",
                        attributeAccessCode, false) | elements[2].AttributeAccess.GetAnyAttribute<bool>("IsConnectedWithMainRack",
                            attributeAccessCode, false);

                    if (attributeAccessCode.IsOkay && !noExtensionRack)
                    {
                        elements[1].AttributeAccess.SetAnyAttribute("PositionNumber", 1);
                        elements[2].AttributeAccess.SetAnyAttribute("PositionNumber", 2);
                    }
                }
            }
        }

        /// <summary>
        /// Calculates state from PN if all subsystem are connected
        /// </summary>
        /// <param name="methodData">The <see cref="IMethodData"/></param>
        internal void CalculateEtConConnectionState(IMethodData methodData)
        {
            // The result holds the first non-zero linked port's value; an unlinked port leaves it
            // unchanged, so with no links the result is 0. A missing ConnectionStatePositionNumber
            // attribute reads as -99, which the uint cast turns into 4294967197.
            uint state = 0; // ET200AL is considered connected if state=0
            foreach (IConfigBase importPort in ImPorts)
            {
                //only IM-components are to be checked
                if (DeviceItemType.Get(importPort).IM)
                {
                    // Get status from subsystem
                    var acfImPort = importPort.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                    if (acfImPort.PartnerImPort != null)
                    {
                        var status = acfImPort.PartnerImPort.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                        var rack = status.ImPortOwner.GetRack();
                        state = state != 0 ? state : (uint)rack.AttributeAccess.GetAnyAttribute<int>("ConnectionStatePositionNumber", new AttributeAccessCode(), -99);
                    }
                }
            }

            methodData.ReturnValue = state;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates extension rack, when ET200SP has no rack at position 1.
        /// </summary>
        private void CreateEt200AlExtensionRack()
        {
            // Under following circumstances it doesn't make any sense to create the extension rack of the ET200AL:
            // - ET200AL is copied: the extension rack will be created during paste process
            // - Delta Configuration: the extension rack will be created by the import
            // - Project upgrade: the extension racks will be created in a PreAction
            if (ConfigObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.InBackgroundActionModel) ||
                ConfigObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.IsInDeviceCopy) ||
                ConfigObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.IsElementCopyingRunning))
            {
                return;
            }

            if (Subtype.Get(ConfigObject).ET200SP)
            {
                var device = ConfigObject.GetDevice();
                // A rack is created only when no element sits at position 1, so repeated calls add
                // no second rack.
                if (device != null && device.GetElementByPositionNumber(1) == null)
                {
                    ET200AlHelper.CreateHardwareObject("Rack_1", device, 1,
                        @"ET200SP\IM\ALRack\MDD_6ES714x-xxxxx-0AA0_ETCon_Rack_1.0");
                }
            }
        }

        /// <summary>
        /// Multicasts the method to handle get back pack attributes.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        private void MulticastMethodGetBackPackAttributes(IMethodData methodData)
        {
            // ET200SP and PC devices take no part in saving or restoring port links by position.
            if((IsEt200SpDevice || IsPCDevice))
            {
                return;
            }
            foreach (IConfigBase importPort in ImPorts)
            {
                // Only import receivers have a sender (connected module).
                if (Subtype.Get(importPort).IMReceive)
                {
                    // Should probably be the IM of the ET200 AL.
                    var connectedModule = importPort.LinkAccess.GetLinkedObject((int) ConfigDeviceItemData.Sender);
                    if (connectedModule != null)
                    {
                        var attributes = methodData.Arguments["Attributes"] as IDictionary<long, string>;
                        var rackObject = connectedModule.GetContainer();
                        if (rackObject != null)
                        {
                            var slotObject = rackObject.GetContainer();
                            if (slotObject != null)
                            {
                                var rackNumber = slotObject.CoreObject.GetPositionNumber();
                                var slotNumber = rackObject.CoreObject.GetPositionNumber();
                                var subSlotNumber = connectedModule.CoreObject.GetPositionNumber();

                                // Key 10 holds the link as "rack;slot;subslot" from the sender's
                                // containers, e.g. "0;2;1". Dictionary.Add throws if key 10 is
                                // already there, as with a second linked receiver.
                                attributes.Add(10L, string.Format("{0};{1};{2}", rackNumber, slotNumber, subSlotNumber));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Multicasts the method to handle set back pack attributes.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        private void MulticastMethodSetBackPackAttributes(IMethodData methodData)
        {
            if ((IsEt200SpDevice || IsPCDevice))
            {
                return;
            }

            // Set time stamps on time stamp tag receivers.
            foreach (IConfigBase importPort in ImPorts)
            {
                string timestampData;

                // Only receivers with a non-empty key 10 entry are restored; entries that do not
                // have three parts are skipped.
                if (!Subtype.Get(importPort).IMReceive || 
                    !((IDictionary<long, string>) methodData.Arguments["Attributes"]).TryGetValue(
                    10L, out timestampData) || string.IsNullOrEmpty(timestampData))
                {
                    continue;
                }

                var timestampDataArray = timestampData.Split((';'));
                if (timestampDataArray.Length != 3)
                {
                    continue;
                }

                int rackNumber;
                // An unreadable number ends the whole restore, so later receivers are not linked
                // either.
                if(!int.TryParse(timestampDataArray[0], out rackNumber))
                {
                    return;
                }

                int slotNumber;
                if (!int.TryParse(timestampDataArray[1], out slotNumber))
                {
                    return;
                }

                int subSlotNumber;
                if (!int.TryParse(timestampDataArray[2], out subSlotNumber))
                {
                    return;
                }

                ConnectImPortsOnSetBackPack(methodData, rackNumber, slotNumber, subSlotNumber, importPort);
            }
        }

        /// <summary>
        /// Connects the im ports various import receivers by searching import receiver ports with matching position numbers.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <param name="rackNumber">The rack number.</param>
        /// <param name="slotNumber">The slot number.</param>
        /// <param name="subSlotNumber">The sub slot number.</param>
        /// <param name="import">The import.</param>
        private void ConnectImPortsOnSetBackPack(IMethodData methodData, int rackNumber, int slotNumber, int subSlotNumber, IConfigBase import)
        {
            var station = methodData.ConfigObject.GetDevice();
            if(station == null)
            {
                return;
            }

            // The position path is followed from the station of the called object; any missing
            // level drops the link without error.
            var rack = station.GetElementByPositionNumber(rackNumber);
            if (rack == null)
            {
                return;
            }

            var slot = rack.GetElementByPositionNumber(slotNumber);
            if (slot == null)
            {
                return;
            }

            var connectedModule = slot.GetElementByPositionNumber(subSlotNumber);
            
            if (connectedModule == null)
            {
                return;
            }

            var methodDataImPorts = connectedModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodDataImPorts.Name = "ImConnectToPort";
            // The link is requested without the "Check" step, through the receiver's
            // ImConnectToPort method.
            methodDataImPorts.Arguments["Check"] = false;
            methodDataImPorts.Arguments["partner"] = connectedModule;
            import.BaseActions.CallMethod(methodDataImPorts);
        }
        
        #endregion // Private Methods
    } // class
} // namespace
