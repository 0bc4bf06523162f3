/*
 * Reads, writes and checks the shared-access assignment of the device items of an IO device: head
 * modules, modules, submodules, subsubmodules and PDEV interface and port submodules. SharedAccess
 * marks an item as not assigned to the current controller, and NotSharedAccess marks it as
 * assigned. Reads go through the private SharedAccessor, which either returns the stored
 * SharedIoAssignment attribute or, when scoped, asks whether the item is assigned to a given
 * scope. Writes enter through SetAccess, which routes integrated shareable devices to a per-item
 * handler and all other devices through SetAccessNonIntegrated into SetModuleAccess. The
 * consistency checks log messages based on these queries, and all state lives in the attributes of
 * the model objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.ConsistencyCheck;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Factory;
using LinkNavigator = Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using RTClassBLPCheck = Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.PnIrtIFDecentralBLC.RTClassBLPCheck;
using IsochronActivatedBLPCheck = Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.PnIsochronBaseBLC.IsochronActivatedBLPCheck;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces;
using EngineeringSystemState = Siemens.Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.PnPnCoupler;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Static helpers, several of them extension methods on ICoreObject. They work only on the
    /// model objects passed in, reading results from and writing them to those objects' attributes
    /// and links.
    /// </summary>
    internal static class SharedDeviceUtility
    {
        #region internal methods

        /// <summary>
        /// Scans the head module's logically dependent items and stops at the first one the
        /// accessor reports as SharedAccess, which is what counts as not assigned here. A head
        /// module without shared-device support yields false without reading any item, and so does
        /// a head module with no dependent items. The accessor decides whether the stored attribute
        /// or the assignment to a scope is consulted.
        /// </summary>
        private static bool DoHasNotAssignedSubmodule(
            ICoreObject headmodule, SharedAccessor sharedAccessor)
        {
            if (headmodule == null)
            {
                throw new ArgumentNullException(nameof(headmodule));
            }

            var hasNotAssignedSubmodule = false;
            if (!IsSharedDeviceSupported(headmodule))
            {
                return false;
            }

            foreach (ICoreObject submodule in
                     headmodule.GetLinkedObjects(DeviceItemBaseData.LogicallyDependentItems))
            {
                if (sharedAccessor.DoGetSharedIoAssignmentValue(submodule) ==
                    SharedIoAssignment.SharedAccess)
                {
                    hasNotAssignedSubmodule = true;
                    break;
                }
            }

            return hasNotAssignedSubmodule;
        }

        /// <summary>
        /// Scoped entry point. The accessor is built from the given scope and the head module, so a
        /// dependent item counts as not assigned when it is not assigned to that scope, whatever
        /// its stored attribute says.
        /// </summary>
        internal static bool HasNotAssignedSubmodule(ICoreObject headmodule,
                                                     ICoreObject scope)
        {
            if (headmodule == null)
            {
                throw new ArgumentNullException(nameof(headmodule));
            }

            return DoHasNotAssignedSubmodule(
                headmodule, SharedAccessor.Create(useScope: true, scope, headmodule));
        }

        /// <summary>
        /// Walks the modules in order and returns the first head module or module that contains a
        /// NotSharedAccess submodule; the module itself is returned, not the submodule found. A
        /// head module without shared-device support ends the search at once and is returned as is.
        /// When nothing matches, the result is null, because each failed FindSubModule search
        /// leaves deviceItem null. Entries must be IConfigObject, or the foreach cast throws.
        /// </summary>
        internal static ICoreObject GetFirstNotSharedModule(IList<object> modules)
        {
            if (modules == null)
            {
                throw new ArgumentNullException(nameof(modules));
            }

            var deviceItem = default(ICoreObject);
            var notAssignedSubmoduleFound = false;
            foreach (IConfigObject configObject in modules)
            {
                var coreObject = configObject.ConfigObject.CoreObject;
                if (DeviceItemType.IsHeadmodule(coreObject))
                {
                    if (!IsSharedDeviceSupported(coreObject))
                    {
                        deviceItem = coreObject;
                        break;
                    }

                    // Searches this head module's subtree without a scope. On success the module,
                    // not the found submodule, is returned below.
                    notAssignedSubmoduleFound = FindSubModule(
                        coreObject, SharedIoAssignment.NotSharedAccess,
                        configObject.ConfigObject.HwcnBasicsFacade, out deviceItem);
                }
                else if (DeviceItemType.IsModule(configObject))
                {
                    notAssignedSubmoduleFound = FindSubModule(
                        coreObject, SharedIoAssignment.NotSharedAccess,
                        configObject.ConfigObject.HwcnBasicsFacade, out deviceItem);
                }

                if (notAssignedSubmoduleFound)
                {
                    return coreObject;
                }
            }

            return deviceItem;
        }

        /// <summary>
        /// Asks whether any module of the device holding headModule contains a NotSharedAccess
        /// submodule. The default of true is returned when the device's module list is null or
        /// empty. It is also reported for a module that is a head module without shared-device
        /// support, or that is neither a head module nor a module, so such devices count as having
        /// an assigned submodule.
        /// </summary>
        private static bool HasSubmoduleAssignedInsideProject(
            ICoreObject headModule, IHwcnBasicsFacade facade)
        {
            if (headModule == null)
            {
                throw new ArgumentNullException(nameof(headModule));
            }

            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }

            return HasSharedAssignment(headModule, SharedIoAssignment.NotSharedAccess,
                                       defaultValue: true, facade);
        }

        /// <summary>
        /// The device counts as shared when either test below succeeds. The outside-project test
        /// runs first, and the PISD use-case test runs only when it fails.
        /// </summary>
        internal static bool IsSharedIoDevice(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // to support interface placed on non-branched Siemens IO-Device.
            if (HasSubmoduleAssignedOutsideProject(
                    interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade))
                return true;

            // needs by ProjectIntegrated SharedDevice.
            if (ProjectIntegratedSharedDeviceService.IsPisdUseCase(interfaceSubmodule))
                return true;

            return false;
        }

        /// <summary>
        /// True when any module of the device containing the interface submodule holds a
        /// SharedAccess submodule, so the whole device is searched, not only the interface's own
        /// head module. A null or empty module list, and modules that cannot be searched, fall back
        /// to false.
        /// </summary>
        internal static bool HasSubmoduleAssignedOutsideProject(
            ICoreObject interfaceSubmodule, IHwcnBasicsFacade facade)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }

            return HasSharedAssignment(interfaceSubmodule, SharedIoAssignment.SharedAccess,
                                       defaultValue: false, facade);
        }

        /// <summary>
        /// First checks the interface's parent, its head module, for a SharedAccess submodule. Only
        /// if none is found does it check the submodules of the virtual IDevice reached from the
        /// interface. Unlike HasSubmoduleAssignedOutsideProject, this looks at one head module
        /// rather than every module of the device.
        /// </summary>
        internal static bool HasPnPnCouplerSubmodulesAssignedOutsideProject(
            IConfigObject interfaceSubmodule, IHwcnBasicsFacade facade)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }

            var hasSharedSubmodule = HasSharedAssignmentUnderOneHeadModule(
                interfaceSubmodule.ConfigObject.CoreObject.GetParent(),
                SharedIoAssignment.SharedAccess, defaultValue: false, facade);

            if (!hasSharedSubmodule)
                hasSharedSubmodule = HasVirtualModuleWithGivenAssignment(interfaceSubmodule,
                                                                         SharedIoAssignment.SharedAccess);

            return hasSharedSubmodule;
        }

        /// <summary>
        /// Scoped search of the module's subtree for a SharedAccess item; the found item is
        /// discarded. SharedAccess here means the item is not assigned to scope. PDEV submodules
        /// whose parameterization is disallowed are not counted as matches.
        /// </summary>
        internal static bool IsSharedSubmoduleExist(
            ICoreObject module, IHwcnBasicsFacade facade, ICoreObject scope)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }

            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }

            return FindSubModule(module, SharedIoAssignment.SharedAccess,
                                 facade, out _, scope);
        }

        /// <summary>
        /// Returns false for null instead of throwing. Any other item is first resolved to its head
        /// module, so a module or submodule answers for its whole head module by that head module's
        /// unscoped shared access.
        /// </summary>
        internal static bool IsHeadModuleShared(ICoreObject headmodule)
        {
            if (headmodule == null)
            {
                return false;
            }

            // Get the headmodule of the module.
            var module = DeviceItemType.IsHeadmodule(headmodule)
                             ? headmodule
                             : NavigationUtilities.GetHeadmodule(headmodule);
            // An item from which no head module can be reached is treated as not shared.
            if (module == null)
            {
                return false;
            }

            return GetSharedAccess(module) == SharedIoAssignment.SharedAccess;
        }

        internal static bool IsPDEVSubmodule(ICoreObject submodule, IHwcnBasicsFacade facade)
        {
            if (submodule == null)
            {
                throw new ArgumentNullException(nameof(submodule));
            }

            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }

            var isPdevSubmodule = false;

            // The subslot numbers of 0x8000 to 0x9002 belong to the PDEV.
            var subModuleDeviceItemType = DeviceItemType.Get(submodule);
            // Both type tests must pass: the item has to be an interface submodule or a port, and
            // also a submodule, port submodule or subsubmodule. Anything else is rejected before
            // any attribute is read.
            if (!subModuleDeviceItemType.InterfaceSubmodule && !subModuleDeviceItemType.Port)
                return false;

            if (!subModuleDeviceItemType.Submodule && !subModuleDeviceItemType.PortSubmodule &&
                !subModuleDeviceItemType.SubSubmodule)
                return false;

            var submoduleConfigObject = facade.GetConfigObject(submodule);

            var defaultAccessCode = new AttributeAccessCode();
            // A missing PnSubslotNumber reads as 0, which lies below the range and therefore means
            // not PDEV. Example: 0x8001 is inside the inclusive range and gives true, while 0x9003
            // gives false.
            var pnSubslotNum = submoduleConfigObject.AttributeAccess.GetAnyAttribute<int>(
                "PnSubslotNumber", defaultAccessCode, 0);
            if (pnSubslotNum >= 0x8000 && pnSubslotNum <= 0x9002)
                isPdevSubmodule = true;
            return isPdevSubmodule;
        }

        /// <summary>
        /// Returns the device's configured AR count only when all of these hold: the device
        /// interface reports a non-zero PnIoNumberOfAR, and the controller interface supports
        /// shared-device assignment. In addition, the device interface, judged with the
        /// controller's device as scope, must be assigned to it, and its head device must be a head
        /// module with shared-device support. Any failed condition yields 0. Example: 2 ARs, a
        /// capable controller and an assigned interface give 2.
        /// </summary>
        internal static uint GetNumberOfARs(
            IConfigBase controllerInterfaceSubmodule, IConfigBase deviceInterfaceSubmodule)
        {
            if (controllerInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(controllerInterfaceSubmodule));
            }

            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(deviceInterfaceSubmodule));
            }

            var defaultAccessCode = new AttributeAccessCode();
            var numberOfARs = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(
                "PnIoNumberOfAR", defaultAccessCode, 0u);
            // The value is unsigned, so this test is true only for 0.
            if (numberOfARs <= 0u)
            {
                return 0u;
            }

            var sharedDeviceEnabled= controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(
                "PnIoSharedDeviceAssignmentSupp",
                defaultAccessCode, false);
            if (!sharedDeviceEnabled)
            {
                return 0u;
            }

            var device = NavigationUtilities.GetDevice(controllerInterfaceSubmodule.ConfigObject.CoreObject);
            // The scoped overload compares against the controller's device, so NotSharedAccess
            // here means the device interface is assigned to that controller.
            if (GetSharedAccess(deviceInterfaceSubmodule.ConfigObject.CoreObject, device) ==
                SharedIoAssignment.NotSharedAccess)
            {
                var headModule = PnNavigationUtility.GetHeadDeviceOfInterface(
                    deviceInterfaceSubmodule.ConfigObject.CoreObject);
                if (headModule != null && DeviceItemType.IsHeadmodule(headModule) &&
                    IsSharedDeviceSupported(headModule))
                {
                    return numberOfARs;
                }
            }

            return 0u;
        }

        /// <summary>
        /// Counts the ARs beyond the first. Integrated shareable devices take the use-case-based
        /// count from their shared-device info, and all others read PnIoNumberOfAR with a default
        /// of 1. Only a count above 1 on an item with shared-device support gives a result.
        /// Example: 3 gives 2, while 1 or a missing attribute gives 0.
        /// </summary>
        internal static uint GetNumberOfARs(IConfigBase controllerInterfaceSubmodule)
        {
            if (controllerInterfaceSubmodule == null)
                throw new ArgumentNullException(nameof(controllerInterfaceSubmodule));

            var defaultAccessCode = new AttributeAccessCode();
            var sharedDeviceInfo =  IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(controllerInterfaceSubmodule.ConfigObject.CoreObject);
            var numberOfARs = sharedDeviceInfo.IsIntegratedShareableDevice
                                  ? sharedDeviceInfo.PnIoNumberOfARBasedOnUseCase
                                  : controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(
                                      "PnIoNumberOfAR", defaultAccessCode,
                                      1u);
            if (numberOfARs > 1u && IsSharedDeviceSupported(controllerInterfaceSubmodule.ConfigObject.CoreObject))
            {
                return numberOfARs - 1;
            }

            return 0u;
        }

        /// <summary>
        /// Extension method that is true only for a PDEV submodule whose
        /// PnParameterizationDisallowed attribute is set; the attribute defaults to false.
        /// IsPDEVSubmodule throws on a null object or facade before the attribute is read.
        /// </summary>
        internal static bool IsParametrizationDisallowed(this ICoreObject sharedObject, IHwcnBasicsFacade facade)
        {
            return IsPDEVSubmodule(sharedObject, facade) &&
                   facade.GetConfigObject(sharedObject).AttributeAccess.GetAnyAttribute(
                                                                     "PnParameterizationDisallowed", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Collects the module's Elements links and drops the items
        /// DeviceItemFeature.IsEsObjectOnly reports. The list is materialized inside the using
        /// block because the linked collection is disposed when the block ends. With isSorted the
        /// result is ordered by position number; otherwise link order is kept.
        /// </summary>
        internal static List<ICoreObject> GetSubmodules(ICoreObject module, bool isSorted = false)
        {
            List<ICoreObject> modules;
            using (var submodules = module.GetLinkedObjects(DeviceItemData.Elements))
            {
                modules = submodules.Cast<ICoreObject>()
                                    .Where(submodule => !DeviceItemFeature.IsEsObjectOnly(submodule))
                                    .ToList();
            }
            if (isSorted)
                modules.Sort((submodule1, submodule2) => AttributeUtilities.GetPositionNumber(submodule1)
                                                                           .CompareTo(
                                                                                 AttributeUtilities
                                                                                    .GetPositionNumber(
                                                                                           submodule2)));
            return modules;
        }

        /// <summary>
        /// Checks if the module is disabled.
        /// </summary>
        /// <param name="module">The module to check</param>
        /// <param name="facade"></param>
        /// <param name="submodules">
        /// The submodules of the module. If they are null then the submodules are not counted.
        /// </param>
        /// <returns>True if module is disabled</returns>
        internal static bool IsModuleDisabled(
            ICoreObject module, IHwcnBasicsFacade facade, IEnumerable<ICoreObject> submodules = null)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }

            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }

            var deviceItemType = DeviceItemType.Get(module);
            var submoduleCount = 0;
            var hasAssignedSubmodule = false;

            // The access code counts, not the value read: headmoduleSharedIoAssignment is true
            // whenever the module carries a SharedIoAssignment attribute at all, whatever its
            // value.
            var headmoduleSharedIoAssignment = module.GetAttributeFast(
                "SharedIoAssignment", typeof(IPersistentExpandoData), out uint result,
                (uint)SharedIoAssignment.NotSharedAccess, true) == CoreAttributeAccess.AccessCode.Okay;

            // With submodules null this loop is skipped, so a head module then has a count of 0
            // and is reported disabled. Only non-PDEV submodules of a head module are counted. The
            // attribute check stops once one submodule carries the attribute, while counting
            // continues.
            if (submodules != null)
            {
                foreach (var submodule in submodules)
                {
                    if (deviceItemType.Headmodule && !IsPDEVSubmodule(submodule, facade))
                    {
                        submoduleCount++;
                    }

                    if (hasAssignedSubmodule)
                    {
                        continue;
                    }

                    if (submodule.GetAttributeFast(
                            "SharedIoAssignment", typeof(IPersistentExpandoData), out uint _,
                            (uint)SharedIoAssignment.NotSharedAccess, true) == CoreAttributeAccess.AccessCode.Okay)
                    {
                        hasAssignedSubmodule = true;
                    }
                }
            }

            // && binds tighter than ||, so the module is disabled in three cases: it is a head
            // module with no counted submodule; neither it nor any submodule carries the
            // attribute; or it is a PDEV submodule with parameterization disallowed. Example: a
            // head module whose only submodules are PDEV ports counts 0 and is disabled.
            if (deviceItemType.Headmodule && submoduleCount == 0 || !headmoduleSharedIoAssignment && !hasAssignedSubmodule ||
                IsParametrizationDisallowed(module, facade))
                return true;

            return false;
        }

        #endregion internal static methods

        #region private static methods

        /// <summary>
        /// Derives one assignment for any device item. A head module without shared-device support
        /// is NotSharedAccess outright. A head module follows its head submodule if one sits on an
        /// invisible position; otherwise it is SharedAccess when it has submodules and none of the
        /// non-interface ones is NotSharedAccess. A module follows its single submodule, or is
        /// SharedAccess when several submodules are all non-NotSharedAccess, and otherwise uses its
        /// own value. Submodules and subsubmodules report their own value, and everything else is
        /// NotSharedAccess.
        /// </summary>
        private static SharedIoAssignment DoGetSharedAccess(
            ICoreObject sharedObject, bool useScope, ICoreObject scope = null)
        {
            if (sharedObject == null)
            {
                throw new ArgumentNullException(nameof(sharedObject));
            }

            var deviceItemType = DeviceItemType.Get(sharedObject);

            if (deviceItemType.Headmodule && !IsSharedDeviceSupported(sharedObject))
            {
                return SharedIoAssignment.NotSharedAccess; // The "SharedIoAssignment" not supported.
                                                           // In this case it is NotShared.
            }

            var sharedAccessor = SharedAccessor.Create(useScope, scope, sharedObject);

            var submodules = GetSubmodules(sharedObject);

            // Lazy keeps the submodule scan from running on paths that return before needing it,
            // such as a head module with a head submodule or a module with exactly one submodule.
            // The scan runs at most once per call.
            var allSubmodulesAssignedChecked = new Lazy<bool>(() =>
            {
                return DoHasAssignedSubmodule(sharedObject, submodules,
                                              out _, sharedAccessor);
            });

            if (deviceItemType.Headmodule)
            {
                var sharedSubmodule = GetHeadSubmodule(sharedObject, submodules);
                if (sharedSubmodule != null)
                {
                    return sharedAccessor.DoGetSharedIoAssignmentValue(sharedSubmodule);
                }
                else if (submodules.Any() && !allSubmodulesAssignedChecked.Value)
                {
                    // Example: a head module with no head submodule, one SharedAccess submodule
                    // and an interface submodule gives SharedAccess, because the scan skips
                    // interface submodules. A head module with no submodules, or with a
                    // NotSharedAccess one, drops to the final NotSharedAccess.
                    return SharedIoAssignment.SharedAccess;
                }
            }
            else if (deviceItemType.Module)
            {
                // Example: a module with three submodules that are all SharedAccess gives
                // SharedAccess. If one of them is NotSharedAccess, the module's own attribute
                // decides, as it also does for a module without submodules.
                if (submodules.Count() == 1)
                {
                    return sharedAccessor.DoGetSharedIoAssignmentValue(submodules.First());
                }
                else if (submodules.Count() > 1 && !allSubmodulesAssignedChecked.Value)
                {
                    return SharedIoAssignment.SharedAccess;
                }

                return sharedAccessor.DoGetSharedIoAssignmentValue(sharedObject);
            }
            else if (
                deviceItemType.Submodule ||
                deviceItemType.SubSubmodule)
            {
                return sharedAccessor.DoGetSharedIoAssignmentValue(sharedObject);
            }

            return SharedIoAssignment.NotSharedAccess;
        }

        /// <summary>
        /// Unscoped: the result rests on the stored SharedIoAssignment attributes of the item and
        /// its submodules.
        /// </summary>
        internal static SharedIoAssignment GetSharedAccess(this ICoreObject sharedObject)
        {
            if (sharedObject == null)
            {
                throw new ArgumentNullException(nameof(sharedObject));
            }

            return DoGetSharedAccess(sharedObject, useScope: false, scope: null);
        }

        /// <summary>
        /// Scoped: each item is judged by whether it is assigned to scope, so NotSharedAccess means
        /// assigned to scope and SharedAccess means not assigned to it.
        /// </summary>
        internal static SharedIoAssignment GetSharedAccess(this ICoreObject sharedObject, ICoreObject scope)
        {
            if (sharedObject == null)
            {
                throw new ArgumentNullException(nameof(sharedObject));
            }

            return DoGetSharedAccess(sharedObject, useScope: true, scope);
        }
        
        /// <summary>
        /// Delegates the write to the handler that the PISD factory builds for this item type, PDEV
        /// flag and propagation flags. Without a handler it returns false and changes nothing.
        /// After the handler has run, the sync domains of the item's local interfaces are
        /// invalidated and then new AR UUIDs are generated, whatever the handler reported. The
        /// return value is the handler's result.
        /// </summary>
        internal static bool SetAccessIntegrated(
            ICoreObject sharedObject,
            SharedIoAssignment assignmentValue,
            bool isModuleHandled,
            bool isPropagateActivated,
            IHwcnBasicsFacade basicsFacade,
            ObjectId iodeviceConnectorId)
        {
            if (sharedObject == null)
            {
                throw new ArgumentNullException(nameof(sharedObject));
            }
            
            if (basicsFacade == null)
            {
                throw new ArgumentNullException(nameof(basicsFacade));
            }
            
            var isSetAccess = true;
            var isPdev = IsPDEVSubmodule(sharedObject, basicsFacade);
            var deviceItemType = DeviceItemType.Get(sharedObject);

            var pisdHandler = ((IPISDDeviceItemHandlerFactory)new PISDDeviceItemHandlerFactory()).Create(sharedObject, deviceItemType, isPdev, isModuleHandled, isPropagateActivated);
            if (pisdHandler == null)
                return false;

            isSetAccess &= pisdHandler.SetAssignment(assignmentValue, iodeviceConnectorId);
            InvalidateAffectedSyncDomains(sharedObject, basicsFacade);
            GenerateNewPnArUuid(sharedObject, basicsFacade); // rewire with a new PnArUuid.
            return isSetAccess;
        }

        /// <summary>
        /// Regenerates the AR UUID on each local interface of the first head module the link
        /// navigator finds for the item. An item without a head module, or a head module without
        /// local interfaces, leaves everything unchanged.
        /// </summary>
        private static void GenerateNewPnArUuid(ICoreObject sharedObject, IHwcnBasicsFacade basicsFacade)
        {
            var headModules = basicsFacade.LinkNavigator.GetObjects(
                sharedObject, LinkNavigator.LinkNavigator.LinkNavigatorNamespace,
                "GetHeadModulesOfDeviceItem");
            if (headModules == null || headModules.Count == 0)
                return;

            var localInterfaces = basicsFacade.LinkNavigator.GetObjects(
                headModules[0],
                LinkNavigator.LinkNavigator.LinkNavigatorNamespace,
                "GetInterfacesLocalExt");
            if (localInterfaces == null)
                return;

            foreach (ICoreObject localInterface in localInterfaces)
            {
                SdbUtility.GenerateNewPnArUuid(basicsFacade.GetConfigObject(localInterface));
            }
        }

        /// <summary>
        /// For each local interface of the item that is a PN interface submodule, raises the SLC
        /// counters of the address containers in that interface's sync domain. Interfaces outside
        /// any sync domain are skipped.
        /// </summary>
        private static void InvalidateAffectedSyncDomains(ICoreObject sharedObject, IHwcnBasicsFacade facade)
        {
            foreach (var interfaceSubmodule in facade.LinkNavigator.GetObjects(
                                                         sharedObject, LinkNavigator.LinkNavigator.LinkNavigatorNamespace,
                                                         "GetInterfacesLocalExt")
                                                     .Cast<ICoreObject>()
                                                     .Where(i => facade.GetConfigObject(i).IsPnInterfaceSubmodule()))
            {
                var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(facade, interfaceSubmodule);
                if (syncDomain != null)
                {
                    facade.GetConfigObject(syncDomain).IncreaseSLCCountersOfAddressContainersInSyncDomain();
                }
            }
        }

        /// <summary>
        /// Reads the assignment through the same PISD handler factory as SetAccessIntegrated, with
        /// both the module-handled and propagation flags false and a facade loaded from the object
        /// itself. Unknown is returned when no handler exists for the item or the handler returns
        /// null.
        /// </summary>
        internal static SharedAccessResult GetAccessIntegrated(ICoreObject sharedObject)
        {
            if (sharedObject == null)
            {
                throw new ArgumentNullException(nameof(sharedObject));
            }
            
            var deviceItemType = DeviceItemType.Get(sharedObject);
            var isPdev = IsPDEVSubmodule(sharedObject, facade:sharedObject.LoadHwcnBasicsFacadeDlc());
            var pisdHandler = ((IPISDDeviceItemHandlerFactory)new PISDDeviceItemHandlerFactory()).Create(sharedObject, deviceItemType, isPdev, false, false);
            return pisdHandler?.GetAssignment() ?? SharedAccessResult.Unknown;
        }
        
        /// <summary>
        /// Resets every module of the rack holding deviceModule to NotSharedAccess through
        /// SetAccess, with propagation on and module-handled off. GetRack must find a rack, because
        /// its result is dereferenced.
        /// </summary>
        internal static void SetDeviceSharedAccess(IConfigObject deviceModule)
        {
            var rack = NavigationUtilities.GetRack(deviceModule);
            foreach (ICoreObject module in NavigationUtilities.GetModulesOfRack(rack.ConfigObject.CoreObject))
            {
                SetAccess(module, SharedIoAssignment.NotSharedAccess, false, true,
                          deviceModule.ConfigObject.HwcnBasicsFacade);
            }
        }

        /// <summary>
        /// Chooses the write path: items of an integrated shareable device go through
        /// SetAccessIntegrated, and all others through SetAccessNonIntegrated. The integrated path
        /// also receives a connector id. It stays ObjectId.Null unless the value is NotSharedAccess
        /// and the device's default IODevice connector is assigned, in which case that connector's
        /// id is passed.
        /// </summary>
        internal static void SetAccess(
            ICoreObject sharedObject, SharedIoAssignment assignmentValue, bool isModuleHandled,
            bool isPropagateActivated, IHwcnBasicsFacade basicsFacade)
        {
            if (sharedObject == null)
            {
                throw new ArgumentNullException(nameof(sharedObject));
            }

            if (basicsFacade == null)
            {
                throw new ArgumentNullException(nameof(basicsFacade));
            }

            var sharedAccessInfo = IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(sharedObject);
            if (sharedAccessInfo.SharedDeviceInfo.IsIntegratedShareableDevice)
            {
                var defaultIoDeviceConnectorId = ObjectId.Null;
                
                // Get default IODeviceConnector value to assign. 
                if (assignmentValue == SharedIoAssignment.NotSharedAccess)
                {
                    // The as-cast yields null for shared-device info that does not implement the
                    // internal interface, and then no default connector is passed.
                    var sharedDeviceInfoInternal = sharedAccessInfo.SharedDeviceInfo as ISharedDeviceInfoInternal;
                    if (sharedDeviceInfoInternal != null && IntegratedSharedIAndIoDeviceService.IsConnectorAssigned(sharedDeviceInfoInternal.DefaultIODeviceConnector.CoreObject))
                    {
                        defaultIoDeviceConnectorId = sharedDeviceInfoInternal.DefaultIODeviceConnector.CoreObject.Id;
                    }
                }
                
                SetAccessIntegrated(sharedObject, assignmentValue, isModuleHandled, isPropagateActivated, basicsFacade, defaultIoDeviceConnectorId);
            }
            else
            {
                SetAccessNonIntegrated(sharedObject, assignmentValue, isModuleHandled, isPropagateActivated, basicsFacade);
            }
        }

        /// <summary>
        /// Sets the value of the SharedIoAssignment attribute (see attribute).
        /// </summary>
        /// <param name="sharedObject"></param>
        /// <param name="assignmentValue"></param>
        /// <param name="isModuleHandled">
        ///                               If this function was called from the module itself,
        ///                               then this value must be true otherwise the module is
        ///                               also handled recursively. Is needed for propagate assignment
        ///                               to head module.
        /// </param>
        /// <param name="isPropagateActivated">
        ///                                    if propagate set to false, means set assignment silently,
        ///                                    not propagate check of compile to related object, like ar relation
        ///                                    for head module.
        /// </param>
        /// <param name="basicsFacade"></param>
        private static void SetAccessNonIntegrated(
            ICoreObject sharedObject, SharedIoAssignment assignmentValue,
            bool isModuleHandled, bool isPropagateActivated, IHwcnBasicsFacade basicsFacade)
        {
            // Any one of the three migration or transfer flags is enough. It suppresses the tag
            // and address updates inside SetModuleAccess, while the attribute itself is still
            // written.
            var isMigrationImport = (basicsFacade.EngineeringSystemState &
                                     (EngineeringSystemState.MigratorProject |
                                      EngineeringSystemState.TransferingIODevice |
                                      EngineeringSystemState.TransferingLogicalNet)) != 0;

            string deactivateFastStartUpModuleName = string.Empty;
            var deviceItemType = DeviceItemType.Get(sharedObject);
            var isPdev = IsPDEVSubmodule(sharedObject, basicsFacade);
            // Fast startup is switched off only when a PDEV item becomes SharedAccess. The
            // affected container's name is kept so that a single message can be logged at the end.
            var deactivateFastStartUp = assignmentValue == SharedIoAssignment.SharedAccess && isPdev;
            // Collects the interface submodules whose sync-domain counters are raised after the
            // write. The PDEV branches fill it, and the other branches leave it to the fallback
            // further down.
            List<ICoreObject> subnetList = new List<ICoreObject>();
            // PDEV interface submodule: the interface itself is written, and its port modules
            // receive the value by propagation. The PDEV flag is set, which stops upward
            // propagation inside SetModuleAccess.
            if (isPdev && deviceItemType.InterfaceSubmodule)
            {
                // in this case the sharedObject is not a head module but the interface submodule is the technologic element.
                subnetList.Add(sharedObject);
                if (deactivateFastStartUp && DeactivateFastStartUp(sharedObject, basicsFacade))
                {
                    deactivateFastStartUpModuleName = AttributeUtilities.GetName(sharedObject.GetLinkedObject(DeviceItemData.Container));
                }
                
                // When parameterization is disallowed, nothing is written here, yet the
                // sync-domain counters below are still raised and any fast startup change stays in
                // effect.
                if (!basicsFacade.GetConfigObject(sharedObject).AttributeAccess.GetAnyAttribute(
                        "PnParameterizationDisallowed", new AttributeAccessCode(),
                        false))
                {
                    using (var portModules = NavigationUtilities.GetPortModulesCore(sharedObject))
                        SetModuleAccess(sharedObject, assignmentValue, true,
                                        true, true, basicsFacade, isMigrationImport,
                                        portModules.Cast<ICoreObject>(),
                                        isHeadModule: false);
                }
            }
            else if (isPdev) // Not an interface submodule.
            {
                // For a PDEV port the linked interface submodule takes over, so the interface and
                // all of its ports get the same value together. Parameterization is judged on the
                // port itself, not on the interface.
                var interfaceSubmodule = sharedObject.GetLinkedObject(DeviceItemBaseData.Interface);
                subnetList.Add(interfaceSubmodule);

                // Here is the propagation of the parents. This means that we disable fast startup for all parents up to the interface.
                if (deactivateFastStartUp && DeactivateFastStartUp(interfaceSubmodule, basicsFacade))
                {
                    deactivateFastStartUpModuleName = AttributeUtilities.GetName(interfaceSubmodule.GetLinkedObject(DeviceItemData.Container));
                }
                
                if (!basicsFacade.GetConfigObject(sharedObject).AttributeAccess.GetAnyAttribute(
                        "PnParameterizationDisallowed", new AttributeAccessCode(),
                        false))
                {
                    using (var portModules = NavigationUtilities.GetPortModulesCore(interfaceSubmodule))
                        SetModuleAccess(interfaceSubmodule, assignmentValue, true,
                                        true, true, basicsFacade, isMigrationImport, 
                                        portModules.Cast<ICoreObject>(),
                                        isHeadModule: false);
                }
            }
            else if (deviceItemType.Submodule)
            {
                // Called from the module side: the container module's own attribute is left alone,
                // and the value is propagated to all of its submodules, this one included.
                if (isModuleHandled)
                {
                    var module = sharedObject.GetLinkedObject(DeviceItemData.Container);
                    SetModuleAccess(module, assignmentValue, false, true,
                                     false, basicsFacade, isMigrationImport,
                                     GetSubmodules(module), isHeadModule: false);
                }
                else
                {
                    // Called for the submodule alone: only its attribute is written, with upward
                    // propagation inside SetModuleAccess. A virtual submodule also writes the same
                    // value to its opposite virtual submodule, so that both carry the same
                    // assignment.
                    SetModuleAccess(sharedObject, assignmentValue, true, false,
                                     false, basicsFacade, isMigrationImport,
                                     new List<ICoreObject>(), isHeadModule: false); // set dap/virtual dap.

                    if (DeviceItemType.IsVirtual(sharedObject))
                    {
                        var opposite = IDeviceUtility.GetOppositeVirtualSubmodule(basicsFacade.GetConfigObject(sharedObject));
                        if (opposite != null)
                        {
                            SetModuleAccess(opposite.CoreObject, assignmentValue, true, false,
                                             false, basicsFacade, isMigrationImport,
                                             new List<ICoreObject>(), isHeadModule: false);
                        }
                    }
                }
            }
            else if (deviceItemType.Module)
            {
                // A module without submodules carries the value itself. Otherwise each submodule
                // is written directly when it is the only one of a plain module, or a
                // non-interface submodule of a head module. The rest, such as interface submodules
                // of a head module or submodules of a module with several, go back through
                // SetAccess only when propagation is on, and SetAccess may choose either write
                // path again.
                var submodules = GetSubmodules(sharedObject);
                if (!submodules.Any())
                {
                    SetModuleAccess(sharedObject, assignmentValue, true, false, false, basicsFacade, isMigrationImport, submodules,
                                     false);
                }
                else
                {
                    foreach (var submodule in submodules)
                    {
                        if ((!deviceItemType.Headmodule && submodules.Count() == 1) ||
                            (deviceItemType.Headmodule && !DeviceItemType.IsInterfaceSubmodule(submodule)))
                        {
                            SetModuleAccess(submodule, assignmentValue, true, false,
                                             false, basicsFacade, isMigrationImport,
                                             new List<ICoreObject>(), isHeadModule: deviceItemType.Headmodule);
                        }
                        else
                        {
                            if (isPropagateActivated)
                            {
                                SetAccess(submodule, assignmentValue, isModuleHandled,
                                          true, basicsFacade);
                            }
                        }
                    }
                    // Once its submodules have been handled, the module's diagnostics visibility
                    // bit follows the value.
                    SetDiagVisibility(sharedObject, assignmentValue);
                }
            }

            // Non-PDEV writes have no interface in the list yet, so the PN interface submodules
            // local to the written object are used instead.
            if (subnetList.Count == 0)
            {
                var portSubmodules = basicsFacade.LinkNavigator.GetObjects(
                                                     sharedObject, LinkNavigator.LinkNavigator.LinkNavigatorNamespace,
                                                     "GetInterfacesLocalExt")
                                                 .Cast<ICoreObject>().Where(
                                                      i => basicsFacade.GetConfigObject(i).IsPnInterfaceSubmodule()).ToList();
                subnetList.AddRange(portSubmodules);
            }

            foreach (var outerInterfaceSubmodule in subnetList)
            {
                // Increase UserProgramCounter of Address Areas within the Sync Domain
                var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(basicsFacade, outerInterfaceSubmodule);
                if (syncDomain != null)
                {
                    basicsFacade.GetConfigObject(syncDomain).IncreaseSLCCountersOfAddressContainersInSyncDomain();
                }
            }

            // One message per call names the container whose prioritized startup was switched off.
            // It is shown on both the default and the logical network context.
            if (!string.IsNullOrEmpty(deactivateFastStartUpModuleName))
            {
                basicsFacade.FeedbackService.DefaultContext.Log(
                    hwcnBasicsCategory,
                    "CC_PRIORITIZED_STARTUP_DEACTIVATED",
                    DisplayStrategy.DisplayOnDefaultContext | DisplayStrategy.DisplayOnLogicalNetworkContext,
                    new MessageCellParameters((ILocationNavigator)null, "", false,
                                              deactivateFastStartUpModuleName));
            }
        }

        /// <summary>
        /// Set Diagnose for Module = SharedAccess 
        /// </summary>
        /// <param name="module">Module</param>
        /// <param name="assignmentValue">if Module is ReadOnly then is the value false</param>
        internal static void SetDiagVisibility(
            ICoreObject module, SharedIoAssignment assignmentValue)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }

            // Only these two values change the bit; any other value leaves BrowsingParameters as
            // it is.
            if (assignmentValue == SharedIoAssignment.SharedAccess)
            {
                SetSharedAssignmentBrowsingParameter(module);
            }
            else if (assignmentValue == SharedIoAssignment.NotSharedAccess)
            {
                UnsetSharedAssignmentBrowsingParameter(module);
            }
        }

        /// <summary>
        /// Gets a property adapter extension for SharedDevice.
        /// The Shareddisabledpropertyadapter can be extended from it.
        /// </summary>
        /// <param name="currentItem">The core object of the property</param>
        /// <param name="propertyAdapter">The property adapter to extend</param>
        /// <param name="checkIfSharedDeviceSupported">Flag to check if the shared device has a support</param>
        /// <returns>The extended property adapter</returns>
        internal static IPropertyAdapter GetExtendingPropertyAdapter(
            IConfigBase currentItem, IPropertyAdapter propertyAdapter,
             bool checkIfSharedDeviceSupported = false)
        {
            if (currentItem == null)
            {
                throw new ArgumentNullException(nameof(currentItem));
            }

            if (propertyAdapter == null)
            {
                throw new ArgumentNullException(nameof(propertyAdapter));
            }

            if (!ShouldPropertyAdapterBeExtended(currentItem.CoreObject, propertyAdapter,
                                                  checkIfSharedDeviceSupported))
            {
                return null;
            }

            // The explicit cast requires the adapter to implement IServiceProvider, or an
            // InvalidCastException is thrown. A missing dependency service only leaves the
            // dependent object null.
            var dependency =
                ((IServiceProvider)propertyAdapter).GetService(typeof(ISharedDeviceDependency))
                as ISharedDeviceDependency;

            return
                new SharedDisabledPropertyAdapter(
                    currentItem, propertyAdapter, dependency?.DependentObject);
        }

        /// <summary>
        /// Same as the IConfigBase overload, but takes the core object directly for the
        /// shared-device check.
        /// </summary>
        internal static IPropertyAdapter GetExtendingPropertyAdapter(
            ICoreObject currentItem, IPropertyAdapter propertyAdapter, bool checkIfSharedDeviceSupported = false)
        {
            if (currentItem == null)
            {
                throw new ArgumentNullException(nameof(currentItem));
            }

            if (propertyAdapter == null)
            {
                throw new ArgumentNullException(nameof(propertyAdapter));
            }

            if (!ShouldPropertyAdapterBeExtended(currentItem, propertyAdapter, checkIfSharedDeviceSupported))
            {
                return null;
            }

            var dependency = ((IServiceProvider)propertyAdapter)
                             .GetService(typeof(ISharedDeviceDependency)) as ISharedDeviceDependency;

            return new SharedDisabledPropertyAdapter(currentItem, propertyAdapter, dependency?.DependentObject);
        }

        /// <summary>
        /// Gets the first submodule of the head module that is not an interface submodule
        /// and is placed on an invisible position number of the head module.
        /// </summary>
        /// <param name="headmodule">The head module</param>
        /// <param name="submodules">The submodules of the head module</param>
        /// <returns>The head submodule or null</returns>
        private static ICoreObject GetHeadSubmodule(
            ICoreObject headmodule, IEnumerable<ICoreObject> submodules)
        {
            var invisiblePositionNumbers = AttributeUtilities.GetInvisiblePositionNumbers(headmodule);
            // The first match in the given order wins, and an interface submodule on an invisible
            // position is never chosen.
            return submodules.FirstOrDefault(
                submodule => !DeviceItemType.IsInterfaceSubmodule(submodule) &&
                             invisiblePositionNumbers.Contains(
                                   AttributeUtilities.GetPositionNumber(submodule)));
        }

        /// <summary>
        /// Lists the head module's logically dependent items that are not assigned to scope, as
        /// judged by the scoped accessor. An interface whose head device cannot be found is
        /// rejected with ArgumentNullException for deviceInterfaceSubmodule. A head module without
        /// shared-device support gives an empty list.
        /// </summary>
        internal static List<ICoreObject> GetSharedSubmodules(
            IConfigBase deviceInterfaceSubmodule, ICoreObject scope)
        {
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(deviceInterfaceSubmodule));
            }

            var submodules = new List<ICoreObject>();
            var headmodule = PnNavigationUtility.GetHeadDeviceOfInterface(
                deviceInterfaceSubmodule.CoreObject);
            if (headmodule == null)
            {
                throw new ArgumentNullException(nameof(deviceInterfaceSubmodule));
            }

            if (!IsSharedDeviceSupported(headmodule))
            {
                return submodules; // The "SharedIoAssignment" not supported.
                                   // In this case it is NotShared.
            }

            var sharedAccessor = SharedAccessor.Create(scope, headmodule);
            var deviceItems = headmodule.GetLinkedObjects(DeviceItemBaseData.LogicallyDependentItems);
            foreach (ICoreObject submodule in deviceItems)
            {
                if (sharedAccessor.DoGetSharedIoAssignmentValue(submodule) ==
                    SharedIoAssignment.SharedAccess)
                {
                    submodules.Add(submodule);
                }
            }

            return submodules;
        }

        /// <summary>
        /// Walks up the parent chain from the item, the item itself included, and returns the first
        /// interface submodule. Reaching a null parent ends the walk with null.
        /// </summary>
        private static ICoreObject GetInterfaceSubmoduleFromTransferArea(ICoreObject deviceItem)
        {
            if (deviceItem == null)
            {
                return null;
            }

            if (DeviceItemType.IsInterfaceSubmodule(deviceItem))
            {
                return deviceItem;
            }

            return GetInterfaceSubmoduleFromTransferArea(deviceItem.GetParent());
        }

        /// <summary>
        /// Builds the thin shared-access property adapter for the SharedObject argument, and throws
        /// ArgumentException when that argument is missing or not an ICoreObject. The interface
        /// submodule above the object fixes the head module (its parent) and the IO device. The
        /// controller device is reached through the IO controller connector, as that connector's
        /// grandparent. Without a controller, its name is empty and the controller stays null.
        /// </summary>
        internal static IPropertyAdapter CreateSharedAccessPropertyAdapter(IMethodData methodData)
        {
            if (!(methodData.Arguments[
                      "SharedObject"] is ICoreObject sharedObject))
            {
                throw new ArgumentException(
                    "CreateSharedIoAssignmentPropertyAdapter.SharedObject argument in methodData is null! Cannot create property adapter");
            }

            var basicsFacade = sharedObject.LoadHwcnBasicsFacadeDlc();
            var interfaceSubmodule = GetInterfaceSubmoduleFromTransferArea(sharedObject);
            // Without an interface submodule above the object, no adapter is made and null is
            // returned.
            if (interfaceSubmodule != null)
            {
                var headModuleConfig = basicsFacade.GetConfigObject(interfaceSubmodule.GetParent());
                var ioDevice = basicsFacade.GetConfigObject(
                    NavigationUtilities.GetIODevice(interfaceSubmodule));

                IConfigBase ioControllerDevice = null;
                var connector = ioDevice != null
                                    ? NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(ioDevice.CoreObject)
                                    : null;
                if (connector != null)
                {
                    ioControllerDevice = basicsFacade.GetConfigObject(connector.GetParent().GetParent());
                }

                var ioControllerName = ioControllerDevice == null
                                           ? string.Empty
                                           : AttributeUtilities.GetName(ioControllerDevice);

                var propertyAdapter = new SharedAccessThinPropertyAdapter(
                    sharedObject, sharedObject, ioDevice, headModuleConfig, ioControllerDevice,
                    ioControllerName, isSmartObject: true);
                return propertyAdapter;
            }

            return null;
        }

        /// <summary>
        /// Looks only when a virtual IDevice can be reached from the interface, and returns true at
        /// the first virtual submodule whose unscoped shared access equals searchedValue. Without
        /// such a device the answer is false.
        /// </summary>
        private static bool HasVirtualModuleWithGivenAssignment(
            IConfigBase interfaceSubmodule, SharedIoAssignment searchedValue)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            var virtualDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            if (virtualDevice != null)
            {
                var submodules = NavigationUtilities.GetVirtualSubmodules(virtualDevice.ConfigObject.CoreObject);
                foreach (var submodule in submodules)
                {
                    if (GetSharedAccess(submodule) == searchedValue)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads PnIoSharedDeviceSupported without checking the access code, so a missing attribute
        /// reads as false and means no shared-device support.
        /// </summary>
        internal static bool IsSharedDeviceSupported(ICoreObject deviceItem)
        {
            if (deviceItem == null)
            {
                throw new ArgumentNullException(nameof(deviceItem));
            }

            deviceItem.GetAttributeFast(
                "PnIoSharedDeviceSupported", typeof(IPersistentExpandoData), out bool supported, false, true);
            return supported;
        }

        /// <summary>
        /// Reports whether the SharedIoAssignment attribute exists on the item. The value read is
        /// discarded, so any present value counts.
        /// </summary>
        internal static bool HasSharedIOAssignmentAttribute(ICoreObject deviceItem)
        {
            if (deviceItem == null)
            {
                throw new ArgumentNullException(nameof(deviceItem));
            }

            return deviceItem.GetAttributeFast(
                       "SharedIoAssignment", typeof(IPersistentExpandoData), out uint _, 0u, true) ==
                   CoreAttributeAccess.AccessCode.Okay;
        }

        /// <summary>
        /// Decides whether a property adapter gets wrapped in a SharedDisabledPropertyAdapter. With
        /// checkIfSharedDeviceSupported, an item whose IsSharedDeviceCapable attribute is missing
        /// or false is never wrapped.
        /// </summary>
        private static bool ShouldPropertyAdapterBeExtended(
            ICoreObject currentItem, IPropertyAdapter propertyAdapter,
             bool checkIfSharedDeviceSupported = false)
        {
            if (propertyAdapter == null)
                return false;

            if (checkIfSharedDeviceSupported)
            {
                currentItem.GetAttributeFast("IsSharedDeviceCapable", typeof(IPersistentExpandoData),
                                             out bool isPnDevice, false, true);
                if (!isPnDevice)
                    return false;
            }

            // Avoid double extension
            if (((IServiceProvider)propertyAdapter).GetService(typeof(SharedDisabledPropertyAdapter)) != null)
            {
                return false;
            }

            var currentDeviceItemType = DeviceItemType.Get(currentItem);

            var containerDeviceItem = currentItem.GetLinkedObject(DeviceItemData.Container);
            var containerDeviceItemType = containerDeviceItem == null
                                              ? null
                                              : DeviceItemType.Get(containerDeviceItem);

            // && binds tighter than ||, so any one of three cases prevents wrapping. First, the
            // adapter type carries an EnableShared attribute matching the item and its container.
            // Second, the item is the head module type, or a non-interface item directly inside
            // one, and the property is Name or contains Name followed by the item's id. Third, the
            // property is Id_BaseUnit. The head module type is an exact GetValue comparison, not a
            // flag test.
            if (propertyAdapter.GetType().GetCustomAttributes(inherit: true).Any(
                     customAttr => IsSharedEnabled(currentDeviceItemType, containerDeviceItemType, customAttr))
                || (currentDeviceItemType.GetValue() == s_HeadModuleDeviceItemType ||
                    containerDeviceItemType != null && containerDeviceItemType.GetValue() == s_HeadModuleDeviceItemType &&
                    !currentDeviceItemType.InterfaceSubmodule)
                && ((propertyAdapter.PropertyName == "Name") ||
                    propertyAdapter.PropertyName.Contains("Name" + currentItem.Id)) ||
                propertyAdapter.PropertyName == "Id_BaseUnit")
                return false;

            return true;
        }

        /// <summary>
        /// The item's type value must contain every bit of the attribute's supported item types,
        /// and the container's value every bit of the supported container types. An item without a
        /// container passes the container test. Example: a mask of 0b0110 with a type value of
        /// 0b0111 gives 0b0110 after the AND and matches, while 0b0101 gives 0b0100 and does not. A
        /// mask of 0 matches any type.
        /// </summary>
        private static bool IsSharedEnabled(DeviceItemType currentDeviceItemType, DeviceItemType containerDeviceItemType, object customAttr)
        {
            if (customAttr is EnableSharedAttribute enableSharedAttribute &&
                (currentDeviceItemType.GetValue() &
                 (long)enableSharedAttribute.SupportedDeviceItemTypes) ==
                 (long)enableSharedAttribute.SupportedDeviceItemTypes &&
                (containerDeviceItemType == null ||
                 (containerDeviceItemType.GetValue() &
                  (long)enableSharedAttribute.SupportedContainerDeviceItemTypes) ==
                  (long)enableSharedAttribute.SupportedContainerDeviceItemTypes))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if the corresponding values of the SharedIoAssignment attribute
        /// of the sub modules of the module are all the same as sharedIoAssignment,
        /// otherwise it returns false.
        /// </summary>
        /// <param name="moduleInput">The module under check</param>
        /// <param name="sharedIoAssignment">The
        ///                                  value to compare with the SharedIoAssignment
        ///                                  attributes of the submodules of the module.
        ///                                  </param>
        /// <param name="defaultValue">The value returned if sub module could not be found</param>
        /// <param name="facade">Contains the object tree</param>
        /// <returns></returns>
        private static bool HasSharedAssignment(
            ICoreObject moduleInput, SharedIoAssignment sharedIoAssignment,
             bool defaultValue, IHwcnBasicsFacade facade)
        {
            // The module list comes from the device that holds moduleInput, so every module of
            // that device is checked, not moduleInput alone. The loop returns true at the first
            // module holding a submodule with the given value. A null or empty list returns
            // defaultValue, and a full loop without a match ends with false.
            var submodules = NavigationUtilities.GetModulesOfDevice(NavigationUtilities.GetDevice(moduleInput), false);
            if (submodules == null)
            {
                return defaultValue;
            }

            var hasSharedAssignment = defaultValue;
            foreach (var submodule in submodules)
            {
                hasSharedAssignment = HasSharedAssignmentUnderOneHeadModule(
                    submodule, sharedIoAssignment, defaultValue, facade);
                if (hasSharedAssignment)
                    return true;
            }

            return hasSharedAssignment;
        }

        /// <summary>
        /// A head module is searched only when it supports shared devices, and a plain module is
        /// always searched. A head module without support, or an item of any other type, yields
        /// defaultValue without searching.
        /// </summary>
        private static bool HasSharedAssignmentUnderOneHeadModule(
            ICoreObject module, SharedIoAssignment sharedIoAssignment,
            bool defaultValue, IHwcnBasicsFacade facade)
        {
            if (DeviceItemType.IsHeadmodule(module))
            {
                if (IsSharedDeviceSupported(module))
                {
                    return FindSubModule(module, sharedIoAssignment, facade, out _);
                }
            }
            else if (DeviceItemType.IsModule(module))
            {
                return FindSubModule(module, sharedIoAssignment, facade, out _);
            }

            return defaultValue;
        }

        /// <summary>
        /// Checks if there is a sub module contained in the module which has a SharedIoAssignment
        /// attribute with the given value.
        /// </summary>
        /// <param name="module">The head module or module.</param>
        /// <param name="sharedIoAssignment">The given value for searching.</param>
        /// <param name="facade"></param>
        /// <param name="firstSubModuleFound">
        /// If this value is not null then a sub module is found.
        /// </param>
        /// <param name="accessor"></param>
        /// <returns>True: A sub module is found; False otherwise.</returns>
        private static bool DoFindSubModule(
            ICoreObject module, SharedIoAssignment sharedIoAssignment,
            IHwcnBasicsFacade facade, out ICoreObject firstSubModuleFound,
            SharedAccessor accessor)
        {
            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }

            firstSubModuleFound = null;

            // A submodule matches on an equal value, except that a PDEV submodule with
            // parameterization disallowed never matches as SharedAccess. Items carrying the
            // EsObjectOnly feature flag never match.
            if (DeviceItemType.IsSubModule(module) 
                && !HasEsObjectOnlyFlag(module))
            {
                var shareIoAssignment = accessor.DoGetSharedIoAssignmentValue(module);
                if (shareIoAssignment == sharedIoAssignment &&
                    (!IsParametrizationDisallowed(module, facade) ||
                    shareIoAssignment != SharedIoAssignment.SharedAccess))
                {
                    firstSubModuleFound = module;
                    return true;
                }
            }

            // A module with no submodules stands for itself, without the parameterization test.
            // Otherwise the search goes depth-first through the submodules in link order, and the
            // first match anywhere below ends it. firstSubModuleFound is null whenever false is
            // returned.
            var submodules = GetSubmodules(module);
            if (!submodules.Any() && DeviceItemType.IsModule(module) 
                && !HasEsObjectOnlyFlag(module))
            {
                var shareIoAssignment = accessor.DoGetSharedIoAssignmentValue(module);
                if (shareIoAssignment == sharedIoAssignment)
                {
                    firstSubModuleFound = module;
                    return true;
                }
            }

            foreach (var submodule in submodules)
            {
                if (DoFindSubModule(submodule, sharedIoAssignment, facade,
                                    out firstSubModuleFound, accessor))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unscoped search: items are compared by their stored SharedIoAssignment attribute.
        /// </summary>
        internal static bool FindSubModule(
            ICoreObject module, SharedIoAssignment sharedIoAssignment,
            IHwcnBasicsFacade facade, out ICoreObject firstSubModuleFound)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }

            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }

            return DoFindSubModule(module, sharedIoAssignment, facade, out firstSubModuleFound,
                                    SharedAccessor.Create(useScope: false, compileScope: null, module));
        }

        /// <summary>
        /// Scoped search: each item's SharedAccess or NotSharedAccess is decided by whether it is
        /// assigned to scope.
        /// </summary>
        internal static bool FindSubModule(
            ICoreObject module, SharedIoAssignment sharedIoAssignment,
            IHwcnBasicsFacade facade, out ICoreObject firstSubModuleFound, ICoreObject scope)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }

            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }

            return DoFindSubModule(module, sharedIoAssignment, facade, out firstSubModuleFound,
                                    SharedAccessor.Create(useScope: true, scope, module));
        }

        /// <summary>
        /// Prefers the send clock factor of the IO controller interface reached through the
        /// interface's assigned AR relation. The interface's own PnIoExternalSendClockFactor is
        /// used only when no controller is found or its PnIoSendClockFactor cannot be read. Both
        /// reads default to 32, so an interface with neither a controller nor the external
        /// attribute yields 32.
        /// </summary>
        internal static long GetExternalSendClockFactor(ICoreObject interfaceModule)
        {
            if (interfaceModule == null)
            {
                throw new ArgumentNullException(nameof(interfaceModule));
            }

            long sendClock = 0;
            var hasIOController = false;
            var headModule = NavigationUtilities.GetControllerInterfaceOfIODevice(
                NavigationUtilities.GetIODeviceConnectorViaAssignedArRelation(interfaceModule));
            if (headModule != null)
            {
                var accessCode = new AttributeAccessCode();
                sendClock = headModule.GetConfigObject().AttributeAccess.GetAnyAttribute<long>(
                    "PnIoSendClockFactor", accessCode,
                    32L);
                // The access code separates a real value from the default 32, and a failed read
                // falls through to the external attribute below.
                hasIOController = accessCode.IsOkay;
            }

            if (!hasIOController)
            {
                interfaceModule.GetAttributeFast(
                    "PnIoExternalSendClockFactor", typeof(IPersistentExpandoData), out sendClock, 32L, true);
            }

            return sendClock;
        }
        
        /// <summary>
        /// Reads the device item data set without creating it. An item without that set is treated
        /// as not flagged; otherwise the EsObjectOnly bit of DeviceItemFeatures decides.
        /// </summary>
        private static bool HasEsObjectOnlyFlag(ICoreObject coreObject)
        {
            var data = coreObject.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            if (data == null)
            {
                return false;
            }
            return (data.DeviceItemFeatures & (long)DeviceItemFeatures.EsObjectOnly) == (long)DeviceItemFeatures.EsObjectOnly;
        }

        /// <summary>
        /// Sets the value of the SharedIoAssignment attribute (see attribute).
        /// </summary>
        /// <param name="module">The module to set shared access</param>
        /// <param name="assignmentValue">
        ///                               The value to be set in the
        ///                               SharedIoAssignment attribute
        ///                               of this module - see attribute.
        /// </param>
        /// <param name="setModuleAccess">
        ///                               If false then the SharedIoAssignment attribute
        ///                               of the module will not be set during the call
        ///                               of this method - see attribute.
        /// </param>
        /// <param name="isPropagateActivated">
        ///                               True: The SharedIoAssignment attribute is also
        ///                               set on the given submodules.
        /// </param>
        /// <param name="isPDEV">Is Pdev</param>
        private static void SetModuleAccess(
            ICoreObject module, SharedIoAssignment assignmentValue,
            bool setModuleAccess, bool isPropagateActivated, bool isPDEV,
            IHwcnBasicsFacade basicsFacade, bool isMigrationImport,
            IEnumerable<ICoreObject> submodules, bool isHeadModule = false)
        {
            if (module == null)
            {
                return;
            }

            if (basicsFacade == null)
            {
                return;
            }

            var configObject = basicsFacade.GetConfigObject(module);
            // With setModuleAccess, the module's own attribute is written and, outside migration
            // import, its constant tags are refreshed. For a head module this goes through the
            // update provider selected by the PnIoSharedAssignmentProvider value of the
            // container's interface submodule. For any other module it goes through the module's
            // LAddressUpdateConstantTag method.
            if (setModuleAccess)
            {
                configObject.AttributeAccess.SetAnyAttribute(
                    "SharedIoAssignment", (uint)assignmentValue);
                if (!isMigrationImport)
                {
                    if (isHeadModule)
                    {
                        var container = NavigationUtilities.GetContainer(configObject);
                        var interfaceSubmodule = NavigationUtilities.GetInterfaceSubmodule(container);
                        if (interfaceSubmodule != null)
                        {
                            // Each step of the chain is null-conditional, so a provider value the
                            // factory does not know, or a factory without a tag provider, skips
                            // the update. A missing attribute reads as provider 0.
                            SharedDeviceServiceAbstractFactory
                               .Create((SharedAssignmentProvider) (int) interfaceSubmodule.ConfigObject.AttributeAccess
                                      .GetAnyAttribute<uint>("PnIoSharedAssignmentProvider",
                                                       new AttributeAccessCode(),
                                                       0u))
                               ?.GetUpdateConsantTagProvider()
                               ?.FireUpdateConsantTagCommand(configObject, interfaceSubmodule, assignmentValue);
                        }
                    }
                    else
                    {
                        CallGenericMethod(module, "LAddressUpdateConstantTag", basicsFacade);
                    }
                }

                // Diagnostics visibility is updated even during migration import, since this call
                // is not guarded by isMigrationImport.
                SetDiagVisibility(module, assignmentValue);

                // Recursive handling of parent submodules in case of head module is handled or
                // the last module was removed.
                // The recursive handling can be used when the module is not a PDEV.
                // Within a PDEV it is also possible call this method recursively, but not needed.
                if (!isPDEV && DeviceItemType.IsSubModule(module) && !DeviceItemType.IsVirtual(module)) // to support permanent virtual module.
                {
                    // The container is handled when it is a plain module with submodules, or a
                    // head module without a head submodule, so a head submodule keeps sole control
                    // of its head module. The container's visibility follows NotSharedAccess at
                    // once. It follows SharedAccess only when no submodule is NotSharedAccess by
                    // an unscoped read and the container has at least one submodule. Only the
                    // container's visibility bit changes here, not its attribute.
                    var propagationModule = module.GetLinkedObject(DeviceItemData.Container);
                    var modules = GetSubmodules(propagationModule);
                    if ((DeviceItemType.IsModule(propagationModule) &&
                          !DeviceItemType.IsHeadmodule(propagationModule) && modules.Any()) ||
                         (DeviceItemType.IsHeadmodule(propagationModule) &&
                          GetHeadSubmodule(propagationModule, modules) == null))
                    {
                        var hasAssignedSubmodule = DoHasAssignedSubmodule(
                            propagationModule, modules, out var hasInterface,
                            SharedAccessor.Create(useScope: false, compileScope: null, null));
                        if (assignmentValue == SharedIoAssignment.NotSharedAccess ||
                            assignmentValue == SharedIoAssignment.SharedAccess && !hasAssignedSubmodule &&
                            (hasInterface && modules.Count() > 1 || modules.Any()))
                        {
                            SetDiagVisibility(
                                propagationModule, assignmentValue);
                        }
                    }
                }
            }

            // Propagation applies the same value, tag refresh and visibility to every given
            // submodule. The caller decides which submodules are passed, and an empty list makes
            // this step do nothing.
            if (isPropagateActivated)
            {
                foreach (var submodule in submodules)
                {
                    var submoduleConfigObject = basicsFacade.GetConfigObject(submodule);
                    submoduleConfigObject.AttributeAccess.SetAnyAttribute(
                        "SharedIoAssignment", (uint)assignmentValue);
                    if (!isMigrationImport)
                    {
                        CallGenericMethod(submodule, "LAddressUpdateConstantTag",
                                          basicsFacade);
                    }

                    SetDiagVisibility(submodule, assignmentValue);
                }
            }

            // AR UUIDs are regenerated on the module itself when it is an interface submodule, and
            // otherwise on each local interface of its first head module.
            var syncDomains = new List<IConfigBase>();
            if (DeviceItemType.IsInterfaceSubmodule(configObject))
            {
                syncDomains.Add(configObject);
            }
            else
            {
                var headModulesOfContainer = basicsFacade.LinkNavigator.GetObjects(
                    module, LinkNavigator.LinkNavigator.LinkNavigatorNamespace,
                    "GetHeadModulesOfDeviceItem");
                if (headModulesOfContainer != null && headModulesOfContainer.Count > 0)
                {
                    var localInterfaces = basicsFacade.LinkNavigator.GetObjects(
                        headModulesOfContainer[0],
                        LinkNavigator.LinkNavigator.LinkNavigatorNamespace,
                        "GetInterfacesLocalExt");
                    if (localInterfaces != null)
                    {
                        foreach (ICoreObject localInterface in localInterfaces)
                        {
                            syncDomains.Add(basicsFacade.GetConfigObject(localInterface));
                        }
                    }
                }
            }

            foreach (var syncDomain in syncDomains)
            {
                // For every sync domain that has interfaces in it, we need to create an SdbComment.
                // Because the attribute change that we just did does not trigger any event.
                SdbUtility.GenerateNewPnArUuid(syncDomain);
            }

            // The address update runs last, after attributes, tags and UUIDs are in place, and is
            // skipped during migration import.
            if (!isMigrationImport)
                AddressUtility.UpdateAddresses(module, RewireTagsMode.RewireSilent);
        }

        /// <summary>
        /// Invokes the named model method without arguments on the module's config object through
        /// its base actions. A module without a config object is skipped.
        /// </summary>
        private static void CallGenericMethod(ICoreObject module, string name, IHwcnBasicsFacade basicsFacade)
        {
            var configObject = basicsFacade.GetConfigObject(module);
            if (configObject == null)
            {
                return;
            }

            var methodData = configObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = name;
            configObject.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// Read-modify-write of the BrowsingParameters bit mask: only the DiagnosticsVisibility bit
        /// is turned on, other bits are kept, and a missing attribute starts from 0.
        /// </summary>
        private static void SetSharedAssignmentBrowsingParameter(ICoreObject module)
        {
            module.GetAttributeFast(
                "BrowsingParameters",
                typeof(IBrowsingAttributes), out long browsingParameter, 0L, true);
            browsingParameter |= (long) BrowsingParameters.DiagnosticsVisibility;
            module.SetAttribute("BrowsingParameters",
                                typeof(IBrowsingAttributes).FullName, browsingParameter);
        }

        /// <summary>
        /// Counterpart of SetSharedAssignmentBrowsingParameter that clears only the
        /// DiagnosticsVisibility bit and keeps the rest. Clearing a bit that is already clear
        /// leaves the value unchanged.
        /// </summary>
        private static void UnsetSharedAssignmentBrowsingParameter(ICoreObject module)
        {
            module.GetAttributeFast(
                "BrowsingParameters",
                typeof(IBrowsingAttributes), out long browsingParameter, 0L, true);
            browsingParameter &= ~(long) BrowsingParameters.DiagnosticsVisibility;
            module.SetAttribute("BrowsingParameters",
                                typeof(IBrowsingAttributes).FullName, browsingParameter);
        }

        /// <summary>
        /// Reads PnIoDeviceFSUPriority from the interface, defaulting to false, and switches fast
        /// startup off on the interface when it is set. The returned flag tells the caller whether
        /// a change was made, and therefore whether a message must be logged.
        /// </summary>
        private static bool DeactivateFastStartUp(ICoreObject interfaceSubmodule, IHwcnBasicsFacade basicsFacade)
        {
            // One interface can be used for more than one ar-relation.
            // The attributes are located in the nodes though.
            interfaceSubmodule.GetAttribute(
                "PnIoDeviceFSUPriority", typeof(IPersistentExpandoData).FullName, out bool deactivateFastStartUp,
                false, false);

            if (deactivateFastStartUp)
            {
                FastStartupUtility.SetFastStartUp(basicsFacade.GetConfigObject(interfaceSubmodule), false);
            }

            return deactivateFastStartUp;
        }
        
        /// <summary>
        /// True when any submodule is NotSharedAccess by the accessor. For a head module, interface
        /// submodules are never counted and only set hasInterfaceSubmodule. Because Any stops at
        /// the first match, that flag reflects only interface submodules seen before the match. An
        /// empty sequence gives false for both results.
        /// </summary>
        private static bool DoHasAssignedSubmodule(
            ICoreObject sharedObject, IEnumerable<ICoreObject> submodules,
            out bool hasInterfaceSubmodule, SharedAccessor sharedAccessor)
        {
            var hasInterface = false;
            var hasAssign = submodules.Any(
                submodule =>
                {
                    if (DeviceItemType.IsHeadmodule(sharedObject) &&
                        DeviceItemType.IsInterfaceSubmodule(submodule))
                    {
                        hasInterface = true;
                        return false;
                    }

                    return sharedAccessor.DoGetSharedIoAssignmentValue(submodule) ==
                           SharedIoAssignment.NotSharedAccess;
                });

            hasInterfaceSubmodule = hasInterface;
            return hasAssign;
        }
        #endregion private static methods

        #region Check Consistency methods
        /// <summary>
        /// Reports an error when every submodule is shared. That is the case when the device
        /// holding the checked object has no NotSharedAccess submodule inside the project, and the
        /// virtual IDevice reached from the interface has none either. The message names the module
        /// and the interface's IO system, and points to the shared-access section. The object is
        /// then marked NotOk, and null inputs skip the check.
        /// </summary>
        internal static void ConsistencyCheck_AllModulesShared(
            ICheckConsistencyMethodData checkData, IConfigBase interfaceSubmodule,
            IHwcnBasicsFacade facade)
        {
            if (checkData == null || interfaceSubmodule == null || facade == null)
            {
                return;
            }

            var hasSubmoduleAssignedInsideProject = HasSubmoduleAssignedInsideProject(
                checkData.ConfigObject.CoreObject, facade);
            var hasVirtualSubmodule = HasVirtualModuleWithGivenAssignment(
                interfaceSubmodule, SharedIoAssignment.NotSharedAccess);
            if (!hasSubmoduleAssignedInsideProject && !hasVirtualSubmodule)
            {
                var configObject = checkData.ConfigObject;
                var module = AttributeUtilities.GetName(configObject);
                var ioSystem = AttributeUtilities.GetName(NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(
                    interfaceSubmodule.ConfigObject.CoreObject));
                var location = GeneralUtilities.GetLocationNavigator(
                    configObject, logicalNetTree_, "sec_SharedAccess",
                    "All submodules shared", null);
                checkData.Log(configObject, hwcnBasicsCategory,
                              "CC_ALL_SUBMODULES_SHARED",
                              new MessageCellParameters(location, module, ioSystem),
                              "All submodules shared");
                checkData.SetReturnCode(configObject, ActionReturnCode.NotOk);
            }
        }

        /// <summary>
        /// Prioritized startup and a shared interface exclude each other. When the device interface
        /// has PnIoDeviceFSUPriority set and its own SharedIoAssignment is SharedAccess, an error
        /// naming the module and the controller's device is logged on the interface. A missing
        /// assignment reads as NotSharedAccess and gives no error.
        /// </summary>
        internal static void ConsistencyCheck_FastStartupWithNotAssignedPDEVModules(
            ICheckConsistencyMethodData checkData, IConfigBase deviceInterfaceSubmodule, IHwcnBasicsFacade facade)
        {
            if (checkData == null || deviceInterfaceSubmodule == null || facade == null)
            {
                return;
            }

            var accessCode = new AttributeAccessCode();
            var deactivateFastStartUp =
                deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute(
                    "PnIoDeviceFSUPriority", accessCode, false);
            var sharedIoAssignment =
                deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute(
                    "SharedIoAssignment",
                    accessCode.GetNew(), (int) SharedIoAssignment.NotSharedAccess);
            if (deactivateFastStartUp && sharedIoAssignment == (int) SharedIoAssignment.SharedAccess)
            {
                var module = AttributeUtilities.GetName(checkData.ConfigObject.CoreObject);

                var device =
                    NavigationUtilities.GetDevice(
                        NavigationUtilities.GetControllerOfDevice(deviceInterfaceSubmodule.CoreObject, facade));
                var controller = AttributeUtilities.GetName(device);
                var subCategory = "AdvancedOptions.sec_InterfaceOptionsHeader";
                var location = GeneralUtilities.GetLocationNavigator(
                    deviceInterfaceSubmodule, logicalNetTree_, subCategory,
                    "Prioritised startup is not possible", null);
                checkData.Log(deviceInterfaceSubmodule, hwcnBasicsCategory,
                              "CC_FSU_NOT_POSSIBLE",
                              new MessageCellParameters(location, module, controller),
                              "Prioritised startup is not possible");
                checkData.SetReturnCode(deviceInterfaceSubmodule, ActionReturnCode.NotOk);
            }
        }

        /// <summary>
        /// Logs an error when the RT class property of the checked interface validates as
        /// IRTForSharedDevice. The message names the head module and the interface. For a
        /// PnPnCoupler interface, the head module is the interface's parent, or null when that
        /// parent is not a head module.
        /// </summary>
        internal static void ConsistencyCheck_IRTAndDeviceWithSharedInterface(
            ICheckConsistencyMethodData checkData, IBLService irtBlService)
        {
            if (checkData?.ConfigObject == null)
            {
                return;
            }

            var configObject = checkData.ConfigObject;
            var irtProperty =
                irtBlService.GetBLProperty<byte, RTClassBLPCheck>(
                    "RtClass");
            if (irtProperty?.Validate(irtProperty.PropertyValue) ==
                RTClassBLPCheck.IRTForSharedDevice)
            {
                IConfigObject headModule;
                if (PnPnCouplerNavigation.IsPnPnCouplerInterface(configObject))
                {
                    var parentOfInterface = configObject.LinkAccess.ParentObject;
                    headModule = DeviceItemType.IsHeadmodule(parentOfInterface) ? parentOfInterface : null;
                }
                else
                {
                    headModule = NavigationUtilities.GetHeadmodule(configObject);
                }

                var messageParameters = new object[] 
                {
                    AttributeUtilities.GetName(headModule),
                    AttributeUtilities.GetName(configObject)
                };

                var sharedAccessInfo = IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(configObject.CoreObject);
                var parameterMenuCategory = "";
                ILocationNavigator location = null;

                // The message location depends on the device kind. An integrated shared-capable IO
                // device points to the head module's shared-access section, and an integrated
                // shared-capable IDevice drive points to the interface's parametrization anchor.
                // Otherwise the location stays null and the category stays empty.
                if (sharedAccessInfo.BelongsToIntegratedSharedCapableIODevice)
                {
                    parameterMenuCategory = "ParameterMenu.sec_SharedAccess";
                    location = GeneralUtilities.GetLocationNavigator(headModule, logicalNetTree_,
                        parameterMenuCategory, "SharedIoAssignment", null);
                }
                else if (sharedAccessInfo.BelongsToIntegratedSharedCapableIDeviceDrive)
                {
                    parameterMenuCategory = "SharedDevice.MCTP_PDev_Parametrization_Anchor";
                    location = GeneralUtilities.GetLocationNavigator(configObject, logicalNetTree_,
                        parameterMenuCategory, "SharedIoAssignment", null);
                }
                
                // The message is attached to the head module, which becomes null here when it is
                // null or not an IConfigBase. The NotOk code goes on the checked interface.
                checkData.Log(headModule as IConfigBase, hwcnBasicsCategory,
                    "CC_IRT_NOT_POSSIBLE_WHEN_INTERFACE_NOT_ASSIGNED",
                    new MessageCellParameters(location, messageParameters), "SharedIoAssignment");
                
                checkData.SetReturnCode(configObject, ActionReturnCode.NotOk);
            }
        }

        /// <summary>
        /// Same pattern as the IRT check, for isochronous mode. When PnIsochron validates as
        /// IsoactivatedForSharedDevice, an error naming the head module and the interface is logged
        /// on the head module, with its shared-access section as location, and the checked object
        /// is marked NotOk.
        /// </summary>
        internal static void ConsistencyCheck_IsochronAndDeviceWithSharedInterface(
            ICheckConsistencyMethodData checkData, IBLService isoBlService)
        {
            if (checkData?.ConfigObject == null)
            {
                return;
            }

            var configObject = checkData.ConfigObject;
            var isoProperty = isoBlService.GetBLProperty<bool, IsochronActivatedBLPCheck>(
                "PnIsochron");
            if (isoProperty?.Validate(isoProperty.PropertyValue) ==
                IsochronActivatedBLPCheck.IsoactivatedForSharedDevice)
            {
                var headModule = NavigationUtilities.GetHeadmodule(configObject);
                var messageParameters = new object[] 
                {
                    AttributeUtilities.GetName(headModule),
                    AttributeUtilities.GetName(configObject)
                };

                var location = GeneralUtilities.GetLocationNavigator(
                    headModule, logicalNetTree_, "ParameterMenu.sec_SharedAccess",
                    "SharedIoAssignment", null);
                
                checkData.Log(headModule as IConfigBase, hwcnBasicsCategory,
                              "CC_SHAREDDEVICE_ISO_NOT_POSSIBLE_WITH_SHARED_IF",
                              new MessageCellParameters(location, messageParameters),
                              "SharedIoAssignment");
                checkData.SetReturnCode(configObject, ActionReturnCode.NotOk);
            }
        }

        internal static void ConsistencyCheck_ControllerNotShared(
            ICheckConsistencyMethodData checkData, bool hasNotAssignedModule,
            ICoreObject deviceInterfaceSubmodule, IHwcnBasicsFacade facade)
        {
            // Runs only when hasNotAssignedModule is set and a facade is given. A cached false for
            // CtrlSharedDeviceAssignmentSupp, keyed by the device interface's id, produces the
            // controller-not-shared message.
            if (checkData?.ConfigObject == null || !hasNotAssignedModule || facade == null)
            {
                return;
            }

            // In some cases we can't read the attribute from
            // the controller object since it's not a BL controller.
            // In this case we take the value of the controller cache.
            // If the object for the controller doesn't exist in the cache it
            // means that the IO-Device is not connected to a controller
            // and hence we do nothing.
            var cacheService = facade.CacheService;
            if (cacheService == null || !cacheService.Contains(deviceInterfaceSubmodule.Id,
                                                              "CtrlSharedDeviceAssignmentSupp"))
            {
                return;
            }

            cacheService.LoadData(deviceInterfaceSubmodule.Id,
                                  "CtrlSharedDeviceAssignmentSupp", out bool value);
            if (!value)
            {
                CreateControllerNotSharedCapableCCMessage(checkData);
            }
        }

        /// <summary>
        /// Logs the shared-module-with-non-shared-controller message on the checked object,
        /// pointing at its shared-access section, and marks the object NotOk. Whether the message
        /// applies is decided by the callers.
        /// </summary>
        internal static void CreateControllerNotSharedCapableCCMessage(
            ICheckConsistencyMethodData checkData)
        {
            var config = checkData.ConfigObject;
            var location = GeneralUtilities.GetLocationNavigator(
                config, logicalNetTree_, "sec_SharedAccess", string.Empty, null);
            checkData.Log(config, hwcnBasicsCategory,
                          "CC_SHARED_MODULE_WITH_NON_SHARED_CONTROLLER",
                          new MessageCellParameters(location), string.Empty);
            checkData.SetReturnCode(config, ActionReturnCode.NotOk);
        }

        /// <summary>
        /// Reports not-assigned modules combined with an uneven send clock under IRT. The IO device
        /// must have a non-default sync role and the IRT frame class, and its interface must lie in
        /// a sync domain. The controller interface must also judge the domain's send clock factor,
        /// default 32, as uneven. Any missing piece ends the check without a message.
        /// </summary>
        internal static void ConsistencyCheck_IRTUnevenSendClockWithNotAssignedModules(
            ICheckConsistencyMethodData checkData, bool hasNotAssignedModule,
            IConfigBase deviceInterfaceSubmodule)
        {
            if (checkData?.ConfigObject == null)
            {
                return;
            }

            var configObject = checkData.ConfigObject;
            if (!hasNotAssignedModule)
            {
                return;
            }

            var ioDeviceBase = NavigationUtilities.GetIODevice(deviceInterfaceSubmodule);
            if (ioDeviceBase == null)
            {
                return;
            }

            var accessCode = new AttributeAccessCode();
            var syncRole =
                (PnIrtSyncRole) ioDeviceBase.AttributeAccess.GetAnyAttribute<byte>(
                    "PnIrtSyncRole", accessCode,
                    (byte) 0);
            var clockClass =
                (PnIoFrameClass) (int) ioDeviceBase.AttributeAccess.GetAnyAttribute<long>(
                    "PnIoFrameClass",
                    accessCode.GetNew(), 1L);
            if (syncRole != default(PnIrtSyncRole) && clockClass == PnIoFrameClass.IsochronousRealTime)
            {
                var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(deviceInterfaceSubmodule);
                if (syncDomain != null)
                {
                    var sendClockFactor =
                        syncDomain.AttributeAccess.GetAnyAttribute<int>(
                            "PnIoSendClockFactor",
                            accessCode.GetNew(), 32);
                    var ioController = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(deviceInterfaceSubmodule);
                    if (ioController == null)
                    {
                        return;
                    }

                    if (Utility.IsUnevenSendclock(ioController.ConfigObject, sendClockFactor))
                    {
                        // The factor is scaled by 0.03125 for display. Example: a factor of 32
                        // gives "1" and a factor of 40 gives "1.25".
                        var sendClockTime = String.Format("{0}",
                                                          sendClockFactor * 0.03125f);
                        var messageParameters = new object[]
                        {
                            AttributeUtilities.GetName(configObject),
                            sendClockTime
                        };
                        var locationName = AttributeUtilities.GetName(syncDomain);
                        // The location targets the sync domain's subnet, under a header built from
                        // the domain name; for example, a domain named D gives
                        // secSync_D_MainHeader.
                        var header = $"secSync_{locationName}_MainHeader";
                        var location = GeneralUtilities.GetLocationNavigator(syncDomain.LinkAccess.GetLinkedObject(
                                                                                 (int) DomainData.Subnet), logicalNetTree_, header,
                                                                             string.Empty, null);
                        checkData.Log(deviceInterfaceSubmodule, hwcnBasicsCategory,
                                      "CC_UNEVEN_SENDCLOCK_NOT_POSSIBLE_WITH_NOT_ASSIGNED_SUBMODULES",
                                      new MessageCellParameters(location, messageParameters),
                                      "PnIoSendClockFactor");
                        checkData.SetReturnCode(deviceInterfaceSubmodule, ActionReturnCode.NotOk);
                    }
                }
            }
        }

        internal static void ConsistencyCheck_ExternalIOController(
            ICheckConsistencyMethodData checkConsistencyMethodData,
            bool hasNotAssignedModule, IConfigBase deviceInterfaceSubmodule)
        {
            // Null check data throws, while a null interface only skips the check.
            // ExternalIOControllerConsistencyChecker holds the rules and also builds the message.
            if (checkConsistencyMethodData == null)
            {
                throw new ArgumentNullException(nameof(checkConsistencyMethodData));
            }

            if (deviceInterfaceSubmodule == null)
            {
                return;
            }

            var checker = new ExternalIOControllerConsistencyChecker();
            if (!checker.IsConsistent(checkConsistencyMethodData, hasNotAssignedModule,
                                        deviceInterfaceSubmodule))
            {
                checker.CreateCCMessage(checkConsistencyMethodData, deviceInterfaceSubmodule);
            }
        }
        #endregion
        
        #region SharedAccessor

        /// <summary>
        /// Value type that bundles how an assignment is read. Unscoped, it returns the stored
        /// SharedIoAssignment attribute; scoped, it asks whether the item is assigned to
        /// CompileScope. A scoped accessor may carry the shared-device info of an item on the IO
        /// device, which then answers that question in place of the service.
        /// </summary>
        private struct SharedAccessor
        {
            private bool UseScope { get; }

            private ICoreObject CompileScope { get; }

            private ISharedDeviceInfo SharedDeviceInfo { get; }

            /// <summary>
            /// Builds an accessor without shared-device info, so its scoped reads go through
            /// IntegratedSharedIAndIoDeviceService.IsAssignedToPlc.
            /// </summary>
            public static SharedAccessor Create(bool useScope, ICoreObject compileScope)
            {
                return new SharedAccessor(compileScope, null, useScope);
            }

            /// <summary>
            /// Always scoped. Shared-device info is fetched for itemOnIoDevice when that item is
            /// not null.
            /// </summary>
            public static SharedAccessor Create(ICoreObject compileScope, ICoreObject itemOnIoDevice)
            {
                return Create(true, compileScope, itemOnIoDevice);
            }

            /// <summary>
            /// Shared-device info is looked up only when the accessor is scoped and an item is
            /// given, because unscoped reads never use it.
            /// </summary>
            public static SharedAccessor Create(bool useScope, ICoreObject compileScope, ICoreObject itemOnIoDevice)
            {
                ISharedDeviceInfo sharedDeviceInfo = null;
                if (itemOnIoDevice != null && useScope)
                {
                    sharedDeviceInfo = IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(itemOnIoDevice);
                }
                
                return new SharedAccessor(compileScope, sharedDeviceInfo, useScope);
            }
            private SharedAccessor(ICoreObject compileScope, ISharedDeviceInfo sharedDeviceInfo, bool useScope)
            {
                this.CompileScope = compileScope;
                this.SharedDeviceInfo = sharedDeviceInfo;
                this.UseScope = useScope;
            }

            /// <summary>
            /// Scoped: returns NotSharedAccess if the item is assigned to CompileScope and
            /// SharedAccess otherwise. The shared-device info's access info answers when present,
            /// and the service answers otherwise. Unscoped: returns the stored attribute, read with
            /// a default of 0 and cast to the enum without a range check.
            /// </summary>
            public SharedIoAssignment DoGetSharedIoAssignmentValue(ICoreObject item)
            {
                if (this.UseScope)
                {
                    bool isSharedAccessScopeIsPlc;
                    if (this.SharedDeviceInfo != null)
                    {
                        var sharedAccessInfo = this.SharedDeviceInfo.CreateSharedAccessInfo(item);
                        isSharedAccessScopeIsPlc = sharedAccessInfo.IsAssignedTo(this.CompileScope, false);
                    }
                    else
                    {
                        isSharedAccessScopeIsPlc = IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(item, this.CompileScope);
                    }
                    
                    if (!isSharedAccessScopeIsPlc)
                    {
                        return SharedIoAssignment.SharedAccess;
                    }

                    return SharedIoAssignment.NotSharedAccess;
                }
                
                item.GetAttributeFast("SharedIoAssignment", typeof(IPersistentExpandoData), out uint value, 0u, true);
                return (SharedIoAssignment) value;
            }

            /// <summary>
            /// True only when all three parts are unset, as with default(SharedAccessor) or
            /// Create(false, null, null).
            /// </summary>
            public bool IsDefault
            {
                get
                {
                    return !this.UseScope &&
                           this.CompileScope == null &&
                           this.SharedDeviceInfo == null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Feedback category for the messages this class logs itself.
        /// </summary>
        private const string hwcnBasicsCategory = "Hwcn-PnFunctions-SharedDeviceFeedback";

        /// <summary>
        /// Tree name passed to every location navigator built here.
        /// </summary>
        private const string logicalNetTree_ = "LogicalNet";

        /// <summary>
        /// ShouldPropertyAdapterBeExtended compares this value by exact equality with
        /// DeviceItemType.GetValue() to recognise the head module type; nothing else here reads it.
        /// </summary>
        private static long s_HeadModuleDeviceItemType = 2050L;
    }
}
