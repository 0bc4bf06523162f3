using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Extension.Sph.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Extension.Sph.Impl.Meta.LinkItems;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using IoTypeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// AutoCommandFilter for VirtualPnDevice
    /// </summary>
    [Acf("AcfPnModeDeviceIFCpIDevice", 10, 5, 0, 0)]
    public class AcfPnModeDeviceIFCpIDevice : AcfPnModeDeviceIFCpu
    {
        /* inTypeName */
        private const string s_VirtualPnDeviceTypeName = "IDevice\\MDD_Virtual_PnDeviceCpIDevice_1.0";
        /// <summary>
        /// Get DeviceTypeName of VirtualPnDevice
        /// </summary>
        protected override string VirtualPnDeviceTypeName
        {
            get { return s_VirtualPnDeviceTypeName; }
        }

        /// <summary>
        /// Gets the PnInterfaceSubmodule where the functionality is attached to.
        /// </summary>
        /// <returns>PnInterfaceSubmodule ConfigObject</returns>
        public IConfigObject PnInterfaceSubmodule
        {
            get
            {
                return ((IConfigObject)AcfManager).ConfigObject;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">Acf data</param>
        public AcfPnModeDeviceIFCpIDevice(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Checks, that the object is consistent or not.
        /// </summary>
        /// <param name="methodData">The data of the method.</param>
        protected override void MethodCheckConsistency(IMethodData methodData)
        {
            // With no method data, nothing is checked, and neither is the base check.
            if (methodData == null)
            {
                return;
            }
            ICheckConsistencyMethodData mData = (ICheckConsistencyMethodData)methodData;
            PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode(methodData.ConfigObject);

            ConsistencyCheckNewSlotModel(mData);

            // Transfer areas are checked only in Device mode, and the same-rack rule only in
            // IDevice mode. The slot-model check and the base check run in every mode.
            if (operatingMode == PnIoOperatingMode.Device)
            {
                CheckConsistencyAvailableTransferArea(mData);
            }

            if (operatingMode == PnIoOperatingMode.Idevice)
            {
                CheckConsistencyCentralPdevIdeviceAndControllerInSameRack(mData);
            }

            base.MethodCheckConsistency(methodData);
        }

        #region /**************** Event handling ****************/

      
        /// <summary>
        /// Check and modify exchange data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        protected override void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            base.OnExchangeInit(sender, eventArgs);

            if (eventArgs == null)
            {
                throw new ArgumentNullException("eventArgs");
            }
            
            IExchangeActionData exchangeData = eventArgs.ActionData as IExchangeActionData;
            if (exchangeData == null)
            {
                throw new ArgumentException("Event arguments are null or not of type IExchangeActionData", "eventArgs");
            }


            ActionObjectRoles roles = exchangeData.GetRoles(exchangeData.CurrentObject);
            // Only a real exchange, not a check-only pass, and only on the object in the Target
            // role registers the post-exchange step. Step 6000 then runs ExchangePostExchange
            // after the exchange has built the new object tree.
            if (!eventArgs.ActionManager.IsCheckOnly && roles.Equals(ActionObjectRoles.Target))
            {
                // The step number sets when this handler runs relative to other registered steps.
                // Changing it can make the rearrangement run before or after objects it depends on
                // exist.
                eventArgs.ActionManager.RegisterForStep(6000, ExchangePostExchange);
            }

            // Check if the interface submodule can provide the PN/PP device object for exchange 
            if (eventArgs.ActionManager.IsCheckOnly &&
                (exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.Source) == ActionObjectRoles.Source)
            {
                // Get both items
                foreach (IActionDataItem item in exchangeData.Items)
                {
                    // Die CPU Submodule selber hat beim Exchange pn/pp device immer CP Submodule im Target, unabhängig von den OrderNumbers
                    // Nur der IF Submodule hat den PN/PP Device im Target
                    if (DeviceItemType.IsCpSubModule(item.Target))
                    {
                        ((IActionDataExchangeItem)item).TemporaryObjectCreated += OnTemporaryObjectCreatedCheck;
                        // The handler is attached to the first CP-submodule item only. Returning
                        // here keeps it from being attached more than once.
                        return;
                    }
                }
            }
        }

        protected override IConfigBase CreateVirtualPnSubmodule(IConfigBase interfaceSubmodule, IConfigBase virtualPnDevice, int positionNumber, int addressMappingNumber, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType ioType, int inByteLength, int outByteLength, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnAddressMappingUnit unit, bool isReverseDirectionVirtualSubmodule, IConfigObjectTypeInfo virtualPnSubmoduleType, int communicationType, string transferAreaName, int pnIoRouterTransferModuleRoutingTime)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            // For IDevice PnIoProfiSafeNcm module we use a special module
            const int PnIoProfiSafeNcm = 21;
            // Communication type 21 swaps in the dedicated NCM safety submodule type, whatever
            // type the caller passed. Any other value keeps the given type.
            if (communicationType == PnIoProfiSafeNcm)
            {
                virtualPnSubmoduleType = interfaceSubmodule.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo("IDevice\\MDD_Virtual_PnNcmProfiSafeSubmodule_1.0", new DlcVersion());
            }

            // This overload has no virtual module position and passes -1 for it. It goes to the
            // longer overload, which applies the same type swap again before calling the base.
            return CreateVirtualPnSubmodule(interfaceSubmodule, virtualPnDevice, -1, positionNumber, addressMappingNumber, ioType, inByteLength, outByteLength, unit, isReverseDirectionVirtualSubmodule, virtualPnSubmoduleType, communicationType, transferAreaName, pnIoRouterTransferModuleRoutingTime);
        }

        protected override IConfigBase CreateVirtualPnSubmodule(IConfigBase interfaceSubmodule, IConfigBase virtualPnDevice, int virtualModulePositionNumber, int positionNumber, int addressMappingNumber, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType ioType, int inByteLength, int outByteLength, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnAddressMappingUnit unit, bool isReverseDirectionVirtualSubmodule, IConfigObjectTypeInfo virtualPnSubmoduleType, int communicationType, string transferAreaName, int pnIoRouterTransferModuleRoutingTime)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            // For IDevice PnIoProfiSafeNcm module we use a special module
            const int PnIoProfiSafeNcm = 21;
            // The same swap is repeated here, so callers that enter through this overload directly
            // also get the safety type.
            if (communicationType == PnIoProfiSafeNcm)
            {
                virtualPnSubmoduleType = interfaceSubmodule.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo("IDevice\\MDD_Virtual_PnNcmProfiSafeSubmodule_1.0", new DlcVersion());
            }

            return base.CreateVirtualPnSubmodule(interfaceSubmodule, virtualPnDevice, virtualModulePositionNumber, positionNumber, addressMappingNumber, ioType, inByteLength, outByteLength, unit, isReverseDirectionVirtualSubmodule, virtualPnSubmoduleType, communicationType, transferAreaName, pnIoRouterTransferModuleRoutingTime);
        }


        /// <summary>
        /// Modify the IDevice's virtual modules and submodules.
        /// </summary>
        private void OnTemporaryObjectCreatedCheck(object sender, TemporaryObjectCreatedEventArgs e)
        {
            IConfigBase target = e.Item.TemporaryObject;
            IExchangeActionData actionData = e.Item.ActionData as IExchangeActionData;
            AttributeAccessCode evtaLinll = new AttributeAccessCode();
            uint posDecentral = target.AttributeAccess.GetAnyAttribute(AttributeNames.PnPdevParametrizationDecentral, evtaLinll, 0U);
            bool hasDynSub = target.AttributeAccess.GetAnyAttribute("Xdd:PnIDeviceUseSubslot/DEFAULT_VALUE", evtaLinll.GetNew(), false);

            // PN/PP Device is only allowed to be exchanged with automatic parametrization if dynamic submodules are available!
            if (posDecentral > 0 && !hasDynSub)
            {
                SetExchangeFeedbackMessage(actionData, "EX_PNPDEVDECENTRAL_NOT_SUPPORTED", null);
            }
            // The handler detaches itself after one run, so a later temporary object on the same
            // item does not repeat the warning.
            e.Item.TemporaryObjectCreated -= OnTemporaryObjectCreatedCheck;
        }

        /// <summary>
        /// Create a feedback message for exchange
        /// </summary>
        /// <param name="exchangeData">ExchangeData</param>
        /// <param name="feedbackMessageId">message ID</param>
        /// <param name="parameters">message parameters</param>
        private void SetExchangeFeedbackMessage(IActionData exchangeData, string feedbackMessageId, string[] parameters)
        {
            // With no exchange data there is nowhere to log, so no message is shown.
            if (exchangeData == null)
            {
                return;
            }
            IFeedbackContext feedbackContext = exchangeData.FeedbackContext;
            const string pcStationFeedback = "PCStationFeedback";
            string messageId = feedbackMessageId;
            const DisplayStrategy messageLevel = DisplayStrategy.ModelessDialog;
            object[] messageParameters = parameters;
            feedbackContext.Log(pcStationFeedback, messageId, messageLevel, new MessageCellParameters(null, messageParameters));
        }

        #endregion

        #region /**************** Action PostExchange ****************/

        /// <summary>
        /// Performs the actions for exchange.
        /// </summary>
        /// <param name="stepNo">step number</param>
        /// <param name="data">action data</param>
        private void ExchangePostExchange(int stepNo, IActionData data)
        {
            IActionDataExchangeItem iDeviceItem = ((IExchangeActionData)data).GetFirstItem(data.CurrentObject, ActionObjectRoles.Target) as IActionDataExchangeItem;

            // The submodule is the interface submodule
            IExchangeActionData exchangeData = (IExchangeActionData)iDeviceItem.ActionData;
            if ((exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.Target) != 0)
            {
                // Frame classes are checked before the UseSubslot exit, so they are fixed even
                // when the tree is not rearranged.
                ValidateFrameClass(iDeviceItem.Target);

                // We don't have to rearrange anything when UseSubslot is active.
                if (PnAttributeUtility.GetIDeviceUseSubslot(iDeviceItem.Source))
                {
                    return;
                }

                // Due to the new implementation of VirtualPnSubmodule, we need to rearrange the sub-tree after exchange.
                // The old IDevice SPH structure has a virtual subslot for each virtual submodule of an IDevice, but
                // the new structure has all virtual submodules under one virtual subslot.
                // !!!!component order in ET200 XML must be given.
                RearrangeIdeviceFromOldToNewIdeviceSph((iDeviceItem).Target);
            }
        }

        private void RearrangeIdeviceFromOldToNewIdeviceSph(IConfigBase itemTarget)
        {
            // The local virtual IDevice is handled first, then the remote one. Each is converted
            // only if it exists.
            IConfigBase localVirtualIdevice = itemTarget.GetVirtualIDevice(true);
            if (localVirtualIdevice != null)
            {
                ModifyIdeviceObjectTree(itemTarget, localVirtualIdevice, true);
            }

            IConfigBase remoteVirtualIdevice = itemTarget.GetVirtualIDevice(false);
            if (remoteVirtualIdevice != null)
            {
                ModifyIdeviceObjectTree(itemTarget, remoteVirtualIdevice, false);
            }
        }

        private void ValidateFrameClass(IConfigBase controllerInterfaceSubmodule)
        {
            const AttributeValues.PnIoFrameClass defaultFrameClass = AttributeValues.PnIoFrameClass.IoDevicePeripheral;
            AttributeValues.PnIoFrameClass receivedFrameClass;
            List<AttributeValues.PnIoFrameClass> intersectedFrameClasses;

            foreach (var connectedDevice in NavigationUtilities.GetIoDevicesOfIoController(
                                                        NavigationUtilities.GetIOController(
                                                            controllerInterfaceSubmodule.CoreObject)))
            {
                IConfigObject connectedDeviceNode = connectedDevice.GetConfigObject();
                AttributeAccessCode evtaLinll = new AttributeAccessCode();
                // A device with no frame class attribute is treated as IoDevicePeripheral.
                receivedFrameClass = (AttributeValues.PnIoFrameClass)
                    connectedDeviceNode.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoFrameClass, evtaLinll,
                        (long)defaultFrameClass);
                intersectedFrameClasses = Utility.GetIntersectionOfSupportedFrameClasses(controllerInterfaceSubmodule, connectedDeviceNode.LinkAccess.ParentObject);

                // A device already on class e3c1 or class 3 keeps it only if both ends still
                // support it. Otherwise it falls back to the default class.
                if (receivedFrameClass == AttributeValues.PnIoFrameClass.IoDevicee3c1 ||
                    receivedFrameClass == AttributeValues.PnIoFrameClass.IoDeviceClass3)
                {
                    if (!intersectedFrameClasses.Contains(receivedFrameClass))
                    {
                        connectedDeviceNode.AttributeAccess.SetAnyAttribute(AttributeNames.PnIoFrameClass, (long)defaultFrameClass);
                    }
                }
                else
                {
                    // Any other device is raised to e3c1 when both ends support it, unless its
                    // controller forces class 1 frames.
                    if (intersectedFrameClasses.Contains(AttributeValues.PnIoFrameClass.IoDevicee3c1))
                    {
                        // If the IO-Controller allows for Class 1 and Class 3 communication we need
                        // to check the settings on the IO-Controller to decide whether to synchronize
                        // the frame and cycle clock across all IO-Devices or not.

                        bool forceClass1 = ((IConfigObject)connectedDeviceNode.LinkAccess.ParentObject).AttributeAccess.GetAnyAttribute(AttributeNames.PnioForceUseClass1FramesForIoDevice, new AttributeAccessCode(), false);
                        if (!forceClass1)
                        {
                            connectedDeviceNode.AttributeAccess.SetAnyAttribute(AttributeNames.PnIoFrameClass,
                                (long)AttributeValues.PnIoFrameClass.IoDevicee3c1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Modifies the INCOMING IDevice's object tree.
        /// </summary>
        /// <param name="target">the interface submodule of the IDevice.</param>
        /// <param name="virtualIDevice">the virtual PN/PP Device of the interface submodule.</param>
        /// <param name="isLocal">true if the IDevice is local, false otherwise</param>
        private void ModifyIdeviceObjectTree(IConfigBase target, IConfigBase virtualIDevice, bool isLocal)
        {
            // Get the virtual submodules
            IList<IConfigBase> vsList = virtualIDevice.GetVirtualSubmodulesSortedUseSlot(AttributeNames.PositionNumber);
            // Get the virtual modules
            List<IConfigObject> virtualModuleList = virtualIDevice.GetVirtualModules();
            // Get the virtual PN Device object under interface submodule
            IConfigBase virtualPnDevice = CreateVirtualPnDevice(target, isLocal).GetVirtualModule(2);
            // Modify the submodules to the new structure
            ModifyVirtualSubmodules(vsList, virtualPnDevice, isLocal);
            // Delete all virtual modules since they are no longer necessary
            foreach (IConfigObject virtualModule in virtualModuleList)
            {
                // The old modules are deleted only after ModifyVirtualSubmodules has re-parented
                // their submodules. Deleting first would remove the submodules with them.
                PnObjectUtilities.DeleteObject(virtualModule.ConfigObject);
            }
            // Delete the container of the old IDevice SPH structure
            PnObjectUtilities.DeleteObject(virtualIDevice);
        }

        /// <summary>
        /// Modifies the incoming virtual IDevice submodules to the new structure.
        /// </summary>
        /// <param name="virtualSubmodules">the submodules to be modified.</param>
        /// <param name="virtualModule">the virtual module of the submodules.</param>
        private void ModifyVirtualSubmodules(IList<IConfigBase> virtualSubmodules, IConfigBase virtualModule, bool isLocalIdevice)
        {
            // Get the submodule count
            int numberOfSubmodules = virtualSubmodules.Count;
            // Start from minimum submodule number, because the first virtual submodules of an
            // existing (not exchanged) IDevice interface submodule use positions (e. g. X230=10),
            // so that we can not take over existing submodule numbers.
            int newSubmoduleNumber = MinVirtualSubmoduleNumber;

            // Get the peripheral input address for local IDevice.
            int inputAddress = 4116;
            // Get the peripheral output address for local IDevice.
            int outputAddress = 4116;

            // Submodules get consecutive numbers in their sorted order, starting at
            // MinVirtualSubmoduleNumber. With three submodules they become Min, Min+1 and Min+2.
            // The same value is written as both the position number and the address mapping
            // number.
            for (int i = 0; i < numberOfSubmodules; i++)
            {
                // Replace parent, use LinkCollection
                ((IBaseConfigObjectCollection)virtualSubmodules[i].LinkAccess.GetLinkCollection((int)DeviceItemData.Parent))[0] = ((IConfigObject)virtualModule).ConfigObject;

                // Replace position number
                virtualSubmodules[i].AttributeAccess.SetAnyAttribute(AttributeNames.PositionNumber, newSubmoduleNumber);

                // Replace AddressMappingNumber, for virtual Idevice from V6.0
                virtualSubmodules[i].AttributeAccess.SetAnyAttribute(AttributeNames.PnAddressMappingNumber, newSubmoduleNumber);

                // Increase submodule number
                newSubmoduleNumber++;

                // Remote IDevices are only moved and renumbered. Their I/O type and addresses are
                // left as they are.
                if (isLocalIdevice)
                {
                    // Replace IoType
                    AttributeAccessCode evtaLinll = new AttributeAccessCode();
                    // A missing forward I/O type counts as Input.
                    int ioType = virtualSubmodules[i].AttributeAccess.GetAnyAttribute(
                                                      "PnVirtualSubmoduleGuiForwardIoType", 
                                                      evtaLinll, 
                                                      (int)IoTypeValues.Input);

                    // Initialize the input and output bytes
                    int iByte = 0;
                    // A direction the I/O type does not use keeps a length of 0.
                    int oByte = 0;

                    // If the data input from field device to controller
                    if (ioType == (int)IoTypeValues.Input ||
                        ioType == (int)IoTypeValues.InputOutput)
                    {
                        iByte = virtualSubmodules[i].AttributeAccess.GetAnyAttribute(
                            "InAddressRange",
                            evtaLinll.GetNew(),
                            (int)IoTypeValues.Input);
                    }

                    // If the data output from controller to field device
                    if (ioType == (int)IoTypeValues.Output ||
                        ioType == (int)IoTypeValues.InputOutput)
                    {
                        oByte = virtualSubmodules[i].AttributeAccess.GetAnyAttribute(
                            "OutAddressRange",
                            evtaLinll.GetNew(),
                            (int)IoTypeValues.Input);
                    }

                    // Save the IOType in storage attribute
                    virtualSubmodules[i].AttributeAccess.SetAnyAttribute("IoTypeStorage", ioType);

                    // Get the address lib to create the submodules
                    IAddressInternalDataAccessService addressService =
                        AddressServiceUtility.GetAddressInternalDataAccessService(
                            virtualModule.ConfigObject.GetWorkingContext());

                    if (ioType == (int)IoTypeValues.Input ||
                        ioType == (int)IoTypeValues.InputOutput)
                    {
                        // Save the input byte.
                        var inputCt = addressService.CreateAddress(
                            ((IConfigObject)((IConfigObject)virtualSubmodules[i]).ConfigObject).ConfigObject.CoreObject,
                            Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType.Input);
                        // Addresses are packed one after another in list order. With input lengths
                        // 4 and 8, the first submodule starts at 4116, the second at 4120, and the
                        // next would start at 4128. If no address is created, the start is not
                        // advanced and the range is not written back.
                        if (inputCt != null)
                        {
                            inputCt.SetStartAddress(inputAddress);
                            virtualSubmodules[i].AttributeAccess.SetAnyAttribute(
                                "InAddressRange",
                                iByte);
                            inputAddress += iByte;
                        }
                    }

                    if (ioType == (int)IoTypeValues.Output ||
                        ioType == (int)IoTypeValues.InputOutput)
                    {
                        // Save the output byte.
                        var outputCt = addressService.CreateAddress(
                            ((IConfigObject)((IConfigObject)virtualSubmodules[i]).ConfigObject).ConfigObject.CoreObject,
                            Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType.Output);
                        // Output addresses are packed the same way, separately from input
                        // addresses, starting from the same value.
                        if (outputCt != null)
                        {
                            outputCt.SetStartAddress(outputAddress);
                            virtualSubmodules[i].AttributeAccess.SetAnyAttribute(
                                "OutAddressRange",
                                oByte);
                            outputAddress += oByte;
                        }
                    }

                    // Update the address range
                    IMethodData updateAddressRegistrationData = ((IConfigObject)virtualSubmodules[i]).ConfigObject.HwcnBasicsFacade.CreateMethodData();
                    // The address registration is refreshed only after the new start addresses and
                    // ranges are set, so it records the final values.
                    updateAddressRegistrationData.Name = "UpdateAddressRegistration";
                    updateAddressRegistrationData.ConfigObject = ((IConfigObject)virtualSubmodules[i]).ConfigObject;
                    ((IConfigObject)virtualSubmodules[i]).BaseActions.CallMethod(updateAddressRegistrationData);
                }
            }
        }
        #endregion

        #region /**************** Consistency Checks ****************/

        private void ConsistencyCheckNewSlotModel(ICheckConsistencyMethodData mdata)
        {
            AttributeAccessCode evtaLinll = new AttributeAccessCode();
           
            IConfigBase iface = mdata.ConfigObject;
            IConfigBase controller = NavigationUtilities.GetControllerOfDevice(iface);
            // With no controller, there is no slot model to compare.
            if (controller == null)
            {
                return;
            }

            bool allowOneSubmoduleInSlot0 = controller.AttributeAccess.GetAnyAttribute(
                AttributeNames.PnIoAllowSlot0WithoutSubmodule1, evtaLinll, false);
            // The error is skipped only when the controller allows slot 0 without submodule 1.
            // Whenever a controller exists and that flag is false, the error is always logged.
            if (allowOneSubmoduleInSlot0)
            {
                return;
            }

            mdata.Log(
                    iface,
                    "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_DIFFERENT_SLOTMODELS",
                    new MessageCellParameters(null, null),
                    "PnIDeviceCommunication");

            // The return code marks the interface as failing the check, in addition to the message
            // logged above.
            mdata.SetReturnCode(iface, ActionReturnCode.CheckError);

        }

        /// <summary>
        /// Checks the consistency of the central PN/PP device and IDevice in the same rack.
        /// </summary>
        /// <param name="checkData">The data of the method.</param>
        private void CheckConsistencyCentralPdevIdeviceAndControllerInSameRack(ICheckConsistencyMethodData checkData)
        {
            IConfigBase iface = checkData.ConfigObject;
            AttributeAccessCode evtaLinll = new AttributeAccessCode();
            uint posDecentral = iface.AttributeAccess.GetAnyAttribute(
                                    AttributeNames.PnPdevParametrizationDecentral, evtaLinll, 0U);
            // The rack rule applies only when PN/PP device parameters are assigned decentrally
            // (position above 0).
            if (posDecentral > 0)
            {
                IConfigBase ifaceRack = NavigationUtilities.GetRack(iface);
                IConfigBase controller = NavigationUtilities.GetControllerOfDevice(iface);
                if (controller == null)
                {
                    return;
                }
                IConfigBase controllerRack =  NavigationUtilities.GetRack(controller);
               
                // The racks are compared by reference, so the error means the IDevice and its
                // controller share the same rack object.
                if (ifaceRack == controllerRack)
                {
                    checkData.Log(
                        iface,
                        "PnFunctionsInterfaceSubmodulesFeedback",
                        "CC_IDEVICE_IN_SAME_RACK_AS_IOCONTROLLER",
                        new MessageCellParameters(
                            GeneralUtilities.GetLocationNavigator(
                                iface,
                                "LogicalNet",
                                "PNOperatingModeMenu",
                                AttributeNames.PnPdevParametrizationDecentral, 
                            null),
                            null),
                        null);

                    checkData.SetReturnCode(iface, ActionReturnCode.CheckError);
                }
            }
        }


        #endregion

    }
}
