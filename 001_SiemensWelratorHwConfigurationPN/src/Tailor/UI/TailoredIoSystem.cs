/*
 * Runs the machine-tailoring consistency checks for one IO system and the IO controller interface
 * that drives it, logging every inconsistency it finds into the caller's check data. The
 * constructor stores both objects. CheckConsistency with the omitTopologyCheck flag then stores
 * the feedback service id and runs the checks in a fixed order: topology, controller capability,
 * I-device PDEV and coupling, sync and media redundancy domains, port interconnections, shared
 * device and programmable peer ports, and then per-device PDEV, shared device and programmable
 * peer checks. Every error passes through ReportConsistencyError, which marks the object
 * inconsistent and logs a message key with a location navigator for the editor section to open.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.SmartConfig.TaskAccess;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
#pragma warning disable CS0618 // IDE remains confused about the usage of AttributeUtilities, since there is a Basics.AttributeUtilities and a Basics.Utilities.AttributeUtilities
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Assembler;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IELink;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.UI;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface;
using System.Collections.Generic;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.UI
{
    /// <summary>
    /// Holds one IO system and its controller interface. The checks are stateless between runs
    /// except for the feedback service id, which each full CheckConsistency call overwrites.
    /// </summary>
    public class TailoredIoSystem : ITailoringConsistency
    {
        #region constants

        /// <summary>
        /// Message key shared by every branch of CheckPDEVConsistency that reports an error; the
        /// branches differ only in the location navigator they pass.
        /// </summary>
        private const string s_CCTailoringIODevicePDEVAssignedIOController = "CC_TAILORING_IOD_PDEV_ASSIGNED_IOCONTROLLER";

        #endregion

        #region members

        /// <summary>
        /// The tailored IO system. Most errors are logged against it, and its facade creates most
        /// location navigators and config objects.
        /// </summary>
        IConfigBase m_IOSystem;
        /// <summary>
        /// Controller interface of the tailored IO system. It is the reference for controller owner
        /// names, the seed of the controller's topological island and the source of the sync and
        /// media redundancy domains.
        /// </summary>
        IConfigBase m_IOControllerInterface;
        /// <summary>
        /// Set at the start of the three-argument CheckConsistency and read by every
        /// ReportConsistencyError call, so reporting before that call logs with a null id.
        /// </summary>
        string m_FeedbackServiceId;

        #endregion

        #region construction

        public TailoredIoSystem(IConfigObject ioSystem, IConfigObject ioControllerInterface)
        {
            // Direct casts, so an argument that does not implement IConfigBase fails here with an
            // InvalidCastException rather than later during a check.
            m_IOSystem = (IConfigBase)ioSystem;
            m_IOControllerInterface = (IConfigBase)ioControllerInterface;
        }

        #endregion

        #region ITailoringConsistency

        public void CheckConsistency(ICheckConsistencyMethodData consistencyFeedbackMethodData, string feedbackServiceId)
        {
        }

        /// <summary>
        /// Performs consistency check for tailored IO-system i.e consistency check for interface
        /// Side-effect: Writes error message to the error object database
        /// </summary>
        /// <param name="consistencyFeedbackMethodData"></param>
        /// <param name="feedbackServiceId"></param>
        /// <param name="omitTopologyCheck">True when no topological check is necessary</param>
        public void CheckConsistency(ICheckConsistencyMethodData consistencyFeedbackMethodData, string feedbackServiceId, bool omitTopologyCheck)
        {
            // Stored first because every check below reports through ReportConsistencyError, which
            // logs under this id.
            m_FeedbackServiceId = feedbackServiceId;

            // The head modules of the IO system are read once and shared by the topology check,
            // the port check and the per-device loop below; each one's Parent link is its
            // interface submodule.
            IConfigObjectCollection ioDevicesOfIOSystem = m_IOSystem.LinkAccess.GetObjectCollection((int)MastersystemData.HeadModules);
            // 1st check: check IO Device has no link to another IO Sytems directly or via no programmable peer ports
            if (!omitTopologyCheck)
            {
                // Skipped when the caller has no need for it, since it walks the whole port graph
                // of the IO system.
                CheckTopologyConsistency(ioDevicesOfIOSystem, consistencyFeedbackMethodData);
            }
            // 2nd check: check the IO Controller supports machine tailoring of its IO System: CC_IOC_MACHINETAILORING_ENABLED_FOR_MACHINETAILORABLE_IOSYSTEM
            CheckIOControllerCapability(consistencyFeedbackMethodData);

            // Checks run one after another and never stop each other, so a single call can log
            // several errors against the same objects.
            CheckIDeviceControllerCentralPDEVConsistency(consistencyFeedbackMethodData);

            CheckCoupledIDeviceBothIOSystemsTailoredConsistency(consistencyFeedbackMethodData);

            // 3rd check: check sync domain of targeted IO System doesn't contain IO Devices or IO Controllers of different IO System: CC_TAILORING_IOD_SYNCDOMAIN_OTHER_IOSYSTEM
            IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(m_IOControllerInterface);
            // The location navigator is built only when the domain exists; CheckDomainConsistency
            // does nothing for a null domain, so the null navigator is never used.
            CheckDomainConsistency(syncDomain, m_IOControllerInterface, consistencyFeedbackMethodData, "CC_TAILORING_IOD_SYNCDOMAIN_OTHER_IOSYSTEM",
                syncDomain != null ? GetDomainLocationNavigator(syncDomain, "secSync_") : null);

            // 5th check: check media redundancy domain of targeted IO System doesn't contain IO Devices or IO Controllers of different IO System: CC_TAILORING_IOD_MEDREDDOMAIN_OTHER_IOSYSTEM
            IConfigBase medRedDomain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(m_IOControllerInterface);
            CheckDomainConsistency(medRedDomain, m_IOControllerInterface, consistencyFeedbackMethodData, "CC_TAILORING_IOD_MEDREDDOMAIN_OTHER_IOSYSTEM",
                medRedDomain != null ? GetDomainLocationNavigator(medRedDomain, "secMrp_") : null);
            // 6th check: check for inconsistent connections to the tailored IO System e.g. port interconnection to another IO System
            CheckPortConsistency(m_IOControllerInterface, ioDevicesOfIOSystem, consistencyFeedbackMethodData);

            // Shared device and programmable peer checks run on the controller interface here and
            // on each device interface in the loop below, so every interface of the IO system is
            // covered once.
            CheckSharedDeviceConsistency(m_IOControllerInterface, consistencyFeedbackMethodData);
            CheckActivatedProgrammablePeerConsistency(m_IOControllerInterface, consistencyFeedbackMethodData);

            // Check IODevices
            foreach (IConfigObject ioDevice in ioDevicesOfIOSystem)
            {
                // Each head module's Parent is the device interface submodule, which is the object
                // the per-interface checks expect.
                IConfigObject ioDeviceInterface = ioDevice.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Parent);
                // The PDEV check runs only for device interfaces, never for the controller
                // interface.
                CheckPDEVConsistency(ioDeviceInterface, consistencyFeedbackMethodData);
                CheckSharedDeviceConsistency(ioDeviceInterface, consistencyFeedbackMethodData);

                CheckActivatedProgrammablePeerConsistency(ioDeviceInterface, consistencyFeedbackMethodData);
            }


        }

        #endregion

        #region Check 1: topology

        /// <summary>
        /// Check: all IO Devices of the IO System are reachable from the IO Controller of the IO System by connections/interconnections (topological sense)
        /// This check is done to intercept attempts of creating inconsistent configurations that e.g. change port interconnections before starting machine tailoring
        /// Example: IODevice 1 <- Interconnection -> IODevice 2 where IO Device 1 is Child or Direct ChildPeer of the IO System and IO Device 2 is Child or Direct ChildPeer of another IO System
        /// => IO Devices would then be reachable from IO Controller via other IO System even though their own IO System may be unplugged by Machine Tailoring
        /// Also Checks for programmable peers in the same way, because programmable peer using interconnections follows the same topological rules as normal ports, but are not necessarily consistent from topological sense
        /// (There is an exception of this rule using proxy ports instead of interconnections, but since they are used for Shared Device Technology rather than Tailoring, they are disallowed elsewhere)
        /// The check works checks as follows:
        ///     at all interfaces:
        ///         if topologically reachable from any IO controller OR
        ///         topologically reachable from the to be tailored IO controller without programmable peers 
        ///             => ok
        ///     otherwise
        ///         => error
        /// </summary>
        /// <param name="ioDevicesOfIOSystem"></param>
        /// <param name="checkData"></param>
        private void CheckTopologyConsistency(IConfigObjectCollection ioDevicesOfIOSystem, ICheckConsistencyMethodData checkData)
        {
            // Set when an island unreachable from the controller has been found; it also
            // suppresses the final report after the loop.
            bool topologicallyInconsistent = false; // default assumption
            // Starts true and is cleared only when the controller's own island has no programmable
            // peer; the final report depends on it being cleared.
            bool hasController = true;
            object[] parameters = new object[2] { "", "" };
            // Records the interface of the first port of the latest island that has a programmable
            // peer; the final report points there.
            IConfigObject controllerInterfaceWithoutPorts = null;
            List<IConfigBase> interfacesWithoutPorts;
            // Builds the islands and, as a second result, the interfaces that have no ports at
            // all.
            var allIslands = GetAllTopologicalIslands(ioDevicesOfIOSystem, out interfacesWithoutPorts);
            // An interface without ports cannot be reached through any interconnection, so each
            // one gets its own error, located at that interface and naming both it and the
            // controller interface.
            if (interfacesWithoutPorts != null && interfacesWithoutPorts.Count > 0)
            {
                foreach (var ioDevice in interfacesWithoutPorts)
                {
                    parameters = new object[2];
                    ILocationNavigator locationNavigator = m_IOSystem.HwcnBasicsFacade.CreateLocationNavigator(ioDevice, null, "Topological");
                    parameters[0] = AttributeUtilities.GetSubmoduleNameWithContainer(ioDevice);
                    parameters[1] = AttributeUtilities.GetSubmoduleNameWithContainer(m_IOControllerInterface);
                    ReportConsistencyError(locationNavigator, m_IOSystem, checkData, "CC_TAILORING_IOD_TOPOLOGICALLY_REACHABLE_FROM_IOCONTROLLER", parameters);
                }
            }
            // With a single island every interface shares one connected port graph with the
            // controller, so there is nothing to report.
            if (allIslands.Count > 1)
            {
                foreach (TailoredTopologicalIsland island in allIslands)
                {
                    // Islands without a programmable peer are handled in full here; islands with
                    // one only record their interface at the line after this block.
                    if (island.HasProgrammablePeer == false)
                    {
                        // The controller's island without a programmable peer is not an error by
                        // itself; clearing the flag lets the final report flag the programmable
                        // peer island recorded during the loop.
                        if (island.HasController)
                        {
                            hasController = false;
                        }
                        else
                        {
                            // An island with no ports comes from an interface already reported in
                            // the loop above, so only the flag is set. This also suppresses the
                            // final report and ends the loop.
                            if (island.PortsOfIsland.First == null)
                            {
                               topologicallyInconsistent = true;
                               break;
                            }
                            // A device island with no controller and no programmable peer cannot
                            // be reached by the controller; one error is logged at the interface
                            // of its first port and the loop stops, so at most one such island is
                            // reported.
                            parameters = new object[2];
                            IConfigObject controlledInterface = NavigationUtilities.GetInterfaceOfPort(island.PortsOfIsland.First.Value);
                            ILocationNavigator interfaceLocationNavigator = m_IOSystem.HwcnBasicsFacade.CreateLocationNavigator(controlledInterface, null, "Topological");
                            parameters[0] = AttributeUtilities.GetSubmoduleNameWithContainer(controlledInterface);
                            parameters[1] = AttributeUtilities.GetSubmoduleNameWithContainer(m_IOControllerInterface);
                            ReportConsistencyError(interfaceLocationNavigator, m_IOSystem, checkData, "CC_TAILORING_IOD_TOPOLOGICALLY_REACHABLE_FROM_IOCONTROLLER", parameters);
                            topologicallyInconsistent = true;
                            break;
                        }
                        continue;
                    }
                    // An island gets a programmable peer flag only while one of its ports is
                    // added, so its port list is never empty here.
                    controllerInterfaceWithoutPorts = NavigationUtilities.GetInterfaceOfPort(island.PortsOfIsland.First.Value);
                }
                // Example: islands A (controller, no programmable peer) and B (devices,
                // programmable peer) clear hasController at A and record B's interface, so one
                // error is logged at B. If A also had a programmable peer, hasController would
                // stay true and nothing would be logged.
                if (!hasController && !topologicallyInconsistent)
                {
                    ILocationNavigator locationNavigator = m_IOSystem.HwcnBasicsFacade.CreateLocationNavigator(controllerInterfaceWithoutPorts, null, "Topological");
                    parameters[0] = AttributeUtilities.GetSubmoduleNameWithContainer(controllerInterfaceWithoutPorts);
                    parameters[1] = AttributeUtilities.GetSubmoduleNameWithContainer(m_IOControllerInterface);
                    ReportConsistencyError(locationNavigator, m_IOSystem, checkData, "CC_TAILORING_IOD_TOPOLOGICALLY_REACHABLE_FROM_IOCONTROLLER", parameters);
                }
            }
        }

        /// <summary>
        /// Uses three branches. An I-device with central PDEV is located at its operating mode
        /// menu. A non-PDEV device, or an IE link with assigned head modules, is located at the
        /// controller's first programmable peer port or at the general section. Any other interface
        /// returns without an error.
        /// </summary>
        private void CheckPDEVConsistency(IConfigBase interfaceSubmodule, ICheckConsistencyMethodData checkData)
        {
            ILocationNavigator locationNavigator = null;
            IConfigBase interfaceSubmoduleConfigObject = interfaceSubmodule.ConfigObject as IConfigBase;
            // The navigator is built from the interface's ConfigObject, while the attribute tests
            // use the interface itself.
            if (AttributeUtilities.IsIDevice(interfaceSubmodule) && AttributeUtilities.IsCentralPDEV(interfaceSubmodule))
            {
                locationNavigator = GetOperatingModeMenuLocationNavigator(interfaceSubmoduleConfigObject.HwcnBasicsFacade, interfaceSubmoduleConfigObject);
            }
            else if (!GeneralUtilities.IsPDEVDevice(interfaceSubmodule) || IELinkHasAssignedHeadModules(interfaceSubmodule.ConfigObject.CoreObject))
            {
                // The controller interface of the device decides where the error points; without a
                // controller the general section of the device interface is used.
                ICoreObject controller = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(interfaceSubmodule.ConfigObject.CoreObject);
                if (controller != null)
                {
                    ICoreObject firstProgrammablePeerPort = GetFirstProgrammablePeerPort(controller);
                    if (firstProgrammablePeerPort != null)
                    {
                        locationNavigator = GetProgrammablePeerPortLocationNavigator(controller, firstProgrammablePeerPort);
                    }
                    else
                    {
                        locationNavigator = GetGeneralMenuLocationNavigator(interfaceSubmoduleConfigObject.HwcnBasicsFacade, interfaceSubmoduleConfigObject);
                    }
                }
                else
                {
                    locationNavigator = GetGeneralMenuLocationNavigator(interfaceSubmoduleConfigObject.HwcnBasicsFacade, interfaceSubmoduleConfigObject);
                }
            }
            else
            {
                // Only this branch leaves without reporting: PDEV devices whose IE link has no
                // assigned head modules, and which are not central-PDEV I-devices.
                return;
            }
            // Reached by all three locating branches, so each of them logs the same message key
            // against the IO system.
            RaiseIODevicePDEVAssignedIOControllerError(checkData, locationNavigator);
        }

        /// <summary>
        /// Returns the first port of the controller interface that is enabled as a programmable
        /// peer, in the order the navigation utility yields ports, or null if there is none.
        /// </summary>
        private ICoreObject GetFirstProgrammablePeerPort(ICoreObject controllerInterfaceSubModule)
        {
            ICoreObject firstProgrammablePeerPort = null;
            foreach (ICoreObject port in NavigationUtilities.GetPortModulesCore(controllerInterfaceSubModule))
            {
                if (MachineTailorUtility.IsProgrammablePeerEnabled(port.GetConfigObject()))
                {
                    firstProgrammablePeerPort = port;
                    break;
                }
            }
            return firstProgrammablePeerPort;
        }

        /// <summary>
        /// Points at the general section of the interface in the network view.
        /// </summary>
        private ILocationNavigator GetGeneralMenuLocationNavigator(IHwcnBasicsFacade hwcnBasicsFacade, IConfigBase interfaceSubmodule)
        {
            return hwcnBasicsFacade.CreateLocationNavigator(interfaceSubmodule, "sec_General", "LogicalNet");
        }

        /// <summary>
        /// The section name joins the interface's name extension, the port name and a fixed suffix;
        /// for extension "X1" and port "P2" it becomes "X1_P2sec_PortInterconnectionHeader". An
        /// interface without the attribute gives an empty extension, so the name starts with "_".
        /// </summary>
        private ILocationNavigator GetProgrammablePeerPortLocationNavigator(ICoreObject controllerInterfaceSubModule, ICoreObject portOnControllerProgrammablePeer)
        {
            string sectionName = controllerInterfaceSubModule.GetConfigObject().AttributeAccess.GetAnyAttribute<string>("PnNameExtension", new AttributeAccessCode(), string.Empty) +
                                    "_" + portOnControllerProgrammablePeer.GetName() + "sec_PortInterconnectionHeader";
            return portOnControllerProgrammablePeer.LoadHwcnBasicsFacadeDlc().CreateLocationNavigator(portOnControllerProgrammablePeer.GetConfigObject(), sectionName, "LogicalNet");
        }

        /// <summary>
        /// Logs against the IO system with no message parameters.
        /// </summary>
        private void RaiseIODevicePDEVAssignedIOControllerError(ICheckConsistencyMethodData checkData, ILocationNavigator locationNavigator)
        {
            ReportConsistencyError(locationNavigator, m_IOSystem, checkData, s_CCTailoringIODevicePDEVAssignedIOController);
        }

        /// <summary>
        /// Points at the PROFINET operating mode menu of the interface.
        /// </summary>
        private ILocationNavigator GetOperatingModeMenuLocationNavigator(IHwcnBasicsFacade hwcnBasicsFacade, IConfigBase interfaceSubmodule)
        {
            return hwcnBasicsFacade.CreateLocationNavigator(interfaceSubmodule, "PNOperatingModeMenu", "LogicalNet");
        }

        /// <summary>
        /// The IE link model provider is found through a type attribute that names a DLC. A missing
        /// name, or a loaded DLC that is not an IIELinkModelProvider, yields false.
        /// </summary>
        private bool IELinkHasAssignedHeadModules(ICoreObject interfaceSubmodule)
        {
            bool assignedHeadModules = false;
            string dlcName = GetIELinkModelProviderDlcName(interfaceSubmodule);

            if (dlcName != null)
            {
                IWorkingContext workingContext = GetWorkingContext(interfaceSubmodule);
                IIELinkModelProvider ielinkProvider = LoadDlc(workingContext, dlcName) as IIELinkModelProvider;

                // The null-conditional call and the false default cover a DLC that loaded but is
                // not a provider.
                assignedHeadModules = ielinkProvider?.HasAssignedHeadModules(interfaceSubmodule) ?? false;
            }

            return assignedHeadModules;
        }

        /// <summary>
        /// The direct cast throws if the object's context is not an IDlc.
        /// </summary>
        private IWorkingContext GetWorkingContext(ICoreObject interfaceSubmodule)
        {
            return ((IDlc)interfaceSubmodule.Context).WorkingContext;
        }

        private IDlc LoadDlc(IWorkingContext workingContext, string dlcName)
        {
            return workingContext.DlcManager.Load(dlcName) as IDlc;
        }

        /// <summary>
        /// Returns null when the interface's type does not define the attribute, which skips the
        /// provider lookup.
        /// </summary>
        private string GetIELinkModelProviderDlcName(ICoreObject interfaceSubmodule)
        {
            return interfaceSubmodule.LoadHwcnBasicsFacadeDlc().HwcnMetaService.GetTypeAttribute<string>(interfaceSubmodule, "PnIoIELinkModelProviderName", null);
        }

        /// <summary>
        /// A consistency check that ensures that the given interface of the tailored IO System is no shared device.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface that is to be checked</param>
        /// <param name="checkData">Check Data in which the error will be stored in case of an error</param>
        private void CheckSharedDeviceConsistency(IConfigBase interfaceSubmodule, ICheckConsistencyMethodData checkData)
        {
            // Logs against the interface's own config object rather than the IO system, with the
            // device's name and container as the single message parameter.
            if (SharedDeviceUtility.IsSharedIoDevice(interfaceSubmodule.ConfigObject))
            {
                // Points at the PROFINET I-device communication section of that interface.
                ILocationNavigator pnCommunicationLocation = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateLocationNavigator(interfaceSubmodule, "PnIDeviceCommunication", "LogicalNet");
                ReportConsistencyError(pnCommunicationLocation, interfaceSubmodule.ConfigObject, checkData, "CC_TAILORING_IOSYSTEM_MAY_NOT_CONTAIN_SHAREDDEVICE", new object[] { Common.Utility.GetNameWithContainer(interfaceSubmodule.ConfigObject.CoreObject) });
            }
        }

        /// <summary>
        /// A consistency check that reports an I device controller interface whose PDEV is assigned decentrally.
        /// </summary>
        /// <param name="checkData">Check Data in which the error will be stored in case of an error</param>
        private void CheckIDeviceControllerCentralPDEVConsistency(ICheckConsistencyMethodData checkData)
        {
            // Only a controller interface that is itself an I-device can carry a PDEV assignment;
            // any other controller interface passes.
            if (!AttributeUtilities.IsIDevice(m_IOControllerInterface))
            {
                return;
            }

            // Central PDEV passes; only decentral assignment leads to the report below.
            if (!AttributeUtilities.IsDecentralPDEV(m_IOControllerInterface))
            {
                return;
            }

            // Logs against the controller interface itself, located in the network view.
            ILocationNavigator locationNavigator = m_IOSystem.HwcnBasicsFacade.CreateLocationNavigator(m_IOControllerInterface, null, "LogicalNet");
            ReportConsistencyError(locationNavigator, m_IOControllerInterface, checkData, "CC_TAILORING_IDEVICE_CONTROLLER_PDEV_ASSIGNED_CENTRAL");
        }
        /// <summary>
        /// In case of a coupled IDevice OperatingMode, only one IO System may be tailored/machinetailoring enabled. Otherwise the parameters would not be deterministic.
        /// </summary>
        /// <param name="checkData"></param>
        private void CheckCoupledIDeviceBothIOSystemsTailoredConsistency(ICheckConsistencyMethodData checkData)
        {
            // A fresh access code is passed to the attribute read; its result is not inspected
            // afterwards.
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            // A missing attribute reads as 0 and is cast to the operating mode enum, so it matches
            // the coupled mode only if that member is 0.
            Model.PnIO.PnIoOperationModeValues operatingMode = (Model.PnIO.PnIoOperationModeValues)m_IOControllerInterface.AttributeAccess.
                GetAnyAttribute<uint>("PnIoOperatingMode", attrAccessCode, 0u);
            if (operatingMode != Model.PnIO.PnIoOperationModeValues.IDeviceSameMSButDifferentIOSystem)
            {
                return;
            }

            // In the coupled mode the controller interface is also a device in a second IO system;
            // this finds that other system through the device side.
            ICoreObject ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(m_IOControllerInterface.CoreObject);

            if (ioSystem == null)
            {
                return;
            }

            // The other IO system is wrapped as a config object so the tailoring GUI helpers can
            // inspect it.
            IConfigBase otherIOSystem = m_IOControllerInterface.HwcnBasicsFacade.GetConfigObject(ioSystem);

            // Both helpers are built only to read their flags; passing null as the second argument
            // means no further context is supplied.
            AddressTailorGUICentral addressTailoring = new AddressTailorGUICentral(otherIOSystem, null);
            TailorIOSystemGUI machineTailoring = new TailorIOSystemGUI(otherIOSystem, null);

            // Address tailoring or machine tailoring on the other IO system is enough, since the
            // current one is already being tailored.
            if (addressTailoring.AddressTailoringEnabled || machineTailoring.MachineTailorable)
            {
                ILocationNavigator locationNavigator = m_IOSystem.HwcnBasicsFacade.CreateLocationNavigator(m_IOControllerInterface, null, "Topological");
                ReportConsistencyError(locationNavigator, m_IOControllerInterface, checkData, "CC_TAILORING_COUPLED_IDEVICE_ONLY_ONE_IOSYSTEM_TAILORED");
            }
        }

        /// <summary>
        /// Gets topological islands containing ports grouped by connected ones.
        /// Also gets list of interfaces topologically not connected to ports (IODevice cannot be moved to another IO System without building this port).
        /// </summary>
        /// <param name="ioDevicesOfIOSystem">all io devices</param>
        /// <param name="interfacesWithoutPort">interfaces which are not connected to a port gets returned here</param>
        /// <returns></returns>
        private List<TailoredTopologicalIsland> GetAllTopologicalIslands(IConfigObjectCollection ioDevicesOfIOSystem, out List<IConfigBase> interfacesWithoutPort)
        {
            // A single visited set is shared by all islands, so each interface belongs to at most
            // one island.
            IBaseConfigObjectCollection visitedInterfaces = m_IOSystem.HwcnBasicsFacade.CreateConfigObjectCollection(null, true);
            List<TailoredTopologicalIsland> allIslands = new List<TailoredTopologicalIsland>();
            interfacesWithoutPort = new List<IConfigBase>();
            bool interfaceWithoutPort = false;
            // All interconnected port configs
            foreach (var ioDeviceInterface in ioDevicesOfIOSystem)
            {
                // Each head module's Parent link gives its interface, which is the unit islands
                // are built from.
                IConfigBase intf = ioDeviceInterface.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Parent) as IConfigBase;
                // An interface already reached while building an earlier island is skipped and
                // adds no island of its own.
                if (!visitedInterfaces.Contains(intf))
                {
                    allIslands.Add(GetTopologicalIsland(intf as IConfigObject, visitedInterfaces, out interfaceWithoutPort));
                    if (interfaceWithoutPort)
                    {
                        interfacesWithoutPort.Add(intf);
                    }
                }
            }
            // The controller interface gets its own island only if no device island reached it;
            // otherwise that island already has HasController set.
            if (!visitedInterfaces.Contains(m_IOControllerInterface))
            {
                allIslands.Add(GetTopologicalIsland(m_IOControllerInterface, visitedInterfaces, out interfaceWithoutPort));
                if (interfaceWithoutPort)
                {
                    interfacesWithoutPort.Add(m_IOControllerInterface);
                }
            }
            return allIslands;
        }

        /// <summary>
        /// Grows one island from a starting interface. Its ports seed the island, then every
        /// partner port linked by PortToPorts adds its interface's ports, until no new ports
        /// appear. The island also records whether it holds the controller interface or any
        /// programmable peer port.
        /// </summary>
        private TailoredTopologicalIsland GetTopologicalIsland(IConfigBase currentInterface, IBaseConfigObjectCollection visitedIoDevices, out bool interfaceWithoutPort)
        {
            IConfigBase ioDevice = currentInterface as IConfigBase;
            TailoredTopologicalIsland topologicalIsland = new TailoredTopologicalIsland();
            interfaceWithoutPort = false;
            if (ioDevice != null)
            {
                // This collection also serves as the set of ports already in the island, which
                // stops the walk from adding a port twice.
                IConfigObjectCollection ioDevicePortConfigObjectCollection = ioDevice.GetPortModules();
                // An empty or missing port collection marks the interface as port-less for the
                // caller.
                if (ioDevicePortConfigObjectCollection == null || ioDevicePortConfigObjectCollection.Count == 0)
                {
                    interfaceWithoutPort = true;
                }

                foreach (IConfigBase port in ioDevicePortConfigObjectCollection)
                {
                    if (MachineTailorUtility.IsProgrammablePeerEnabled(port))
                    {
                        topologicalIsland.HasProgrammablePeer = true;
                    }
                    topologicalIsland.AddPort(port);
                }
                // The starting interface may itself be the controller, as when it is the
                // controller's own island.
                if (ioDevice == m_IOControllerInterface)
                {
                    topologicalIsland.HasController = true;
                }

                // Marked before the walk, so interconnections that lead back to the start do not
                // create another island.
                visitedIoDevices.Add(ioDevice);

                // The walk follows Next from the first port. Ports added while walking are visited
                // too as long as they land after the current node, which widens the island to
                // every interface reachable over interconnections.
                var portOfIOSystemWithoutProgrammablePeer = topologicalIsland.PortsOfIsland.First;
                while (portOfIOSystemWithoutProgrammablePeer != null)
                {
                    // A port's interconnection partners come from its PortToPorts links.
                    IConfigObjectCollection partnerPortsOfPortOfIOSystemWithoutProgrammablePeer = portOfIOSystemWithoutProgrammablePeer.Value.LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts);

                    // A port without partners adds nothing; the walk just moves to the next port.
                    if (partnerPortsOfPortOfIOSystemWithoutProgrammablePeer == null || partnerPortsOfPortOfIOSystemWithoutProgrammablePeer.Count == 0)
                    {
                        portOfIOSystemWithoutProgrammablePeer = portOfIOSystemWithoutProgrammablePeer.Next;
                        continue;
                    }
                    foreach (IConfigBase targetportConnectedToCurrentPort in partnerPortsOfPortOfIOSystemWithoutProgrammablePeer)
                    {
                        // The interface that owns the partner port is the next node of the
                        // topology.
                        ICoreObject targetInterface = NavigationUtilities.GetInterfaceOfPort(targetportConnectedToCurrentPort.ConfigObject.CoreObject);
                        IConfigBase ioDeviceOfInterface = ioDevice.HwcnBasicsFacade.GetConfigObject(targetInterface);
                        IConfigBase partnerIORoot = ioDeviceOfInterface as IConfigBase;

                        // Marking the partner interface visited stops GetAllTopologicalIslands
                        // from starting a separate island for it.
                        if (!visitedIoDevices.Contains(partnerIORoot))
                        {
                            visitedIoDevices.Add(partnerIORoot);
                        }
                        // The controller can appear anywhere in the walk, not only at the start.
                        if (ioDeviceOfInterface == m_IOControllerInterface)
                        {
                            topologicalIsland.HasController = true;
                        }

                        //adds all port configurations of the next ioDevice
                        foreach (IConfigBase port in ioDeviceOfInterface.GetPortModules())
                        {
                            // A single programmable peer port on any reached interface flags the
                            // whole island, which the topology check then treats differently.
                            if (MachineTailorUtility.IsProgrammablePeerEnabled(port))
                            {
                                topologicalIsland.HasProgrammablePeer = true;
                            }
                            // Ports already in the island are skipped; once no new port can be
                            // added, the walk ends at the end of the list.
                            if (!((IBaseConfigObjectCollection)ioDevicePortConfigObjectCollection).Contains(port))
                            {
                                ((IBaseConfigObjectCollection)ioDevicePortConfigObjectCollection).Add(port);
                                topologicalIsland.AddPort(port);
                            }
                        }
                    }

                    // Moves on even after adding ports, so newly added ports are visited later in
                    // the same loop.
                    portOfIOSystemWithoutProgrammablePeer = portOfIOSystemWithoutProgrammablePeer.Next;
                }
            }
            return topologicalIsland;
        }

        #endregion

        #region Check 2: IO Controller supports machine tailoring
        /// <summary>
        /// The location navigator and parameters are built on every call but used only when an
        /// error is reported.
        /// </summary>
        private void CheckIOControllerCapability(ICheckConsistencyMethodData checkData)
        {
            object[] parameters = { AttributeUtilities.GetSubmoduleNameWithContainer(m_IOControllerInterface) };
            ILocationNavigator interfaceLocationNavigator = m_IOSystem.HwcnBasicsFacade.CreateLocationNavigator(m_IOControllerInterface, null, "Topological");
            // Reports only when the IO system is marked machine-tailorable but the controller
            // interface does not support machine tailoring as a start object; an IO system that is
            // not tailorable always passes.
            if (MachineTailorUtility.IsIoSystemMachineTailorable(m_IOControllerInterface) && !MachineTailorUtility.IsMachineTailoringSupportedIoControllerInterfaceStartObject(m_IOControllerInterface))
                ReportConsistencyError(interfaceLocationNavigator, m_IOSystem, checkData, "CC_IOC_MACHINETAILORING_ENABLED_FOR_MACHINETAILORABLE_IOSYSTEM", parameters);
        }
        #endregion

        #region Check 3,5: domain

        /// <summary>
        /// Checks a domain of the targeted IO System by controlling if it contains any interfaces that don't have the same IO Controller Name and that are
        /// connected to a different IO Controller meaning they are part of a different IO System. Any of those cases would lead to inconsistencies in the targeted IO System 
        /// after tailoring and is reported as an error.
        /// </summary>
        /// <param name="domain">The domain (Media Redundancy domain or sync domain) to be checked.</param>
        /// <param name="ioControllerInterface">IO Controller interface of the targeted IO System</param>
        /// <param name="checkData">Check Data</param>
        /// <param name="errorMessage">Error Message in case of an error</param>
        /// <param name="locationNavigator">Location of the reported error</param>
        private void CheckDomainConsistency(IConfigBase domain, IConfigBase ioControllerInterface, ICheckConsistencyMethodData checkData, string errorMessage,
            ILocationNavigator locationNavigator)
        {
            // A null domain means the interface belongs to no such domain, so there is nothing to
            // check.
            if (domain != null)
            {
                // Interfaces are compared by the name of the device that owns their controller
                // interface, not by object identity.
                string targetedIOControllerName = NavigationUtilities.GetOwnerOfInterface(ioControllerInterface).ConfigObject.GetName();
                foreach (IConfigBase interfaceOfDomain in domain.LinkAccess.GetObjectCollection((int)DomainData.InterfaceSubmodules))
                {
                    // The targeted controller interface and inactive or non-PROFINET interfaces
                    // are skipped.
                    if (interfaceOfDomain != ioControllerInterface && interfaceOfDomain.IsActiveProfinetInterfaceSubmodule())
                    {
                        string controllerName;
                        // Controller interfaces are branched off first; for an I-device the
                        // relevant controller is the one that controls it as a device.
                        if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceOfDomain.CoreObject))
                        {
                            controllerName = null; // there is no controller for an IO System Interface (IO Controller)
                            if (AttributeUtilities.IsIDevice(interfaceOfDomain))
                            {
                                ICoreObject ioSystemOfIInterface = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceOfDomain.CoreObject);
                                ICoreObject ioController = NavigationUtilities.GetControllerOfDevice(interfaceOfDomain.CoreObject, interfaceOfDomain.HwcnBasicsFacade);
                                if (ioController != null)
                                {
                                    controllerName = NavigationUtilities.GetOwnerOfInterface(ioController).GetName();
                                }
                            }
                            else
                            {
                                ICoreObject ioSystemOfIInterface = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceOfDomain.CoreObject);
                                // A plain controller interface is named by its own owner.
                                controllerName = NavigationUtilities.GetOwnerOfInterface(interfaceOfDomain).GetName();
                            }
                            // An interface whose controller matches the targeted controller passes
                            // and the scan continues.
                            if (targetedIOControllerName == controllerName)
                            {
                                continue;
                            }
                            // A foreign controller is reported only if it has a master system
                            // link. Either way the scan stops at the first mismatching controller
                            // interface.
                            ICoreObject masterSystem = NavigationUtilities.GetIOController(interfaceOfDomain.CoreObject);
                            if (masterSystem?.GetLinkedObject(Model.DeviceItemData.MasterToMastersystem) != null)
                            {
                                ReportConsistencyError(locationNavigator, domain, checkData, errorMessage);
                            }
                            // This return ends the whole domain scan, so later interfaces in the
                            // domain are not checked.
                            return;
                        }
                        // A device interface not assigned to any IO system counts as foreign and
                        // is reported at once.
                        ICoreObject ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceOfDomain.CoreObject);
                        if (ioSystem == null)
                        {
                            ReportConsistencyError(locationNavigator, m_IOSystem, checkData, errorMessage);
                            return;
                        }
                        // Example: targeted controller owned by PLC_1, device in the sync domain
                        // controlled by PLC_2; the names differ, one error is logged and the scan
                        // stops. At most one error is logged per domain.
                        controllerName = NavigationUtilities.GetOwnerOfInterface(NavigationUtilities.GetControllerInterfaceOfDeviceInterface(interfaceOfDomain.CoreObject)).GetName();
                        if (targetedIOControllerName != controllerName)
                        {
                            ReportConsistencyError(locationNavigator, m_IOSystem, checkData, errorMessage);
                            return;
                        }
                    }
                }
            }
        }

        #endregion

        #region Check 6: port

        /// <summary>
        /// A consistency check that ensures that there are no inconsistent connections to the tailored IO System e.g. port interconnection to another IO System
        /// </summary>
        /// <param name="ioControllerInterface">IO Controller interface in context of which the check is running</param>
        /// <param name="ioDevicesOfIOSystem">IO Devices of the tailored IO System</param>
        /// <param name="checkData">CheckData for consistency error message checks</param>
        private void CheckPortConsistency(IConfigBase ioControllerInterface, IConfigObjectCollection ioDevicesOfIOSystem, ICheckConsistencyMethodData checkData)
        {
            // The owner name of the controller interface is the reference every partner port's
            // controller is compared with.
            string controllerName = NavigationUtilities.GetOwnerOfInterface(ioControllerInterface.ConfigObject.CoreObject).GetName();
            foreach (IConfigObject ioDevice in ioDevicesOfIOSystem)
            {
                // Each head module's Parent interface is checked, and the controller interface is
                // checked after all devices.
                CheckPortsOfInterface(ioDevice.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Parent), controllerName, checkData);
            }

            CheckPortsOfInterface(ioControllerInterface, controllerName, checkData);
        }

        /// <summary>
        /// Each programmable-peer port that is also deactivated gets its own error, logged against
        /// the port with its name as the parameter.
        /// </summary>
        private void CheckActivatedProgrammablePeerConsistency(IConfigBase interfaceSubmodule, ICheckConsistencyMethodData checkData)
        {
            foreach(IConfigObject port in NavigationUtilities.GetPortModules(interfaceSubmodule))
            {
                // Only ports enabled as programmable peer are affected; deactivating such a port
                // hides its interconnection settings.
                if(MachineTailorUtility.IsProgrammablePeerEnabled(port) && IsPortDeactivated(port))
                {
                    string portName = port.GetName();
                    // The section name has the same shape as for port interconnections; for
                    // extension "X1" and port "P1" it becomes "X1_P1sec_PortOptionsHeader".
                    string extension = interfaceSubmodule.AttributeAccess.GetAnyAttribute<string>("PnNameExtension", new AttributeAccessCode(), string.Empty);
                    ILocationNavigator interfaceLocationNavigator = GeneralUtilities.GetLocationNavigator(port, "Topological",
                        extension + "_" + portName + "sec_PortOptionsHeader", string.Empty);
                    object[] parameters = { portName };
                    ReportConsistencyError(interfaceLocationNavigator, (IConfigBase)port, checkData, "CC_TAILORING_PROGRAMMABLE_PEER_PORT_DEACTIVATED", parameters);
                }
            }
        }

        /// <summary>
        /// Examines every partner of every port that is not a programmable peer. It logs at most
        /// one error per interface and stops at the first port with a foreign partner.
        /// </summary>
        private void CheckPortsOfInterface(IConfigBase interfaceSubmodule, string ioSystemControllerName, ICheckConsistencyMethodData checkData)
        {
            // A head module without a Parent interface is passed in as null and is skipped.
            if (interfaceSubmodule == null)
            {
                return;
            }
            // Declared outside the port loop; once it is false, the interface is reported and the
            // loop ends.
            bool controllerNameMatches = true;
            foreach (IConfigObject port in interfaceSubmodule.GetPortModules())
            {
                // Programmable peer ports are left out because their partners are checked by the
                // topology check rather than by controller name.
                if (!MachineTailorUtility.IsProgrammablePeerEnabled(port))
                {
                    foreach (IConfigObject partnerPort in port.LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts))
                    {
                        ICoreObject currentInterface = NavigationUtilities.GetInterfaceOfPort(partnerPort.ConfigObject.CoreObject);
                        IConfigBase partnerPortInterfaceConfigObject = NavigationUtilities.GetInterfaceOfPort(partnerPort.ConfigObject) as IConfigBase;
                        // Three cases in order: the partner is an I-device, this interface is an
                        // I-device, or neither is.
                        if (AttributeUtilities.IsIDevice(partnerPortInterfaceConfigObject))
                        {
                            //partner port is an IDevices
                            if (CheckIDeviceInterfaceInSameIOSystem(ioSystemControllerName, partnerPortInterfaceConfigObject))
                            {
                                continue;
                            }
                            controllerNameMatches = false;
                            break;
                        }
                        // Reached only when the partner is not an I-device.
                        if (AttributeUtilities.IsIDevice(interfaceSubmodule))
                        {
                            //self is an IDevice 
                            string partnerControllerName = string.Empty;
                            // If the partner interface is a device interface, its controller's
                            // owner gives the name; an unassigned device leaves the name empty and
                            // fails the check below.
                            if (Utility.IsProfinetDeviceInterfaceSubmodule(currentInterface))
                            {
                                // port of partner are interfaces
                                IConfigObject ioDevicePartner = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(partnerPortInterfaceConfigObject);
                                if (ioDevicePartner != null)
                                {
                                    partnerControllerName =
                                        NavigationUtilities.GetOwnerOfInterface(ioDevicePartner.ConfigObject.ConfigObject).GetName();
                                }
                            }
                            else
                            {
                                // For a partner that is a controller interface, the name of its
                                // container object is used.
                                partnerControllerName =
                                  partnerPortInterfaceConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container).GetName();
                                NavigationUtilities.GetOwnerOfInterface(partnerPortInterfaceConfigObject.CoreObject).GetName();
                            }
                            // An empty partner name always counts as a mismatch.
                            if (!string.IsNullOrEmpty(partnerControllerName) && CheckIDeviceInterfaceInSameIOSystem(partnerControllerName, interfaceSubmodule))
                            {
                                continue;
                            }
                            controllerNameMatches = false;
                            break;
                        }
                        // Both current and partner are non IDevices i.e. IOSystem interfaces
                        ICoreObject partnerIOSystem = Utility.IsProfinetDeviceInterfaceSubmodule(currentInterface) ? 
                            NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(currentInterface) :
                            NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(currentInterface);
                        // Neither side is an I-device: the partner's IO system, taken from its
                        // device or controller side, must be controlled by the same owner.
                        if (!CheckControllerNamesMatch(ioSystemControllerName, partnerIOSystem))
                        {
                            controllerNameMatches = false;
                            break;
                        }
                    }
                    // One error per interface, logged against the IO system and located at that
                    // interface.
                    if (!controllerNameMatches)
                    {
                        ILocationNavigator interfaceLocationNavigator = m_IOSystem.HwcnBasicsFacade.CreateLocationNavigator(interfaceSubmodule, null, "Topological");
                        ReportConsistencyError(interfaceLocationNavigator, m_IOSystem, checkData, "CC_TAILORING_PORTINTERCONNECTION_SAME_IOSYSTEM");
                        // Stops at the first port with a mismatch, so later ports of this
                        // interface are not examined.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses which side of an I-device to compare by its operating mode; an I-device can be a
        /// device in one IO system and a controller of another.
        /// </summary>
        private bool CheckIDeviceInterfaceInSameIOSystem(string ioSystemControllerName, IConfigBase partnerPortInterfaceConfigObject)
        {
            // A missing attribute reads as 0.
            var operatingMode = (PnIoOperatingMode)partnerPortInterfaceConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 0u);
            switch (operatingMode)
            {
                // With a different controller and IO system, either the controller-side IO system
                // or the device-side IO system may match; it fails only if both are missing or
                // both belong to other controllers.
                case PnIoOperatingMode.IDeviceDifferentControllerAndIOSystemOfTheController:
                    ICoreObject partnerIOSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(partnerPortInterfaceConfigObject.CoreObject);
                    ICoreObject partnerIOController = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(partnerPortInterfaceConfigObject.CoreObject);
                    if (partnerIOController == null && partnerIOSystem == null)
                    {
                        return false;
                    }
                    return CheckControllerNamesMatch(ioSystemControllerName, partnerIOController) || CheckControllerNamesMatch(ioSystemControllerName, partnerIOSystem);
                // In this coupled mode only the IO system the I-device controls is compared.
                case PnIoOperatingMode.IDeviceSameMSButDifferentIOSystem:
                    ICoreObject ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(partnerPortInterfaceConfigObject.CoreObject);
                    return CheckControllerNamesMatch(ioSystemControllerName, ioSystem);
                // A plain device, or an I-device in the same controller and IO system, is compared
                // by the IO system it belongs to as a device.
                case PnIoOperatingMode.IODevice:
                case PnIoOperatingMode.IDeviceSameControllerAndIOSystem:
                    ICoreObject singleIOSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(partnerPortInterfaceConfigObject.CoreObject);
                    return CheckControllerNamesMatch(ioSystemControllerName, singleIOSystem);
            }

            // An operating mode not listed above is accepted as belonging to the same IO system.
            return true;
        }

        /// <summary>
        /// Any missing link along the way (IO system, its config object or its controller) counts
        /// as a mismatch, so unassigned objects never match.
        /// </summary>
        private bool CheckControllerNamesMatch(string ioSystemControllerName, ICoreObject ioSystemOfIInterface)
        {
            if (ioSystemOfIInterface == null)
                return false;

            // Converts the core object through the IO system's facade so the PN navigation helper
            // can find the controller.
            IConfigObject ioSystemOfIInterfaceConfigObject = m_IOSystem.HwcnBasicsFacade.GetConfigObject(ioSystemOfIInterface);
            if (ioSystemOfIInterfaceConfigObject == null)
                return false;

            // The controller of the partner's IO system decides the match, compared by its owner's
            // name.
            IConfigBase ioController = PnNavigationUtility.GetControllerOfIOSystem(ioSystemOfIInterfaceConfigObject);
            if (ioController == null)
                return false;
            return ioSystemControllerName == NavigationUtilities.GetOwnerOfInterface(ioController.ConfigObject.CoreObject).GetName();
        }

        #endregion

        #region privates
        /// <summary>
        /// Every error path ends here. The return code is set before logging, so the object is
        /// marked inconsistent even if logging has no effect. Parameters default to null for
        /// messages without placeholders.
        /// </summary>
        private void ReportConsistencyError(ILocationNavigator locationNavigator, IConfigBase consistencyObject, ICheckConsistencyMethodData checkData, string errorMessage, object[] parameters = null)
        {
            // The object given here, not always the IO system, is the one marked inconsistent;
            // callers pass the domain, the interface or a port as fits.
            checkData.SetReturnCode(consistencyObject, ActionReturnCode.Inconsistency);
            MessageCellParameters messageCellParameters = new MessageCellParameters(locationNavigator, parameters);
            // Uses the service id stored by CheckConsistency, so this must run only after that
            // call.
            checkData.Log(consistencyObject, m_FeedbackServiceId, errorMessage, messageCellParameters, null);
        }

        /// <summary>
        /// Builds the navigator for a domain's header in the network view of its subnet.
        /// </summary>
        private ILocationNavigator GetDomainLocationNavigator(IConfigBase domain, string sectionPrefix)
        {
            string domainName = AttributeUtilities.GetName(domain.ConfigObject);
            int numberOfDomain = DomainManagementUtility.GetNumberOfDomain(domain.ConfigObject, domainName);
            // Example: prefix "secSync_" and domain number 2 give "secSync_2_MainHeader".
            string sectionName = string.Format("{0}{1}_MainHeader", sectionPrefix, numberOfDomain.ToString());
            // The navigator is attached to the subnet the domain links to, not to the domain
            // itself.
            IConfigBase subnet = (domain.ConfigObject.LinkAccess.GetLinkedObject((int)DomainData.Subnet) as IConfigBase);
            return GeneralUtilities.GetLocationNavigator(subnet, "LogicalNet", sectionName, string.Empty);
        }

        /// <summary>
        /// Checks if programmable peer port is disabled. If it's disabled, make it inconsistent. (disabled programmable peer ports hide all interconnection configuration under the submodule of the port)
        /// </summary>
        /// <param name="port">Port to check</param>
        /// <returns></returns>
        private bool IsPortDeactivated(IConfigBase port)
        {
            // Reads the port's deactivated flag, with false as the default.
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            return attrAccessCode.IsOkay && port.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", attrAccessCode, false);
        }
        #endregion
    }
}
