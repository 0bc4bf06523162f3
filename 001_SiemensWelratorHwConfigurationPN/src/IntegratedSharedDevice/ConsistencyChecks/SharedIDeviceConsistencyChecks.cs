/*
 * Runs consistency checks on an interface submodule that hosts a shared I-device and reports each
 * problem through the check data with a shared-device feedback message. The constructor resolves
 * the interface submodule's domain object through the helper and caches it, and that cached object
 * sets IsRequired. The public checks return early when IsRequired is false and otherwise read only
 * the cached object. A lazily resolved device variety, either I-device or drive, picks which
 * editor location each message points to. Every reported problem logs a message and marks the
 * interface submodule with a Warning return code. The internal checks build their own domain
 * object and hand the actual check to SharedDeviceUtility.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.IODeviceModule.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using static Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks
{
    internal class SharedIDeviceConsistencyChecks
    {
        private const string ErrorMsgIdPisdTriedToCompileNotAssignedSubmodule = "CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_TRIED_TO_COMPILE_NOT_ASSIGNED_SUBMODULE";
        private const string ErrorMsgIdPisdTriedToCompileInvalidIRTSetting = "CC_IRT_NOT_POSSIBLE_WHEN_INTERFACE_NOT_ASSIGNED"; // "Synchronization for {0}, {1} is not possible. IRT cannot currently be planned for (support hardware) configuration areas that exceed a controller or system boundary."
        private const string ErrorMsgIdPisdAllSubmodulesShared = "CC_ALL_SUBMODULESANDPDEV_OOP";

        private readonly ICheckConsistencyMethodData m_Data;
        /// <summary>
        /// Default helper, replaced in the constructor when a helper is passed in, so tests or
        /// callers can swap in their own implementation.
        /// </summary>
        private readonly ISharedIDeviceConsistencyChecksHelper m_Helper = new SharedIDeviceConsistencyChecksHelper();

        /// <summary>
        /// Set as a side effect while IsRequired is computed in the constructor. The public checks
        /// dereference it only after IsRequired is true, which guarantees it is non-null and hosts
        /// a shared I-device.
        /// </summary>
        private IInterfaceSubmoduleSID m_InterfaceSubmoduleSid;

        public SharedIDeviceConsistencyChecks(ICheckConsistencyMethodData data, ISharedIDeviceConsistencyChecksHelper helper = null)
        {
            m_Data = data ?? throw new System.ArgumentNullException("data");
            IConfigBase interfaceSubmodule = data.ConfigObject;

            if (interfaceSubmodule == null)
            {
                // A null ConfigObject is rejected up front because IsRequired is derived from it,
                // and every check depends on that result.
                throw new System.ArgumentException("interfaceSubmodule");
            }

            if (helper != null)
            {
                m_Helper = helper;
            }

            // Evaluated once, so IsRequired and the cached domain object reflect the configuration
            // at construction time.
            IsRequired = IsInterfaceSubmoduleOfPisidCapableIDeviceOrStartDriveDevice(interfaceSubmodule);
        }

        public bool IsRequired { get; }

        /// <summary>
        /// Resolves the domain object and stores it in m_InterfaceSubmoduleSid before any check
        /// runs. It returns true only when the object exists and hosts a shared I-device.
        /// </summary>
        private bool IsInterfaceSubmoduleOfPisidCapableIDeviceOrStartDriveDevice(IConfigBase interfaceSubmodule)
        {
            m_InterfaceSubmoduleSid = m_Helper.FromInterfaceSubmodule(interfaceSubmodule);

            if (m_InterfaceSubmoduleSid == null)
            {
                return false;
            }

            if (!m_InterfaceSubmoduleSid.IsHostingSharedIDevice)
            {
                return false;
            }

            return true;
        }

        private DeviceVariety m_DeviceVariety; // value = DeviceVariety.Unknown // = 0

        /// <summary>
        /// Lazily caches the variety. Unknown, the enum's default value, means "not yet computed",
        /// and after the first read only IDevice or StartDrive is ever returned. It reads
        /// m_InterfaceSubmoduleSid, so it is only meaningful once IsRequired is true.
        /// </summary>
        private DeviceVariety GetDeviceVariety
        {
            get
            {
                if (m_DeviceVariety == DeviceVariety.Unknown)
                {
                    var sharedAccessInfo = m_Helper.GetSharedAccessInfo(m_InterfaceSubmoduleSid);

                    // Drive capability is taken from the shared access info. Any other shared
                    // I-device is treated as a plain I-device.
                    m_DeviceVariety = sharedAccessInfo.BelongsToIntegratedSharedCapableIDeviceDrive ? DeviceVariety.StartDrive : DeviceVariety.IDevice;
                }

                return m_DeviceVariety;
            }
        }

        /// <summary>
        /// Reports each assigned connector whose link to assigned device items cannot be read.
        /// </summary>
        public void CheckAllPlcsHaveSubmoduleAssigned()
        {
            if (!IsRequired)
            {
                return;
            }

            var interfaceSubmodule = m_InterfaceSubmoduleSid.CoreObject;

            foreach (var assignedConnector in IntegratedSharedIAndIoDeviceService.GetAssignedConnectors(interfaceSubmodule))
            {
                // Fires only when the lookup yields null. A non-null collection, even an empty
                // one, gives a non-null Count and passes.
                if (assignedConnector.TryGetLinkedObjects(IODeviceModuleData.ArToAssignedDeviceItemsTwo)?.Count == null)
                {
                    GenerateErrorMessageCheckAllPlcsHaveSubmoduleAssigned(interfaceSubmodule, assignedConnector);
                }
            }
        }

        /// <summary>
        /// Warns for every virtual submodule of the local slave whose synchronized assignment is
        /// still unknown. Each such submodule gets its own message.
        /// </summary>
        public void CheckTransferAreaOrTelegramMustNotHaveStateUnknown()
        {
            if (!IsRequired)
            {
                return;
            }

            IEnumerable<ICoreObject> assignedConnectors = m_Helper.GetAssignedConnectors(m_InterfaceSubmoduleSid.CoreObject);

            if (!assignedConnectors.Any())
            {
                // Without assigned connectors there is no other controller to share with, so no
                // assignment state needs checking.
                return;
            }

            ILocationNavigator locationNavigator = null;
            ILocalVirtualSlaveSID localSlave = m_InterfaceSubmoduleSid.LocalSlave;

            foreach (IVirtualSubmoduleSID virtualSubmodule in localSlave.VirtualModules.SelectMany(module => module.VirtualSubmodules))
            {
                var synchronizeType = m_Helper.GetSynchronizedAssignment(virtualSubmodule);

                if (synchronizeType.IsUnknown)
                {
                    if (GetDeviceVariety == DeviceVariety.IDevice)
                    {
                        // For an I-device the message points at the local slave's I-device
                        // communication settings. For a drive it points at the interface submodule
                        // itself.
                        locationNavigator = SetupLocationNavigatorToPnIDeviceCommunication(localSlave.ConfigObject);
                    }
                    else if (GetDeviceVariety == DeviceVariety.StartDrive)
                    {
                        locationNavigator = SetupLocationNavigatorToPnIDeviceCommunication(m_InterfaceSubmoduleSid.ConfigObject);
                    }

                    // The message is attached to the virtual submodule, while SetReturnCode always
                    // marks the interface submodule.
                    Log(virtualSubmodule.ConfigObject, ErrorMsgIdPisdTriedToCompileNotAssignedSubmodule, locationNavigator);
                    SetReturnCode();
                }
            }
        }

        /// <summary>
        /// Applies only when the PDev is parameterized decentrally and connectors are assigned. In
        /// that case the integrated access of the interface submodule must not be unknown.
        /// </summary>
        public void CheckIDeviceMustNotHavePDevInStateUnknown()
        {
            if (!IsRequired)
            {
                return;
            }

            if (!m_InterfaceSubmoduleSid.IsHostingSharedIDevice)
            {
                return;
            }

            var assignedConnectors = m_Helper.GetAssignedConnectors(m_InterfaceSubmoduleSid.CoreObject);

            if (!assignedConnectors.Any())
            {
                return;
            }

            if (m_InterfaceSubmoduleSid.IsPDevParametrizationDecentral)
            {
                var accessType = m_Helper.GetAccessIntegrated(m_InterfaceSubmoduleSid.CoreObject);

                if (accessType.IsUnknown)
                {
                    var locationNavigator = SetupLocationNavigatorToPnPdevParametrizationDecentral(m_InterfaceSubmoduleSid.ConfigObject);

                    Log(m_InterfaceSubmoduleSid.ConfigObject, ErrorMsgIdPisdTriedToCompileNotAssignedSubmodule, locationNavigator);
                    SetReturnCode();
                }
            }
        }

        /// <summary>
        /// Check shared controller feature number if outside-of-project modules exist.
        /// </summary>
        internal void CheckPnIoNumberOfArVsOutsideModules(bool hasOutsideModule)
        {
            // No IsRequired guard here: the domain object is built directly from the check data,
            // and the check runs whenever a local slave exists.
            var interfaceSubmodule = m_Data.ConfigObject;

            var ifSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);

            if (!IsLocalSlaveExists(ifSid))
            {
                return;
            }

            SharedDeviceUtility.ConsistencyCheck_ExternalIOController(m_Data, hasOutsideModule, interfaceSubmodule);
        }

        /// <summary>
        /// Raises at most one IRT message per call. It stops at the first connector that is not the
        /// assigned IO device connector but still has a sync role other than None.
        /// </summary>
        public void CheckPdevIsAssignedWhenIrtIsActive()
        {
            if (!IsRequired)
            {
                return;
            }

            // The shared access info supplies the one connector allowed to carry a sync role.
            // Every other connector of the interface submodule must have none.
            var connectorOfAssociatedIoDevice = m_Helper.GetSharedAccessInfo(m_InterfaceSubmoduleSid);

            foreach (IIoDeviceConnectorSID connectorOfInterfaceSubmodule in m_InterfaceSubmoduleSid.IoDeviceConnectors)
            {
                if (connectorOfInterfaceSubmodule.CoreObject != connectorOfAssociatedIoDevice.AssignedIODeviceConnector
                    && (PnAttributeUtility.GetAdjustedSyncRole(connectorOfInterfaceSubmodule.CoreObject) != Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIrtSyncRole.None))
                {
                    // Message parameters are the controller target's name followed by the
                    // interface submodule's name, filling the two placeholders of the IRT message.
                    object[] errorParameters = new object[2]
                    {
                        GetName(m_InterfaceSubmoduleSid.ControllerTarget.CoreObject),
                        GetName(m_InterfaceSubmoduleSid.CoreObject)
                    };

                    var locationNavigator = SetupLocationNavigatorToPnPdevParametrizationDecentral(m_InterfaceSubmoduleSid.ConfigObject);

                    Log(m_InterfaceSubmoduleSid.ConfigObject, ErrorMsgIdPisdTriedToCompileInvalidIRTSetting, locationNavigator, errorParameters);
                    SetReturnCode();

                    return;
                }
            }
        }

        /// <summary>
        /// When outside modules exist and the controller cannot share, only the "not shared
        /// capable" message is produced. The general controller-not-shared check is skipped.
        /// </summary>
        internal void CheckControllerNotSupportShared(bool hasOutsideModule)
        {
            var interfaceSubmodule = m_Data.ConfigObject;

            var ifSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);

            if (!IsLocalSlaveExists(ifSid))
            {
                return;
            }

            if (hasOutsideModule && !IsControllerIntegratedSharedCapable(ifSid))
            {
                SharedDeviceUtility.CreateControllerNotSharedCapableCCMessage(m_Data);
                return;
            }

            SharedDeviceUtility.ConsistencyCheck_ControllerNotShared(m_Data, hasOutsideModule, interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade);
        }

        /// <summary>
        /// Returns true as soon as one shared element belongs outside the project and may be
        /// parameterized. That covers any virtual submodule and, for a decentral PDev, the
        /// interface itself.
        /// </summary>
        internal bool HasOutsideOfProjectSubmodule()
        {
            var interfaceSubmodule = m_Data.ConfigObject;

            var ioSysSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);

            if (!IsLocalSlaveExists(ioSysSid))
            {
                return false;
            }

            foreach (var virtualModule in ioSysSid.LocalSlave.VirtualModules)
            {
                foreach (IVirtualSubmoduleSID virtualSubMod in virtualModule.VirtualSubmodules)
                {
                    // Parameterization permission is checked on the parent virtual module, not on
                    // the submodule.
                    if (virtualSubMod.SharedAccess.IsOutsideOfProject
                        && !SharedDeviceUtility.IsParametrizationDisallowed(virtualModule.CoreObject, interfaceSubmodule.HwcnBasicsFacade))
                    {
                        return true;
                    }
                }
            }

            if (ioSysSid.IsPDevParametrizationDecentral)
            {
                AttributeValue<SharedIoAssignment> ownerPropertyValue = ioSysSid.SharedIoAssignment;

                // The assignment attribute must be readable (IsOkay) and equal UsedBySharedDevice.
                // An unreadable value counts as not outside the project.
                if (
                        ownerPropertyValue.IsOkay
                     && ownerPropertyValue.Value == SharedIoAssignment.UsedBySharedDevice
                     && !SharedDeviceUtility.IsParametrizationDisallowed(ioSysSid.CoreObject, interfaceSubmodule.HwcnBasicsFacade)
                    )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Drives point to the cyclic data exchange section, and all other varieties to the
        /// I-device communication section.
        /// </summary>
        private ILocationNavigator SetupLocationNavigatorToPnIDeviceCommunication(IConfigBase targetObject)
        {
            if (GetDeviceVariety != DeviceVariety.StartDrive)
            {
                return m_Helper.GetLocationNavigator(targetObject, "PnIDeviceCommunication", string.Empty);
            }

            return m_Helper.GetLocationNavigator(targetObject, "CyclicDataExchange", string.Empty);
        }

        /// <summary>
        /// For drives the target is the PDev parameterization anchor plus the shared IO assignment
        /// field. Otherwise only the decentral PDev parameterization field is given.
        /// </summary>
        private ILocationNavigator SetupLocationNavigatorToPnPdevParametrizationDecentral(IConfigBase targetObject)
        {
            if (GetDeviceVariety != DeviceVariety.StartDrive)
            {
                return m_Helper.GetLocationNavigator(targetObject, string.Empty, "PnPdevParametrizationDecentral");
            }

            return m_Helper.GetLocationNavigator(targetObject, "SharedDevice.MCTP_PDev_Parametrization_Anchor", "SharedIoAssignment");
        }

        /// <summary>
        /// I-devices point to the interface operating mode setting, and drives to the logical net
        /// section.
        /// </summary>
        private ILocationNavigator SetupLocationNavigatorForCheckAllPlcsHaveSubmoduleAssignedInIDeviceAndStartDriveCase(IConfigObject targetObject)
        {
            if (GetDeviceVariety != DeviceVariety.StartDrive)
            {
                return m_Helper.GetLocationNavigator(targetObject, "PNOperatingModeMenu", "InterfaceOperatingMode");
            }

            return m_Helper.GetLocationNavigator(targetObject, "LogicalNet", string.Empty);
        }

        private void GenerateErrorMessageCheckAllPlcsHaveSubmoduleAssigned(ICoreObject interfaceSubmodule, ICoreObject connector)
        {
            // The first parameter is the name of the interface submodule's parent. The PLC system
            // name stays null when no master system is found for the connector.
            var name = interfaceSubmodule.GetParent().GetName();
            var ioSystemName = GetName(NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodule));
            var plcSystemName = NavigationUtilities.GetMastersystemFromIODevice(connector)?.GetTarget().GetName();

            object[] errorParameters = new object[3] { name, ioSystemName, plcSystemName };

            var locationNavigator = SetupLocationNavigatorForCheckAllPlcsHaveSubmoduleAssignedInIDeviceAndStartDriveCase(interfaceSubmodule.GetConfigObject());

            // The message is attached to the cached interface submodule, not to the connector
            // being reported.
            Log(m_InterfaceSubmoduleSid.ConfigObject, ErrorMsgIdPisdAllSubmodulesShared, locationNavigator, errorParameters);
            SetReturnCode();
        }

        /// <summary>
        /// Both Log overloads use the same feedback category and an empty final argument. They
        /// differ only in whether message parameters are added to the location cells.
        /// </summary>
        private void Log(IConfigBase configObject, string messageId, ILocationNavigator locationNavigator)
        {
            m_Data.Log(configObject, "Hwcn-PnFunctions-SharedDeviceFeedback", messageId, m_Helper.MessageCellParameters(locationNavigator), string.Empty);
        }

        private void Log(IConfigBase configObject, string messageId, ILocationNavigator locationNavigator, object[] errorParameters)
        {
            m_Data.Log(configObject, "Hwcn-PnFunctions-SharedDeviceFeedback", messageId, m_Helper.MessageCellParameters(locationNavigator, errorParameters), string.Empty);
        }

        /// <summary>
        /// Every finding is downgraded to a Warning on the interface submodule, whichever object
        /// the message was logged on.
        /// </summary>
        private void SetReturnCode()
        {
            m_Data.SetReturnCode(m_InterfaceSubmoduleSid.ConfigObject, ActionReturnCode.Warning);
        }

        /// <summary>
        /// Used by the internal checks in place of IsRequired, adding the requirement that a local
        /// slave is present.
        /// </summary>
        private bool IsLocalSlaveExists(IInterfaceSubmoduleSID interfaceSubmoduleSID)
        {
            return interfaceSubmoduleSID.IsHostingSharedIDevice && interfaceSubmoduleSID.LocalSlave != null;
        }

        private static bool IsControllerIntegratedSharedCapable(IInterfaceSubmoduleSID ifSid)
        {
            // The bearer is the target reached from the default IO device connector.
            ICoreObject bearer = IntegratedSharedIAndIoDeviceService.FindTargetFromIoDeviceConnector(ifSid.DefaultIoDeviceConnector);

            if (bearer == null)
            {
                // When no target is found, the controller is treated as capable, so
                // CheckControllerNotSupportShared falls through to the general check.
                return true;
            }

            return IntegratedSharedIAndIoDeviceService.BelongsToIntegratedSharedCapableTarget(bearer);
        }

        private enum DeviceVariety
        {
            Unknown,
            IDevice,
            StartDrive
        }
    }
}
