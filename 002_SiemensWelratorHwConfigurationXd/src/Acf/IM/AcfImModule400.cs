/*
 * Implements the behaviour component of an IM module's configuration object: it hooks the exchange
 * action, checks paste or move targets against occupied slots and rack rules, and reports
 * consistency-check results. InitAcf subscribes OnExchangeInit, and PrepareRemove undoes that
 * subscription. During an exchange, the pre-delete step stores the type group ids of the modules
 * at the far end of this module's port links in m_preExchangePartnerGroupIds. The post-creation
 * step compares those ids with this module's own id and disconnects on a mismatch.
 * CheckPositionRules is the shared rack validator: CanMoveOrCopy uses it to veto a paste, and
 * MethodCheckConsistency turns its result into messages and return codes.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    [Acf("AcfImModule400", 1, 0, 0, 0)]
    public class AcfImModule400 : AcfImModule
    {
        /// <summary>
        /// Holds the exact delegate that was subscribed, so PrepareRemove can remove the same
        /// handler; it stays null until InitActions runs.
        /// </summary>
        ActionInitEventHandler m_exchangeInit;
        /// <summary>
        /// Appended to by GetPartnerGroupIds during the pre-delete step and read by
        /// ExchangePostCreate, so the two exchange steps share state through this instance.
        /// </summary>
        IList<ImTypeGroupId> m_preExchangePartnerGroupIds = new List<ImTypeGroupId>();

        protected AcfImModule400(IAcfInfo acfInfo) : base(acfInfo) { }
        public override void InitAcf(IAcfManager mgr)
        {
            
            // With a null manager, neither base initialisation nor the exchange subscription
            // happens, so m_exchangeInit stays null and PrepareRemove skips unsubscribing.
            if (mgr == null)
                return;
            
            // Base initialisation runs before InitActions, which reads ConfigObject.BaseActions.
            base.InitAcf(mgr);
            InitActions();
        }

        void InitActions()
        {
            // The delegate is stored before it is attached so the same instance can later be
            // detached.
            IBaseActions baseActions = this.ConfigObject.BaseActions;
            m_exchangeInit = OnExchangeInit;
            baseActions.ExchangeInit += m_exchangeInit;
        }
        public override void PrepareRemove()
        {
            // The handler is detached only if it was ever attached, which means only when InitAcf
            // received a non-null manager.
            base.PrepareRemove();
            if (m_exchangeInit != null)
                this.ConfigObject.BaseActions.ExchangeInit -= m_exchangeInit;
        }
        /// <summary>
        /// Registers the per-step callbacks for an exchange. Check-only runs and action data that
        /// is not exchange data register nothing. Each role test needs the whole flag to be set. If
        /// the current object has both roles, both ExchangePreDelete and ExchangePostCreate are
        /// registered, at their own step numbers.
        /// </summary>
        void OnExchangeInit(object sender, ActionInitEventArgs e)
        {
            IExchangeActionData exchangeData = e.ActionData as IExchangeActionData;
            if (e.ActionManager.IsCheckOnly || exchangeData == null)
                return;

            if ((exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.ActionPreDelete) == ActionObjectRoles.ActionPreDelete)
                e.ActionManager.RegisterForStep((int)ActionStepNumber.ActionImPreDelete, ExchangePreDelete);
            if ((exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.ActionReplaced) == ActionObjectRoles.ActionReplaced)
                e.ActionManager.RegisterForStep((int)ActionStepNumber.ActionImPostCreation, ExchangePostCreate);
        }

        void ExchangePreDelete(Int32 stepNo, IActionData data)
        {
            // This runs in the pre-delete step, while the port links still exist, so the partner
            // ids can still be reached.
            GetPartnerGroupIds();
        }
        void ExchangePostCreate(Int32 stepNo, IActionData data)
        {
            // An empty list keeps the links. Otherwise one differing id is enough to disconnect:
            // with recorded ids [A, B] and a current id of A, B differs and the module is
            // disconnected.
            if (m_preExchangePartnerGroupIds.Any(portId => portId != ImTypeGroupIdProperty))
            {
                DisconnectImModule();            
            }
        }
        /// <summary>
        /// Follows a chain for each of this module's ports: port component, then partner port, then
        /// partner port component, then the owning module's IAcfImModule. It appends that module's
        /// ImTypeGroupIdProperty. A missing link anywhere in the chain skips that port. Duplicate
        /// ids are kept.
        /// </summary>
        void GetPartnerGroupIds()
        {
            foreach (IConfigBase configSystem in ImPorts)
            {
                IAcfImPort imPort = configSystem.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
     
                if (imPort != null)
                {
                    IConfigBase partnerPort = imPort.PartnerImPort;

                    if (partnerPort != null)
                    {
                        IAcfImPort partnerImPort = ((IConfigObject)partnerPort).ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort; 

                        if (partnerImPort != null)
                        {
                            IAcfImModule partnerImModule = ((IConfigObject)partnerImPort.ImPortOwner).ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule)) as IAcfImModule; 
                            if (partnerImModule != null)
                            {
                                m_preExchangePartnerGroupIds.Add(partnerImModule.ImTypeGroupIdProperty);
                            }
                        }
                    }
                }
            }
        }

        public override ImTypeGroupId ImTypeGroupIdProperty
        {
            // Reads the stored ImTypeGroupId, or 0 if the attribute is absent, and ORs in a fixed
            // constant mask. The result therefore always has those bits set, even when nothing is
            // stored. ExchangePostCreate compares values of this property on both sides.
            get { return (ImTypeGroupId)(ConfigObject.AttributeAccess.GetAnyAttribute<long>("ImTypeGroupId", null, 0L) | 288230376151711744L); }
        }

        protected override void PasteIntoRack(IConfigBase targetRack)
        {
            // A negative rack number for the target disconnects this module's IM links; rack
            // numbers of 0 or more keep them.
            if (GetRackNumber(targetRack) < 0)
                DisconnectImModule();
        }

        /// <summary>
        /// Returns the sorted slot positions taken by PS, CPU and module items in the rack. An item
        /// of width w at position p takes p through p+w-1. For example, position 4 with width 3
        /// adds 4, 5 and 6. A width below 1 adds nothing. Other item types are ignored, and
        /// overlapping items can produce duplicates.
        /// </summary>
        List<int> ModulesPositionNumber(IConfigBase rack)
        {
            List<int> modules = new List<int>();
            using (var Slots = rack.LinkAccess.GetLinkCollection((int)ConfigDeviceData.Elements))
            {
                foreach (IConfigBase module in Slots)
                {
                    int MPosition = module.GetPositionNumber();
                    int DeviceItemWidth = module.GetDeviceItemWidth();
                    if (DeviceItemType.IsPs(module) || DeviceItemType.IsCpu(module) || DeviceItemType.IsModule(module))
                    {
                        if (DeviceItemWidth == 1)
                        {
                            modules.Add(MPosition);
                        }
                        else
                        {
                            for (int k = MPosition; k <= MPosition + (DeviceItemWidth - 1); k++)
                            {
                                modules.Add(k);
                            }
                        }
                    }
                }
            }
            modules.Sort();
            return modules;
        }


        /// <summary>
        /// Only paste items whose source is this object are checked; all other items pass. For each
        /// checked item, the destination slot range must be free and CheckPositionRules must return
        /// None or RackNumberTooBigForCBus. RackNumberTooBigForCBus is only a warning in
        /// MethodCheckConsistency. Any failing item rejects the whole paste, and null data also
        /// rejects it.
        /// </summary>
        protected override bool CanMoveOrCopy(IPasteActionData PasteData)
        {
            if (PasteData == null)
                return false;

            IActionDataPasteItem pasteItem = PasteData.FirstItem as IActionDataPasteItem;
            IConfigBase referenceContainer = PasteData.CurrentObject;
            ActionObjectRoles roles = PasteData.GetRoles(referenceContainer);
            IActionDataItem firstItem = PasteData.GetFirstItem(referenceContainer, roles);

            IConfigBase rack = null;
            // The rack is resolved once, from the first item relative to the current object, and
            // is used for every checked item.
            rack = GetRackFromPasteData(firstItem, referenceContainer);
            while (pasteItem != null)
            {
                if (pasteItem.Source != null && pasteItem.Source.ConfigObject == ConfigObject)
                {
                    List<int> modulesPostionNumber;
                    var pMposition = pasteItem.CustomArguments["PositionNumber"];
                    // A missing PositionNumber argument becomes -1, which lets the item skip the
                    // slot-occupancy check.
                    int myMPosition = (pMposition != null) ? (int)pMposition : -1;

                    // The item continues only when a rack was found or when no position was given.
                    if (rack != null || myMPosition == -1)
                    {
                        if (pMposition != null)
                        {
                            int DestinationPosition = (int)pMposition;
                            modulesPostionNumber = ModulesPositionNumber(rack);
                            IConfigBase source = pasteItem.Source;
                            int DeviceItemWidth = source.GetDeviceItemWidth();
                            int PNumber = source.GetPositionNumber();
                            // GetRequiredSlots gives the last slot to test, and the loop then
                            // checks each slot from the destination up to that one. For example,
                            // with a source at 5, width 2 and destination 3, the required slot is
                            // 4, so slots 3 and 4 must be free.
                            int requiredSlot = GetRequiredSlots(DestinationPosition, PNumber, DeviceItemWidth);
                            while (DestinationPosition <= requiredSlot)
                            {
                                if (modulesPostionNumber.Contains(DestinationPosition))
                                {
                                    return false;
                                }
                                DestinationPosition++;
                            }
                        }

                        IConfigBase container = ImHelper.GetContainerFromActionDataPasteItem(PasteData.FirstItem, ConfigObject);
                        // Any other result, including a combined flag value, rejects the paste.
                        switch (CheckPositionRules(container))
                        {
                            case Im400ErrorCodes.None:
                            case Im400ErrorCodes.RackNumberTooBigForCBus:
                                break;
                            default:
                                return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                pasteItem = pasteItem.Next as IActionDataPasteItem;
            }
            return true;
        }

        /// <summary>
        /// Computes the last destination slot that must be free. Moving right, with currentSlot
        /// &gt; PNumber, it is currentSlot + width - 1, so destination 7 with width 3 gives 9.
        /// Moving left or staying put, the range is cut short so it does not reach the source's own
        /// slots. Width 2 at destination 4 with PNumber 5 gives 4, not 5. Width 3 at destination 3
        /// with PNumber 5 gives 3, because 5 &gt;= 5.
        /// </summary>
        int GetRequiredSlots(int currentSlot, int PNumber, int deviceItemwidth)
        {
            // For widths other than 1 to 3 when not moving right, the result stays 0, so the
            // free-slot loop in CanMoveOrCopy does not run for a positive destination.
            int reqSlot = 0;
            if (currentSlot <= PNumber)
            {
                if (deviceItemwidth == 1)
                {
                    reqSlot = currentSlot;
                }
                else if (deviceItemwidth == 2)
                {
                    reqSlot = currentSlot + 1;
                    if (reqSlot == PNumber)
                    {
                        reqSlot = currentSlot;
                    }
                }
                else if (deviceItemwidth == 3)
                {
                    reqSlot = currentSlot + 2;
                    if (reqSlot >= PNumber)
                    {
                        reqSlot = currentSlot;
                    }
                }
            }
            else
            {
                reqSlot = deviceItemwidth + currentSlot - 1;
            }
            return reqSlot;
        }

        /// <summary>
        /// When the item targets the reference object itself, the "OldRack" argument is preferred
        /// and "Container" is the fallback. For any other target, only "Container" is read. A null
        /// item, or an argument that is not an IConfigBase, gives null.
        /// </summary>
        IConfigBase GetRackFromPasteData(IActionDataItem itemToPaste, IConfigBase configObject)
        {
            IConfigBase rack = null;

            if (itemToPaste != null)
            {
                if (itemToPaste.Target == configObject)
                {
                    rack = itemToPaste.CustomArguments["OldRack"] as IConfigBase;
                    if (rack == null)
                    {
                        rack = itemToPaste.CustomArguments["Container"] as IConfigBase;
                    }
                }
                else
                {
                    rack = itemToPaste.CustomArguments["Container"] as IConfigBase;
                }
            }
            return rack;
        }
        /// <summary>
        /// Flag values let CheckIMReceiveSubTypeInRack return NoKBUSInERRack and NoPSRequired
        /// together, and MethodCheckConsistency has a case for that exact combination.
        /// </summary>
        [Flags]
        enum Im400ErrorCodes
        {
            None = 0,
            WrongSenderRack = 1,
            WrongReceiverRack = 2,
            TooManySenders = 4,
            TooManyReceivers = 8,
            BrokenChain = 16,
            TooManyOnBoardPS = 32,
            PSAlreadyInRack = 64,
            RackNumberTooBigForCBus = 128,
            WrongCBusRack = 256,
            NoKBUSInERRack = 512,
            NoPSRequired = 1024
        }

        /// <summary>
        /// After the base disconnect, every port is disconnected. Before each disconnect, the
        /// partner of a receiver port and the partner of a sender port are noted; if several ports
        /// share a role, the last one wins. Afterwards, the noted receiver-side partner is
        /// connected to the noted sender-side partner, even when the sender-side value is null, so
        /// the modules on either side are linked directly.
        /// </summary>
        public override void DisconnectImModule()
        {
            base.DisconnectImModule();

            IConfigBase receiverRack = null;
            IConfigBase senderRack = null;
            foreach (IConfigBase imPort in ImPorts)
            {
                IAcfImPort port = imPort.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;

                if (port.IsImReceiver)
                    receiverRack = port.PartnerImPort;
                else if (port.IsImSender)
                    senderRack = port.PartnerImPort;

                port.DisconnectImPort();
            }

            if (receiverRack != null)
                (receiverRack.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort).ConnectToImPort(senderRack, false);
        }

        /// <summary>
        /// Posts a message for each rule broken by CheckPositionRules on this object's container.
        /// RackNumberTooBigForCBus is reported as a warning, and every other non-None code is
        /// reported as a failure, even codes that have no message case. The base check always runs
        /// last.
        /// </summary>
        protected override void MethodCheckConsistency(IMethodData methodData)
        {
            if (methodData == null)
                return;

            IConfigBase rack = ConfigObject.GetContainer();

            int position = ConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);

            Im400ErrorCodes err = CheckPositionRules(rack);
            if (err != Im400ErrorCodes.None)
            {
                ICheckConsistencyMethodData ccData = methodData as ICheckConsistencyMethodData;
                bool failure = true;

                switch (err)
                {
                    case Im400ErrorCodes.WrongReceiverRack:
                        ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_IM_ERROR_WRONG_RECEIVER_RACK");
                        break;
                    case Im400ErrorCodes.WrongSenderRack:
                        ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_IM_ERROR_WRONG_SENDER_RACK");
                        break;
                    case Im400ErrorCodes.TooManyOnBoardPS:
                        ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_IM400_ERROR_TOO_MANY_ON_BOARD_PS");
                        break;
                    case Im400ErrorCodes.WrongCBusRack:
                        ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_IM_ERROR_CBUS_CP_MISMATCH");
                        break;
                    case Im400ErrorCodes.RackNumberTooBigForCBus:
                        ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_IM400_WARNING_RACK_NUMBER_TOO_BIG_FOR_CBUS");
                        // This is the only code that clears the failure flag, so a rack number
                        // above 6 ends with a Warning return code.
                        ccData.SetReturnCode(ConfigObject, ActionReturnCode.Warning);
                        failure = false;
                        break;
                    case Im400ErrorCodes.NoKBUSInERRack:
                        ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_NO_MODULES_ALLOWED_IN_ERRACK_WITH_KBUS");
                        break;
                    case Im400ErrorCodes.NoPSRequired:
                        ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_PS_MODULES_NOT_REQUIRED_IN_ERRACK_WITH_ONBOARDPS");
                        break;
                    // A combined result needs its own case, because a switch on a flags value
                    // matches only the exact value; the two separate cases above never see it.
                    case Im400ErrorCodes.NoKBUSInERRack | Im400ErrorCodes.NoPSRequired:
                        ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_PS_MODULES_NOT_REQUIRED_IN_ERRACK_WITH_ONBOARDPS");
                        ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_NO_MODULES_ALLOWED_IN_ERRACK_WITH_KBUS");
                        break;
                    default:
                        break;
                }

                if (failure)
                    ccData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);

                // The number stays 0 when there is no container, and a rack number of 0 skips the
                // extra power-supply check.
                int number = 0;
                if (rack != null)
                {
                    number = GetRackNumber(rack);
                }

                // This check runs only inside the error branch, so a PS-already message is added
                // only when some other position rule has already been reported.
                if (number != 0 && CheckPositionRulesOfExpansionRack(rack) == Im400ErrorCodes.PSAlreadyInRack)
                {
                    ImHelper.SetCheckConsistencyMessage(ConfigObject, ccData, "CC_IM400_ERROR_PS_ALREADY_IN_RACK");
                }
            }

            base.MethodCheckConsistency(methodData);
        }

        /// <summary>
        /// Central racks need a sending IM subtype and at most two on-board PS IMs. Other racks
        /// need a receiving subtype, a CBus check that passes, and, for "ER" racks, the KBus and PS
        /// rules. Only a result that is still None is then tested against the rack number. A number
        /// above 6, such as 7 in an otherwise valid rack, gives RackNumberTooBigForCBus. A null
        /// container gives None.
        /// </summary>
        Im400ErrorCodes CheckPositionRules(IConfigBase container)
        {
            Im400ErrorCodes resultCode = Im400ErrorCodes.None;

            if (container == null)
                return resultCode;

            IConfigBase rack;
            if (DeviceItemType.IsRack(container))
            {
                rack = container;
            }
            else
            {
                // When the container is not a rack itself, the rack is taken from the Container
                // link read through AcfManager cast to IConfigObject. The rack is used only for
                // the PS positions and the Subtype attribute.
                rack = ((IConfigObject)AcfManager).LinkAccess.GetLinkedObject((int)DeviceItemData.Container) as IConfigBase;
            }
            List<int> psModulePositions = PsModulesinRack(rack);

            // The rack number comes from the container as given, not from the resolved rack.
            int Number = GetRackNumber(container);
            Subtype type = Subtype.Get(ConfigObject);

            if (RackUtilities.IsCentralRack(container))
            {
                if (!type.IMSend)
                {
                    resultCode = Im400ErrorCodes.WrongReceiverRack;
                }
                else
                {
                    resultCode = CheckPositionRulesOfCentralRack(container);
                }
            }
            else
            {
                if (!type.IMReceive)
                {
                    resultCode = Im400ErrorCodes.WrongSenderRack;
                }
                else
                {
                    if (!RackUtilities.IsCentralRack(container) && !CheckCPsWithCommunicationBusInRack(container))
                    {
                        resultCode = Im400ErrorCodes.WrongCBusRack;
                    }
                    else if (!RackUtilities.IsCentralRack(container) && type.IMReceive)
                    {
                        resultCode = CheckIMReceiveSubTypeInRack(container, rack, psModulePositions, resultCode);
                    } 
                }
            }
            if (resultCode == Im400ErrorCodes.None)
            {
                if (Number > 6)
                {
                    resultCode = Im400ErrorCodes.RackNumberTooBigForCBus;
                }
            }
            return resultCode;
        }

        /// <summary>
        /// Applies only when the rack's Subtype attribute contains "ER"; a missing attribute reads
        /// as "Empty", which fails that test, and result is then returned unchanged. The combined
        /// KBus and PS violation takes priority, then KBus alone, then PS alone. Both PS outcomes
        /// need a PS module at position 1. NoPSRequired also needs CheckPSOfExpansionRack to agree.
        /// </summary>
        private Im400ErrorCodes CheckIMReceiveSubTypeInRack(IConfigBase container, IConfigBase rack, List<int> PSmodule, Im400ErrorCodes result)
        {
            if (rack.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), "Empty").Contains("ER"))
            {
                if (CheckKBusOfExpansionRack(container) == Im400ErrorCodes.NoKBUSInERRack && PSmodule.Contains(1))
                {
                    result = Im400ErrorCodes.NoKBUSInERRack | Im400ErrorCodes.NoPSRequired;
                }
                else if (CheckKBusOfExpansionRack(container) == Im400ErrorCodes.NoKBUSInERRack)
                {
                    result = Im400ErrorCodes.NoKBUSInERRack;
                }
                else if (PSmodule.Contains(1) && CheckPSOfExpansionRack(container) == Im400ErrorCodes.NoPSRequired)
                {
                    result = Im400ErrorCodes.NoPSRequired;
                }
            } 
            return result;
        }

        /// <summary>
        /// Returns the sorted positions of PS items only. A null rack gives an empty list.
        /// </summary>
        List<int> PsModulesinRack(IConfigBase rack)
        {
            List<int> modules = new List<int>();
            if (rack != null)
            {
                using (var Slots = rack.LinkAccess.GetLinkCollection((int)ConfigDeviceData.Elements))
                {
                    foreach (IConfigBase container in Slots)
                    {
                        if (DeviceItemType.IsPs(container))
                        {
                            int MPosition = container.GetPositionNumber();
                            modules.Add(MPosition);
                        }
                    }
                }
            }
            modules.Sort();
            return modules;
        }

        /// <summary>
        /// Counts the IM modules whose stored group id has the Im400OnBoardPS bit; this module is
        /// counted too if it sits in the rack. Two or fewer is allowed, and a third one gives
        /// TooManyOnBoardPS.
        /// </summary>
        Im400ErrorCodes CheckPositionRulesOfCentralRack(IConfigBase container)
        {
            IConfigObjectCollection collection = NavigationUtilities.GetModulesOfRack(container);

            int OnBoardPSCount = 0;
            foreach (IConfigBase module in collection)
            {
                DeviceItemType type = DeviceItemType.Get(module);
                if (type.IM)
                {
                    AttributeAccessCode code = new AttributeAccessCode();
                    ImTypeGroupId slotGroupId = (ImTypeGroupId)module.AttributeAccess.GetAnyAttribute<long>("ImTypeGroupId", code, 0);
                    OnBoardPSCount += (slotGroupId & ImTypeGroupId.Im400OnBoardPS) != 0 ? 1 : 0;
                }
            }

            if (OnBoardPSCount <= 2)
                return Im400ErrorCodes.None;

            return Im400ErrorCodes.TooManyOnBoardPS;
        }

        Im400ErrorCodes CheckPositionRulesOfExpansionRack(IConfigBase container)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // This reads the stored attribute, not ImTypeGroupIdProperty, so the constant mask
            // that the property adds does not affect the Im400 test.
            if ((ConfigObject.AttributeAccess.GetAnyAttribute<long>("ImTypeGroupId", code) & (long)ImTypeGroupId.Im400) != 0)
            {
                IConfigObjectCollection collection = NavigationUtilities.GetModulesOfRack(container);

                foreach (IConfigBase module in collection)
                {
                    DeviceItemType type = DeviceItemType.Get(module);
                    if (type.PS)
                    {
                        // The first PS module found is enough; the rest of the rack is not
                        // scanned.
                        return Im400ErrorCodes.PSAlreadyInRack;
                    }
                }
            }
            return Im400ErrorCodes.None;
        }

        /// <summary>
        /// Returns NoKBUSInERRack when an IM in the rack has CommunicationBus read successfully as
        /// 0 and some non-IM module also has CommunicationBus 0. The value 99 serves as a
        /// missing-attribute marker for modules, so a module that actually stores 99 is skipped as
        /// well. All other cases give None.
        /// </summary>
        Im400ErrorCodes CheckKBusOfExpansionRack(IConfigBase container)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            IConfigObjectCollection collection = NavigationUtilities.GetModulesOfRack(container);

            foreach (IConfigBase slot in collection)
            {
                DeviceItemType type = DeviceItemType.Get(slot);
                if (type.IM)
                {
                    uint CommBus = slot.AttributeAccess.GetAnyAttribute<uint>("CommunicationBus", code);
                    if (code.IsOkay && CommBus == 0)
                    {
                        foreach (IConfigBase module in collection)
                        {
                            uint CommBusModule = module.AttributeAccess.GetAnyAttribute<uint>("CommunicationBus", code, 99);
                            // IM modules are excluded here, so the IM that triggered the scan
                            // cannot match itself.
                            if (CommBusModule != 99 && !DeviceItemType.Get(module).IM && CommBusModule == 0)
                            {
                                return Im400ErrorCodes.NoKBUSInERRack;
                            }
                        }
                    }
                }
            }
            return Im400ErrorCodes.None;
        }

        /// <summary>
        /// Returns NoPSRequired when this module's stored group id has the Im400 bit and the rack
        /// holds at least one IM item; that item may be this module. All other cases give None. It
        /// is called only when a PS module sits at position 1.
        /// </summary>
        Im400ErrorCodes CheckPSOfExpansionRack(IConfigBase container)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            IConfigObjectCollection collection = NavigationUtilities.GetModulesOfRack(container);

            bool hasIm400 = (ConfigObject.AttributeAccess.GetAnyAttribute<long>("ImTypeGroupId", code) & (long)ImTypeGroupId.Im400) != 0;

            foreach (IConfigBase slot in collection)
            {
                DeviceItemType type = DeviceItemType.Get(slot);
                if (type.IM)
                {
                    if (hasIm400)
                    {
                        return Im400ErrorCodes.NoPSRequired;
                    }
                }
            }
            return Im400ErrorCodes.None;
        }
    }
}
