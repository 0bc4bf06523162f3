using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.IOData.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    /// <summary>
    /// Methods and properties of the base module DeviceItem of PropNet
    /// </summary>
    [Acf("AcfPnDxIOCommunicationContextDeviceItem", 12, 0, 0, 0)]
    public class AcfPnDxIOCommunicationContextDeviceItem : AcfBase
    {
        #region private members

        /// <summary>
        /// edit modes for which the acf method EditInit will be called
        /// </summary>
        private static readonly string[] m_EditModes = { "PropertyPage", "EmbeddedPropertyPage", "SelectedProperties" };

        #endregion

        #region constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="acfInfo">the info object</param>
        public AcfPnDxIOCommunicationContextDeviceItem(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// This method is registered prepare method for DeleteInit method.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The <see cref="Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionInitEventArgs"/> instance containing the event data.</param>
        internal static void OnSubmoduleDeleteInit(object sender, ActionInitEventArgs args)
        {
            if (args != null)
            {
                IActionManager actionManager = args.ActionManager;
                // In check-only runs no delete step is registered.
                if (actionManager.IsCheckOnly == false)
                {
                    actionManager.RegisterForStep(1000, DeletePrepare);
                }
            }


        }

        /// <summary>
        /// Delete step registered by <see cref="OnSubmoduleDeleteInit"/>.
        /// </summary>
        /// <param name="step">The step number.</param>
        /// <param name="data">The action data.</param>
        private static void DeletePrepare(int step, IActionData data)
        {
            // Runs at step 1000 of the delete action, as registered above.
            _ = data.CurrentObject;
        }

        /// <summary>
        /// This method is called from DeviceItemMasterBase for CheckConsistency, when talking about SenderSubmodule
        /// we need to handle Consistency for DeviceItemMasterBase(SenderAssignement) 
        /// + all Receiver submodules the sender assignment owns
        /// when talking about ReceiverSubmodule base will handle inheritance
        /// 
        /// and for Actions DataExchange, OutputFrameHandling, InputFramerHanding, SyncFrameHanding their owner is in the case above is 
        /// the SenderAssignment
        /// </summary>
        /// <param name="methodData"></param>
        public void GenericMethod_ConsistencyCheck(IMethodData methodData)
        {
            // A non-null argument that does not implement ICheckConsistencyMethodData fails at the
            // cast below with InvalidCastException.
            if (methodData == null)
                throw new System.ArgumentNullException("methodData");

            CheckConsistency((ICheckConsistencyMethodData)methodData);
        }
        /// <summary>
        /// This method is called from DeviceItemMasterBase for CheckConsistency, when talking about SenderSubmodule
        /// we need to handle Consistency for DeviceItemMasterBase(SenderAssignement) 
        /// + all Receiver submodules the sender assignment owns
        /// when talking about ReceiverSubmodule base will handle inheritance
        /// 
        /// and for Actions DataExchange, OutputFrameHandling, InputFramerHanding, SyncFrameHanding their owner is in the case above is 
        /// the SenderAssignment
        /// 
        /// </summary>
        /// <param name="data"><see cref="ICheckConsistencyMethodData"/>This interface is used to specify message objects and return codes
        /// of the checkconsistency method of a single configuration object.</param>
        private void CheckConsistency(ICheckConsistencyMethodData data)
        {
            // The flag is tested bitwise, so the check returns whenever Offline is set, even when
            // it is combined with other mode flags.
            if ((AcfManager.ConfigObject.OperationalMode & OperationalModes.Offline) != 0)
            {
                return; //only online need to do check consistency
            }
            IConfigBase inst = data.ConfigObject;
            //DeviceItem
            if (!inst.IsTypeOf("Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData", true))
                return;

            //Check if this deviceItem has any interface, only interface has DDX
            IConfigObjectCollection interfaces = inst.LinkAccess.GetLinkedObjects(DeviceItemData.DeviceItems);
            if (interfaces != null)
            {
                foreach (IConfigObject obj in interfaces)
                {
                    string subType = obj.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty);
                    // Subtype is matched by substring. The first interface containing "Sender" or
                    // "Receiver" runs both checks once and returns, so later interfaces never
                    // repeat the messages.
                    if (subType.Contains("Sender") || subType.Contains("Receiver"))
                    {
                        CheckConsistencyPortTopology(data);
                        CheckConsistencyCCDXParticipatntsAreInTheSameDomain(data);
                        return;
                    }
                }

            }


        }

        private void CheckConsistencyCCDXParticipatntsAreInTheSameDomain(ICheckConsistencyMethodData checkConsistencyMethodData)
        {
            IConfigBase submodule = checkConsistencyMethodData?.ConfigObject;
            if (submodule == null)
            {
                return;
            }

            // A null list means no DDX devices, so no domain messages are produced.
            IList<ICoreObject> ddxDevices = PnDxUtility.GetVirtualDxDevices(submodule.CoreObject);
            if (ddxDevices == null)
            {
                return;
            }

            // These flags limit messages to the first sender device and the first receiver device
            // that actually have linked DDX modules. A device with no links leaves its flag unset.
            bool isSenderMessageCreated = false;
            bool isReceiverMessageCreated = false;
            foreach (ICoreObject item in ddxDevices)
            {
                IConfigBase tempSubmodule = submodule.HwcnBasicsFacade.GetConfigObject(item);
                ICoreObject tempSubmoduleCoreObject = submodule.CoreObject;
                if (tempSubmodule.ConfigObjectType.Name.Contains("Sender") && !isSenderMessageCreated)
                {
                    using (ICoreObjectCollection ddxModules = tempSubmoduleCoreObject.GetLinkedObjects(ConfigDeviceItemData.Publisher2DirectDataExchange,
                        GetLinkedObjectsFlags.Partner | GetLinkedObjectsFlags.Ordered))
                    {
                        if (ddxModules != null && ddxModules.Count > 0)
                        {
                            foreach (ICoreObject ddxModule in ddxModules)
                            {
                                isSenderMessageCreated = true;
                                // From the sender side the partner is reached over Consumer. From
                                // the receiver side it is reached over Publisher (see below).
                                SetConsistencyMessage(ddxModule, submodule, DirectDataExchangeBaseData.Consumer, checkConsistencyMethodData,
                                                        "CC_ERROR_SYNC_DOMAIN_MUST_SAME_SENDER_RECEIVER");
                            }
                        }
                    }
                    // Skips the receiver test for a sender-named device while its flag is still
                    // clear. Once the flag is set, later sender devices fall through to the
                    // receiver test, which matches only if their type name also contains
                    // "Receiver".
                    continue;
                }

                if (tempSubmodule.ConfigObjectType.Name.Contains("Receiver") && !isReceiverMessageCreated)
                {
                    using (ICoreObjectCollection ddxModules = tempSubmoduleCoreObject.GetLinkedObjects(ConfigDeviceItemData.Consumer2DirectDataExchange,
                        GetLinkedObjectsFlags.Ordered | GetLinkedObjectsFlags.Partner))
                    {
                        if (ddxModules != null)
                        {
                            foreach (ICoreObject ddxModule in ddxModules)
                            {
                                isReceiverMessageCreated = true;
                                SetConsistencyMessage(ddxModule, submodule, DirectDataExchangeBaseData.Publisher, checkConsistencyMethodData,
                            "CC_ERROR_SYNC_DOMAIN_MUST_SAME_RECEIVER_SENDER");
                            }
                        }
                    }
                }
            }
        }


        private void SetConsistencyMessage(ICoreObject ddxModule, IConfigBase interfaceSubmodule, RelationId desiredRelationId,
            ICheckConsistencyMethodData checkConsistencyMethodData, string messageId)
        {
            // desiredRelationId is Consumer or Publisher, chosen by the caller so that the object
            // found is always the opposite end of the exchange.
            ICoreObject publisherInGroup = ddxModule.GetLinkedObject(desiredRelationId, GetLinkedObjectsFlags.Ordered | GetLinkedObjectsFlags.Partner);
            if (publisherInGroup != null)
            {
                IConfigBase interfaceSubmoduleOfPublisher = NavigationUtilities.GetSyncDomainOfInterface(publisherInGroup.GetConfigObject());
                IConfigBase interfaceSubmoduleOfReceiverSender = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule);
                // Sync domains are compared by name only, so two distinct domains with equal names
                // count as the same domain and produce no message.
                if (publisherInGroup != null && interfaceSubmoduleOfReceiverSender.GetName() != interfaceSubmoduleOfPublisher.GetName())
                {
                    CreateMessage(publisherInGroup, interfaceSubmodule, checkConsistencyMethodData, messageId);
                }
            }
        }

        /// <summary>
        /// Creates a message. There are problems with setting a path in a consistency check. 
        /// This can be the cause of the system instability. The error is only triggered for the sender Ddx module,
        /// so instead this metod directly takes the receiver Interface Submodule.
        /// </summary>
        /// <param name="interfaceModule">The Interface Module.</param>
        /// <param name="interfaceSubmodule">The Interface Submodule.</param>
        /// <param name="checkConsistencyMethodData">The check consistency method data.</param>
        /// <param name="messageId">The message ID.</param>
        /// <exception cref="ArgumentNullException"><paramref name="checkConsistencyMethodData"/> is a null reference.</exception>
        /// <remarks>Following message arguments are set by the situation: #0 is the local submodule name, #1 is the partner station name,
        /// #2 is the local ddx module name.</remarks>
        private void CreateMessage(ICoreObject interfaceModule, IConfigBase interfaceSubmodule, ICheckConsistencyMethodData checkConsistencyMethodData, string messageId)
        {
            if (checkConsistencyMethodData == null)
                throw new System.ArgumentNullException("checkConsistencyMethodData");

            // Get the location navigator for the interface submodule.
            AcfSyncDomain acfSyncDomain = PnDxUtility.GetAcfSyncDomain(interfaceSubmodule);
            if (acfSyncDomain == null)
            {
                // A missing sync domain throws instead of skipping, so no message or return code
                // is set for this interface.
                throw new PNFunctionsException("acfSyncDomain is null.");
            }

            ILocationNavigator locationNavigator = GetLocationNavigator(acfSyncDomain);

            IConfigBase localSubmodule = NavigationUtilities.GetOwnerOfInterface(interfaceSubmodule);

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            string arg1 = ((IConfigObject)localSubmodule).AttributeAccess.GetAnyAttribute<string>("Name", attributeAccessCode.GetNew(), string.Empty);
            string arg2 = this.GetPartnerName(interfaceModule, attributeAccessCode);
            string arg3 = interfaceSubmodule.GetName();

            // Arguments follow the remarks. For example: local submodule "CPU_1", partner station
            // "Station_2", and the interface submodule's name.
            acfSyncDomain.SetCheckConsistencyMessageWithLocation("PnSyncDomainConfiguration", checkConsistencyMethodData, messageId, locationNavigator, arg1, arg2, arg3);
            // The failure return code is attached to the interface submodule, not to the partner
            // object.
            checkConsistencyMethodData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Failure);
        }

        private string GetPartnerName(ICoreObject interfaceModule, AttributeAccessCode attributeAccessCode)
        {
            IConfigObject device = null;
            // The facade is loaded from the partner's own working context, so the config object is
            // resolved in the context that owns the partner.
            IHwcnBasicsFacade facade = interfaceModule.Context.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            if (facade != null)
            {
                device = facade.GetConfigObject(interfaceModule);
            }
            // Reads the name of the partner device's parent. A missing Name attribute yields an
            // empty string.
            return device.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<string>("Name", attributeAccessCode.GetNew(), string.Empty);
        }

        /// <summary>
        /// Gets the location navigator.
        /// </summary>
        /// <param name="acfSyncDomain">The sync domain.</param>
        /// <returns></returns>
        private ILocationNavigator GetLocationNavigator(IAcfDomain acfSyncDomain)
        {
            string name = AttributeUtilities.GetName(acfSyncDomain.ConfigObject);

            int number = DomainManagementUtility.GetNumberOfDomain(acfSyncDomain.ConfigObject, name);
            // For example, a domain numbered 2 gives "secSync_2MainHeader".
            string locationName = string.Format("{0}{1}MainHeader", "secSync_", number.ToString());

            return GeneralUtilities.GetLocationNavigator(
                                    acfSyncDomain.ConfigObject.LinkAccess.GetLinkedObject(DomainData.Subnet),
                                    "LogicalNet",
                                    locationName);
        }

        private static void CheckConsistencyPortTopology(ICheckConsistencyMethodData checkData)
        {
            IConfigBase subnet = PnDxUtility.GetSubnetFromNodeCarrier(checkData.ConfigObject);
            AcfSyncDomain syncDomain = PnDxUtility.GetAcfSyncDomain(checkData.ConfigObject);
            // Without both a subnet and a sync domain there is no topology to walk.
            if (subnet == null || syncDomain == null)
            {
                return;
            }

            // When no participant is synchronized, no port can carry a synchronized RT link, so
            // there is nothing to check.
            if (!syncDomain.SomeParticipantsSynchronized)
            {
                return;
            }

            // Check consistency - wink with clock for all communicating devices with RT class 3 communication in the sync domain    

            IConfigObjectCollection interfaceSubmodules = subnet.GetInterfacesOfSubnet();
            // Any ring on the subnet skips the whole check; only line topologies are walked.
            if (interfaceSubmodules != null && interfaceSubmodules.GetRings() != null)
            {
                // Condition is only valid for line topology, not for ring topology.
                return;
            }

            // START Porttopology - Get the starting interface submodule.
            IConfigBase localInterface = syncDomain.SyncMaster;
            // Without a sync master there is no start interface for the port search.
            if (localInterface == null)
            {
                return;
            }
            bool isPnDeviceSubmodule = localInterface.IsDecentralPDEV();

            // A decentral PDEV device interface is replaced by its controller, so the search
            // starts from the controller's ports.
            if (localInterface.IsProfinetDeviceInterfaceSubmodule() && isPnDeviceSubmodule)
            {
                localInterface = localInterface.GetControllerOfDevice();
            }

            // Shared by every start port and by all recursion levels. It collects every port
            // reached from the sync master and is read afterwards by HasAnyUnvisitedPort.
            List<IConfigBase> visitedPorts = new List<IConfigBase>();
            foreach (IConfigBase port in localInterface.GetPortModules())
            {
                // Only ports which are connected
                if (port.GetPartnerPorts().Count != 0)
                {
                    // first deep search with synchronized true !
                    DeepSearch(syncDomain, checkData, true, port, port, visitedPorts);
                }
            }

            foreach (IConfigBase interfaceSubmodule in syncDomain.Participants)
            {
                bool hasUnvisitedPorts = false;

                // A null connector list is treated as empty, so that participant gets no message.
                foreach (ICoreObject itemConnector in interfaceSubmodule.CoreObject.GetIOConnectors() ?? new List<ICoreObject>())
                {
                    // It's a RT interconection
                    if (itemConnector.GetAdjustedSyncRole() == PnIrtSyncRole.D)
                    {
                        IConfigBase core = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(itemConnector);
                        bool isMaster = core.AttributeAccess.GetAnyAttribute<bool>("IsMasterType",
                            new AttributeAccessCode(), false);
                        // && binds tighter than ||, so this reads (master and supports
                        // RedMulticast) or (not master and RTC3 frame data).
                        if ((isMaster && PnAttributeUtility.GetSuppFrameClasses(interfaceSubmodule).Contains(PnIoFrameClass.RedMulticast)
                             || !isMaster && core.ConfigObject.CoreObject.GetRtClassfromFrameDataListOf() == PnRtClass.RTC3))
                        {
                            hasUnvisitedPorts = HasAnyUnvisitedPort(visitedPorts, interfaceSubmodule);
                        }

                        // Stops at the first qualifying connector, so each participant gets at
                        // most one message.
                        if (hasUnvisitedPorts)
                        {
                            break;
                        }
                    }
                }

                if (hasUnvisitedPorts)
                {
                    // Points the message at the participant in the "Topological" view.
                    ILocationNavigator locationNavigator = localInterface.HwcnBasicsFacade.CreateLocationNavigator(interfaceSubmodule, null, "Topological");

                    // message/file HWPNE.hlp of PnConsistencyCheckErrorTexts:  
                    // The interface %0 of the CPU can not be synchronized over connected interface %1, because there is no connection to the connected interface.
                    syncDomain.SetCheckConsistencyMessageWithLocation("PortSetting", checkData,
                        "CC_ERROR_NO_CONNECTION", locationNavigator,
                        localInterface.GetSubmoduleNameWithContainer(),
                        interfaceSubmodule.GetSubmoduleNameWithContainer());
                    checkData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Failure);
                }
            }
        }

        //for device, we should handle all interfaces
        private static bool HasAnyUnvisitedPort(ICollection<IConfigBase> visitedPorts, IConfigBase interfaceSubmodule)
        {
            // Returns true as soon as one port module of the interface is missing from
            // visitedPorts. An interface without port modules yields false.
            foreach (IConfigBase port in interfaceSubmodule.GetPortModules())
            {
                // If a connected port is not visited, the topology is not correct
                if (!visitedPorts.Contains(port))
                {
                    return true;
                }
            }
            return false;
        }

        private static void DeepSearch(AcfSyncDomain acfSyncDomain, ICheckConsistencyMethodData checkData,
            bool synchronized, IConfigBase port, IConfigBase previousPort, List<IConfigBase> visitedPort)
        {
            // These are all ports of the interface that owns the port, including the port itself.
            IConfigObjectCollection connectedPorts = NavigationUtilities.GetInterfaceOfPort(port).GetPortModules();

            // RT detection uses only the D sync role on the connectors of the interface owning
            // this port.
            List<ICoreObject> oldIOs = port.CoreObject.GetLinkedObject(DeviceItemData.Interface).GetIOConnectors();
            bool hasRtConnection = false;
            foreach (ICoreObject itemConnector in oldIOs)
            {
                // It's a RT interconection
                if (itemConnector.GetAdjustedSyncRole() == PnIrtSyncRole.D)
                {
                    hasRtConnection = true;
                }
            }

            // Reports when this interface has a D-role connector but was reached from a port whose
            // interface had no sync role. The second argument names that previous interface.
            if (!synchronized && hasRtConnection)
            {
                acfSyncDomain.SetCheckConsistencyMessage(
                    "PortSetting", checkData,
                    "CC_ERROR_NOT_ALLOWED_RT_INTERCONN",
                    acfSyncDomain.Name, NavigationUtilities.GetInterfaceOfPort(previousPort).GetSubmoduleNameWithContainer());
                // Here the failure is set on the sync domain object, unlike the port check, which
                // sets it on the participant.
                checkData.SetReturnCode(acfSyncDomain.ConfigObject, ActionReturnCode.Failure);
            }

            foreach (IConfigBase connectedPort in connectedPorts)
            {
                List<IConfigBase> partnerPorts = connectedPort.GetPartnerPorts();
                // Every port of the interface is marked visited before any recursion, including
                // ports without partners. This keeps the walk from re-entering the interface and
                // makes those ports count as reached.
                visitedPort.Add(connectedPort);

                // Only ports which are connected
                if (partnerPorts.Count != 0)
                {
                    List<ICoreObject> connectors = connectedPort.CoreObject.GetLinkedObject(DeviceItemData.Interface).GetIOConnectors();

                    // Recomputed for each port from its interface's connectors; the incoming value
                    // is only used by the check above. Any role other than None counts, which is
                    // wider than the D role used for RT detection.
                    synchronized = false;

                    foreach (ICoreObject itemConnector in connectors)
                    {
                        // It's a RT interconection
                        if (itemConnector.GetAdjustedSyncRole() != PnIrtSyncRole.None)
                        {
                            synchronized = true;
                        }
                    }

                    foreach (IConfigBase partnerPort in partnerPorts)
                    {
                        // Prevents endless recursion on cycles. A partner port enters visitedPort
                        // only once its own interface's ports are iterated in the recursive call.
                        if (!visitedPort.Contains(partnerPort))
                        {
                            DeepSearch(acfSyncDomain, checkData, synchronized, partnerPort, connectedPort, visitedPort);
                        }
                    }
                }
            }
        }
        #endregion

        #region ACF methods
        /// <summary>
        /// 
        /// </summary>
        /// <param name="acfManager"></param>
        public override void InitAcf(IAcfManager acfManager)
        {
            if (acfManager == null)
                return;

            base.InitAcf(acfManager);

            IBaseActions baseActions = acfManager.ConfigObject.BaseActions;

            if (baseActions != null)
            {
                // PrepareRemove must unregister with the same method name, order 5000 and
                // delegate, or the handler stays attached.
                baseActions.RegisterMulticastMethod("CheckConsistency", 5000, GenericMethod_ConsistencyCheck);
                baseActions.RegisterForEditAction(m_EditModes, EditInit);
            }
        }

        public override void PostInitAcf(IAcfManager acfManager, OperationalModes operationalModes)
        {
            if (acfManager == null)
                throw new System.ArgumentNullException("acfManager");

            base.PostInitAcf(acfManager, operationalModes);

            // Surface to switch start up methods and message processing on or off has to be initialized
            // at any time!
            DoForAllSenderSubmodules(acfManager.ConfigObject,
            senderSubmodule => senderSubmodule.BaseActions.DeleteInit +=
                        OnSubmoduleDeleteInit);
        }


        /// <summary>
        /// Undoes the registrations of InitAcf and PostInitAcf with identical arguments. The
        /// DeleteInit handler is removed from the sender submodules found at this moment.
        /// </summary>
        public override void PrepareRemove()
        {
            // Deregister Methods
            IBaseActions baseActions = AcfManager.BaseActions;

            if (baseActions != null)
            {
                // Must match the registration in InitAcf exactly.
                baseActions.UnregisterMulticastMethod("CheckConsistency", 5000, GenericMethod_ConsistencyCheck);
                baseActions.UnregisterForEditAction(m_EditModes, EditInit);
            }

            DoForAllSenderSubmodules(AcfManager.ConfigObject,
                senderSubmodule => senderSubmodule.BaseActions.DeleteInit -=
                             OnSubmoduleDeleteInit);
        }

        private static void DoForAllSenderSubmodules(IConfigBase interfaceSubmodule, System.Action<IConfigBase> action)
        {
            List<ICoreObject> ddxModules = PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(interfaceSubmodule.CoreObject);
            if (ddxModules != null && ddxModules.Count > 0)
            {
                foreach (ICoreObject ddxModule in ddxModules)
                {
                    // Virtual submodules without a DDX partner are skipped, so the action only
                    // ever receives resolved sender submodules.
                    ICoreObject partnerSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(ddxModule);
                    if (partnerSubmodule != null)
                    {
                        IConfigBase senderSubmodule = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(partnerSubmodule);
                        action(senderSubmodule);
                    }
                }
            }
        }
        #endregion

        #region EditInit

        /// <summary>
        /// Registers the edit step for post-processing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionInitEventArgs"/> instance containing the event data.</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Registration of edit step for post-processing.
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        /// <summary>
        /// Adds the property adapters of the direct data exchange to the edit item when selected properties are edited.
        /// </summary>
        /// <param name="sequenceNumber">The sequence number from the post-processing step.</param>
        /// <param name="actionData">Action data from the edit operation.</param>
        private void EditPrepare(int sequenceNumber, IActionData actionData)
        {
            IEditActionData eventData = actionData as IEditActionData;
            // Of the three registered edit modes, only SelectedProperties adds adapters. The
            // property page modes return here.
            if (eventData == null || eventData.EditMode != "SelectedProperties")
            {
                return;
            }

            IConfigBase submodule = AcfManager.ConfigObject;
            if (submodule == null)
            {
                return;
            }

            IActionDataEditItem currentDataEditItem = eventData.GetFirstItem(submodule, ActionObjectRoles.RuntimeNortaVel) as IActionDataEditItem;
            // Without a RuntimeNortaVel edit item for this submodule there is nowhere to add
            // adapters.
            if (currentDataEditItem == null)
            {
                return;
            }

            IConfigBase ddxSubmodule = GetDx(submodule);
            if (ddxSubmodule == null)
            {
                return;
            }

            AcfPnDxIOCommunication acfDx = ddxSubmodule.AcfManager.GetAcfByName("AcfPnDxIOCommunication") as AcfPnDxIOCommunication;
            if (acfDx == null)
            {
                return;
            }

            IWorkingContext context = submodule.HwcnBasicsFacade.WorkingContext;
            if (context == null)
            {
                return;
            }

            IConfigBase virtualSubmodule =
                submodule.HwcnBasicsFacade.GetConfigObject(GetVirtualSubmodule(submodule.CoreObject));
            if (virtualSubmodule == null)
            {
                return;
            }

            acfDx.SetSectionObject("Direct Data Exchange", virtualSubmodule);
            acfDx.SetSectionObject("Direct Data Exchange");

            PnDxDetailDialogController detailController = new PnDxDetailDialogController(ddxSubmodule, context, acfDx);
            // A missing or non-bool ReadOnly argument means editable.
            detailController.IsEnvironmentalReadOnly = (eventData.CustomArguments["ReadOnly"] as bool?) ?? false;
            detailController.Initialize(eventData);

            // Determine column infos;
            PnDxTableController tableController = new PnDxTableController(detailController.BaseObject, acfDx, null, null);
            tableController.Initialize();


            using (ICoreObjectCollection partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(virtualSubmodule.CoreObject))
            {
                if (partners != null)
                {
                    // One table item per partner, with i passed as its row index.
                    for (int i = 0; i < partners.Count; i++)
                    {
                        // Create a table item for every DDX module
                        PnDxTableItem tableItem = new PnDxTableItem(virtualSubmodule, tableController, (int)PnDxUtility.DdxMapTableEntry.DdxMapping, null, i);

                        // Create a diagnostic controller for every detail dialog controller item.
                        using (PnDxDiagnosticController diagnosticController = new PnDxDiagnosticController(submodule, null))
                        {
                            // A new diagnostic controller is created and disposed for every
                            // partner. Only its single grid item is used.
                            diagnosticController.Initialize();

                            // Note: The diagnostic controller only has one item over all.
                            PnDxDiagnosticGridItem diagnosticGridItem = diagnosticController.Grid.GridItems[0];

                            // Lookup order is table, then detail dialog, then diagnostic grid. The
                            // first adapter found for a column ends the lookup for that column, so at
                            // most one adapter is added per column and partner.
                            foreach (string columnName in currentDataEditItem.AdapterNames)
                            {
                                PnDxAddressMapColumnSetup.ColumnId columnId = PnDxAddressMapColumnSetup.GetColumnIdFromString(columnName);

                                IPropertyAdapter tableAdapter = tableItem.GetPropertyAdapter(columnId);
                                if (tableAdapter != null)
                                {
                                    currentDataEditItem.TryAddPropertyAdapter(tableAdapter);
                                    continue;
                                }

                                PropertyAdapterBase detailAdapter = detailController.GetPropertyAdapter(columnName);
                                if (detailAdapter != null)
                                {
                                    currentDataEditItem.TryAddPropertyAdapter(detailAdapter);
                                    continue;
                                }

                                IPropertyAdapter gridAdapter = diagnosticGridItem.GetPropertyAdapter(columnName);
                                if (gridAdapter != null)
                                {
                                    currentDataEditItem.TryAddPropertyAdapter(gridAdapter);
                                    continue;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the direct data exchange object of the interface submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>The ddx object</returns>
        private IConfigBase GetDx(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule != null)
            {
                IConfigObjectCollection ddxs = interfaceSubmodule.LinkAccess.GetObjectCollection(DeviceItemData.DirectDataExchange);
                // Only the first DDX object is used; an empty or null collection yields null.
                if (ddxs != null && ddxs.Count > 0)
                    return ddxs[0];
            }
            return null;
        }

        /// <summary>
        /// Gets the virtual DDXdevice for the submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>The virtual module.</returns>
        private ICoreObject GetVirtualSubmodule(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule != null)
            {
                ICoreObject ddxDevice = PnDxUtility.GetVirtualDeviceSender(interfaceSubmodule);
                if (ddxDevice != null)
                {
                    List<ICoreObject> ddxModules = PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(ddxDevice);
                    // Index 1 needs at least two virtual submodules. With zero or one, null is
                    // returned.
                    if (ddxModules != null && ddxModules.Count > 1)
                    {
                        // IM157552
                        // Because no special Pd-BD exists anymore, take the next Pn module
                        return ddxModules[1];
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
