using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using System;
using System.Collections;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// Implementation of <see cref="IAcfImPort"/>
    /// </summary>
    public abstract class AcfImPort :
        AcfObjectTypeBase,
        IAcfImPort
    {
        /// <summary>
        /// Holds the subtype information of this object.
        /// </summary>
        private Subtype m_DeviceItemSubtype;

        /// <summary>
        /// Stores if this is an IM-Sender.
        /// </summary>
        private bool m_WasImSender;

        /// <summary>
        /// Stores if this is an IM-Receiver.
        /// </summary>
        private bool m_WasImReceiver;

        /// <summary>
        /// Holds the ActionInitEvents handler for Copy.
        /// </summary>
        private ActionInitEventHandler m_OnCopyInit;

        /// <summary>
        /// Holds the ActionInitEvents handler for Move.
        /// </summary>
        private ActionInitEventHandler m_OnMoveInit;

        private const string PEOnlineServiceID = "Siemens.Automation.DomainServices.OnlineService";

        // calculate the position number of the rack, in which this im port belongs to.
        protected int RackNumber
        {
            get
            {
                IConfigBase module = ImPortOwner;
                // if no corresponding device item is found
                if (module == null)
                    return -1;
                // The rack is the container of the owning module, reached by following the
                // container link twice from the port; a missing rack or a missing position number
                // both yield -1.
                IConfigBase rack = module.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                return rack?.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1) ?? -1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether import port is in central rack.
        /// </summary>
        /// <value>A value indicating whether import port is in central rack.</value>
        private bool InCentralRack => RackNumber == 0;

        /// <summary>
        /// Gets the <see cref="Subtype"/> object of the <see cref="AcfImPort.ImPortOwner"/>.
        /// </summary>
        /// <value>The <see cref="Subtype"/> object of the <see cref="AcfImPort.ImPortOwner"/>.</value>
        private Subtype DeviceItemSubtype
        {
            get
            {
                // Caches the subtype on first access and snapshots the sender and receiver flags
                // at that moment; PasteFinal compares against this snapshot to detect a role
                // change after copy or move.
                if (m_DeviceItemSubtype == null)
                {
                    m_DeviceItemSubtype = Subtype.Get(ConfigObject);
                    m_WasImSender = IsImSender;
                    m_WasImReceiver = IsImReceiver;
                }

                return m_DeviceItemSubtype;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcfImPort"/> type.
        /// </summary>
        /// <param name="acfInfo">Infos about the ACF type.</param>
        protected AcfImPort(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #region IAcfImPort Members

        public virtual bool IsImSender
        {
            get
            {
                // A port able to both send and receive takes its role from its rack: sender in the
                // central rack (position 0), receiver in any other rack, including when the rack
                // number is -1.
                if (DeviceItemSubtype.IMSend && DeviceItemSubtype.IMReceive)
                    return InCentralRack;
                else
                    return DeviceItemSubtype.IMSend;
            }
        }

        public bool IsImReceiver
        {
            get
            {
                // Always the opposite of IsImSender for a dual-role port, so such a port is never
                // both or neither.
                if (DeviceItemSubtype.IMSend && DeviceItemSubtype.IMReceive)
                    return !InCentralRack;
                else
                    return DeviceItemSubtype.IMReceive;
            }
        }

        /// <summary>
        /// Gets the <see cref="IConfigBase"/> object which owns this import port.
        /// </summary>
        /// <value>The <see cref="IConfigBase"/> object which owns this import port.</value>
        public IConfigBase ImPortOwner
        {
            get
            {
                return ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            }
        }

        public IConfigBase PartnerImPort
        {
            get
            {
                IConfigBase linkedObject;
                // The link that is read depends on the current role, so a role change after a move
                // makes the previously stored link on the other side invisible here.
                if (IsImSender)
                    linkedObject = ConfigObject.LinkAccess.GetObjectLink((int)DeviceItemBaseData.Receiver).LinkedObject;
                else
                    linkedObject = ConfigObject.LinkAccess.GetObjectLink((int)DeviceItemBaseData.Sender).LinkedObject;
                return linkedObject;
            }
        }

        public virtual IConfigBase NeighborImPort
        {
            get
            {
                // Returns the first port of the owning module that is not this one; with a single
                // port on the module the result is null.
                IAcfImModule acfImModule = (IAcfImModule)((IConfigObject)ImPortOwner).AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule));
                foreach (IConfigBase neighborPort in acfImModule.ImPorts)
                {
                    if (neighborPort != ConfigObject)
                        return neighborPort;
                }

                return null;
            }
        }

        public IOnlineService PEOnlineService
        {
            get
            {
                return ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load(AcfImPort.PEOnlineServiceID) as IOnlineService;
            }
        }

        /// <summary>
        /// Implements the ability to connect to another im port.
        /// </summary>
        /// <param name="partner">The possible partner im port.</param>
        /// <param name="checkOnly">If "true" then the method checks only if the connection is possible. If "false" then the connection is established.</param>
        /// <returns>If connection could be established.</returns>
        public virtual bool ConnectToImPort(IConfigBase partner, bool checkOnly)
        {
            // do not connect if the settings reside in the runtime environment
            if (IsOnlineMode())
                return false;

            // establish the connection
            if (partner == null)
            {
                // no partner: remove the current connection
                return ConnectToPartnerPort(checkOnly, null);
            }

            // The partner must have the opposite role: a sender looks for a receiver and a
            // receiver looks for a sender.
            IConfigBase possiblePartner = GetPossiblePartnerPort(partner, !IsImSender);
            if (possiblePartner != null)
            {
                // On redundant devices the two racks must have the same position parity, checked
                // against the object that was passed in, not the resolved port.
                if (HSystemBasics.IsDeviceRedundant(ConfigObject))
                {
                    if (!HasCorrectRackNumberAssignment(partner))
                    {
                        // do not connect if rack numbers does not fit
                        return false;
                    }
                }

                // The resolved port, not the passed object, is linked, because the caller may pass
                // a rack or a module.
                return ConnectToPartnerPort(checkOnly, possiblePartner.ConfigObject);
            }

            return false;
        }

        /// <summary>
        /// Connects this import port with another import port.
        /// </summary>
        /// <param name="checkOnly">If true, the connection is only tested for feasibility.</param>
        /// <param name="partnerPort">The partner import port to connect to. If <c>null</c>, the current connection is removed.</param>
        /// <returns><c>true</c> if the connection is or would be established, <c>false</c> if it cannot be established.</returns>
        protected bool ConnectToPartnerPort(bool checkOnly, IConfigBase partnerPort)
        {
            // Only the link for this port's own role is written; the partner's reverse link is not
            // set here.
            if (!checkOnly)
            {
                if (IsImSender)
                    ConfigObject.LinkAccess.GetObjectLink((int)DeviceItemBaseData.Receiver).LinkedObject = (IConfigObject)partnerPort;
                else
                    ConfigObject.LinkAccess.GetObjectLink((int)DeviceItemBaseData.Sender).LinkedObject = (IConfigObject)partnerPort;
            }

            return true;
        }

        private bool HasCorrectRackNumberAssignment(IConfigBase partner)
        {
            IConfigBase partnerRack = NavigationUtilities.GetRack(partner);
            IConfigBase thisRack = NavigationUtilities.GetRack(ConfigObject);
            if (partnerRack == null || thisRack == null)
            {
                // do not connect
                return false;
            }

            // Parity example: racks at positions 1 and 3 both give 1 and may connect, while
            // positions 2 and 3 give 0 and 1 and may not.
            int rackNumberOfPartner = AttributeUtilities.GetPositionNumber(partnerRack) % 2;
            int rackNumberOfMyself = AttributeUtilities.GetPositionNumber(thisRack) % 2;

            // it's only allowed to connect im ports in racks with the same rack number parity
            return rackNumberOfPartner == rackNumberOfMyself;
        }

        /// <summary>
        /// Disconnects the import port.
        /// </summary>
        /// <seealso > ConnectToImPort</seealso >
        public void DisconnectImPort()
        {
            // Passing null removes the link, but the online-mode check in ConnectToImPort still
            // runs first and can block the disconnect.
            ConnectToImPort(null, false);
        }

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            if (mgr != null)
            {
                IBaseActions actions = mgr.ConfigObject.BaseActions;
                if (actions != null)
                {
                    actions.RegisterMethod("ImDisconnectPort", new MethodCallback(GenericMethodDisconnectPort));
                    actions.RegisterMethod("ImConnectToPort", new MethodCallback(GenericMethodConnectToPort));
                    actions.RegisterMethod("ImGetPartnerPort", new MethodCallback(GenericMethodGetPartnerPort));
                }
                //additional attributes
                IAttributeAccess attributeAccess = mgr.ConfigObject.AttributeAccess;
                attributeAccess.AddAnyAttribute<bool>("IsImSender", IsImSenderGetAttrCallback, null);
                attributeAccess.AddAnyAttribute<bool>("IsImReceiver", IsImReceiverGetAttrCallback, null);
                // Copy, move and consistency handlers are hooked only once the manager is set, and
                // PrepareRemove undoes them.
                InitActions();
            }
        }

        public override void PrepareRemove() 
        {
            IBaseActions actions = base.AcfManager.BaseActions;
            if (actions != null)
            {
                actions.UnregisterMethod("ImDisconnectPort");
                actions.UnregisterMethod("ImConnectToPort");
                actions.UnregisterMethod("ImGetPartnerPort");
            }

            CloseActions();
        }

        /// <summary>
        /// Checks whether a connection establishment to the import port specified by the passed parameter is possible. This means
        /// it checks:
        /// Is 'this' a sender and 'partner' a receiver or
        /// Is 'this' a receiver and 'partner' a sender or
        /// the connection chain length
        /// </summary>
        /// <param name="partner">The import port to which this needs to connect to.</param>
        /// <returns>true if connection is possible else false.</returns>
        protected virtual bool CanConnectTo(IConfigBase partner)
        {
            if (partner == null)
                return false;
            // The casts assume the partner carries an IM port ACF and both owners carry an IM
            // module ACF; otherwise a null or cast exception follows.
            IAcfImPort potentialOpponent = (IAcfImPort)((IConfigObject)((IConfigObject)partner).ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort));
            IConfigBase potentialOpponentPortOwner = potentialOpponent.ImPortOwner;
            IConfigBase portOwner = ImPortOwner;
            IAcfImModule portImModule = (IAcfImModule)((IConfigObject)portOwner).AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule));
            IAcfImModule potentialOpponentImModule = (IAcfImModule)((IConfigObject)potentialOpponentPortOwner).AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule));
            // Ports of modules from different IM type groups never connect.
            if (portImModule.ImTypeGroupIdProperty != potentialOpponentImModule.ImTypeGroupIdProperty)
                return false;
            // A partner that already has a link is rejected, so each port holds at most one
            // connection.
            if (potentialOpponent.PartnerImPort != null)
                return false;

            // The chains are merged as sets of owning modules; a module already in the partner's
            // chain would close a loop, so the connection is refused.
            IConfigObjectCollection potentialOpponentChain = this.GetChainMembers(partner);
            IConfigObjectCollection chain = this.GetChainMembers(ConfigObject);
            foreach (IConfigBase configBase in (IEnumerable)chain)
            {
                if (potentialOpponentChain.Contains(configBase))
                    return false;
                potentialOpponentChain.Add(configBase);
            }

            // The limit counts links, not modules: with ImMaxChainLength 3, a merged chain of 4
            // modules is allowed and 5 is not. A missing attribute reads as 0, which allows only a
            // single module.
            if (potentialOpponentChain.Count - 1 > ((IConfigObject)portOwner).AttributeAccess.GetAnyAttribute<int>("ImMaxChainLength", new AttributeAccessCode(), 0))
                return false;
            return true;
        }

        /// <summary>
        /// Checks whether we are in a valid configuration.
        /// </summary>
        /// <param name="methodData">Object with action data.</param>
        protected virtual void MethodCheckConsistency(IMethodData methodData)
        {
            // A receiver without a sender is reported as a broken chain on the owning module; a
            // sender without a receiver is not an error.
            if (this.IsImReceiver && this.PartnerImPort == null && methodData != null)
            {
                ICheckConsistencyMethodData consistencyData = methodData as ICheckConsistencyMethodData;
                consistencyData.SetReturnCode(this.ImPortOwner, ActionReturnCode.Error);
                ImHelper.SetCheckConsistencyMessage(this.ImPortOwner, consistencyData, "CC_IM_ERROR_BROKEN_CHAIN");
            }
        }

        private bool DisconnectImPort(bool checkOnly)
        {
            if (checkOnly)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                // The check answers true only when offline and the port is not auto-connecting;
                // without the attribute the default true blocks manual disconnect.
                bool isAutoConnect = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("IsImAutoConnect", code, true);
                return !this.IsOnlineMode() && !isAutoConnect;
            }
            return ConnectToImPort(null, false);
        }

        /// <summary>
        /// Gets the possible partner port.
        /// </summary>
        /// <param name="partner">The partner instance.</param>
        /// <param name="lookForSender">if set to <c>true</c> [look for sender].</param>
        /// <returns>Partner IM port.</returns>
        protected virtual IConfigBase GetPossiblePartnerPort(IConfigBase partner, bool lookForSender)
        {
            if (partner == null)
                return null;

            var partnerItemType = DeviceItemType.Get(partner);
            var partnerItemSubtype = Subtype.Get(partner);

            // For a rack every element is tried in order and the first module with a free matching
            // port wins.
            if (partnerItemType.Rack)
            {
                foreach (IConfigObject deviceItem in (IEnumerable)partner.LinkAccess.GetObjects(LinkNavigator.LinkNavigatorNamespace, "GetElementsStatic"))
                {
                    IConfigBase partnerImPortAtModule = GetPossiblePartnerPortFromDeviceItem(deviceItem, lookForSender);
                    if (partnerImPortAtModule != null)
                        return partnerImPortAtModule;
                }
            }
            else if (((partnerItemSubtype.IMSend && lookForSender) || (partnerItemSubtype.IMReceive && !lookForSender)))
            {
                if (partnerItemType.Module)
                {
                    return GetPossiblePartnerPortFromDeviceItem(partner, lookForSender);
                }
                else if (partnerItemType.Submodule && CanConnectTo(partner))
                {
                    return partner;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the possible partner port from device item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="lookForSender">if set to <c>true</c> [look for sender].</param>
        /// <returns>The available partner IM port, or <c>null</c>.</returns>
        protected IConfigBase GetPossiblePartnerPortFromDeviceItem(IConfigBase item, bool lookForSender)
        {
            if (item == null)
            {
                return null;
            }

            if (Subtype.Get(item).IM)
            {
                return this.GetAvailablePortFromDeviceItem(item, lookForSender);
            }

            return null;
        }

        /// <summary>
        /// Gets available partner IM port from the DeviceItem
        /// </summary>
        /// <param name="item">The item</param>
        /// <param name="lookForSender">true if partner is IM sender</param>
        /// <returns>The first free IM port that can be connected, or <c>null</c>.</returns>
        protected IConfigBase GetAvailablePortFromDeviceItem(IConfigBase item, bool lookForSender)
        {
            if (item == null)
            {
                return null;
            }

            IAcfImModule imModule = item.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule)) as IAcfImModule;
            if (imModule != null)
            {
                foreach (IConfigBase imPort in imModule.ImPorts)
                {
                    IAcfImPort acfImPort = imPort.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                    // A candidate port must have the wanted role, be unconnected and pass the
                    // group and chain checks.
                    if (acfImPort != null && acfImPort.IsImSender == lookForSender && acfImPort.PartnerImPort == null && CanConnectTo(imPort))
                    {
                        return imPort;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Implements the method 'ImDisconnectPort'.
        /// </summary>
        /// <param name="methodData">Parameters of the method.</param>
        protected void GenericMethodDisconnectPort(IMethodData methodData)
        {
            if (methodData == null)
                return;

            // The cast throws if the "Check" argument is missing or not a bool.
            bool check = (bool)methodData.Arguments["Check"];
            methodData.ReturnValue = DisconnectImPort(check);
        }

        /// <summary>
        /// Implements the method 'ImConnectToPort'.
        /// </summary>
        /// <param name="methodData">Parameters of the method.</param>
        protected virtual void GenericMethodConnectToPort(IMethodData methodData)
        {
            if (methodData == null)
                return;

            var args = methodData.Arguments;
            var partner = (IConfigBase)args["partner"];
            bool checkOnly = (bool)args["Check"];

            if (partner == null)
                return;

            if (partner.IsTypeOf(DeviceItemBaseData.FullName, true))
            {
                methodData.ReturnValue = this.ConnectToImPort(partner, checkOnly);
            }
            else
            {
                throw new ArgumentException(
                    "The specified object in ImConnectToPort.Partner has the wrong type: " + "partner",
                    nameof(methodData));
            }
        }

        /// <summary>
        /// Gets the partner of this import port.
        /// </summary>
        /// <param name="methodData">Action method data object.</param>
        private void GenericMethodGetPartnerPort(IMethodData methodData)
        {
            methodData.ReturnValue = this.PartnerImPort;
        }

        /// <summary>
        /// Gets the chain members.
        /// </summary>
        /// <param name="startPort">The start port.</param>
        /// <returns>The owners of all IM ports in the chain.</returns>
        private IConfigObjectCollection GetChainMembers(IConfigBase startPort)
        {
            IConfigObjectCollection configObjects = startPort.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
            // Follows the chain in one direction only, toward senders when the start port is a
            // sender, otherwise toward receivers, by alternating between partner link and
            // neighbour port.
            bool lookingForSender = ((IAcfImPort)((IConfigObject)startPort.ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort))).IsImSender;
            IConfigBase currentImPort = startPort;
            
            while (currentImPort != null)
            {
                IAcfImPort acfImPort = (IAcfImPort)((IConfigObject)currentImPort.ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort));
                IConfigBase imPortOwner = acfImPort.ImPortOwner;
                bool addedToCollection = false;
                if (!configObjects.Contains(imPortOwner))
                {
                    configObjects.Add(imPortOwner);
                    addedToCollection = true;
                }

                // Crossing to the partner happens from a receiver when walking toward senders and
                // from a sender when walking toward receivers; otherwise the walk moves to the
                // module's other port.
                if (lookingForSender && acfImPort.IsImReceiver || (!lookingForSender && acfImPort.IsImSender))
                    currentImPort = acfImPort.PartnerImPort;
                else
                {
                    currentImPort = acfImPort.NeighborImPort;
                    // Reaching a module already collected with a further neighbour means the walk
                    // has looped back, so it stops instead of cycling forever.
                    if (currentImPort != null && !addedToCollection)
                        break;
                }
            }

            return configObjects;
        }

        /// <summary>
        /// Initializes the actions.
        /// </summary>
        private void InitActions()
        {
            var actions = base.ConfigObject.BaseActions;
            m_OnCopyInit = new ActionInitEventHandler(OnCopyInit);
            m_OnMoveInit = new ActionInitEventHandler(OnMoveInit);
            actions.CopyInit += m_OnCopyInit;
            actions.MoveInit += m_OnMoveInit;
            //Register to check consistency
            actions.RegisterMulticastMethod("CheckConsistency", 1000, MethodCheckConsistency);
        }

        /// <summary>
        /// Closes the actions.
        /// </summary>
        private void CloseActions()
        {
            var actions = base.ConfigObject.BaseActions;

            if (m_OnCopyInit != null)
            {
                actions.CopyInit -= m_OnCopyInit;
                m_OnCopyInit = null;
            }

            if (m_OnMoveInit != null)
            {
                actions.MoveInit -= m_OnMoveInit;
                m_OnMoveInit = null;
            }

            //Unregister to check consistency
            actions.UnregisterMulticastMethod("CheckConsistency", 1000, MethodCheckConsistency);
        }

        /// <summary>
        /// Called when [copy init].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Action event parameters.</param>
        private void OnCopyInit(object sender, ActionInitEventArgs e)
        {
            IPasteActionData pasteActionData = (IPasteActionData)e.ActionData;
            var roles = pasteActionData.GetRoles(base.AcfManager.ConfigObject);
            if ((roles & ActionObjectRoles.Copied) != 0)
            {
                // Step 9000 runs after the pasted object is placed in its new rack, so the
                // rack-dependent roles can be recalculated.
                e.ActionManager.RegisterForStep(9000, new ActionStepCallback(PasteFinal));
            }
        }

        /// <summary>
        /// Called when [move init].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Action event parameters.</param>
        private void OnMoveInit(object sender, ActionInitEventArgs e)
        {
            IPasteActionData pasteActionData = (IPasteActionData)e.ActionData;
            var roles = pasteActionData.GetRoles(base.AcfManager.ConfigObject);
            if ((roles & ActionObjectRoles.Moved) != 0)
            {
                e.ActionManager.RegisterForStep(9000, new ActionStepCallback(PasteFinal));
            }
        }

        /// <summary>
        /// Pastes the final.
        /// </summary>
        /// <param name="stepNo">The step no.</param>
        /// <param name="data">The data.</param>
        private void PasteFinal(int stepNo, IActionData data)
        {
            // Only dual-role ports can change role through a move, because their role depends on
            // the rack.
            if (this.DeviceItemSubtype.IMSend && this.DeviceItemSubtype.IMReceive)
            {
                bool isImSender = this.IsImSender;
                bool isImReceiver = this.IsImReceiver;

                if (m_WasImSender != isImSender)
                {
                    m_WasImSender = isImSender;
                    // The old value passed is the negation of the new one, which is valid because
                    // the flag is a bool that just changed.
                    ConfigObject.Events.OnObjectChanged("IsImSender", null, !m_WasImSender);
                }

                if (m_WasImReceiver != isImReceiver)
                {
                    m_WasImReceiver = isImReceiver;
                    ConfigObject.Events.OnObjectChanged("IsImReceiver", null, !m_WasImReceiver);
                }
            }
        }


        /// <summary>
        /// Callback for "IsImSender" attribute.
        /// </summary>
        private bool IsImSenderGetAttrCallback(IInternalAttributeAccess configAttributes,
            IAttributeProperties attributeProperties, AttributeAccessCode accessCode, bool defaultValue)
        {
            return IsImSender;
        }

        /// <summary>
        /// Callback for "IsImReceiver" attribute.
        /// </summary>
        private bool IsImReceiverGetAttrCallback(IInternalAttributeAccess configAttributes,
            IAttributeProperties attributeProperties, AttributeAccessCode accessCode, bool defaultValue)
        {
            return IsImReceiver;
        }

        /// <summary>
        /// Checks if the online mode.
        /// </summary>
        protected bool IsOnlineMode()
        {
            // check the online state of the device item
            bool hasOnlineEquivalent = false;
            IHwcnCoreObjectCollection linkItems = ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(ConfigObject.CoreObject, "LinkNavigator", "GetOnlineTarget");
            if (linkItems != null && linkItems.Count > 0 && PEOnlineService != null)
            {
                ICoreObject coreObject = linkItems[0];
                TargetOnlineState onlineState = PEOnlineService.GetOnlineState(coreObject);
                // A read-only object is treated as online too, but only when an online target
                // exists and the service loaded.
                if ((onlineState != TargetOnlineState.No && onlineState != TargetOnlineState.ConnectingFailed) || ConfigObject.IsReadOnly())
                    hasOnlineEquivalent = true;
            }

            return hasOnlineEquivalent;
        }

        #endregion
    }
}
