using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Grids.Extdata;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.DPSlave;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Desite.DomainGrid;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using System.Collections.Generic;
using System.Linq;
using PnConnectorType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnConnectorType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Holds the methods for special PN and PN-IO navigation tasks.
    /// </summary>
    internal static class PnNavigationUtility
    {
        /// <summary>
        /// Gets the controller of the interface submodule.
        /// </summary>
        /// <param name="interfaceSubmoduleLean">The interface submodule lean.</param>
        /// <returns>The controller of the interface submodule</returns>
        internal static IConfigBase GetControllerInterface(IConfigObject /*DeviceInterfaceSubmodule*/ interfaceSubmoduleLean)
        {
            IConfigBase interfaceOfController = null;
            // Walks the links IODevice connector -> master of the head module -> that master's
            // parent, avoiding a slower lookup of the controller. Only the first connector and the
            // first master are used. If any step yields nothing, the method returns null.
            IConfigObjectCollection connector = interfaceSubmoduleLean.LinkAccess.GetObjects("LinkNavigator", "GetIODeviceConnector");

            if (connector != null && connector.Count > 0)
            {
                // [ilm-159120] Host.GetControllerOfInterface() is extremely slow
                // avoid it by using the following workaround
                // So for first the ioconnector must be given back

                connector = connector[0].LinkAccess.GetObjects("LinkNavigator", "GetMasterOfHeadModule");
                if (connector != null && connector.Count > 0)
                {
                    // Then we have the master of head module, and the ioconnector of the head module

                    // A device can only have one master as ioconnector, so we take it
                    IConfigObject master = connector[0].LinkAccess.ParentObject;
                    if (null != master)
                    {
                        interfaceOfController = master;
                    }
                }
            }

            return interfaceOfController;
        }

        /// <summary>
        /// Gets the modules from interface submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The core object for the interface submodule</param>
        /// <param name="customModuleFilter">An optional custom filter expression for accessible modules.</param>
        /// <returns>list of modules</returns>
        internal static List<ICoreObject> GetModulesFromInterfaceSubmodule(ICoreObject interfaceSubmodule, ILogicalExpression customModuleFilter = null)
        {
            List<ICoreObject> modules = new List<ICoreObject>();

            if (interfaceSubmodule == null)
            {
                return modules;
            }

            ICoreObject station = interfaceSubmodule.GetLinkedObject(DeviceItemData.LogicalContainer);
            if (station == null)
            {
                return modules;
            }

            // The optional filter is applied on top of the modules-of-station relation. A null
            // filter is passed through unchanged.
            ModulesOfStation modulesOfStation = new ModulesOfStation(station);
            modulesOfStation.AddCustomRelatedObjectsFilter(customModuleFilter);
            // Passing false means the result stays unsorted. The callers that need order sort it
            // themselves.
            List<ICoreObject> linkedObjects = GeneralUtilities.GetRuntimeElementsWithBLExtension(station, modulesOfStation, false).ToList();

            return linkedObjects;
        }

        /// <summary>
        /// Gets the modules from interface submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="customModuleFilter">An optional custom filter expression for accessible modules.</param>
        /// <returns>list of modules</returns>
        internal static List<IConfigBase> GetModulesFromInterfaceSubmodule(IConfigBase interfaceSubmodule, ILogicalExpression customModuleFilter = null)
        {
            if (interfaceSubmodule == null)
            {
                return new List<IConfigBase>();
            }

            // Each core object is mapped back to a config object through the facade of the input
            // submodule, so the result lies in the same facade context as the input.
            return GetModulesFromInterfaceSubmodule(interfaceSubmodule.CoreObject,
                                                    customModuleFilter)
                                                    .ConvertAll<IConfigBase>((coreObject => interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(coreObject))).ToList();
        }

        /// <summary>
        /// Navigation from IOSystem to subnet
        /// </summary>
        /// <param name="iosystem">The iosystem relevant object.</param>
        /// <returns>The collected subnet of the given iosystem</returns>
        internal static IConfigBase GetSubnetFromIOSystem(IConfigObject /*DeviceIOSystem*/ iosystem)
        {
            // Get the controller to which the iosystem belongs:
            IConfigBase io_controller = GetControllerOfIOSystem(iosystem);
            if (null == io_controller)
            {
                return null;
            }

            return GetSubnetFromInterfaceSubmodule(io_controller);
        }

        /// <summary>
        /// Navigate from ioControllerLean to iosystem.
        /// </summary>
        /// <param name="ioController">The io controller relevant object.</param>
        /// <returns>The collected io system of the given io controller</returns>
        internal static IConfigBase /*DeviceIOSystem*/ GetIOSystemOfIOController(this IConfigBase /*DeviceInterface*/ ioController)
        {
            if (ioController == null)
            {
                return null;
            }

            return ioController.LinkAccess.GetLinkedObject((int)DeviceItemData.MasterToMastersystem);
        }

        /// <summary>
        /// Compare method for comparison of two modules possibly null
        /// </summary>
        /// <param name="aModule">module a</param>
        /// <param name="bModule">module b</param>
        /// <returns>module comparison result</returns>
        private static int ModuleComparer(IConfigBase aModule, IConfigBase bModule)
        {
            // A null module sorts before any non-null one. Two nulls, or the same reference twice,
            // compare equal.
            if (aModule == bModule)
            {
                return 0;
            }

            if (aModule == null)
            {
                return -1;
            }

            if (bModule == null)
            {
                return 1;
            }

            // Non-null modules are ordered by position number. For example, positions 4 and 2
            // order the second module first.
            int posA = AttributeUtilities.GetPositionNumber(aModule);
            int posB = AttributeUtilities.GetPositionNumber(bModule);

            return posA.CompareTo(posB);
        }

        /// <summary>
        /// Get the Modules of interface (interfaceSubmod) sorted by the slotnumber (PositionNumber)
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <returns>The modules of the interface submodule in a sorted list</returns>
        internal static IList<IConfigBase> GetModulesSorted(IConfigObject deviceInterfaceSubmodule,
                                                            ILogicalExpression customModuleFilter = null)
        {
            return Basics.Utilities.SortingUtility.SortElementsByCriteria(GetModulesFromInterfaceSubmodule(deviceInterfaceSubmodule as IConfigBase,
                                                                                                           customModuleFilter),
                                                                           AttributeUtilities.GetPositionNumber).ToList();
        }

        /// <summary>
        /// Gets the modules of interface submodule.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <returns>the modules sorted</returns>
        internal static IList<ICoreObject> GetModulesSortedCore(ICoreObject deviceInterfaceSubmodule,
                                                                ILogicalExpression customModuleFilter = null)
        {
            List<ICoreObject> moduleCores = GetModulesFromInterfaceSubmodule(deviceInterfaceSubmodule,
                                                                             customModuleFilter);

            // Keyed by position number, so two modules with the same position number would make
            // Add throw rather than silently drop one. Values come out in ascending position
            // order.
            SortedDictionary<int, ICoreObject> sortedModules = new SortedDictionary<int, ICoreObject>();
            foreach (ICoreObject moduleCore in moduleCores)
            {
                // sorted via NEW order number
                int orderNumberInStation = AttributeUtilities.GetPositionNumber(moduleCore);
                sortedModules.Add(orderNumberInStation, moduleCore);
            }

            return sortedModules.Values.ToList();
        }

        /// <summary>
        /// Navigate from ioSystemLean to io controller
        /// </summary>
        /// <param name="ioSystem">The ioSystem relevant object.</param>
        /// <returns>The io controller of the given io system</returns>
        internal static IConfigBase /*DeviceInterfaceSubmodule*/ GetControllerOfIOSystem(IConfigBase /*DeviceInterface*/ ioSystem)
        {
            if (ioSystem == null)
            {
                return null;
            }

            // get io controller (shortcut as not all input-masks will show compact mode result
            // as a master can only have one masterToMastersystem to an iosystem each side we can use this shortcut)
            IConfigBase ioController = NavigationUtilities.GetMasterOfMasterSystem(ioSystem);

            if (ioController == null)
            {
                return null;
            }

            // convert directly to host
            return ioController.LinkAccess.ParentObject;
        }

        /// <summary>
        /// Gets the modules or submodules of central station, where submodules are those modules that don't have submodules.
        /// </summary>
        /// <param name="centralStation">The central station.</param>
        /// <returns>All modules or submodules sorted by slot number</returns>
        public static IEnumerable<ICoreObject> GetModulesOrSubmodulesOfCentralStation(ICoreObject centralStation)
        {
            if (centralStation == null)
            {
                throw new System.ArgumentNullException("centralStation");
            }

            // A station without a rack, or a rack whose module collection is null, yields an empty
            // sequence instead of throwing.
            IConfigObject rack = NavigationUtilities.GetRack(centralStation.GetConfigObject());
            if (rack == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }

            IConfigObjectCollection trueModules = NavigationUtilities.GetModulesOfRack(rack, true);
            if (trueModules == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }

            List<ICoreObject> modulesOrSubmodules = new List<ICoreObject>();

            IHwcnBasicsFacade service = ((IDlc)centralStation.Context).WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;

            foreach (IConfigObject module in trueModules)
            {
                List<ICoreObject> submodules = NavigationUtilities.GetSubModulesSorted(module.ConfigObject.CoreObject);
                // A non-CPU module without submodules is returned as itself. A CPU is never added
                // as a whole; only its qualifying submodules are.
                if (submodules.Count == 0 && !DeviceItemType.IsCpu(module))
                {
                    // there are no submodules
                    modulesOrSubmodules.Add(module.ConfigObject.CoreObject);
                    continue;
                }

                foreach (ICoreObject submodule in submodules)
                {
                    AttributeAccessCode code = new AttributeAccessCode();
                    // The attribute value is ignored. The read only serves to test, through the
                    // access code, whether the submodule has the ClockSyncMode attribute at all.
                    service.GetConfigObject(submodule).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.ClockSyncMode, code, false);
                    Subtype type = Subtype.Get(submodule);
                    // Under a CPU, a submodule is skipped when it lacks ClockSyncMode or when it
                    // is both IM and Submodule. Submodules of other modules are always added.
                    if (DeviceItemType.IsCpu(module) && (!code.IsOkay || (type.IM && type.Submodule)))
                    {
                        continue;
                    }
                    modulesOrSubmodules.Add(submodule);
                }
            }

            return modulesOrSubmodules.AsEnumerable();
        }

        /// <summary>
        /// Navigate from a module to its sub modules
        /// </summary>
        /// <param name="module">module</param>
        /// <param name="isSorted">specifies if the resulting list should be sorted or not</param>
        /// <returns>Sub modules in list or empty list if no sub modules.</returns>
        internal static IList<ICoreObject> GetSubmodules(this ICoreObject module, bool isSorted)
        {
            List<ICoreObject> submodules = new List<ICoreObject>();
            if (module == null)
            {
                return submodules;
            }

            SubmodulesOfModule submodulesOfModule = new SubmodulesOfModule(module);
            List<ICoreObject> linkedObjects = GeneralUtilities.GetRuntimeElementsWithBLExtension(module, submodulesOfModule, isSorted).ToList();

            return linkedObjects;
        }

        /// <summary>
        /// Navigate from a module to its sub modules
        /// </summary>
        /// <param name="module">module</param>
        /// <param name="isSorted">specifies if the resulting list should be sorted or not</param>
        /// <returns>Sub modules in list or empty list if no sub modules.</returns>
        internal static IList<IConfigBase> GetSubmodules(IConfigBase module, bool isSorted)
        {
            // This relies on the core overload returning a List. The conversion uses the facade of
            // the input module. A null module would throw here instead of giving an empty list.
            return (GetSubmodules(module.CoreObject, isSorted) as List<ICoreObject>).ConvertAll<IConfigBase>((x => module.HwcnBasicsFacade.GetConfigObject(x)));
        }

        /// <summary>
        /// Get the relevant connector of the master interface or io device interface depending on the pn-connector type
        /// </summary>
        /// <param name="methodData">methodData</param>
        /// <returns>io-connector or io-device</returns>
        internal static IConfigBase GetIOSystemConnector(IMethodData methodData)
        {
            // A missing parameter falls back to the default connector type. Any type other than
            // ioCtrl or ioDevice yields null.
            PnConnectorType connectionType = Utility.GetParameter(methodData, AttributeNames.PnConnectorType, default(PnConnectorType));

            switch (connectionType)
            {
                case PnConnectorType.ioCtrl:
                    return NavigationUtilities.GetIOController(methodData.ConfigObject);

                case PnConnectorType.ioDevice:
                    return NavigationUtilities.GetIODevice(methodData.ConfigObject);
            }

            return null;
        }

        /// <summary>
        /// Get the module of a module port
        /// </summary>
        /// <param name="port">port</param>
        /// <returns>module / null</returns>
        internal static IConfigBase GetMediaModuleOfPort(IConfigBase port)
        {
            if (port == null)
            {
                return null;
            }

            if (!DeviceItemType.IsPort(port))
            {
                return null;
            }

            // The container counts only when it is a module. A port directly under an interface
            // submodule therefore yields null.
            IConfigBase module = port.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            if ((null == module) || !DeviceItemType.IsModule(module))
            {
                return null;
            }

            return module;
        }

        /// <summary>
        /// Get the head device of an interface submodule
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <returns>head device / null</returns>
        internal static IConfigBase GetHeadDeviceOfInterface(this IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return null;
            }

            if (!DeviceItemType.IsInterfaceSubmodule(interfaceSubmodule))
            {
                return null;
            }

            return interfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
        }

        internal static IConfigBase GetPortBySubslotNumber(IConfigObject deviceInterfaceSubmodule, int slotNumber, int subslotNumber)
        {
            // Subslot 0 never matches a port, so the method returns early without scanning.
            if (0 == subslotNumber)
            {
                // slot number is invalid for port
                return null;
            }

            IConfigObjectCollection portModules = NavigationUtilities.GetPortModules(deviceInterfaceSubmodule);
            if (null == portModules)
            {
                return null;
            }

            foreach (IConfigObject portModule in portModules)
            {
                IConfigBase mediaModuleOfPort = GetMediaModuleOfPort(portModule);
                // A value of -1 means the port has no media module, or the media module has no
                // position number. Such ports are matched on subslot alone, whatever the requested
                // slot is.
                int mediaModulePos = -1;
                if (null != mediaModuleOfPort)
                {
                    mediaModulePos = mediaModuleOfPort.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber, new AttributeAccessCode(), -1);
                }
                // slot number of port itself is not relevant (station and device differ)
                if (-1 == mediaModulePos || mediaModulePos == slotNumber)
                {
                    // A port without a subslot attribute reads as 0, and 0 was already rejected as
                    // a search value, so such a port never matches. The first port that matches is
                    // returned.
                    int subslotNumberOfPort = portModule.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnSubslotNumber, new AttributeAccessCode(), 0);
                    if (subslotNumberOfPort == subslotNumber)
                    {
                        return portModule.ConfigObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieve the modules from a list of core objects and sort them sorted
        /// </summary>
        /// <param name="moduleCores"> the module core objects</param>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule</param>
        /// <returns> sorted Modules</returns>
        internal static IList<IConfigBase> GetModulesFromCoreObjectsSorted(this IList<ICoreObject> moduleCores,
                                                                           IConfigBase deviceInterfaceSubmodule)
        {
            if (null == moduleCores || null == deviceInterfaceSubmodule)
            {
                return new List<IConfigBase>();
            }

            // Config objects are resolved through the facade of the given interface submodule and
            // then ordered by position number, with any null entries first.
            List<IConfigBase> modules = new List<IConfigBase>(moduleCores.Select(coreObj => deviceInterfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(coreObj)));

            // sort list sorted
            modules.Sort(ModuleComparer);

            return modules;
        }

        /// <summary>
        /// Get the submodules of a module sorted by the OrderNumberInStation attribute
        /// </summary>
        /// <param name="module">A module of a station.</param>
        /// <returns>List of the submodules, empty list if no submodules are available</returns>
        internal static IList<IConfigBase> GetSubmodulesSorted(this IConfigBase module)
        {
            return GetSubmodules(module, true);
        }

        /// <summary>
        /// Get the submodules of a module sorted by the OrderNumberInStation attribute
        /// </summary>
        /// <param name="module">A module of a station.</param>
        /// <returns>List of the submodules, empty list if no submodules are available</returns>
        internal static IList<ICoreObject> GetSubmodulesSorted(ICoreObject module)
        {
            return GetSubmodules(module, true);
        }

        /// <summary>
        /// Get the head submodules of a module sorted by the OrderNumberInStation attribute
        /// </summary>
        /// <param name="module">A module of a station.</param>
        /// <returns>List of the submodules, empty list if no submodules are available</returns>
        internal static IList<IConfigBase> GetHeadSubmodulesSorted(this IConfigBase module)
        {
            List<IConfigBase> submodules = new List<IConfigBase>();
            if (module == null)
            {
                return submodules;
            }

            SubmodulesOfModule submodulesOfModule = new SubmodulesOfModule(module.CoreObject);
            List<IConfigBase> allSubmodules = GeneralUtilities.GetRuntimeElementsWithBLExtension(module.CoreObject, submodulesOfModule, true)
                .ToList().ConvertAll<IConfigBase>((x => module.HwcnBasicsFacade.GetConfigObject(x)));

            if (allSubmodules == null)
            {
                return submodules;
            }

            List<IConfigBase> lstSubSubModule = new List<IConfigBase>();
            foreach (IConfigBase subModule in allSubmodules)
            {
                // Items without an object type, or whose device type cannot be determined, are
                // skipped.
                if (subModule.ConfigObject.ConfigObjectType == null)
                {
                    continue;
                }

                DeviceItemType deviceType = DeviceItemType.Get(subModule, 0);
                if (deviceType == null)
                {
                    continue;
                }

                // if interface submodule add it
                if (deviceType.InterfaceSubmodule)
                {
                    // An interface submodule contributes only when it is a PDEV device. It is
                    // added itself only if it is also a submodule, and its ports are collected
                    // separately.
                    if (GeneralUtilities.IsPDEVDevice(subModule))
                    {
                        if (deviceType.Submodule)
                        {
                            submodules.Add(subModule);
                        }
                        IConfigObjectCollection elements = ((IConfigObject)subModule.AcfManager).LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements);
                        if (null != elements)
                        {
                            foreach (IConfigBase port in elements)
                            {
                                if (port.ConfigObject.ConfigObjectType != null && DeviceItemType.IsPort(port))
                                {
                                    //determine list of PN ports
                                    lstSubSubModule.Add(port);
                                }
                            }
                        }
                        //PN ports will be sorted and added to module list after sorting of the list
                    }
                }

                else
                {
                    if (deviceType.Submodule)
                    {
                        submodules.Add(subModule);
                    }
                }
            }

            //sort the submodules based on the positions
            submodules.Sort(ModuleComparer);

            //sort the subsubmodule based on the positions
            lstSubSubModule.Sort(ModuleComparer);
            submodules.AddRange(lstSubSubModule);

            return submodules;
        }

        /// <summary>
        /// Navigate from the interfaceSubmodLean to the referring subnet object (networkObject)
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <returns>subnet / null</returns>
        internal static IConfigBase GetSubnetFromInterfaceSubmodule(this IConfigBase interfaceSubmodule)
        {
            IConfigBase pnNode = GetPNNode(interfaceSubmodule);
            if (null == pnNode)
            {
                return null;
            }

            // Navigation goes through the PN node of the interface, not the interface itself. An
            // interface without a PN node yields null.
            int attribIndex = (int)NodeData.Subnet;

            return pnNode.LinkAccess.GetLinkedObject(attribIndex);
        }

        /// <summary>
        /// Navigate from an io device lean to iosystem lean
        /// </summary>
        /// <param name="ioDevice">The ioDevice relevant object.</param>
        /// <returns>The iosystem of the given io device</returns>
        internal static IConfigBase /*DeviceIOSystem*/ GetIOSystemOfIODevice(this IConfigBase /*DeviceInterface*/ ioDevice)
        {
            if (ioDevice == null)
            {
                return null;
            }

            return ioDevice.LinkAccess.GetLinkedObject((int)DeviceItemData.HeadModuleToMastersystem);
        }

        /// <summary>
        /// Get the head device of an interface submodule
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <returns>head device / null</returns>
        internal static ICoreObject GetHeadDeviceOfInterface(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return null;
            }

            if (!DeviceItemType.IsInterfaceSubmodule(interfaceSubmodule))
            {
                return null;
            }

            return NavigationUtilities.GetOwnerOfInterface(interfaceSubmodule);
        }

        /// <summary>
        /// Navigate from the pnNodeCarrierLean to the referring subnet object (networkObject)
        /// </summary>
        /// <param name="nodeCarrier">pn node carrier</param>
        /// <returns>subnet / null</returns>
        internal static IConfigBase GetSubnetFromNodeCarrier(IConfigObject nodeCarrier)
        {
            if (nodeCarrier == null)
            {
                return null;
            }

            IConfigObjectCollection pnNodes = nodeCarrier.LinkAccess.GetObjectCollection((int)NodeData.InRelations.DeviceItemNodes);

            if ((pnNodes == null) || (pnNodes.Count < 1))
            {
                return null;
            }

            // Only the first node in the carrier's node collection is consulted. Any further nodes
            // are ignored.
            return pnNodes[0].LinkAccess.GetLinkedObject((int)NodeData.Subnet);
        }

        internal static IConfigBase GetInterfaceOfMasterFromIODeviceInterfaceSubmodule(IConfigBase deviceInterfaceSubmodule)
        {
            IConfigObject ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(deviceInterfaceSubmodule);

            if (null == ioSystem)
            {
                return null;
            }

            return GetControllerOfIOSystem(ioSystem);
        }

        /// <summary>
        /// Determines all <see cref="PNInterface"/>s that are connected directly to the context interface and indirect via the inner station interconnection.
        /// </summary>
        /// <param name="pnInterface">The context interface</param>
        /// <returns>List of accessible interfaces</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers")]
        internal static ICollection<ITypedModelObjectPNInterface> GetAccessiblePortInterconnectedIterfaces(ITypedModelObjectPNInterface pnInterface)
        {
            if (pnInterface == null)
            {
                throw new System.ArgumentNullException("pnInterface");
            }

            // Worklist for a breadth-style closure over port interconnections: the key is a
            // reached interface, and the flag records whether its direct neighbours have already
            // been expanded. A mutable reference wrapper is used so the flag can be flipped while
            // the dictionary is being enumerated; replacing the dictionary entry there would
            // invalidate the enumerator.
            Dictionary<ITypedModelObjectPNInterface, BoolValue> interfaces = new Dictionary<ITypedModelObjectPNInterface, BoolValue>();
            interfaces[pnInterface] = new BoolValue(false);
            // The loop ends only when a full pass adds no new key. With N reachable interfaces it
            // runs at most N passes, because each pass either adds at least one key or stops.
            bool ready = false;
            do
            {
                // This method is based on the assumption, that a connection between a port and an internal port is always bidirectional ( b<->c, c<->b).
                ICollection<ITypedModelObjectPNInterface> diffInterfaces = new List<ITypedModelObjectPNInterface>();
                foreach (KeyValuePair<ITypedModelObjectPNInterface, BoolValue> interfaceOpenWrapper in interfaces)
                {
                    if (!interfaceOpenWrapper.Value.Value)
                    {
                        // The flag is set before expanding, so each interface is expanded exactly
                        // once even if it shows up again later as someone else's neighbour.
                        interfaceOpenWrapper.Value.Value = true;

                        foreach (ITypedModelObjectPNInterface interfaceOpen in GetDirectlyConnectedInterfaces(interfaceOpenWrapper.Key))
                        {
                            // The start interface is filtered out here as well as by the
                            // ContainsKey check below. Duplicates within one pass are dropped so
                            // each one is added once.
                            if (!diffInterfaces.Contains(interfaceOpen) && pnInterface != interfaceOpen)
                            {
                                diffInterfaces.Add(interfaceOpen);
                            }
                        }
                    }
                }

                // finish if at the last iteration no new interfaces were added
                ready = true;
                foreach (ITypedModelObjectPNInterface diffInterface in diffInterfaces)
                {
                    if (!interfaces.ContainsKey(diffInterface))
                    {
                        ready = false;
                        interfaces[diffInterface] = new BoolValue(false);
                    }
                }
            }
            while (!ready);

            // The result contains the start interface itself plus every interface reachable
            // through any chain of directly connected interfaces.
            return interfaces.Keys;
        }

        /// <summary>
        /// Determins the directly connected <see cref="PNInterface "/>s 
        /// </summary>
        /// <param name="pnInterface">  </param>
        /// <returns>List of interconnected interfaces</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers")]
        internal static ICollection<ITypedModelObjectPNInterface> GetDirectlyConnectedInterfaces(ITypedModelObjectPNInterface pnInterface)
        {
            if (pnInterface == null)
            {
                throw new System.ArgumentNullException("pnInterface");
            }
            // A HashSet is used so that a partner interface reached through several of its ports
            // is returned only once.
            ICollection<ITypedModelObjectPNInterface> connectedInterfaces = new HashSet<ITypedModelObjectPNInterface>();
            foreach (Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port.ITypedModelObjectPNPort port in pnInterface.PNPorts)
            {
                // A null PortToPorts collection is treated as a port with no partners rather than
                // causing a failure.
                foreach (Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port.ITypedModelObjectPNPort partnerPort in port.PortToPorts ?? Enumerable.Empty<Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port.ITypedModelObjectPNPort>())
                {
                    // A partner only counts as connected when both interfaces have a sync domain
                    // and the two sync domains share the same CoreID. A port link that crosses a
                    // sync domain boundary, or an interface with no sync domain, ends the
                    // traversal there.
                    if (pnInterface.SyncDomain != null && partnerPort.PNInterface.SyncDomain != null && pnInterface.SyncDomain.CoreID == partnerPort.PNInterface.SyncDomain.CoreID)
                    {
                        connectedInterfaces.Add(partnerPort.PNInterface);
                    }
                }
            }

            return connectedInterfaces;
        }

        /// <summary>
        /// Determines all <see cref="PNInterface"/>s that are connected directly to the context interface and indirect via the inner station interconnection.
        /// </summary>
        /// <param name="pnInterface">The context interface (<see cref="TypedModelObjectPNPort.PNInterface"/>)</param>
        /// <returns>List of accessible interfaces</returns>
        internal static ICollection<IConfigBase> GetAccessiblePortInterconnectedIterfaces(IConfigBase pnInterface)
        {
            if (pnInterface == null)
            {
                throw new System.ArgumentNullException("pnInterface");
            }

            // The typed wrapper is disposed when the block exits. The results are projected to
            // ConfigObject and materialized with ToList before that happens, so no lazy query runs
            // against a disposed wrapper.
            using (Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface.ITypedModelObjectPNInterface pnIf = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(pnInterface.CoreObject, pnInterface.HwcnBasicsFacade))
            {
                return GetAccessiblePortInterconnectedIterfaces(pnIf).Select((pnIfTyped) => (IConfigBase)pnIfTyped.ConfigObject).ToList();
            }
        }

        /// <summary>
        /// Get the device submodules that are directly connected through the port modules.
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <returns>list of device submodules</returns>
        internal static List<IConfigBase> GetDirectlyConnectedDeviceSubmodules(IConfigBase interfaceSubmodule)
        {
            List<IConfigBase> connectedSubmodules = new List<IConfigBase>();

            foreach (object /*IDisplayableObject*/portModLean in NavigationUtilities.GetPortModules(interfaceSubmodule))
            {
                IList<IConfigBase> partnerPorts = Utility.GetPartnerPorts((IConfigObject)portModLean);

                foreach (IConfigBase partnerPort in partnerPorts)
                {
                    IConfigBase ownerSubmod = partnerPort.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.Interface);

                    // The starting interface itself and interfaces already collected are excluded,
                    // so each partner submodule appears once even if it is reached through several
                    // ports.
                    if (null != ownerSubmod && !ownerSubmod.Equals(interfaceSubmodule))
                    {
                        //Avoid duplicates
                        if (!connectedSubmodules.Contains(ownerSubmod))
                        {
                            // check if interface submodule is profinet interface (not for AS-I etc.)
                            if (Utility.IsProfinetDeviceInterfaceSubmodule(ownerSubmod))
                            {
                                connectedSubmodules.Add(ownerSubmod);
                            }
                        }
                    }
                }
            }

            return connectedSubmodules;
        }

        internal static List<IConfigBase> GetVirtPnSubmoduleOfVirtPnModule(IConfigBase virtualPnModule)
        {
            if (virtualPnModule == null)
            {
                return new List<IConfigBase>();
            }

            IConfigObjectCollection virtualSubmodules = virtualPnModule.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);
            if (null == virtualSubmodules || (0 == virtualSubmodules.Count))
            {
                return new List<IConfigBase>();
            }

            // Capacity 2 matches the most entries this method returns in the shown case: both
            // virtual submodules in I-device mode 3.
            List<IConfigBase> virtualUserInterfaceSubmodules = new List<IConfigBase>(2);

            //in local Mode3 (I-device) there are two virtual submodules, however only the second one is to seen in the graph
            if (((null != virtualPnModule.LinkAccess.ParentObject) &&
                (null != virtualPnModule.LinkAccess.ParentObject.LinkAccess.ParentObject)) &&
                virtualPnModule.LinkAccess.ParentObject.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIDeviceModus3, new AttributeAccessCode(), false))
            {
                virtualUserInterfaceSubmodules.AddRange(virtualSubmodules.Cast<IConfigBase>());
                return virtualUserInterfaceSubmodules;
            }

            virtualUserInterfaceSubmodules.Add(virtualSubmodules[0]);
            return virtualUserInterfaceSubmodules;
        }

        /// <summary>
        /// Determines a virtual module by its addressmapping number within a virtual device.
        /// </summary>
        /// <param name="virtualDevice">The virtual device which contains the virtual module</param>
        /// <param name="addressMappingNumber">The address mapping number of the virtual module that should be determined</param>
        /// <returns>If the determination succeeded the module, if not null is given back</returns>
        internal static IConfigBase GetVirtualModule(this IConfigBase virtualDevice, int addressMappingNumber, bool isReverseDirectionVirtualModule)
        {
            IConfigBase virtualModule = GetVirtualModule(virtualDevice, addressMappingNumber);

            if (virtualModule == null)
            {
                return null;
            }

            if (!isReverseDirectionVirtualModule)
            {
                return virtualModule;
            }

            // For the reverse-direction variant, the module qualifies only if its first virtual
            // submodule carries the reverse-direction flag. A module without submodules yields
            // null.
            IConfigObjectCollection virtualSubmodules = virtualModule.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);
            if (null == virtualSubmodules || 0 == virtualSubmodules.Count)
            {
                return null;
            }

            if (virtualSubmodules[0].AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIsReverseDirectionVirtualSubmodule, new AttributeAccessCode(), false))
            {
                return virtualModule.ConfigObject;
            }

            return null;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Determines a virtual submodule by its addressmapping numbers within a virtual device
        /// </summary>
        /// <param name="virtualDevice">The virtual device which contains the virtual submodule</param>
        /// <param name="virtualModulePositionNumber">The position number of the virtual module that should be determined</param>
        /// <param name="virtualSubmodulePositionNumber">The position number of the virtual submodule that should be determined</param>
        /// <returns>If the determination succeeded the module, if not null is given back</returns>
        internal static IConfigBase GetVirtualSubmodule(IConfigBase virtualDevice,
                                                               int virtualModulePositionNumber,
                                                               int virtualSubmodulePositionNumber,
                                                               bool isReverseDirectionVirtualSubmodule)
        {
            IConfigBase ret = null;
            AttributeAccessCode code = new AttributeAccessCode();

            IConfigObjectCollection virtualSubmodules
                = GetVirtualModule(virtualDevice, virtualModulePositionNumber, false)?.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);

            if (null != virtualSubmodules)
            {
                foreach (IConfigObject virtualSubmodule in virtualSubmodules)
                {
                    // access<bool> mustn't be called with the same code. Everytime a successfull call is done it must be reseted
                    code.Reset();

                    // The submodule position is compared against the address mapping number, not a
                    // position attribute. Only the first submodule that matches both the number
                    // and the direction flag is returned.
                    if (PnAttributeUtility.GetAddressMappingNumber(virtualSubmodule.ConfigObject) == virtualSubmodulePositionNumber)
                    {
                        code.Reset();

                        if (virtualSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIsReverseDirectionVirtualSubmodule, code, false) == isReverseDirectionVirtualSubmodule)
                        {
                            ret = virtualSubmodule.ConfigObject;
                            break;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Get the interface submodule of a head module
        /// </summary>
        /// <param name="headModule">head module</param>
        /// <returns>interface submodule / null</returns>
        internal static IConfigBase GetInterfaceSubmodule(IConfigBase headModule)
        {
            IConfigBase interfaceSubmodule = null;

            // Only the first interface found through local interface navigation is used. If there
            // is none, the result is null.
            ICoreObject intface = headModule.HwcnBasicsFacade.LinkNavigator.GetObjects(headModule.CoreObject, "LinkNavigator", "GetInterfacesLocalExt").Cast<ICoreObject>().FirstOrDefault();

            if (intface != null)
            {
                interfaceSubmodule = headModule.HwcnBasicsFacade.GetConfigObject(intface);
            }

            return interfaceSubmodule;
        }

        /// <summary>
        /// Determine the DeviceInterfaceSubmodule given by a virtual DeviceItem (recursive)
        /// </summary>
        /// <param name="virtualDeviceItem">virtualDeviceItem</param>
        /// <returns>DeviceInterfaceSubmodule relative to the given virtualDeviceItem</returns>
        internal static IConfigBase GetDeviceInterfaceSubmoduleOfVirtualDeviceItem(IConfigBase virtualDeviceItem)
        {
            if (virtualDeviceItem == null)
            {
                return null;
            }

            IConfigBase deviceInterfaceSubmodule = null;

            // Non-virtual items give null. Virtual modules and submodules climb through their
            // parents until a virtual slave is reached, which resolves to its ISlave link or else
            // to its own parent.
            if (DeviceItemType.IsVirtual(virtualDeviceItem))
            {
                if (DeviceItemType.IsVirtualSlave(virtualDeviceItem))
                {
                    //slaves
                    deviceInterfaceSubmodule = virtualDeviceItem.LinkAccess.GetLinkedObject((int)DeviceItemData.ISlave);
                    if (null == deviceInterfaceSubmodule)
                    {
                        deviceInterfaceSubmodule = virtualDeviceItem.LinkAccess.ParentObject;
                    }
                }
                else if (DeviceItemType.IsModule(virtualDeviceItem) || DeviceItemType.IsSubModule(virtualDeviceItem))
                {
                    //modules und submodules
                    deviceInterfaceSubmodule = GetDeviceInterfaceSubmoduleOfVirtualDeviceItem(virtualDeviceItem.LinkAccess.ParentObject);
                }
            }

            return deviceInterfaceSubmodule;
        }

        internal static bool TryFetchInterfaceSubmodule(ICoreObject port, out ICoreObject interfaceSubmodule)
        {
            // A port at the parking place has no interface, so the method fails immediately with a
            // null out value.
            if (GeneralUtilities.IsAtParkingPlace(port))
            {
                interfaceSubmodule = null;
                return false;
            }

            // First try to get the parent.
            // This is only successful if the naming convention is maintained.
            interfaceSubmodule = port.GetParent();
            if (DeviceItemType.IsInterfaceSubmodule(interfaceSubmodule))
            {
                return true;
            }

            // If we are in the "SmartLabs-mode" this doesn't work, so use the owner device to determine the interface submodule
            ICoreObject headModule = port.GetLinkedObject(BaseDeviceItemData.LogicalContainer);
            // The fallback takes the first PROFINET-type interface submodule found under any head
            // module, CP or CPU of the port's logical container. A null container yields false.
            interfaceSubmodule = GetFirstProfinetInterfaceOfStation(headModule);
            return interfaceSubmodule != null;
        }

        private static ICoreObject GetFirstProfinetInterfaceOfStation(ICoreObject station)
        {
            using (ICoreObjectCollection deviceItems = station?.GetLinkedObjects(DeviceItemData.DeviceItems, GetLinkedObjectsFlags.ActiveAndReadable))
            {
                if (deviceItems == null) return null;
                foreach (ICoreObject deviceItem in deviceItems)
                {
                    ICoreObject interfaceObject = null;
                    DeviceItemType deviceItemType = DeviceItemType.Get(deviceItem);
                    // Only head modules, CPs and CPUs are searched for interfaces. Device items of
                    // other types are skipped.
                    if (deviceItemType.Headmodule || deviceItemType.Cp || deviceItemType.Cpu)
                    {
                        using (ICoreObjectCollection elements = deviceItem.GetLinkedObjects(DeviceItemData.Elements, GetLinkedObjectsFlags.ActiveAndReadable))
                        {
                            foreach (ICoreObject element in elements)
                            {
                                if (DeviceItemType.IsInterfaceSubmodule(element))
                                {
                                    // this end manager module has the given submodule as interface
                                    interfaceObject = element;
                                    break;
                                }
                            }
                        }
                    }
                    if (interfaceObject != null)
                    {
                        return interfaceObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get the OpnModuleInterfacePn instance of the given module
        /// </summary>
        /// <param name="module">module who has the interface</param>
        /// <returns>IOpnModuleInterfacePn instance or null</returns>
        internal static IConfigBase GetPNNode(IConfigBase module)
        {
            if (module == null)
            {
                return null;
            }

            IConfigObjectCollection nodes = module.LinkAccess.GetObjectCollection((int)NodeData.InRelations.DeviceItemNodes);

            //only for PN interface submodule (maybe a module)
            // OpnModuleInterface has a node now too, but without any links
            // the follwing two lines decides which of the nodes is OpnModuleInterfacePn (other possibilities are CP D or OpnModuleInterfacePnHD)

            if (nodes == null)
            {
                return null;
            }
            else
            {
                foreach (IConfigObject node in nodes)
                {
                    // A node without a NodeType attribute reads as -1 and never matches. The first
                    // node of type 3 is returned.
                    int nodeType = node.AttributeAccess.GetAnyAttribute<int>(AttributeNames.NodeType, new AttributeAccessCode(), -1);
                    //nodeType == 3 is OpnModuleInterfacePn
                    if (nodeType == 3)
                    {
                        return node.ConfigObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This method gets the virtual module of given VirtualProfinetDevice with the given address mapping number
        /// </summary>
        /// <param name="virtualDevice">virtual device</param>
        /// <param name="addressMappingNumber">address mapping number</param>
        /// <returns>virtual module / null</returns>
        internal static IConfigBase GetVirtualModule(this IConfigBase virtualDevice, int addressMappingNumber)
        {
            if (virtualDevice == null)
            {
                return null;
            }

            List<IConfigObject> virtualModules = NavigationUtilities.GetVirtualModules(virtualDevice);
            // The first virtual module whose address mapping number matches is returned. If none
            // matches, the result is null.
            foreach (IConfigObject virtModule in virtualModules)
            {
                if (PnAttributeUtility.GetAddressMappingNumber(virtModule.ConfigObject) == addressMappingNumber)
                {
                    return virtModule.ConfigObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Determines the partner device of the <see cref="IConfigObject"/>.
        /// If this <see cref="IConfigObject"/> is a interface submodule of a controller the which is
        /// connected to a device returns the controllers device.
        /// If this <see cref="IConfigObject"/> is an interface submodule of a device the controller
        /// will be returned
        /// </summary>
        /// <param name="interfaceSubmodule">interfaceSubmodule</param>
        /// <returns>the device</returns>
        internal static List<IConfigObject> GetDeviceObjectsOfInterfaceSubmodule(IConfigBase interfaceSubmodule)
        {
            List<IConfigObject> devices = new List<IConfigObject>();

            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            // A controller that is also an I-device returns its IO devices. Any other controller
            // returns its local virtual devices. A device interface returns its IO devices. An
            // interface that is neither gives an empty list.
            if (AttributeUtilities.IsControllerInterfaceSubmodule(interfaceSubmodule))
            {
                // controller
                if (AttributeUtilities.IsIDevice(interfaceSubmodule))
                {
                    devices = NavigationUtilities.GetIODevices(interfaceSubmodule);
                }
                else
                {
                    foreach (IConfigBase localVirtualDevice in PnDxUtility.GetLocalVirtualDevices(interfaceSubmodule.ConfigObject))
                    {
                        devices.Add(localVirtualDevice.ConfigObject);
                    }
                }
            }
            else if (AttributeUtilities.IsDeviceInterfaceSubmodule(interfaceSubmodule))
            {
                // device
                devices = NavigationUtilities.GetIODevices(interfaceSubmodule);
            }

            return devices;
        }

        internal class BoolValue
        {
            public BoolValue(bool value)
            {
                Value = value;
            }
            public bool Value;
        }
    }
}
