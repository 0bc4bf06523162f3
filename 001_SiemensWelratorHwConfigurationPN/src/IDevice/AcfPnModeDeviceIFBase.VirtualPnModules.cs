using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

using BasicsServices = Siemens.Welrator.HwConfiguration.Basics.Services;
using Utils = Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.ClassIdGuid;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// Acf interface providing basic functionality for PROFINET IO interface submodules of an IO device but without 
    /// manufacturer specific functionality.
    /// </summary>
    abstract public partial class AcfPnModeDeviceIFBase : AcfBase, IAcfIDevice
    {
        #region Consistency Check

        /// <summary>
        /// Compares slot model with interface submodule.
        /// </summary>
        /// <param name="checkData">check data</param>
        private void ConsistencyCheck_NewSlotModel(ICheckConsistencyMethodData checkData)
        {
            var accessCode = new AttributeAccessCode();

            IConfigBase interfaceSubmodule = checkData.ConfigObject;

            IConfigBase controller = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);

            // Boundary case
            if (null == controller)
            {
                return;
            }

            // When the controller allows slot 0 without submodule 1, the slot model layout is not
            // checked at all.
            if (controller.AttributeAccess.GetAnyAttribute<bool>(AttributeKeys.PnIoAllowSlot0WithoutSubmodule1, accessCode, false))
            {
                return;
            }

            IConfigObject cpu = NavigationUtilities.GetCpu(controller.ConfigObject);
            if (null != cpu)
            {
                var pnioIface = NavigationUtilities.GetPnioInterfaceSubmodule(cpu);
                // The result of this read is discarded; it has no effect on the check outcome.
                pnioIface.AttributeAccess.GetAnyAttribute<bool>(AttributeKeys.PnIoAllowSlot0WithoutSubmodule1, accessCode.GetNew(), false);
            }

            IConfigBase virtualPnDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, false);

            // No virtualPnDevice, boundary case
            if (null == virtualPnDevice)
            {
                return;
            }

            int virtualSlot = -1;
            // An interface on a CPU takes its slot from its own position number; otherwise the
            // virtual device's position number is used. Both default to -1, which always fails the
            // check.
            if (DeviceItemType.IsCpu(NavigationUtilities.GetContainer(interfaceSubmodule)))
            {
                virtualSlot = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PositionNumber, accessCode.GetNew(), -1);
            }
            else
            {
                virtualSlot = virtualPnDevice.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PositionNumber, accessCode.GetNew(), -1);
            }

            // The layouts match only for slot 0 with a correct subslot number; any other
            // combination is logged as an error.
            if (virtualSlot == 0 && IsCorrectSubslotNumber(virtualPnDevice, accessCode))
            {
                return;
            }

            // Error
            checkData.Log(
                interfaceSubmodule,
                "PnFunctionsInterfaceSubmodulesFeedback",
                "CC_DIFFERENT_SLOTMODELS",
                new MessageCellParameters(null, null),
                m_PnIDeviceCommunication);

            checkData.SetReturnCode(
                interfaceSubmodule,
                ActionReturnCode.Error);
        }

        /// <summary>
        /// Implements a consistency check between SharedIO interface and virtual IO device. The check will give an error
        /// if the number of arrange requests towards the IO device is greater than 1 while the IO device is not
        /// SharedDeviceCapable.
        /// </summary>
        /// <param name="checkData"></param>
        private void ConsistencyCheck_SharedIDevice(ICheckConsistencyMethodData checkData)
        {
            var config = checkData.ConfigObject;
            var accessCode = new AttributeAccessCode();

            var sharedArgument =
                config.AttributeAccess.GetAnyAttribute<bool>(AttributeKeys.PnIoSharedDeviceSupported, accessCode,
                    false);

            if (!sharedArgument) return;
            if (null == NavigationUtilities.GetControllerOfDevice(config.CoreObject, config.ConfigObject.HwcnBasicsFacade)) return;

            var nrAr = IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(config.CoreObject).PnIoNumberOfARBasedOnUseCase;
            // One or no application relation never needs shared capability, so only more than one
            // is checked.
            if (nrAr <= 1) return;

            if (!SharedIDeviceService.IsSharedIDeviceCapable(config.CoreObject))
            {
                checkData.Log(
                    config,
                    "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_ERROR_IDEVICE_SHARED_NR_AR_NOK",
                    new MessageCellParameters(
                        GeneralUtilities.GetLocationNavigator(
                            config,
                            NavigationTarget.LogicalNet,
                        "PNOperatingModeMenu.sec_RealtimeSettingsHeader.sec_IoCycleHeader")
                        , nrAr));
                checkData.SetReturnCode(config, ActionReturnCode.Error);
            }
        }

        /// <summary>
        /// Calls and evaluates consistency check on virtual PnDevice
        /// </summary>
        /// <param name="methodData"></param>
        /// <param name="interfaceSubmodule"></param>
        /// <param name="localVirtualDevice"></param>
        private void PropagateConsistencyCheckToVirtualDevice(IMethodData methodData, IConfigBase interfaceSubmodule, bool localVirtualDevice)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            ICheckConsistencyMethodData checkData = (ICheckConsistencyMethodData)methodData;
            // The interface submodule is set as feedback object so messages raised on the virtual
            // device are shown against it.
            checkData.Arguments[c_FeedbackArgument] = interfaceSubmodule;

            IConfigBase virtualPnDevice =
                NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, localVirtualDevice);

            // Execute consistency check only if feedback object is true
            if (null != virtualPnDevice)
            {
                // Reset return code of virtual pnDevice or leave current error state
                if (checkData.InitializeReturnCode(virtualPnDevice))
                {
                    virtualPnDevice.BaseActions.CallMethod(methodData);
                }

                // transfer virtualpndevice returncode to iface returncode
                // don't do this action if ReturnCode is equal to done
                // otherwise the ReturnCode of iface is overwritten
                checkData.SetReturnCode(
                    interfaceSubmodule,
                    checkData.GetReturnCode(virtualPnDevice));
            }
        }

        #endregion

        #region protected functions

        /// <summary>
        /// Delete virtual Pn Device and all its virtual modules from the project.
        /// </summary>
        /// <param name="virtualIDevice"></param>
        protected void DeleteVirtualIDevice(IConfigBase virtualIDevice)
        {
            // The read-only flag is cleared first so its modules and the device itself can be
            // deleted.
            ReadOnlyHelper.SetObject(virtualIDevice, false);

            // Delete the virtual modules part of the virtual iDevice.
            List<IConfigObject> vModules = NavigationUtilities.GetVirtualModules(virtualIDevice);
            if (null != vModules)
            {
                foreach (IConfigBase vModule in vModules)
                {
                    DeleteVirtualModule(vModule);
                }
            }

            // Delete the virtual iDevice itself.
            PnObjectUtilities.DeleteObject(virtualIDevice);
        }

        /// <summary>
        /// Create a virtual Pn Module.
        /// A real Pn Module will allways be created.
        /// In any case, we configuring a virtual Pn Submodule.
        /// </summary>
        protected IConfigBase CreateVirtualPnModule(IConfigBase virtualDevice, int positionNumber, int addressMappingNumber)
        {
            if (null == virtualDevice)
            {
                throw new ArgumentNullException("virtualDevice");
            }
            var lioSubmoduleData = (IConfigObject)virtualDevice.LinkAccess.ParentObject;
            var attribAccessTypeCode = new AttributeAccessCode();
            // Without a configured type the default virtual module type is used; an unknown
            // version returns null and nothing is created.
            string cfgName = lioSubmoduleData.AttributeAccess.GetAnyAttribute<string>(AttributeKeys.VirtualModuleType, attribAccessTypeCode, "IDevice\\MDD_Virtual_PnModule_1.0");
            var cfgTypeInfo = GetVirtualObjectVersion(virtualDevice, cfgName);
            if (null == cfgTypeInfo)
            {
                return null;
            }

            return CreateVirtualPnModule(virtualDevice, positionNumber, addressMappingNumber, cfgTypeInfo);
        }

        /// <summary>
        /// Create a virtual Pn Module.
        /// A real Pn Module will always be created.
        /// </summary>
        protected IConfigBase CreateVirtualPnModule(IConfigBase virtualDevice, int positionNumber, int addressMappingNumber, IConfigObjectTypeInfo cfgTypeInfo)
        {
            if (null == virtualDevice)
            {
                throw new ArgumentNullException("virtualDevice");
            }
            // Create virtual module
            var localHwcnBasicsFacade = virtualDevice.ConfigObject.HwcnBasicsFacade;
            ICreateActionData localAction = localHwcnBasicsFacade.CreateCreateActionData();
            localAction.Init(localHwcnBasicsFacade.FeedbackService.DefaultContext);
            localAction.AddItem(cfgTypeInfo, virtualDevice);

            // perform create action
            localHwcnBasicsFacade.CreateCreateActionManager().Execute(localAction);
            // Any result other than Done is turned into an exception, so callers never get a
            // half-created module.
            if (localAction.ReturnCode != ActionReturnCode.Done)
            {
                throw new PNFunctionsException("AcfPnModeDeviceIFBase.CreateVirtualPnModule():  Virtual module could not be created.");
            }
            // Set the name of the modul (needs to be the same as the pn device)
            IConfigBase virtualModule = localAction.FirstItem.Target;
            if (virtualModule != null)
            {
                // Every virtual module gets the same fixed name; position and mapping number come
                // from the caller.
                virtualModule.AttributeAccess.SetAnyAttribute(AttributeKeys.Name, m_VirtualPnModuleName);
                virtualModule.AttributeAccess.SetAnyAttribute(AttributeKeys.PositionNumber, positionNumber);
                virtualModule.AttributeAccess.SetAnyAttribute(AttributeKeys.PnAddressMappingNumber, addressMappingNumber);
            }

            return virtualModule;
        }

        /// <summary>
        /// Delete all subelements of a module and the module itself.
        /// </summary>
        /// <param name="virtualModule"></param>
        /// <param name="synchronizeAssignment">
        /// Whether the <see cref="IRemoteVirtualSlaveSID.Assignments"/> on the remote side should be
        /// synchronized with the actual local <see cref="IVirtualSubmoduleSID.Assignment"/>.
        /// For example, this should not happen when the container VirtualModule will be deleted itself.
        /// </param>
        private void DeleteVirtualModule(IConfigBase virtualModule, bool synchronizeAssignment = true)
        {
            if (null == virtualModule) return;

            // Only a module whose parent is a remote virtual slave needs its assignments
            // synchronized before deletion.
            var remoteSlave = DomainObjectFactorySID.FromVirtualModule(virtualModule)?.Parent as IRemoteVirtualSlaveSID;
            var sync = synchronizeAssignment && null != remoteSlave;

            var allVirtualSubmodules = virtualModule.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);
            if (null != allVirtualSubmodules)
            {
                foreach (IConfigBase virtualSubmodule in allVirtualSubmodules)
                {
                    if (sync)
                    {
                        // Sync complete VirtualSubmodule Collection with remote one before performing the deletion to be prepared for the delete on remote device.
                        SharedIDeviceService.SynchronizeRemoteAssignmentToLocal(virtualSubmodule);
                    }

                    PnObjectUtilities.DeleteObject(virtualSubmodule);
                }
            }

            // The module is deleted after all its submodules.
            PnObjectUtilities.DeleteObject(virtualModule);
        }

        /// <summary>
        /// Create a virtual Pn Submodule that is using for the handling of an intelligent submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule from which virtual Pn Submodule shall be
        /// set up. Constructed in the middle layer.</param>
        /// <param name="virtualPnDevice">the virtual Pn Device of the iDevice interface</param>
        /// <param name="positionNumber">number of the current interface submodule in slot model</param>
        /// <param name="addressMappingNumber">maps the i/o data of the virtual submodule to an area of the
        /// corresponding virtual PNDevice module</param>
        /// <param name="ioType">input/outpout or inputandoutput</param>
        /// <param name="inByteLength">TransferSize In-Area in byte </param>
        /// <param name="outByteLength">TransferSize Out-Area in byte</param>
        /// <param name="unit"> can be byte or word</param>
        /// <param name="isReverseDirectionVirtualSubmodule">flag indicating wht reverse direction</param>
        /// <returns> the created virtual module</returns>
        protected virtual IConfigBase CreateVirtualPnSubmodule(IConfigBase interfaceSubmodule, IConfigBase virtualPnDevice, int positionNumber, int addressMappingNumber, IoType ioType, int inByteLength, int outByteLength, PnAddressMappingUnit unit, bool isReverseDirectionVirtualSubmodule, IConfigObjectTypeInfo virtualPnSubmoduleType, int communicationType, string transferAreaName, int pnIoRouterTransferModuleRoutingTime)
        {
            // A virtual module position of -1 lets the full overload compute the position of the
            // single virtual module.
            return CreateVirtualPnSubmodule(interfaceSubmodule, virtualPnDevice, -1, positionNumber, addressMappingNumber, ioType, inByteLength, outByteLength, unit, isReverseDirectionVirtualSubmodule, virtualPnSubmoduleType, communicationType, transferAreaName, pnIoRouterTransferModuleRoutingTime);
        }

        /// <summary>
        /// Create a virtual Pn Submodule that is using for the handling of an intelligent submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule from which virtual Pn Submodule shall be
        /// set up. Constructed in the middle layer.</param>
        /// <param name="virtualPnDevice">the virtual Pn Device of the iDevice interface</param>
        /// <param name="virtualModulePositionNumber">Position number of virtual module to which the submodule is added.
        /// If <code>-1</code> the position number for internal calculated virtual module is used.</param>
        /// <param name="positionNumber">number of the current interface submodule in slot model</param>
        /// <param name="addressMappingNumber">maps the i/o data of the virtual submodule to an area of the
        /// corresponding virtual PNDevice module</param>
        /// <param name="ioType">input/outpout or inputandoutput</param>
        /// <param name="inByteLength">TransferSize In-Area in byte </param>
        /// <param name="outByteLength">TransferSize Out-Area in byte</param>
        /// <param name="unit"> can be byte or word</param>
        /// <param name="isReverseDirectionVirtualSubmodule">flag indicating wht reverse direction</param>
        /// <returns> the created virtual module</returns>
        protected virtual IConfigBase CreateVirtualPnSubmodule(IConfigBase interfaceSubmodule, IConfigBase virtualPnDevice, int virtualModulePositionNumber, int positionNumber, int addressMappingNumber, IoType ioType, int inByteLength, int outByteLength, PnAddressMappingUnit unit, bool isReverseDirectionVirtualSubmodule, IConfigObjectTypeInfo virtualPnSubmoduleType, int communicationType, string transferAreaName, int pnIoRouterTransferModuleRoutingTime)
        {
            if (null == interfaceSubmodule)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            if (null == virtualPnDevice)
            {
                throw new ArgumentNullException("virtualPnDevice");
            }

            IConfigBase virtualModule = null;
            int virtualModulePosNumber = positionNumber;
            int virtualModuleAddressMappingNumber = addressMappingNumber;
            int virtualIDevicePosNumber = -1;
            var isIDeviceUseSubslot = PnAttributeUtility.GetIDeviceUseSubslot(interfaceSubmodule);
            // Without subslots each interface submodule gets its own virtual module at its slot,
            // and the submodule always sits at position 1 of it with mapping number 1. With
            // subslots a shared virtual module is looked up instead, and the given position and
            // mapping number apply to the submodule.
            if (!isIDeviceUseSubslot)
            {
                // create a new virtual module according the used slot
                virtualModule = CreateVirtualPnModule(virtualPnDevice, positionNumber, addressMappingNumber);
                virtualModulePosNumber = 1;                                                    // there is only one submodule subslot per module.
                virtualModuleAddressMappingNumber = 1; // default mappingnumber
                virtualIDevicePosNumber = positionNumber;
            }
            else
            {
                virtualModule = PnNavigationUtility.GetVirtualModule(virtualPnDevice,
                    virtualModulePositionNumber == -1 ? VirtualObjectsUtility.GetRequiredPositionNumberOfSingleVirtualModule(interfaceSubmodule) : virtualModulePositionNumber);
            }

            var localHwcnBasicsFacade = virtualPnDevice.ConfigObject.HwcnBasicsFacade;
            // The module is already created or looked up at this point, so a missing submodule
            // type returns null but leaves that module in place.
            if (null == virtualPnSubmoduleType)
            {
                return null;
            }

            var attribAccessTypeCode = new AttributeAccessCode();
            var virtualSubmoduleType = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<string>(AttributeKeys.VirtualSubmoduleType, attribAccessTypeCode, virtualPnSubmoduleType.Name);
            var devVersion = GetVirtualObjectVersion(virtualModule, virtualSubmoduleType);

            if (null == devVersion)
            {
                return null;
            }
            ICreateActionData localAction = localHwcnBasicsFacade.CreateCreateActionData();
            localAction.Init(localHwcnBasicsFacade.FeedbackService.DefaultContext);
            IActionDataCreateItem createActionDataItem = localAction.AddItem(devVersion, virtualModule);

            // The shared-device model is notified before the create runs, so it sees the create
            // item while it can still be changed.
            SharedIDeviceService.ModelManager.OnBeforeVirtualSubmoduleCreated(DomainObjectFactorySID.FromVirtualSlave(virtualPnDevice), createActionDataItem);

            var isLocalVirtualDevice = ((IConfigObject)virtualPnDevice).AttributeAccess.GetAnyAttribute<bool>(AttributeKeys.PnIsLocalVirtualIDevice, new AttributeAccessCode(), true);

            var ioTypeValue = ioType;

            if (isLocalVirtualDevice)
            {
                // TransferAreaNames has to be unique, see CIP 09311
                // If none is given, generate one based on the interface submodule name and its counter.
                var transferAreaNameBase = new MultiLanguageString("TransferAreaName", typeof(PnVirtualDeviceDialogController));
                // Transfer area names must be unique; with no name given, the next free index
                // after the "TransferAreaName_" prefix among existing virtual submodules is used,
                // so names with _1 and _2 present give _3.
                if (string.IsNullOrEmpty(transferAreaName))
                {
                    var freeIndex = Utils.AttributeUtilities.GetNextFreeIndex(NavigationUtilities.GetVirtualSubmodules(virtualPnDevice), $"{transferAreaNameBase.ToString()}_");
                    transferAreaName = $"{transferAreaNameBase}_{freeIndex}";
                }

                createActionDataItem.CustomArguments.Add(AttributeKeys.Name, transferAreaName);
                
                var virtionalIDeviceMandatory = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>(HwcnBasicsConstants.PnVirtualIDeviceMandatory, new AttributeAccessCode(), 0U);
                // A value of 1 marks a mandatory interface submodule; it is created with IoType
                // none, while the forward IO type storage still keeps the requested type for the
                // UI.
                if (virtionalIDeviceMandatory == 1U)
                {
                    // for mandatory interface submodules set ioType 'empty' in virtual device
                    ioTypeValue = IoType.none;
                }
            }
            else
            {
                // only a local virtual module may have a submodule without an local Subslotnumber
                if (!isLocalVirtualDevice)
                {
                    // External IOType, lookup interface submodule
                    var refVirtualModule = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
                    // Check whether a virtual submodule exists at the slot number of the interface submodule
                    var refPositionNumber = (isIDeviceUseSubslot ? virtualModulePosNumber : virtualIDevicePosNumber);
                    // For a remote device the name defaults to the local virtual submodule at the
                    // same position, found through the local virtual device; the lookup uses the
                    // subslot position when subslots are used, otherwise the slot the interface
                    // submodule occupies.
                    var refSubmodule = VirtualObjectsUtility.GetVirtualSubmodule(refVirtualModule, refPositionNumber, false, isIDeviceUseSubslot, isIDeviceModus3 && virtualModulePositionNumber >= 0 ? virtualModulePositionNumber : (int?)null);
                    if (string.IsNullOrEmpty(transferAreaName))
                    {
                        transferAreaName = refSubmodule.GetName();
                    }

                    createActionDataItem.CustomArguments.Add(AttributeKeys.Name, transferAreaName);
                }
            }

            // The requested type is stored as the UI-forward value, while the stored IoType may
            // have been changed to none for a mandatory submodule.
            IoType possibleIoTypePvsgf = GetPossiblePnVirtualSubmoduleGuiForwardIoTypeStorageValue(virtualPnDevice, ioType);
            createActionDataItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, AttributeKeys.IoTypeStorage, (int)ioTypeValue);
            createActionDataItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, HwcnBasicsConstants.PnVirtualSubmoduleGuiForwardIoTypeStorage, (int)possibleIoTypePvsgf);
            createActionDataItem.CustomArguments.Add(AttributeKeys.PositionNumber, virtualModulePosNumber);

            // Only directions present in the IO type get an address range, so an output-only
            // submodule keeps no input length.
            if ((ioType & IoType.input) != 0)
            {
                createActionDataItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, AttributeKeys.InAddressRange, inByteLength);
            }
            if ((ioType & IoType.output) != 0)
            {
                createActionDataItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, AttributeKeys.OutAddressRange, outByteLength);
            }
            createActionDataItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, AttributeKeys.PnAddressMappingNumber, virtualModuleAddressMappingNumber);
            createActionDataItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, AttributeKeys.PnAddressMappingUnit, (uint)unit);
            createActionDataItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, AttributeKeys.PnIsReverseDirectionVirtualSubmodule, isReverseDirectionVirtualSubmodule);
            createActionDataItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, HwcnBasicsConstants.AMCommunicationType, communicationType);
            createActionDataItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, AttributeKeys.PnIoRouterTransferModuleRoutingTime, pnIoRouterTransferModuleRoutingTime);

            // Perform create action
            localHwcnBasicsFacade.CreateCreateActionManager().Execute(localAction);
            if (localAction.ReturnCode != ActionReturnCode.Done)
            {
                throw new PNFunctionsException("CreateVirtualPnSubmodule():  VirtualPnSubmodule could not be created.");
            }

            // Possible CustomArguments of localAction and createActionDataItem have to be cleared
            // in the case of mulitprojecting
            // otherwise this misleads other actions in the Afbs
            localAction.CustomArguments.Clear();
            createActionDataItem.CustomArguments.Clear();

            // The new virtual submodule is returned; the create action reported Done, so a Target
            // exists.
            return localAction.FirstItem.Target;
        }

        /// <summary>
        /// Used only to mirror Diagnostics submodule on the remote IO device in case of shared IO device design.
        /// Set IoType data to complementary (opposite) ioType and required reference fragment size for higher data and this submodule size for lower.
        /// For tooltip information set name to show reference diagnostics on remote side but for example also
        /// to show parameter assignments of diagnostic submodule user varied on the local side.
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <param name="virtualSubmodule"></param>
        /// <param name="virtualIDevice"></param>
        /// <returns></returns>
        protected virtual IConfigBase CreateOppositeVirtualSubmodule(IConfigBase interfaceSubmodule, IConfigBase virtualIDevice, IConfigBase virtualSubmodule)
        {
            if (null == virtualSubmodule)
            {
                throw new ArgumentNullException("virtualSubmodule");
            }

            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            bool isIDeviceUseSubslot = PnAttributeUtility.GetIDeviceUseSubslot(interfaceSubmodule);

            int positionNumber = PnAttributeUtility.GetPositionNumber(virtualSubmodule, isIDeviceUseSubslot);
            int addressMappingNumber = PnAttributeUtility.GetAddressMappingNumber(virtualSubmodule, isIDeviceUseSubslot); ;
            string subName = virtualSubmodule.GetName();
            int communicationType = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(HwcnBasicsConstants.AMCommunicationType, new AttributeAccessCode(), -1);

            IoType ioType = (IoType)virtualSubmodule.AttributeAccess.GetAnyAttribute<Int32>(AttributeKeys.IoType, new AttributeAccessCode(), 0);
            AttributeAccessCode access = new AttributeAccessCode();
            // A mandatory interface submodule stores IoType none on the local virtual submodule,
            // so the direction shown in the UI is read instead; without it the copy would get no
            // direction and no lengths.
            if (ioType == IoType.none)
            {
                // in case virtual iface is mandatory use the gui valid io-type
                ioType = (IoType)virtualSubmodule.AttributeAccess.GetAnyAttribute<Int32>(HwcnBasicsConstants.PnVirtualSubmoduleGuiForwardIoType, access, 0);
            }
            int iFlen = 0;
            int oFlen = 0;
            // Tansfer direction shall be opposite of virtual interface submodule
            IoType ioTypeOpposite = IDeviceUtility.InvertIOType(ioType);
            if ((ioType & IoType.input) != 0)
            {
                iFlen = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.InAddressRange, new AttributeAccessCode(), 0);
            }
            if ((ioType & IoType.output) != 0)
            {
                oFlen = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.OutAddressRange, new AttributeAccessCode(), 0);
            }
            var unit = (PnAddressMappingUnit)virtualSubmodule.AttributeAccess.GetAnyAttribute<UInt32>(AttributeKeys.PnAddressMappingUnit, new AttributeAccessCode(), 0);
            bool isReverseDirectionVirtualSubmodule = virtualSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeKeys.PnIsReverseDirectionVirtualSubmodule, new AttributeAccessCode(), false);
            // Without a stored value the routing time defaults to 72.
            int pnIoRouterTransferModuleRoutingTime = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PnIoRouterTransferModuleRoutingTime, new AttributeAccessCode(), 72);

            // In and out lengths are passed swapped on purpose: the remote copy receives what the
            // local side sends, so a local 4-byte input becomes a 4-byte output here.
            IConfigBase targetSubmodule = CreateVirtualPnSubmodule(interfaceSubmodule, virtualIDevice,
                positionNumber, addressMappingNumber, ioTypeOpposite,
                oFlen, iFlen, unit, isReverseDirectionVirtualSubmodule,
                virtualSubmodule.ConfigObjectType, communicationType, subName, pnIoRouterTransferModuleRoutingTime);

            if (targetSubmodule != null)
            {
                // address need to update for opposite virtual submodule manually, address wiring will follow when rewiring is executed or opening the project.
                Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses.AddressUtility.UpdateAddresses(targetSubmodule.CoreObject,
                    RewireTagsMode.OnlyFixedTags);
            }

            // Sync Datarecord Assignment of local and remote device on creation so k-bus communication is only going in
            // one (correct) direction. Due to Pn communication diag hw will stay on local device. Collective diag will go
            // to remote device for OB-callup and the remote device will then be aware of diag expecting for example one
            // Byte on the outside, fitting for writing parameters to the diag submodule.
            SharedIDeviceService.SynchronizeLocalAssignmentToRemote(virtualSubmodule, targetSubmodule);

            return targetSubmodule;
        }

        #endregion protected functions
    }
}
