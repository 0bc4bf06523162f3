using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{

    /// <summary>
    /// Abstract base class for IODevice specific or IOController specific PN IO applicatoin dependent structure of Virtual Device.
    /// </summary>
    public abstract partial class AcfPnModeDeviceIFBase : AcfBase, IAcfIDevice
    {

        #region Methods, Internal or Protected

        /// <summary>
        /// Get the <see cref="IConfigObjectTypeInfo"/> for the virtual device
        /// </summary>
        /// <remarks>This method gets only called when the virtual device wasn't created yet</remarks>
        protected virtual IConfigObjectTypeInfo GetVirtualObjectVersion(IConfigBase parentObject, string typeName)
        {
            // Returns null instead of throwing when there is no parent or no type name;
            // CreateVirtualPnDevice treats a null result as "nothing to create" and returns null
            // too.
            if (parentObject == null || String.IsNullOrEmpty(typeName))
            {
                return null;
            }

            IHwcnBasicsFacade hwcnBasicsFacade100 = parentObject.HwcnBasicsFacade;
            IHwcnMetaService metaService = hwcnBasicsFacade100.HwcnMetaService;
            DlcVersion required = null;

            // Projects whose compatibility version is below 13 always ask for a major-12 type.
            // Newer projects ask for major 12 only when the parent's own type is major 12, and
            // otherwise ask for a default DlcVersion.
            if (hwcnBasicsFacade100.ReleaseManagementService.ProjectCompatibilityVersion.Major < 13)
            {
                required = new DlcVersion(12, -1, -1, -1);
            }
            else
            {
                // A major-12 parent keeps a major-12 virtual structure even in a newer project, so
                // the structure matches the parent's version.
                required = parentObject.ConfigObjectType.Version.Major == 12 ? new DlcVersion(12, -1, -1, -1) : new DlcVersion();
            }

            IConfigObjectTypeInfo configObjectTypeInfo = metaService.GetConfigObjectTypeInfo(typeName, required);

            // If the requested version is not installed, the lookup is retried with a default
            // DlcVersion, so a missing major-12 type does not stop creation. The result is null
            // only when neither lookup finds the type.
            if (configObjectTypeInfo == null)
            {
                configObjectTypeInfo = metaService.GetConfigObjectTypeInfo(typeName, new DlcVersion());
            }

            return configObjectTypeInfo;
        }

        /// <summary>
        /// Creates the types the are derived from <see cref="PnStructureTypeLocalController"/> or 
        /// <see cref="PnStructureTypeFieldDevice"/> directly below the given object
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">The I Device Interface Submodule.</param>
        /// <param name="isLocalVirtualDevice">If true the local type is created</param>
        protected virtual IConfigBase CreateVirtualPnDevice(IConfigBase iDeviceInterfaceSubmodule, bool isLocalVirtualDevice)
        {
            if (iDeviceInterfaceSubmodule == null)
                throw new ArgumentNullException("iDeviceInterfaceSubmodule");

            IHwcnBasicsFacade hwcnBasicsFacade = iDeviceInterfaceSubmodule.ConfigObject.HwcnBasicsFacade;
            // The attribute overrides the type name; when it is missing, VirtualPnDeviceTypeName
            // is used. The value is passed on with "as string", so a non-string value becomes null
            // and creation is skipped.
            object localVirtualObjectTypeNameValue = iDeviceInterfaceSubmodule.AttributeAccess
                .GetAnyAttribute<string>("VirtualObjectType", new AttributeAccessCode(), VirtualPnDeviceTypeName);

            // only if another version of Controller or Device then <V13 is installed (e.g. V12 SP3) the structure '<V8 object type' is used 
            IConfigObjectTypeInfo structureTypeInfo = GetVirtualObjectVersion(iDeviceInterfaceSubmodule, localVirtualObjectTypeNameValue as string);
            if (structureTypeInfo == null)
            {
                return null;
            }

            // The local virtual device always gets position number 1 and the remote one gets 0, so
            // both can sit under the same interface submodule without clashing.
            int tmp = isLocalVirtualDevice ? 1 : 0;
            NameObjectCollection positionNrParam = new NameObjectCollection()
                                                                                {
                                                                                    { "PositionNumber", tmp },
                                                                                    { "PnIsLocalVirtualIDevice", isLocalVirtualDevice },
                                                                                };

            // The read-only flag is saved here so it can be cleared while children are created and
            // put back afterwards.
            bool isPersistenReadOnly = iDeviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("IsPersistentReadOnly", new AttributeAccessCode(), false);

            // Creating children below a persistent read-only object would be blocked. The saved
            // value is restored in the finally block, also if creation throws.
            iDeviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>("IsPersistentReadOnly", false);

            IConfigObject virtualObject;
            try
            {
            virtualObject = hwcnBasicsFacade.CreateObject(structureTypeInfo, iDeviceInterfaceSubmodule, "Project", positionNrParam, hwcnBasicsFacade.FeedbackService.DefaultContext);
            // A null result here is an error, unlike a missing type info, which returns null
            // quietly.
            if (virtualObject == null)
            {
                throw new PNFunctionsException("AcfPnModeDeviceIFBase.CreateVirtualPnDevice():  VirtualPnDevice could not be created.");
            }

            // Save the next assignment in parent object recreate link
            //
            int parentLinkType = (int)DeviceItemBaseData.ISlave;
            // The ISlave link points back to the interface submodule so the parent assignment can
            // be rebuilt later. It has to be set before any virtual module is created below the
            // new object.
            virtualObject.LinkAccess.GetObjectLink(parentLinkType).LinkedObject = (IConfigObject)iDeviceInterfaceSubmodule;

            // In subslot mode a single virtual module is created at once. Its position number also
            // serves as its address mapping number.
            if (PnAttributeUtility.GetIDeviceUseSubslot(iDeviceInterfaceSubmodule))
            {
                // create a virtual module
                int posNr = VirtualObjectsUtility.GetRequiredPositionNumberOfSingleVirtualModule(iDeviceInterfaceSubmodule);
                this.CreateVirtualPnModule(virtualObject.ConfigObject, posNr, posNr);
            }

            }
            finally
            {
                // The restore uses the value saved before creation, so a flag that was already false
                // stays false.
                iDeviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>("IsPersistentReadOnly", isPersistenReadOnly);
            }

            return virtualObject.ConfigObject;
        }

        /// <summary>
        /// Mirrors the local virtual device into a remote virtual device
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">The object of the I Device Submodule</param>
        /// <param name="localVirtualPnDevice">The local virtual device (e.g. controller or device side)</param>
        /// <param name="remoteVirtualPnDevice">The remore virtual device (e.g. device or controller side)</param>
        protected virtual void MirrorLocalVirtualPnDevice(IConfigBase iDeviceInterfaceSubmodule, IConfigBase localVirtualPnDevice, IConfigBase remoteVirtualPnDevice)
        {
            if (iDeviceInterfaceSubmodule == null)
                throw new ArgumentNullException("iDeviceInterfaceSubmodule");

            if (localVirtualPnDevice == null)
                throw new ArgumentNullException("localVirtualPnDevice");

            if (remoteVirtualPnDevice == null)
                throw new ArgumentNullException("remoteVirtualPnDevice");

            // With more than one device item in subslot mode, the module structure is copied one
            // module at a time. Otherwise the submodules are mirrored flat, sorted by position
            // number.
            IConfigObjectCollection localDeviceItems = localVirtualPnDevice.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);

            if (localDeviceItems.Count > 1 && PnAttributeUtility.GetIDeviceUseSubslot(iDeviceInterfaceSubmodule))
            {
                string propertyName = "PositionNumber";

                foreach (IConfigBase localSubmodule in localDeviceItems)
                {
                    int posNr = localSubmodule.AttributeAccess.GetAnyAttribute(propertyName, new AttributeAccessCode(), 0);
                    int addrMapNr = localSubmodule.AttributeAccess.GetAnyAttribute("PnAddressMappingNumber", new AttributeAccessCode(), 0);

                    // Items whose position number or address mapping number is 0 (or missing) are
                    // skipped together with all their submodules.
                    if (posNr != 0 && addrMapNr != 0)
                    {
                        // The single virtual module already exists on the remote side, because
                        // CreateVirtualPnDevice made it, so only the other modules are created
                        // here. Their submodules are mirrored in both cases.
                        if (posNr != VirtualObjectsUtility.GetRequiredPositionNumberOfSingleVirtualModule(iDeviceInterfaceSubmodule))
                        {
                            // create the virtual module
                            this.CreateVirtualPnModule(remoteVirtualPnDevice, posNr, addrMapNr);
                        }

                        // create the virtual submodules
                        foreach (IConfigBase interfaceSubmodule in localSubmodule.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems))
                        {
                            // The module's position number is passed on so each opposite submodule
                            // is placed under the matching remote module.
                            this.CreateOppositeVirtualSubmodule(iDeviceInterfaceSubmodule, remoteVirtualPnDevice, posNr, interfaceSubmodule);
                        }
                    }
                }
            }
            else
            {
                // create virtual submodules sorted by their pn number
                foreach (IConfigBase localObj in VirtualObjectsUtility.GetVirtualSubmodulesSorted(localVirtualPnDevice, "PositionNumber"))
                    this.CreateOppositeVirtualSubmodule(iDeviceInterfaceSubmodule, remoteVirtualPnDevice, localObj);
            }
        }

        /// <summary>
        /// This i-device's value for I/O transfer 'fictitious from the controller's point of view', is to be used for the virtual i-device on the controller side.
        /// In general this virtual value of communication type or area length will be used for the whole module on creation and at the positive end of the 
        /// assignment bridge in mode 'as IO-Controller'.
        /// For the i-device's virtual entry the normal value for GUI is used instead.
        /// The term 'possible' shows that this method is used only for an i-device operation mode when a virtual device is contained.
        /// </summary>
        /// <param name="virtualPnIDevice">the i-device that will have a virtual device to enter into an address mapping</param>
        /// <param name="ioType">the combination of transfer from IO-Controller to IO-Device (input), from IO-Device to IO-Controller (output) or both</param>
        protected IoType GetPossiblePnVirtualSubmoduleGuiForwardIoTypeStorageValue(IConfigBase virtualPnIDevice, IoType ioType)
        {
            if (virtualPnIDevice == null)
            {
                throw new ArgumentNullException("virtualPnIDevice");
            }

            // Unidirectional types are returned unchanged. Only bidirectional types are narrowed,
            // depending on which side the virtual device is.
            IoType nextIoType = ioType;

            if (IDeviceUtility.IsBidirectionalIoType(ioType))
            {
                // A bidirectional type becomes In on the local virtual device and Out on the
                // remote one, so each side sees the transfer from its own point of view.
                if (virtualPnIDevice.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice", new AttributeAccessCode(), false))
                {
                    nextIoType = IoType.In;
                }
                else
                {
                    nextIoType = IoType.Out;
                }
            }
            // In the other cases the value is forwarded for remote/controller device
            return nextIoType;
        }
        #endregion

        #region Init / Close Acf

        /// <summary>
        /// Registration of generic actions
        /// </summary>
        private void InitActions()
        {
            IBaseActions actions = this.AcfManager.BaseActions;

            //create or delete virtual remote or local iDevice according to operating mode
            actions.RegisterMethod("IDeviceCreateDeleteVirtualIDevices", this.GenericMethodCreateDeleteVirtualPnDevices);
            //create new address mapping entry
            actions.RegisterMethod("CreateAddressMapping", this.GenericMethodCreateAddressMapping);
            // delete an address mapping from list (handles grid and non grid entries)
            actions.RegisterMethod("DeleteAddressMapping", this.GenericMethodDeleteAddressMapping);
            // delete an address mapping from non grid list (devices only)
            actions.RegisterMethod("DeleteAddressMappingNonGrid", this.GenericMethodDeleteAddressMappingNonGrid);
            // changed an address mapping info 
            actions.RegisterMethod("ChangeAddressMapping", this.GenericMethodChangeAddressMapping);
            // create a new address mapping for fixed entries
            actions.RegisterMethod("CreateIDeviceFixedAddressMapping", this.GenericMethodCreateIDeviceFixedAddressMapping);

            actions.RegisterMethod("GetDeviceItem", this.GenericMethodGetDeviceItem);
            actions.RegisterMethod("GetIOCREntry", this.GenericMethodGetIOCREntry);
            actions.RegisterMethod("GetLocalSCFAdaptionEntry", this.GenericMethodGetLocalSCFAdaptionEntry);
            actions.RegisterMethod("CheckFastStartUpEnabled", this.GenericMethodCheckFastStartUpEnabled);

            actions.RegisterMethod("CheckDeviceConnectedToIOController", GenericMethodCheckDeviceConnectedToIOController);

            actions.RegisterMethod("CheckOptionalDeviceCheckboxShouldBeVisible", GenericMethodCheckOptionalDeviceCheckboxShouldBeVisible);

            actions.RegisterMethod("SetIsOptionalDevice", GenericMethodSetIsOptionalDevice);
            actions.RegisterMethod("GetIsOptionalDevice", GenericMethodGetIsOptionalDevice);

            actions.RegisterMethod("GetFSHelloBlock", this.GenericMethodGetFSHelloBlock);
            actions.RegisterMethod("SetFSHelloBlock", this.GenericMethodSetFSHelloBlock);

            actions.RegisterMethod("GetIoDevParam", this.GenericMethodGetIoDevParam);
            actions.RegisterMethod("SetIoDevParam", this.GenericMethodSetIoDevParam);
            actions.RegisterMethod("GetDataRecordsConf", this.GenericMethodGetDataRecordsConf);
            actions.RegisterMethod("SetDataRecordsConf", this.GenericMethodSetDataRecordsConf);

            actions.RegisterMethod("GetPdSyncDataParametersIDevice", this.GenericMethodGetPdSyncDataStruct);

            actions.RegisterMethod("GetDockingPort", this.GenericMethodGetDockingPort);
            actions.RegisterMethod("GetDockingUnit", this.GenericMethodGetDockingUnit);

            // IOSystemConnectionChanged multicast
            actions.RegisterMulticastMethod("IOSystemConnectionChanged", 5000, new MethodCallback(this.MethodIOSystemConnectionChanged));

            // CheckConsistency multicast for pre checks, e.g. which may fix things in subassemblies
            actions.RegisterMulticastMethod("CheckConsistency", MinVirtualSubmoduleNumber, new MethodCallback(this.MethodPrepareCheckConsistency));

            // CheckConsistency multicast for iPN checks
            actions.RegisterMulticastMethod("CheckConsistency", 5000, new MethodCallback(this.MethodCheckConsistency));

            // GetPropertyViewControlId
            actions.RegisterMulticastMethod("GetPropertyViewControlId", 200, new MethodCallback(this.MulticastMethodGetPropertyViewControlId));

            // Subscribe to event for refreshing acf.
            actions.ExchangeInit += new ActionInitEventHandler(this.OnExchangeInit);
        }

        /// <summary>
        /// Deregistration of generic actions
        /// </summary>
        private void CloseActions()
        {
            IBaseActions actions = this.AcfManager.BaseActions;

            //create or delete virtual remote or local iDevice according to operating mode
            actions.UnregisterMethod("IDeviceCreateDeleteVirtualIDevices");
            //create new address mapping entry
            actions.UnregisterMethod("CreateAddressMapping");
            // delete an address mapping from list (handles grid and non grid entries)
            actions.UnregisterMethod("DeleteAddressMapping");
            // delete an address mapping from non grid list (devices only)
            actions.UnregisterMethod("DeleteAddressMappingNonGrid");
            // changed an address mapping info 
            actions.UnregisterMethod("ChangeAddressMapping");
            // create a new address mapping for fixed entries
            actions.UnregisterMethod("CreateIDeviceFixedAddressMapping");

            actions.UnregisterMethod("GetDeviceItem");
            actions.UnregisterMethod("GetIOCREntry");
            actions.UnregisterMethod("GetLocalSCFAdaptionEntry");
            actions.UnregisterMethod("CheckFastStartUpEnabled");

            actions.UnregisterMethod("CheckOptionalDeviceCheckboxShouldBeVisible");
            actions.UnregisterMethod("CheckDeviceConnectedToIOController");

            actions.UnregisterMethod("SetIsOptionalDevice");
            actions.UnregisterMethod("GetIsOptionalDevice");

            actions.UnregisterMethod("GetFSHelloBlock");
            actions.UnregisterMethod("SetFSHelloBlock");

            actions.UnregisterMethod("GetIoDevParam");
            actions.UnregisterMethod("SetIoDevParam");
            actions.UnregisterMethod("GetDataRecordsConf");
            actions.UnregisterMethod("SetDataRecordsConf");

            actions.UnregisterMethod("GetPdSyncDataParametersIDevice");

            actions.UnregisterMethod("GetDockingPort");
            actions.UnregisterMethod("GetDockingUnit");

            // IOSystemConnectionChanged multicast
            actions.UnregisterMulticastMethod("IOSystemConnectionChanged", 5000, new MethodCallback(this.MethodIOSystemConnectionChanged));

            // CheckConsistency multicast for prechecks, e.g where subassemblies may fix things
            actions.UnregisterMulticastMethod("CheckConsistency", MinVirtualSubmoduleNumber, new MethodCallback(this.MethodPrepareCheckConsistency));

            // CheckConsistency multicast for iPN checks
            actions.UnregisterMulticastMethod("CheckConsistency", 5000, new MethodCallback(this.MethodCheckConsistency));

            // GetPropertyViewControlId
            actions.UnregisterMulticastMethod("GetPropertyViewControlId", 200, new MethodCallback(this.MulticastMethodGetPropertyViewControlId));

            // UnSubscribe to event for refreshing acf.
            actions.ExchangeInit -= new ActionInitEventHandler(this.OnExchangeInit);
        }

        #endregion

        #region Actions

        /// <summary>
        /// This method create or delete virtual Device depending on operating mode of base iDevice 
        /// or controller with iDevice
        /// </summary>
        /// <param name="data">Action the context to use.</param>
        private void GenericMethodCreateDeleteVirtualPnDevices(IMethodData data)
        {
            if (data == null)
            {
                return;
            }

            // Nothing happens unless the object marks a virtual device as mandatory (non-zero).
            // The IOControllerChanged parameter then chooses between a connection change and an
            // operating-mode change.
            if (data.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnVirtualIDeviceMandatory", new AttributeAccessCode(), 0u) != 0)
            {
                // Are we coming from IOControllerChanged or from Operating mode change?
                if (Utility.GetParameter<bool>(data, "IOControllerChanged") == true)
                {
                    this.HandleVirtualDevicesForChangedConnection(data);
                }
                else
                {
                    this.HandleVirtualDevicesForOperatingMode(data);
                }
            }
        }

        /// <summary>
        /// Methods which handles the virtual devices for the given operating mode
        /// </summary>
        /// <param name="data">The data.</param>
        protected virtual void HandleVirtualDevicesForOperatingMode(IMethodData data)
        {
            if (data == null)
                return;

            IConfigBase confBase = data.ConfigObject;
            // Only the local virtual device (true) is looked up. A remote one created by a
            // controller connection is not created here.
            IConfigBase localIDevice = NavigationUtilities.GetVirtualIDevice(confBase, true);

            PnIoOperatingMode mode = Utility.GetParameter<PnIoOperatingMode>(data, "NewOperatingMode");
            if (mode == PnIoOperatingMode.AsIOController || mode == PnIoOperatingMode.AsIOControllerAndDevice)
            {
                // The local device is created only if it is missing, so repeating the same mode
                // change does not make a duplicate.
                if (localIDevice == null)
                {
                    this.CreateVirtualPnDevice(confBase, true);
                }
            }
            else
            {
                // Any other mode removes every virtual device, local and remote alike.
                foreach (IConfigObject structure in NavigationUtilities.GetVirtualIDevices(confBase))
                {
                    this.DeleteVirtualIDevice(structure.ConfigObject);
                }
            }
        }

        /// <summary>
        /// Handles the methods which handles the virtual devices for a connection change
        /// </summary>
        /// <param name="data">The data.</param>
        protected virtual void HandleVirtualDevicesForChangedConnection(IMethodData data)
        {
            if (data == null)
                return;

            IConfigBase confBase = data.ConfigObject;


            IConfigBase localIDevice = NavigationUtilities.GetVirtualIDevice(confBase, true);
            IConfigBase remoteIDevice = NavigationUtilities.GetVirtualIDevice(confBase, false);
            // The controller is reached through the IO device of the given object. A null result
            // means there is no controller connection, so nothing is recreated.
            IConfigBase ioController = NavigationUtilities.GetIOControllerFromIODevice(NavigationUtilities.GetIODevice(confBase, null));

            if (remoteIDevice != null)
            {
                // Do not remove virtual structures, if module is shared among CPUs.
                // Device will create a virtual structure on demand
                //
                if (SharedIDeviceService.IsSharedIDeviceUseCase(remoteIDevice.CoreObject))
                {
                    return;
                }

                ((IConfigObject)data.ConfigObject.ConfigObject).AttributeAccess.SetAnyAttribute<bool>("IsPersistentReadOnly", false);
                // The read-only flag on the object and on the upload proxy is cleared first,
                // otherwise the delete would be blocked. The flag on the object is not restored in
                // this method.
                Utility.RemoveReadOnlyFlagFromUploadProxy(remoteIDevice);
                // The old remote device is always deleted before a new one is built, so a changed
                // controller never ends up with two remote devices.
                DeleteVirtualIDevice(remoteIDevice);
            }
            
            if (ioController != null)
            {
                // Create the device only, if the connection to the iodevice is build
                //
                remoteIDevice = CreateVirtualPnDevice(confBase, false);
                if (localIDevice != null && remoteIDevice != null)
                    MirrorLocalVirtualPnDevice(confBase, localIDevice, remoteIDevice);
            }

        }

        /// <summary>
        /// This method creates a new missing address mapping entry based on information of the associated virtual modules localIDevice and remoteIDevice
        /// This method is only used from iDevice mode
        /// </summary>
        /// <param name="data">The data.</param>
        private void GenericMethodCreateAddressMapping(IMethodData data)
        {
            IConfigBase confBase = data.ConfigObject;

            IoType localToRemoteIoType = (IoType)Utility.GetParameter<int>(data, "IOTypeForLocalVirtualSubmodule");

            // generate flags for local input / output
            int nInByteLength = ((localToRemoteIoType & IoType.In) != 0 ? 1 : 0);
            int nOutByteLength = ((localToRemoteIoType & IoType.Out) != 0 ? 1 : 0);

            object argValue;

            // overwrite flags if length parameters exist 
            argValue = data.Arguments["InByteLength"];
            if (argValue != null)
                nInByteLength = Convert.ToInt32(argValue);

            argValue = data.Arguments["OutByteLength"];
            if (argValue != null)
                nOutByteLength = Convert.ToInt32(argValue);

            // get the transfer area name if given (use empty string if not set)
            string argTransferAreaName = string.Empty;
            argValue = data.Arguments["TransferAreaName"];
            if (argValue != null)
                argTransferAreaName = argValue.ToString();

            // get the optional positon number of the local virtual module (use invalid value if not set)
            int virtualModulePositionNumber = -1;
            argValue = data.Arguments["VirtualModulePositionNumber"];
            if (argValue != null)
                virtualModulePositionNumber = Convert.ToInt32(argValue);

            // This check comes after the arguments are read but before any number is allocated, so
            // a refused request changes nothing.
            if (!IDeviceUtility.CanNewAddressMappingBeCreated(confBase))
            {
                data.ReturnValue = false;
                return;
            }

            // The remote side uses the inverted type, because the local side's input is the remote
            // side's output.
            IoType remoteToLocalIoType = IDeviceUtility.InvertIOType(localToRemoteIoType);

            // check mapping number
            //
            bool byUser = false;

            int positionNumber = Utility.GetParameter<int>(data, "PositionNumber");
            int addressMappingNumber = 0;

            // A position number of 0 means "generate one"; the address mapping number is then
            // generated too. A non-zero value is taken as given by the user, together with the
            // AddressMappingNumber parameter.
            if (positionNumber == 0)
            {
                // use an autogenerated position number
                //
                if (PnAttributeUtility.GetIDeviceUseSubslot(confBase) && virtualModulePositionNumber > 0)
                {
                    // the virtual module already exists, so just search for an available position number
                    IConfigObject virtualModule = (IConfigObject)GetVirtualModule(true, virtualModulePositionNumber);
                    positionNumber = GetNextFreeNumber(this.GetAllVirtualSubmodulesOfVirtualModule(virtualModule), "PositionNumber");
                    addressMappingNumber = GetNextFreeNumber(this.GetAllVirtualSubmodulesOfVirtualModule(virtualModule), "PnAddressMappingNumber");
                }
                else
                {
                    // just search for an available position number
                    positionNumber = GetNextFreeNumberForVirtualSubmodule(confBase, "PositionNumber");
                    addressMappingNumber = GetNextFreeNumberForVirtualSubmodule(confBase, "PnAddressMappingNumber");
                }
            }
            else
            {
                byUser = true;
                addressMappingNumber = Utility.GetParameter<int>(data, "AddressMappingNumber");
            }

            IConfigObjectTypeInfo configObjectTypeInfo = data.Arguments["ConfigObjectTypeInfo"] as IConfigObjectTypeInfo;

            // communication type
            //
            int communicationType = (int)data.Arguments["CommunicationType"];
            if (!IsValidCommunicationType(data, communicationType))
            {
                return;
            }

            int localPositionNumber = -1;

            //create local virtual submodule (needs to be done after inversion of local and remote side !)
            IConfigBase localIDevice = NavigationUtilities.GetVirtualIDevice(confBase, true);
            IConfigObject localVirtualSubmodule = null;
            if (localIDevice != null)
            {
                // The local submodule is built from the local type with the lengths as given. The
                // remote one below gets the inverted type with the in and out lengths swapped, so
                // both sides describe the same transfer.
                localVirtualSubmodule = (IConfigObject)(CreateVirtualPnSubmodule(confBase, localIDevice, virtualModulePositionNumber, positionNumber, addressMappingNumber,
                            localToRemoteIoType, nInByteLength, nOutByteLength, PnAddressMappingUnit.Byte, byUser, configObjectTypeInfo, communicationType,
                            argTransferAreaName, 72));
                // The parent module's position number is read back so the caller learns which
                // module was used. It is -1 if the attribute is missing.
                localPositionNumber = localVirtualSubmodule.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
            }

            // create remote virtual submodule likewise remote position number
            //
            IConfigBase remoteIDevice = NavigationUtilities.GetVirtualIDevice(confBase, false);
            IConfigObject remoteVirtualSubmodule = null;
            if (remoteIDevice != null)
            {
                remoteVirtualSubmodule = (IConfigObject)(CreateVirtualPnSubmodule(confBase, remoteIDevice, virtualModulePositionNumber, positionNumber, addressMappingNumber,
                             remoteToLocalIoType, nOutByteLength, nInByteLength, PnAddressMappingUnit.Byte, byUser, configObjectTypeInfo, communicationType,
                             argTransferAreaName, 72));
                // The remote side is used only when there is no local device, so the local module
                // position wins when both sides exist.
                if (localPositionNumber == -1)
                {
                    localPositionNumber = remoteVirtualSubmodule.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
                }
            }

            if (localVirtualSubmodule != null)
            {
                // The assignment is initialized only for a local submodule. A missing SharedAccess
                // argument passes null instead of a default result.
                var sharedAccess = data.Arguments["SharedAccess"];
                if (sharedAccess == null)
                {
                    SharedIDeviceService.InitializeAssignment(localVirtualSubmodule.ConfigObject.CoreObject, null);
                }
                else
                {
                    SharedIDeviceService.InitializeAssignment(localVirtualSubmodule.ConfigObject.CoreObject, (SharedAccessResult)sharedAccess);
                }
            }

            // check, if the creation was successful
            data.ReturnValue = localPositionNumber > 0;

            // set modified argument values also for return
            data.Arguments["AddressMappingNumber"] = addressMappingNumber;
            data.Arguments["PositionNumber"] = positionNumber;
            // VirtualModulePositionNumber is overwritten with the position actually used, which
            // can be -1 when neither virtual device exists.
            data.Arguments["VirtualModulePositionNumber"] = localPositionNumber;

            // This is null when there is no local virtual device, even if a remote submodule was
            // created.
            data.Arguments["TransferArea"] = localVirtualSubmodule;
        }

        private bool IsValidCommunicationType(IMethodData methodData, int communicationType)
        {
            // Valid types are decided from the device's point of view for the manager's config
            // object, not for the object in the method data.
            ICommunicationTypesProvider provider = new CommunicationTypesProvider(new CommunicationDataTypeFactory().GetCommunicationDataType(CommunicationTypeRequester.Device, this.AcfManager.ConfigObject, null));

            bool isValidCommType = provider.IsValidType(communicationType);
            if (!isValidCommType)
            {
                // special handling Online Library
                if (methodData.ConfigObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.Library))
                {
                    HwcnOpnsExceptionFactory.ErrorCannotCreateTranferAreaOfType(communicationType.ToString());
                }

                return false;
            }

            return true;
        }

        #endregion
    }
}
