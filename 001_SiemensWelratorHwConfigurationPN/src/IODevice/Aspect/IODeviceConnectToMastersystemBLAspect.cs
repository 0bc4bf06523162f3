using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect
{
    /// <summary>
    /// Class to establish a connection between an IO device and an master system
    /// </summary>
    internal class IODeviceConnectToMastersystemBLAspect : IIODeviceConnectToMastersystemBLAspect, IBLAspect
    {
        #region Members

        /// <summary>
        /// Device item type flag of an IO connector
        /// </summary>
        private const long IoConnectorDeviceItemType = 0x2000L;

        /// <summary>
        /// Device item type flag of a physical IO connector
        /// </summary>
        private const long PhysicalIoConnectorDeviceItemType = 0x10000L;

        /// <summary>
        /// IO device connector
        /// </summary>
        private readonly ICoreObject m_IODeviceConnector;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IODeviceConnectToMastersystemBLAspect" /> class.
        /// </summary>
        /// <param name="ioDeviceConnector">IO device connector</param>
        /// <exception cref="System.ArgumentNullException">is thrown if an invalid argument is passed</exception>
        public IODeviceConnectToMastersystemBLAspect(ICoreObject ioDeviceConnector)
        {
            // The connector is checked once here, so every later step can assume an IO device
            // connector of slave type.
            if (ioDeviceConnector == null)
            {
                throw new ArgumentNullException("ioDeviceConnector");
            }

            // Only objects carrying one of the two IO connector type flags can pass; for any other
            // object the IsSlaveType attribute is never read.
            if (!this.IsSlaveTypeConnector(ioDeviceConnector))
            {
                throw new InvalidOperationException(string.Format("Argument {0} is of invalid type", "ioDeviceConnector"));
            }

            m_IODeviceConnector = ioDeviceConnector;
        }

        #endregion

        /// <summary>
        /// Connects the IO device to the given IO system or controller
        /// </summary>
        /// <param name="ioSystemOrController">IO system or controller</param>
        /// <returns>returns true if the connection was established successfully else false</returns>
        /// <exception cref="ArgumentNullException">is thrown if the passed argument is null</exception>
        public bool ConnectToIoSystem(ICoreObject ioSystemOrController)
        {
            if (ioSystemOrController == null)
            {
                throw new ArgumentNullException("ioSystemOrController");
            }

            // The same check as CheckCanConnectToIoSystem runs again, so a caller that skipped
            // that call still gets false instead of a partial connect.
            if (!this.CheckCanConnectToIoSystemInternal(ioSystemOrController))
            {
                return false;
            }

            return this.ConnectToIoSystemInternal(ioSystemOrController);
        }

        /// <summary>
        /// Checks whether the source controller can be connected to master system
        /// </summary>
        /// <param name="ioSystemOrController">IO system or controller</param>
        /// <returns>returns true if the connection can be established successfully else false</returns>
        public bool CheckCanConnectToIoSystem(ICoreObject ioSystemOrController)
        {
            return this.CheckCanConnectToIoSystemInternal(ioSystemOrController);
        }

        #region Private Methods

        /// <summary>
        /// Checks whether the source controller can be connected to master system
        /// </summary>
        /// <param name="ioSystemOrController">IO system or controller</param>
        /// <returns>returns true if the connection can be established successfully else false</returns>
        private bool CheckCanConnectToIoSystemInternal(ICoreObject ioSystemOrController)
        {
            if (!this.IsMasterTypeConnector(ioSystemOrController))
            {
                // source controller is not downloadable/selectable
                return false;
            }

            return true;
        }

        /// <summary>
        /// Connects the specified IO device and IO system or controller to ensure that the IO device can be pulled by the given IO system or controller
        /// </summary>
        /// <param name="ioSystemOrController">IO system or controller</param>
        /// <returns>returns true if the connection can be established successfully else false</returns>
        private bool ConnectToIoSystemInternal(ICoreObject ioSystemOrController)
        {
            // Starts false, so every early exit before a successful link reports failure.
            bool value = false;
            IConfigBase ioController = ioSystemOrController.GetConfigObject();
            IConfigBase oldIoController, ioDeviceConnector = m_IODeviceConnector.GetConfigObject();
            // A connector that is not an IO device ends the call here, before the action cache is
            // opened, so there is nothing to close.
            if (!Utility.IsIODevice(ioDeviceConnector))
            {
                return value;
            }

            IConfigBase submodule = ((IConfigObject)ioDeviceConnector).LinkAccess.ParentObject;
            if (submodule != null)
            {
                IList<IConfigObject> ioDeviceConnectorList = NavigationUtilities.GetIODevices((IConfigObject)submodule);

                // Shared devices use their own preventer, which can hand back the connector that
                // is already assigned; that connector is then disconnected and used for the rest
                // of the connect.
                if (IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(submodule.CoreObject))
                {
                    IConfigObject assignedControllerHeadDevice;
                    if (this.GetAssignmentPreventerPISD(ioDeviceConnectorList, ioSystemOrController).Prevent(out assignedControllerHeadDevice))
                    {
                        // From here on, ioDeviceConnector may be a different connector than the
                        // one this aspect was built for.
                        ioDeviceConnector = assignedControllerHeadDevice.ConfigObject;
                        this.DisconectFromMasterSystemWithKeepingRtClass(ioDeviceConnector);
                    }
                }
                else if (this.GetAssignmentPreventer(ioDeviceConnectorList, ioSystemOrController).Prevent())
                {
                    // Reset the HM link as soon, the submodule is connected to an other HM or submodule!
                    ioDeviceConnector = ioDeviceConnectorList.LastOrDefault((connector) => { return !DeviceItemFeature.IsEsObjectOnly(connector); })?.ConfigObject ?? ioDeviceConnector;
                    // The last connector that is not an ES-only object is disconnected; if there
                    // is none, the connector from the constructor is used.
                    this.DisconectFromMasterSystemWithKeepingRtClass(ioDeviceConnector);
                }
            }

            // Start performance intense operation to manipulate IO controller,
            // to avoid unnessesary operations, e.g. graph recalculation, use batch activity
            bool bActivBatchActivity = GeneralUtilities.ActivateActionCache(ioDeviceConnector.HwcnBasicsFacade.WorkingContext);
            // The old IO system is read only after a possible disconnect above, so it holds the
            // link state at the moment of reassignment.
            oldIoController = ((IConfigObject)ioDeviceConnector).LinkAccess.GetLinkedObject((int)DeviceItemData.HeadModuleToMastersystem);

            // A controller connector is handled differently from an IO system; any other target
            // leaves the connection untouched.
            if (Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsDeviceItem(ioSystemOrController) && Utility.IsIOController(ioController))
            {
                if (!this.ConnectToMastersystemFromIOControllerSource(submodule, ioDeviceConnector, ioController, false, ref value))
                {
                    // Every exit after the action cache is opened must close it with the flag
                    // returned at activation, or the batch activity stays open.
                    GeneralUtilities.DeactivateActionCache(ioDeviceConnector.HwcnBasicsFacade.WorkingContext, bActivBatchActivity);
                    return value;
                }
            }
            else if (Utility.IsProfinetIOSystem(ioController))
            {
                if (!this.ConnectToMastersystemFromIOSystemSource(submodule,
                    ioDeviceConnector,
                    oldIoController,
                    ioController,
                    false,
                    ref value))
                {
                    GeneralUtilities.DeactivateActionCache(ioDeviceConnector.HwcnBasicsFacade.WorkingContext, bActivBatchActivity);
                    return value;
                }
            }
            else
            {
                //Invalid ioSystemOrController was passed as argument
                GeneralUtilities.DeactivateActionCache(ioDeviceConnector.HwcnBasicsFacade.WorkingContext, bActivBatchActivity);
                value = false;
                return value;
            }

            // The head module node is updated only after a link was created on one of the two
            // paths.
            Utility.UpdateHeadModuleNode(submodule, default(NodeUpdateSlave.ActionType));
            value = true;

            // End performance intense operation
            GeneralUtilities.DeactivateActionCache(ioDeviceConnector.HwcnBasicsFacade.WorkingContext, bActivBatchActivity);
            return value;
        }

        /// <summary>
        /// Calls the DissconectFromMasterSystem ILogic but but lets the RtClass assigned
        /// </summary>
        /// <param name="ioConnector"></param>
        private void DisconectFromMasterSystemWithKeepingRtClass(IConfigBase ioConnector)
        {
            IMethodData methodData = ioConnector.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "DisconnectFromMastersystem";
            // KeepRtClass keeps the RT class on the device while its IO system link is removed.
            methodData.Arguments["KeepRtClass"] = true;
            ((IConfigObject)ioConnector).BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// Determines whether the specified core object is a slave type connector.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>
        ///   <c>true</c> if the specified core object is a slave type connector; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSlaveTypeConnector(ICoreObject coreObject)
        {
            bool bIsSlaveType = false;
            long deviceItemType = 0;

            IDeviceItemData deviceItemData = coreObject.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            if (deviceItemData != null)
            {
                deviceItemType = deviceItemData.DeviceItemType;
            }

            if ((deviceItemType & IoConnectorDeviceItemType) != 0
                || (deviceItemType & PhysicalIoConnectorDeviceItemType) != 0)
            {
                // The attribute defaults to false, so a connector that lacks it is never treated
                // as a slave.
                bIsSlaveType = coreObject.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("IsSlaveType", new AttributeAccessCode(), false);
            }

            return bIsSlaveType;
        }

        /// <summary>
        /// Determines whether the specified core object is a master type connector.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>
        ///   <c>true</c> if the specified core object is a master type connector; otherwise, <c>false</c>.
        /// </returns>
        private bool IsMasterTypeConnector(ICoreObject coreObject)
        {
            bool bIsMasterType = false;

            ICoreAttributes coAttrData = coreObject.GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes;
            if (coAttrData == null)
            {
                return false;
            }

            // A subtype starting with "BusSystem." counts as a valid target without the connector
            // flag check.
            if (!string.IsNullOrEmpty(coAttrData.Subtype) && coAttrData.Subtype.StartsWith("BusSystem."))
            {
                //subnet
                return true;
            }

            long deviceItemType = 0;

            IDeviceItemData deviceItemData = coreObject.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            if (deviceItemData != null)
            {
                deviceItemType = deviceItemData.DeviceItemType;
            }

            if ((deviceItemType & IoConnectorDeviceItemType) != 0
                || (deviceItemType & PhysicalIoConnectorDeviceItemType) != 0)
            {
                // The attribute defaults to false, so a connector that lacks it is rejected as a
                // target.
                bIsMasterType = coreObject.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("IsMasterType", new AttributeAccessCode(), false);
            }

            return bIsMasterType;
        }

        /// <summary>
        /// Gets the assignment preventer.
        /// </summary>
        /// <param name="ioDeviceConnectors">The io device connectors.</param>
        /// <param name="ioSystemOrController">The io system or controller.</param>
        /// <returns>instance of <see cref="IAssignmentPreventer"/></returns>
        private IAssignmentPreventer GetAssignmentPreventer(IList<IConfigObject> ioDeviceConnectors, ICoreObject ioSystemOrController)
        {
            IIOControllerDto ioControllerDto;
            if (Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsIOControllerConnector(ioSystemOrController))
            {
                ioControllerDto = IOControllerDto.ConstructIOCOntrollerDTOfromIOControllerConnector(ioSystemOrController);
            }
            else
            {
                ioControllerDto = IOControllerDto.ConstructIOCOntrollerDTOfromIOSystem(ioSystemOrController);
            }
            // The capacity of 2 is only an initial size; every connector of the submodule is
            // added.
            IList<IODeviceDto> ioDeviceDtos = new List<IODeviceDto>(2);
            foreach (IConfigObject ioDeviceConnector in ioDeviceConnectors)
            {
                ioDeviceDtos.Add(new IODeviceDto(ioDeviceConnector.ConfigObject.CoreObject));
            }
            return new AssignmentPreventer(new AssignmentPreventerInputParam(ioControllerDto, ioDeviceDtos));
        }

        /// <summary>
        /// Gets the assignment preventer for shared devices.
        /// </summary>
        /// <param name="ioDeviceConnectors">The io device connectors.</param>
        /// <param name="ioSystemOrController">The io system or controller.</param>
        /// <returns>instance of <see cref="AssignmentPreventerPISD"/></returns>
        private AssignmentPreventerPISD GetAssignmentPreventerPISD(IList<IConfigObject> ioDeviceConnectors, ICoreObject ioSystemOrController)
        {
            IIOControllerDto ioControllerDto;
            if (Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsIOControllerConnector(ioSystemOrController))
            {
                ioControllerDto = IOControllerDto.ConstructIOCOntrollerDTOfromIOControllerConnector(ioSystemOrController);
            }
            else
            {
                ioControllerDto = IOControllerDto.ConstructIOCOntrollerDTOfromIOSystem(ioSystemOrController);
            }
            IList<IIODeviceDtoPISD> ioDeviceDtos = new List<IIODeviceDtoPISD>(2);
            foreach (IConfigObject ioDeviceConnector in ioDeviceConnectors)
            {
                ioDeviceDtos.Add(new IODeviceDtoPISD(ioDeviceConnector));
            }
            return new AssignmentPreventerPISD(ioDeviceDtos, ioControllerDto);
        }

        /// <summary>
        /// Connects to mastersystem from io controller source.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="ioDevice">The io device.</param>
        /// <param name="ioController">The io controller.</param>
        /// <param name="bCheck">if set to <c>true</c> [b check].</param>
        /// <param name="returnValue">if set to <c>true</c> [return value].</param>
        /// <returns></returns>
        private bool ConnectToMastersystemFromIOControllerSource(IConfigBase deviceInterfaceSubmodule, IConfigBase ioDevice, IConfigBase ioController, bool bCheck, ref bool returnValue)
        {
            IConfigBase targetDevice = ((IConfigObject)ioController).LinkAccess.ParentObject;

            if (deviceInterfaceSubmodule == null || targetDevice == null)
            {
                return false;
            }
            // A controller cannot take an IO device that sits in its own device.
            if (deviceInterfaceSubmodule.CoreObject.Id == targetDevice.CoreObject.Id)
            {
                // no connect to same device
                return false;
            }

            // PNVM
            if (!CheckConsistencyUtility.ValidateAgainstIOSystemLoopback(targetDevice, deviceInterfaceSubmodule))
            {
                return false;
            }

            // check if the IO controller which is used to connect is not already assigned
            IConfigBase ioSystemOfIOController = ((IConfigObject)((IConfigObject)ioController).AcfManager).LinkAccess.GetLinkedObject((int)DeviceItemData.MasterToMastersystem);
            ICoreObject ioSystemOfIOControllerCore = ioSystemOfIOController != null ? ioSystemOfIOController.CoreObject : null;
            // This stops a second connector of the same interface from being linked to the IO
            // system that this controller already drives.
            if (this.IsDeviceInterfaceAlreadyAssignedToController(deviceInterfaceSubmodule.CoreObject, ioSystemOfIOControllerCore))
            {
                return false;
            }

            if (ioDevice.CoreObject.Id == ioController.CoreObject.Id)
            {
                // no connect to same device
                return false;
            }


            // With bCheck set, all checks have passed but nothing is changed and false is
            // returned; both callers in this class pass false.
            if (bCheck)
            {
                returnValue = false;
                return false;
            }

            if (!CheckConsistencyUtility.CheckPDEVModelCompatibility(targetDevice, deviceInterfaceSubmodule, ioController, "Msg_IOControllerDoesNotSupportIODevice", "Msg_AssignToIOController"))
            {
                returnValue = false;
                return false;
            }

            // A controller without an IO system first gets one: its interface is joined to the
            // existing subnet and a new IO system is created and linked to it.
            if (ioSystemOfIOController == null)
            {
                // connect the first IO system of the controller with the master
                Utility.ConnectControllerToExistingSubnet(targetDevice, deviceInterfaceSubmodule);

                // create IO system and connect the IO controller to the created IO system
                ioSystemOfIOController = PnObjectUtilities.CreateIOSystem(ioController);
            }

            // For interfaces with several IO connectors this picks which one to link; see
            // GetCorrespondingIoDeviceToConnect.
            ICoreObject deviceToConnect = this.GetCorrespondingIoDeviceToConnect(deviceInterfaceSubmodule.CoreObject, ioDevice.CoreObject, ioSystemOfIOController.CoreObject);

            this.CreateLink(deviceToConnect.GetConfigObject(), ioSystemOfIOController);

            return true;
        }

        /// <summary>
        /// Determines whether [is device interface already assigned to controller] [the specified device interface submodule].
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="ioSystemOfIOController">The io system of io controller.</param>
        /// <returns>
        ///   <c>true</c> if [is device interface already assigned to controller] [the specified device interface submodule]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDeviceInterfaceAlreadyAssignedToController(ICoreObject deviceInterfaceSubmodule, ICoreObject ioSystemOfIOController)
        {
            if (ioSystemOfIOController == null)
            {
                return false;
            }

            return NavigationUtilities.GetIODevices(deviceInterfaceSubmodule).Select((c) => { return c.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem); })
                               .Any((isoc) => { return isoc == ioSystemOfIOController; });
        }

        /// <summary>
        /// Connects to mastersystem from io system source.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="ioDevice">The io device.</param>
        /// <param name="ioSystemOfIODevice">The io system of io device.</param>
        /// <param name="ioSystem">The io system.</param>
        /// <param name="bCheck">if set to <c>true</c> [b check].</param>
        /// <param name="returnValue">if set to <c>true</c> [return value].</param>
        /// <returns></returns>
        private bool ConnectToMastersystemFromIOSystemSource(IConfigBase deviceInterfaceSubmodule, IConfigBase ioDevice, IConfigBase ioSystemOfIODevice, IConfigBase ioSystem, bool bCheck, ref bool returnValue)
        {
            // Reassigning to the IO system the device already has counts as a failure, so no links
            // are rebuilt.
            if (IsIOControllerAttachedToIODevice(ioSystemOfIODevice, ioSystem))
            {
                //IO device is already attached to selected IO system
                return false;
            }
            // The target device is the master of the IO system; it is dereferenced without a null
            // check, so the IO system must have a master.
            IConfigBase targetDevice = ((IConfigObject)ioSystem).LinkAccess.GetLinkedObject((int)Siemens.Welrator.HwConfiguration.Model.MastersystemData.Master);

            //No connect to same device
            if (ioDevice.CoreObject.Id == targetDevice.CoreObject.Id)
            {
                return false;
            }

            // PNVM
            if (!CheckConsistencyUtility.ValidateAgainstIOSystemLoopback(targetDevice, ((IConfigObject)ioDevice).LinkAccess.ParentObject))
            {
                return false;
            }

            if (GeneralUtilities.IsHeadmoduleAlreadyConnectedToController(deviceInterfaceSubmodule.CoreObject, ioDevice.CoreObject, targetDevice.CoreObject))
            {
                return false;
            }

            IConfigObject existingSubnet = ((IConfigObject)targetDevice).LinkAccess.ParentObject;

            // A device cannot be assigned to an IO system whose controller interface belongs to
            // the same device.
            if (AreAtSameInterface(deviceInterfaceSubmodule, existingSubnet))
            {
                return false;
            }

            if (bCheck)
            {
                returnValue = false;
                return false;
            }

            if (!CheckConsistencyUtility.CheckPDEVModelCompatibility(existingSubnet, deviceInterfaceSubmodule, ioSystem, "Msg_IOControllerDoesNotSupportIODevice", "Msg_AssignToIOController"))
            {
                returnValue = false;
                return false;
            }
            this.CreateLink(ioDevice, ioSystem);

            return true;
        }

        /// <summary>
        /// Determines whether [is IO controller attached to IO device] [the specified io system of io device].
        /// </summary>
        /// <param name="ioSystemOfIODevice">The io system of io device.</param>
        /// <param name="ioSystem">The io system.</param>
        /// <returns>
        ///   <c>true</c> if [is IO controller attached to IO device] [the specified io system of io device]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsIOControllerAttachedToIODevice(IConfigBase ioSystemOfIODevice, IConfigBase ioSystem)
        {
            // A device with no IO system never counts as attached, even if ioSystem is also null.
            return ioSystemOfIODevice != null && ioSystemOfIODevice == ioSystem;
        }

        /// <summary>
        /// Determines whether the device interface submodule and the controller interface submodule belong to the same device.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="ioSystemInterfaceSubmodule">The io system interface submodule.</param>
        /// <returns>
        ///   <c>true</c> if both belong to the same device; otherwise, <c>false</c>.
        /// </returns>
        private bool AreAtSameInterface(IConfigBase deviceInterfaceSubmodule, IConfigObject ioSystemInterfaceSubmodule)
        {
            IConfigObject ownerOfInterface = NavigationUtilities.GetOwnerOfInterface(deviceInterfaceSubmodule.ConfigObject);
            if (ownerOfInterface == null)
            {
                return false;
            }
            IConfigObject ioSystemInterfaceDevice = NavigationUtilities.GetDevice(ioSystemInterfaceSubmodule);
            // The repeated null check on ownerOfInterface always passes here, because null already
            // returned false above.
            return ownerOfInterface != null && ioSystemInterfaceDevice != null
                   && ownerOfInterface.ConfigObject.CoreObject.Id == ioSystemInterfaceDevice.ConfigObject.CoreObject.Id;
        }

        /// <summary>
        /// Creates the link.
        /// </summary>
        /// <param name="ioDevice">The io device.</param>
        /// <param name="ioSystem">The io system.</param>
        /// <exception cref="System.ArgumentNullException">is thrown if an invalid argument is passed</exception>
        private void CreateLink(IConfigBase ioDevice, IConfigBase ioSystem)
        {
            if (ioDevice == null)
            {
                throw new ArgumentNullException("ioDevice");
            }

            IConfigObject submodule = ((IConfigObject)ioDevice).LinkAccess.ParentObject;

            // workaround for loosing parameters
            using (IObjectLink link = ((IConfigObject)ioDevice).LinkAccess.GetObjectLink((int)DeviceItemData.HeadModuleToMastersystem))
            {
                // Only an existing link goes through a temporary unassigned link. That resets
                // parameters on the device, so the FSU priority is saved first and written back
                // after the reset.
                if (link.LinkedObject != null)
                {
                    // save priority state of current io system
                    bool oldPriority = submodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", new AttributeAccessCode(), false);
                    // set flag that parameters can be reused
                    Utility.SetAttribute<bool>(ioDevice, "IsMasterSystemReassignInProgress", true);
                    // create temporary link to unassigned system, calls reset parameters on io device
                    Utility.CreateNotAssignedLink(ioDevice);
                    // restore priority state of the new io system
                    submodule.AttributeAccess.SetAnyAttribute("PnIoDeviceFSUPriority", oldPriority);
                }
            }

            // This runs before the new link is set, so the interface optional flag is cleared
            // unless the new controller allows address tailoring.
            this.SetPnIoInterfaceIsOptionalOnDeviceInterfaceSubmodule(ioSystem, submodule);



            using (IObjectLink link = ((IConfigObject)ioDevice).LinkAccess.GetObjectLink((int)DeviceItemData.HeadModuleToMastersystem))
            {
                link.LinkedObject = (IConfigObject)ioSystem;
                string ioSystemId = IoSystemLinkEventSource.Log.GetProjectId(ioDevice.CoreObject);
                IoSystemLinkEventSource.Log.CreateIoDeviceLink(ioDevice.CoreObject.Id.ToString(), PnNavigationUtility.GetHeadDeviceOfInterface(submodule)?.CoreObject?.Id.ToString(), ioSystem.CoreObject.Id.ToString(), ioSystemId);
                // Handle multiple io system id's for PISD
                if (ProjectIntegratedSharedDeviceService.IsPisdUseCase(ioDevice))
                {
                    string ioControllersIDs = this.GetIoSystemIDs(submodule.ConfigObject.CoreObject);
                    if (!string.IsNullOrEmpty(ioControllersIDs))
                    {
                        IoSystemLinkEventSource.Log.CreateMultiAssignment(PnNavigationUtility.GetHeadDeviceOfInterface(submodule)?.CoreObject?.Id.ToString(), ioControllersIDs, ioSystemId);
                    }
                }
                // The temporary unassigned link is removed only after the real link is in place.
                Utility.RemoveNotAssignedLink(ioDevice);
            }
        }

        /// <summary>
        /// Gets the corresponding io device (head module) to connect.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="currentIoDevice">The current io device.</param>
        /// <param name="ioSystemToConnect">The io system to connect.</param>
        /// <returns></returns>
        private ICoreObject GetCorrespondingIoDeviceToConnect(ICoreObject deviceInterfaceSubmodule,
                                                         ICoreObject currentIoDevice,
                                                         ICoreObject ioSystemToConnect)
        {
            // For a device interface with several IO connectors, the first connector that is not
            // ES-only is kept as the one linked, unless it is unlinked, is the current one, or its
            // IO system is on the same subnet as the target. In those cases the current connector
            // is used.
            ICoreObject firstIoDevice = GetFirstIoDevice(deviceInterfaceSubmodule);
            if (firstIoDevice == null)
            {
                return currentIoDevice;
            }

            ICoreObject ioSystemOfFirstIoDevice = firstIoDevice.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem);
            if (ioSystemOfFirstIoDevice == null)
            {
                return currentIoDevice;
            }

            if (firstIoDevice == currentIoDevice
             || GetSubnetOfIoSystem(ioSystemOfFirstIoDevice) == GetSubnetOfIoSystem(ioSystemToConnect))
            {
                return currentIoDevice;
            }

            return firstIoDevice;
        }

        /// <summary>
        /// Gets the first io device.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <returns></returns>
        private ICoreObject GetFirstIoDevice(ICoreObject deviceInterfaceSubmodule)
        {
            IList<ICoreObject> ioDevices = NavigationUtilities.GetIODevices(deviceInterfaceSubmodule);
            if (ioDevices == null || ioDevices.Count == 0)
            {
                return null;
            }

            return NavigationUtilities.GetNotEsObjectOnlyConnector(ioDevices);
        }

        /// <summary>
        /// Gets the subnet of io system.
        /// </summary>
        /// <param name="ioSystem">The io system.</param>
        /// <returns></returns>
        private ICoreObject GetSubnetOfIoSystem(ICoreObject ioSystem)
        {
            if (ioSystem == null)
            {
                return null;
            }

            return ioSystem.GetLinkedObject(MastersystemData.Subnet);
        }


        /// <summary>
        /// sets PNIOInterfaceIsOptional attribute in device interface submodule
        /// based on PnIoAddressTailoring attribute of IOController
        /// </summary>
        /// <param name="ioSystem">IOsystem</param>
        /// <param name="deviceInterfaceSubmodule">device submodule</param>
        private void SetPnIoInterfaceIsOptionalOnDeviceInterfaceSubmodule(IConfigBase ioSystem, IConfigObject deviceInterfaceSubmodule)
        {
            bool value = false;
            // If the master or its parent cannot be found, tailoring counts as off and the flag is
            // cleared.
            ICoreObject ioController = NavigationUtilities.GetMasterOfMasterSystem(ioSystem).CoreObject?.GetParent();
            if (ioController != null)
            {
                value = ioController.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("PnIoAddressTailoring", new AttributeAccessCode(), false);
            }
            if (!value)
            {
                // The flag is only cleared here and never set to true; it is left as it is when
                // tailoring is on.
                deviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>("PnIoInterfaceIsOptional", false);
            }
        }


        /// <summary>
        /// Gets the ids of all io systems the io connectors of the device interface submodule are linked to
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <returns>the io system ids</returns>
        private string GetIoSystemIDs(ICoreObject deviceInterfaceSubmodule)
        {
            List<ICoreObject> ioDevices = NavigationUtilities.GetIOConnectors(deviceInterfaceSubmodule);
            if (ioDevices != null)
            {
                string ioSystemIDs = string.Empty; ;
                foreach (ICoreObject ioConnector in ioDevices)
                {
                    ICoreObject ioSystem = ioConnector.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem);
                    if (ioSystem != null)
                    {
                        // The IDs are joined with " and ", for example "12 and 34"; connectors
                        // without an IO system are skipped.
                        ioSystemIDs = string.IsNullOrEmpty(ioSystemIDs) ? ioSystem.Id.ToString() : ioSystemIDs + " and " + ioSystem.Id.ToString();
                    }
                }
                return ioSystemIDs;
            }
            return string.Empty;
        }



        #endregion
    }
}
