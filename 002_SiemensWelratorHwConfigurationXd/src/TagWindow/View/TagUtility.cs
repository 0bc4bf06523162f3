using Siemens.Automation.Basics.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Attributes;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    internal static  class TagUtility
    {
        #region Get Core Objects

        /// <summary>
        /// Gets the selected module core object.
        /// </summary>
        /// <param name="selectionProvider">The selection provider.</param>
        /// <returns></returns>
        internal static ICoreObject GetSelectedModuleCoreObject(ISelectionProvider selectionProvider)
        {
            // Unwraps the primary selection in a fixed order: a BrowsableSelection, then a
            // CoreObjectSelection, then the selection itself. A wrapper whose inner object is null
            // or not an ICoreObject falls through to the next check rather than returning null at
            // once.
            object primarySelection = selectionProvider.PrimarySelection;
            if (primarySelection != null)
            {
                BrowsableSelection browsableSelection = primarySelection as BrowsableSelection;
                if (browsableSelection != null)
                {
                    ICoreObject coreObject = browsableSelection.SelectedObject as ICoreObject;
                    if (coreObject != null)
                    {
                        return coreObject;
                    }
                }

                CoreObjectSelection selection = primarySelection as CoreObjectSelection;
                if (selection != null)
                {
                    ICoreObject coreObject = selection.SelectedObject;
                    if (coreObject != null)
                    {
                        return coreObject;
                    }
                }

                // Returns null when the selection is of none of the three handled kinds.
                return primarySelection as ICoreObject;
            }

            // An empty selection yields null, so callers must handle a null module.
            return null;
        }

        /// <summary>
        /// Determines whether [is system HMI] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>
        ///   <c>true</c> if [is system HMI] [the specified core object]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsSystemHmi(this ICoreObject coreObject)
        {
            // A NodeData object also counts as a system HMI when its parent is an interface
            // submodule that is itself a system HMI.
            if (Subtype.IsSystemHMI(coreObject))
            {
                return true;
            }
            // The parent is only inspected for NodeData objects; other types that are not system
            // HMIs themselves return false.
            if (coreObject.IsTypeOf(NodeData.FullName))
            {
                ICoreObject parent = coreObject.GetParent();
                if (parent is not null && DeviceItemType.IsInterfaceSubmodule(parent) && Subtype.IsSystemHMI(parent))
                {
                    // HMI at sequential port
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the union of the objects in the given relations
        /// </summary>
        /// <param name="module">source object</param>
        /// <param name="relation1">source relation 1</param>
        /// <param name="relation2">source relation 2</param>
        /// <returns>Objects list</returns>
        internal static IList<ICoreObject> GetLinkedObjectsUnion(ICoreObject module, RelationId relation1, RelationId relation2)
        {
            // Objects from relation1 come first and keep their order; objects from relation2 are
            // appended only if not already present, so the list holds no duplicates.
            List<ICoreObject> controllerObjectsList = new List<ICoreObject>();
            AddLinkedObjects(module, relation1, controllerObjectsList);
            AddLinkedObjects(module, relation2, controllerObjectsList);
            return controllerObjectsList;
        }

        /// <summary>
        /// Method that adds objects to coreObjectList for the given relation if the relation is supported
        /// for the object type of module.
        /// </summary>
        /// <param name="module">source object</param>
        /// <param name="relationId">relation id of the relation</param>
        /// <param name="coreObjectList">objects list</param>
        private static void AddLinkedObjects(ICoreObject module, RelationId relationId, List<ICoreObject> coreObjectList)
        {
            // A relation that the module's type does not declare contributes nothing, instead of
            // being queried.
            if (IsSupportedRelation(module, relationId))
            {
                using (ICoreObjectCollection targets =
                    module.TryGetLinkedObjects(relationId.Id))
                {
                    // TryGetLinkedObjects may yield null; then nothing is added.
                    if (targets is not null)
                    {
                        foreach (ICoreObject coreObject in targets)
                        {
                            // Contains is a linear scan, so building the union costs O(n²) in the
                            // number of linked objects.
                            if (!coreObjectList.Contains(coreObject))
                                coreObjectList.Add(coreObject);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Method to check if the particular relation belongs to the type
        /// of the given coreObject.
        /// </summary>
        /// <param name="coreObject">source object</param>
        /// <param name="relationId">relation id</param>
        /// <returns>true if the relation is a supported, false otherwise</returns>
        internal static bool IsSupportedRelation(ICoreObject coreObject, RelationId relationId)
        {
            // Matches by relation id against every relation declared on the object's type.
            return coreObject.GetObjectType().Relations.Cast<IRelationInfo>().Any(relationInfo => relationInfo.Id == relationId);
        }

        /// <summary>
        /// Determines whether [is system pn pn coupler] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>
        ///   <c>true</c> if [is system pn pn coupler] [the specified core object]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsSystemPnPnCoupler(this ICoreObject coreObject)
        {
            if (coreObject != null)
            {
                // Accepts any device item: non-device objects are first resolved to their device,
                // and the subtype flag is read there.
                if (!DeviceItemType.IsDevice(coreObject))
                {
                    coreObject = NavigationUtilities.GetDevice(coreObject);
                }

                // GetDevice may return null; the result is then false.
                if (coreObject != null && Subtype.Get(coreObject).SystemPNPNCoupler)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is s7300] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>
        ///   <c>true</c> if [is s7300] [the specified core object]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsS7300(this ICoreObject coreObject)
        {
            if (coreObject != null)
            {
                // Same device resolution as IsSystemPnPnCoupler; only the System300 flag of the
                // device is checked.
                if (!DeviceItemType.IsDevice(coreObject))
                {
                    coreObject = NavigationUtilities.GetDevice(coreObject);
                }

                if (coreObject != null && Subtype.Get(coreObject).System300)
                {
                    return true;
                }
            }

            return false;
        }

        internal static ICoreObject GetControllerTarget(ICoreObject coreObject, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            // Returns null when no controller target is found, and the first entry when there are
            // several.
            return GetControllerTargets(coreObject, hwcnBasicsFacade).FirstOrDefault();
        }

        /// <summary>
        /// Method to get the CoreObject that relates to the controller of the module
        /// </summary>
        /// <param name="coreObject">source module</param>
        /// <param name="hwcnBasicsFacade">hwcnBasicsFacade</param>
        /// <param name="isPnDriver">bool if Pn Driver is used</param>
        /// <returns>controller object list</returns>
        internal static ICoreObject[] GetControllerTargets(ICoreObject coreObject, IHwcnBasicsFacade hwcnBasicsFacade, bool isPnDriver = false)
        {
            // System HMIs are resolved through their own path and always yield a one-element
            // array, whose element may be null.
            if (TagUtility.IsSystemHmi(coreObject))
            {
                // so we have a system-HMI which is base for HMI-device
                return new ICoreObject[]
                {
                    isPnDriver ? GetPnDriverHmiControllerTarget(coreObject, hwcnBasicsFacade) : GetHmiControllerTarget(coreObject, hwcnBasicsFacade) 
                };
            }
            else
            {
                // Extended controller lookup comes first; the fallbacks below run only when it
                // finds nothing.
                IHwcnCoreObjectCollection controllers = hwcnBasicsFacade.LinkNavigator.GetObjects(coreObject, "LinkNavigator", "GetControllerTargetsExt");

                if (controllers == null || controllers.Count == 0)
                {
                    String hwcnObjectTypeFullName = coreObject.GetObjectType().FullName;
                    // A DomainData object with no extended controller targets yields an empty
                    // array, not a null element.
                    if ((hwcnObjectTypeFullName is not null) && hwcnObjectTypeFullName.Equals(DomainData.FullName))
                    {
                        return new ICoreObject[0];
                    }
                    controllers = hwcnBasicsFacade.LinkNavigator.GetObjects(coreObject, "LinkNavigator", "GetTarget");
                    // The plain target is used only when there is exactly one and it supports
                    // system constants without tags.
                    if (controllers != null && controllers.Count == 1 && SupportsSystemContantsWithoutTags(controllers[0]))
                    {
                        // When the target is the object itself, its device's CPU is preferred, and
                        // the object is kept when no CPU is found.
                        if (controllers[0].Id.Equals(coreObject.Id))
                        {
                           return new ICoreObject[]
                           {
                               GetControllerTargetFromCp(controllers[0], hwcnBasicsFacade) ?? controllers[0]
                           }; 
                        }
                        // Reached only with a one-element collection, so this is a one-element
                        // array of the found target.
                        return controllers.Cast<ICoreObject>().ToArray();

                    }
                    // it may be a singe controller
                    var controller = NavigationUtilities.GetControllerOfDevice(coreObject, hwcnBasicsFacade);
                    // The controller's module is returned only if it supports system constants
                    // without tags; otherwise the ASi fallback applies.
                    if (controller != null)
                    {
                        var module = NavigationUtilities.GetModule(controller);
                        if(module!=null  && SupportsSystemContantsWithoutTags(module))
                            return new ICoreObject[]{ module };
                    }
                    // multi assignment or IO system
                    return new ICoreObject[] {GetControllerTargetForAsiMasterSystem(coreObject)};
                }
                // Hwcn high-availability hardware configuration special: Return only controller in the first rack
                foreach (ICoreObject target in controllers)
                {
                    // In a high-availability pair, only the CPU that has a redundant partner link
                    // is returned, so the pair shows up once. IsSecondCpuOfHSystem treats the
                    // partner without that link as the second CPU.
                    if (AttributeUtilities.IsHighAvilabilityCpu(target) && target.GetLinkedObject(DeviceItemBaseData.RedundantPartner) != null)
                    {
                        return new ICoreObject[]{ target };
                    }
                }
                // Without a high-availability match, all extended controller targets are returned
                // in collection order.
                return controllers.Cast<ICoreObject>().ToArray();
            }
        }

        /// <summary>
        /// Is not supported multi assignment configuration.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>bool</returns>
        internal static bool IsNotSupportedMultiAssignmentConfiguration(ICoreObject coreObject)
        {
            // Accepts a device or any item below it; device attributes are always read on the
            // device.
            var device = DeviceItemType.IsDevice(coreObject) ? coreObject : NavigationUtilities.GetDevice(coreObject);
            // Central devices and objects without a device are never treated as an unsupported
            // multi-assignment.
            if (device == null || TagUtility.IsCentralDevice(device))
                return false;

            // For a device, the head module is looked up; for any other object, the object itself
            // is queried for its CPUs.
            var headModule = DeviceItemType.IsDevice(coreObject) ? TagUtility.GetHeadModule(device) : coreObject;

            if (headModule == null)
                return false;

            var controllerObjects = headModule.LoadHwcnBasicsFacadeDlc().LinkNavigator.GetObjects(headModule, "LinkNavigator", "GetCpu") as IHwcnCoreObjectCollection;

            // Zero or one assigned CPU is not a multi-assignment.
            if (controllerObjects == null || controllerObjects != null && controllerObjects.Count <= 1)
                return false;

            // Keeps only CPUs for which IsAtParkingPlace is false; one or fewer remaining means no
            // conflict.
            var validcontrollers = controllerObjects.OfType<ICoreObject>().Where(c => !GeneralUtilities.IsAtParkingPlace(c)).ToList();

            if (validcontrollers.Count <= 1)
                return false;

            // Several CPUs that all sit in the same device do not count as a multi-assignment.
            if (validcontrollers.Select(c => NavigationUtilities.GetDevice(c).Id).Distinct().Count() == 1)
                return false;
            // A configuration accepted by the shared-device service is allowed to show tags.
            if (IsValidPisdConfiguration(coreObject, validcontrollers))
                    return false;
            return true;
        }

        private static bool IsValidPisdConfiguration(ICoreObject sharedDevice,
            IEnumerable<ICoreObject> controllers)
        {
            var workingContex = sharedDevice.GetWorkingContext();
            // Without a working context or a registered shared-device service, the configuration
            // is treated as not valid.
            if (workingContex == null
                || !workingContex.DlcResolver.TryGet(out IPisdServiceInternal pisdService))
                return false;
            return pisdService.IsValidPisdConfiguration(sharedDevice,controllers);
        }

        /// <summary>
        /// Gets the head module from device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The head module.</returns>
        private static ICoreObject GetHeadModule(ICoreObject device)
        {
            // Loads the link navigator through the device's working context. This assumes the
            // device's context is an IDlc; otherwise the cast yields null and the call throws.
            var navigator = ((device.Context as IDlc).WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator") as ILinkNavigator);
            var objects = navigator.GetObjects(device, "LinkNavigator", "GetHeadmodulesLocalExt");

            if (objects != null && objects.Count > 0)
            {
                // Returns the first head module not at a parking place, and null if all are parked
                // or none exist.
                foreach (ICoreObject target in objects)
                {
                    if (!GeneralUtilities.IsAtParkingPlace(target))
                        return target;
                }
            }
            return null;
        }

        #endregion

        #region Support Checks

        internal static bool IsTagsSupportedForDisplay(ICoreObject coreObject)
        {
            // Tags are hidden for the second CPU of a high-availability system and for unsupported
            // multi-assignments.
            return !IsSecondCpuOfHSystem(coreObject) && !(IsNotSupportedMultiAssignmentConfiguration(coreObject));
        }

        #region PrivateMethods

        /// <summary>
        /// Gets the controller core object of the hmi object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="hwcnBasicsFacade">The hwcn basics facade.</param>
        /// <returns>The controller.</returns>
        private static ICoreObject GetHmiControllerTarget(ICoreObject coreObject, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            // An HMI application goes through its device's controller. When that controller has no
            // CPU module, the parent of its config object is used instead.
            if (coreObject.GetObjectType().FullName == "Siemens.Welrator.HwConfiguration.Hmi.Model.HmiApplicationData")
            {
                ICoreObject devCoreObject = NavigationUtilities.GetDevice(coreObject);
                var control = NavigationUtilities.GetControllerOfDevice(devCoreObject, hwcnBasicsFacade);
                if ((control != null) && (NavigationUtilities.GetCpuOfModule(control) == null))
                {
                    return GetCoreObjectIfCpuIsNull(control);
                }

                return NavigationUtilities.GetCpuOfModule(control);
            }

            // Any other HMI object takes the CPU of its own device's controller, which may be
            // null.
            return NavigationUtilities.GetCpuOfModule(NavigationUtilities.GetControllerOfDevice(coreObject, hwcnBasicsFacade));
        }

        private static ICoreObject GetPnDriverHmiControllerTarget(ICoreObject coreObject, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            if (coreObject.GetObjectType().FullName == "Siemens.Welrator.HwConfiguration.Hmi.Model.HmiApplicationData")
            {
                ICoreObject devCoreObject = NavigationUtilities.GetDevice(coreObject);
                var control = NavigationUtilities.GetControllerOfDevice(devCoreObject, hwcnBasicsFacade);
                if ((control != null) && (NavigationUtilities.GetCpuOfModule(control) == null))
                {
                    return GetCoreObjectIfCpuIsNull(control);
                }

                return NavigationUtilities.GetCpuOfModule(control);
            }

            // For a NodeData object, the controller is found through the PN address manager of the
            // parent's logical container.
            if (coreObject.GetObjectType().FullName == "Siemens.Welrator.HwConfiguration.Model.NodeData")
            {
                // Throws if the object has no parent; GetParent is not null-checked here.
                ICoreObject parentObject = coreObject.GetParent().GetLinkedObject("LogicalContainer", GetLinkedObjectsFlags.DisableChanges | GetLinkedObjectsFlags.ReadOnly);

                if (parentObject != null)
                {
                    foreach (ICoreObject targetObject in parentObject.GetLinkedObjects(DeviceData.AddressManagers))
                    {
                        if (targetObject.GetAddressManagerType() == AddressManagerTypes.Pn)
                        {
                            ICoreObject object1 = null;
                            // When several central master systems are linked, the target of the
                            // last one wins; with none, null is returned.
                            foreach (ICoreObject targetObject2 in targetObject.GetLinkedObjects("CentralMastersystem", GetLinkedObjectsFlags.DisableChanges | GetLinkedObjectsFlags.ReadOnly))
                            {
                                object1 = targetObject2.GetLinkedObject("Target", GetLinkedObjectsFlags.DisableChanges | GetLinkedObjectsFlags.ReadOnly);
                            }

                            // Returns at the first PN address manager even if no target was found;
                            // later address managers are not examined.
                            return object1;
                        }
                    }
                }
            }

            return NavigationUtilities.GetCpuOfModule(NavigationUtilities.GetControllerOfDevice(coreObject, hwcnBasicsFacade));
        }

        /// <summary>
        /// Gets the controller target from cp.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="hwcnBasicsFacade">The hwcn basics facade.</param>
        /// <returns>The controller.</returns>
        private static ICoreObject GetControllerTargetFromCp(ICoreObject coreObject, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            // Resolves the device of the object first, so a CP anywhere in a device maps to that
            // device's controller CPU.
            var controlleModule = NavigationUtilities.GetControllerOfDevice(NavigationUtilities.GetDevice(coreObject), hwcnBasicsFacade);
            if (controlleModule != null)
                return NavigationUtilities.GetCpuOfModule(controlleModule);

            return null;
        }

        /// <summary>
        /// Checks wether the given coreObject supports system constants without tags. 
        /// </summary>
        /// <param name="coreObject">The coreObject.</param>
        /// <returns>bool</returns>
        internal static bool SupportsSystemContantsWithoutTags(ICoreObject coreObject)
        {
            ILeanConfigObject leanConfigObject = GetLeanConfigObjectFromCoreObject(coreObject);
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // Reads the attribute with a default of false. If the attribute is missing or not
            // readable, the access code is not okay.
            bool supportSysContantsWithoutTags = leanConfigObject.AttributeAccess.GetAnyAttribute<bool>("SupportSystemContantsWithoutTags", accessCode.GetNew(), false);
            // Non-short-circuit & is used, but both operands are already evaluated; the result is
            // true only for a successful read of a true value.
            return accessCode.IsOkay & supportSysContantsWithoutTags;
        }

        /// <summary>
        /// Gets the controller target for an ASi master system.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The target</returns>
        private static ICoreObject GetControllerTargetForAsiMasterSystem(ICoreObject coreObject)
        {
            // Returns the first controller of the first master in the first master system. Any
            // missing collection on the way yields null.
            if (IsAsiSubnet(coreObject))
            {
                using (var masterSystems = coreObject.TryGetLinkedObjects(SubnetData.Mastersystems))
                {
                    // Returns from inside the using blocks, so each collection is disposed before
                    // the result is used.
                    if (masterSystems is null) return null;
                    foreach (ICoreObject masterSystem in masterSystems)
                    {
                        using (var masters = masterSystem.TryGetLinkedObjects(MastersystemData.Master))
                        {
                            if (masters is null) return null;
                            foreach (ICoreObject master in masters)
                            {
                                using (var controllers = master.TryGetLinkedObjects(DeviceItemBaseData.Controller))
                                {
                                    if (controllers is null || controllers.Count == 0) return null;
                                    return controllers[0];
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        internal static bool IsAsiSubnet(ICoreObject coreObject)
        {
            if (coreObject.IsTypeOf(SubnetData.FullName))
            {
                if (coreObject.GetAttributeSet(typeof(ISubnetData), false) is IGenericAttributeSet subData)
                {
                    // Only this net type counts as an ASi subnet here; a missing attribute set
                    // yields false.
                    if ((SubnetClassCode) subData.GetAttribute("NetType") ==
                        SubnetClassCode.PNPASISafeSubnet)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the work context from core object.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        internal static IWorkingContext GetWorkingContextFromCoreObject(ICoreObject target)
        {
            // Objects whose context is not an IDlc have no working context, and null is returned.
            IDlc dlco = target.Context as IDlc;
            if (dlco != null)
            {
                return dlco.WorkingContext;
            }

            return null;
        }

        /// <summary>
        /// Gets the config object from core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        internal static IConfigBase GetConfigObjectFromCoreObject(ICoreObject coreObject)
        {
            return coreObject.GetConfigObject();
        }

        /// <summary>
        /// Gets the lean config object from core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        internal static ILeanConfigObject GetLeanConfigObjectFromCoreObject(this ICoreObject coreObject)
        {
            return (coreObject.LoadHwcnBasicsFacadeDlc()).GetLeanConfigObject(coreObject);
        }

        /// <summary>
        /// To Get the Settings Service of a coreObject.
        /// </summary>
        /// <param name="workingContext">working Context for the core Object</param>
        /// <returns>returns settings service which is used to store the settings.</returns>
        internal static ISettingsService SettingsService(IWorkingContext workingContext)
        {
            if (workingContext != null)
            {
                // Returns null when the service cannot be loaded as ISettingsService.
                return workingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService") as ISettingsService;
            }

            return null;
        }

        /// <summary>
        /// Determines whether [is substitute PLC] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>
        ///   <c>true</c> if [is substitute PLC] [the specified core object]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsSubstitutePlc(ICoreObject coreObject)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // Same pattern as SupportsSystemContantsWithoutTags: true only when the attribute
            // reads okay and is true.
            bool isSubstitute = GetLeanConfigObjectFromCoreObject(coreObject).AttributeAccess.GetAnyAttribute<bool>("IsSubstituteConfigObjectType", accessCode.GetNew(), false);
            return accessCode.IsOkay & isSubstitute;
        }

        /// <summary>
        /// Gets the shared io assignment.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>SharedIoAssignment</returns>
        internal static SharedIoAssignment GetSharedIoAssignment(ICoreObject module)
        {
            uint assignmentValue;
            // A missing attribute leaves the default 0, which is then cast to SharedIoAssignment.
            CoreAttributeAccess.GetAttribute<uint>(module, "SharedIoAssignment", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out assignmentValue, 0u, false); 
            return (SharedIoAssignment)assignmentValue;
        }

        /// <summary>
        /// Determines whether [is central device] [the specified device].
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        ///   <c>true</c> if [is central device] [the specified device]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsCentralDevice(ICoreObject device)
        {
            bool isCentral;
            // True only when the attribute is read successfully and is true; a failed read counts
            // as not central.
            return CoreAttributeAccess.GetAttribute<bool>(device, "IsCentral", typeof(IDeviceData).FullName, out isCentral, false, false) == CoreAttributeAccess.AccessCode.Ok && isCentral;
        }

        /// <summary>
        /// Determines whether [is second cpu of H system] [the specified cpu].
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        /// <returns>
        ///   <c>true</c> if [is second cpu of H system] [the specified cpu]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsSecondCpuOfHSystem(ICoreObject cpu)
        {
            // A high-availability CPU without a redundant partner link is taken as the second CPU.
            // This mirrors the filter in GetControllerTargets, which returns the CPU that has the
            // link.
            if (AttributeUtilities.IsHighAvilabilityCpu(cpu) && cpu.GetLinkedObject(DeviceItemBaseData.RedundantPartner) == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get CoreObject if the controller is null
        /// </summary>
        /// <param name="controller">The controller</param>
        /// <returns>CoreObject</returns>
        private static ICoreObject GetCoreObjectIfCpuIsNull(ICoreObject controller)
        {
            // Assumes the config object is an IConfigObject with a parent; otherwise the cast or
            // the member access throws.
            var configObject = (IConfigObject)controller.GetConfigObject();
            return configObject.LinkAccess.ParentObject.CoreObject;
        }

        /// <summary>
        /// Retrieves currently selected Selection from a grid object
        /// </summary>
        /// <param name="grid">A grid</param>
        /// <returns>The current selection</returns>
        private static Selection GetSelection(IGrid grid)
        {
            // Any missing level of the grid chain yields null instead of throwing.
            if (grid == null || grid.Body == null || grid.Body.SelectionManager == null)
            {
                return null;
            }

            return grid.Body.SelectionManager.Selection;
        }

        /// <summary>
        /// Retrieves SelectedAreaList from the selected area on grid.
        /// </summary>
        /// <param name="grid">A grid</param>
        /// <returns>ArrayList representing Selected Area</returns>
        internal static ArrayList GetSelectedAreaList(IGrid grid)
        {
            Selection selection = GetSelection(grid);
            if (selection == null)
            {
                return null;
            }

            return selection.SelectionAreaList;
        }

        /// <summary>
        /// Gets the selected area from selected rows of the grid
        /// </summary>
        /// <param name="grid">A grid</param>
        /// <returns>AreaDescription of the selected area</returns>
        internal static AreaDescription GetFirstSelectedArea(IGrid grid)
        {
            Selection selection = GetSelection(grid);
            if (selection == null)
            {
                return null;
            }

            // May return the default selection when nothing is explicitly selected.
            return selection.FirstSelectedAreaConsideringDefaultSelection;
        }

        /// <summary>
        /// Get all the rows from the first area selection
        /// </summary>
        /// <param name="grid">A grid.</param>
        /// <returns>object[] of the rows</returns>
        internal static object[] GetRowsFromFirstSelectedArea(IGrid grid)
        {
            AreaDescription selectedArea = GetFirstSelectedArea(grid);
            if (selectedArea == null)
            {
                return null;
            }
            return selectedArea.RowIdentifiers;
        }

        /// <summary>
        /// Get all the valid rows from the first area selection
        /// </summary>
        /// <param name="grid">A grid.</param>
        /// <returns>IList of the rows</returns>
        internal static ITagRowItem[] GetValidRowsFromFirstSelectedArea(IGrid grid)
        {
            AreaDescription selectedArea = GetFirstSelectedArea(grid);
            if (selectedArea == null)
            {
                return null;
            }
            // The helper filters the row identifiers down to valid, non-empty tag rows.
            return UserTagHelper.GetValidSelectedNonEmptyGridRows(selectedArea.RowIdentifiers);
        }

        /// <summary>
        /// Retrieves the column identifiers of a given area
        /// </summary>
        /// <param name="grid">A grid</param>
        /// <returns>string[]</returns>
        internal static string[] GetColumnsFromFirstSelectedArea(IGrid grid)
        {
            AreaDescription selectedArea = GetFirstSelectedArea(grid);
            if (selectedArea == null)
            {
                return null;
            }
            return selectedArea.ColumnIdentifiers;
        }

        /// <summary>
        /// Gets the tag icon for modules having one byte hardware representation
        /// </summary>
        /// <param name="tagAddressDetails">Tag details</param>
        /// <param name="channelStartByteAddress">channel start byte address</param>
        /// <param name="channelEndByteAddress">channel end byte address</param>
        /// <returns>Returns the proper icon for modules with one byte hardware representation</returns>
        internal static object GetTagIconForAnalogModule(AddressDetails? tagAddressDetails, int channelStartByteAddress, int channelEndByteAddress)
        {
            // The length is in bits and is divided with integer division, for example 1 bit gives
            // 0, 12 bits give 1, 16 bits give 2 and 32 bits give 4. Requires tagAddressDetails to
            // have a value; otherwise .Value throws.
            int tagStartByteAddress = tagAddressDetails.Value.StartByteAddress, tagByteLength = (tagAddressDetails.Value.Length) / 8;

            // Applies to lengths less than one byte e.g. bool
            object udtTagIcon;
            // The checks run from shortest to longest byte length. Each helper reports false when
            // the length does not match, so at most one branch picks the icon.
            if (GetTagIconForByteLenthZero(channelStartByteAddress, channelEndByteAddress, tagByteLength, tagStartByteAddress, out udtTagIcon))
            {
                return udtTagIcon;
            }

            //Applies to byte length one e.g. bit array with length upto 7 bits
            if (GetTagIconForByteLenthOne(channelStartByteAddress, channelEndByteAddress, tagByteLength, tagStartByteAddress, out udtTagIcon))
            {
                return udtTagIcon;
            }

            //Applies to byte length two e.g. bit array with length upto 15 bits
            if (GetTagIconForByteLenthTwo(tagAddressDetails, channelStartByteAddress, channelEndByteAddress, tagByteLength, tagStartByteAddress, out udtTagIcon))
            {
                return udtTagIcon;
            }

            // A byte length of 3 matches no branch and gets no icon.
            if (tagByteLength >= 4)
            {
                if (tagStartByteAddress == channelStartByteAddress)
                {
                    return TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteHeadSelectedUn");
                }
                else if (tagStartByteAddress == channelEndByteAddress)
                {
                    return TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordHead");
                }
                else
            {
                    int tagEndByteAddress = tagAddressDetails.Value.EndByteAddress;
                    // The tag spans the whole channel on both sides.
                    if (tagStartByteAddress < channelStartByteAddress && tagEndByteAddress > channelEndByteAddress)
                    {
                        return TagIconCache.GetUdtTagIcon("MiddleOfTag");
                    }
                    else if (tagEndByteAddress == channelStartByteAddress)
                    {
                        return TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordFoot");
                    }
                    else if (tagEndByteAddress == channelEndByteAddress)
                    {
                        return TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteFootSelectedUn");
                    }
                }
            }

            // Returns null when the tag does not touch the channel in any recognised way.
            return null;
        }

        /// <summary>
        /// Gets the tag icon for modules having one byte hardware representation
        /// </summary>
        /// <param name="tagAddressDetails">Tag details</param>
        /// <param name="channelStartByteAddress">channel start byte address</param>
        /// <param name="channelEndByteAddress">channel end byte address</param>
        /// <param name="tagByteLength">Tag length</param>
        /// <param name="tagStartByteAddress">Tag start byte address</param>
        /// <param name="udtTagIcon">output icon</param>
        /// <returns>true in case of success</returns>
        private static bool GetTagIconForByteLenthTwo(AddressDetails? tagAddressDetails, int channelStartByteAddress, int channelEndByteAddress, int tagByteLength, int tagStartByteAddress, out object udtTagIcon)
        {
            udtTagIcon = null;
            if (tagByteLength == 2)
            {
                // The tag starts inside the channel but after its first byte, so the channel holds
                // the head of the tag.
                if (tagStartByteAddress > channelStartByteAddress && tagStartByteAddress <= channelEndByteAddress)
                {
                    udtTagIcon = TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordHead");
                    return true;
                }
                else
                {
                    int tagEndByteAddress = tagAddressDetails.Value.EndByteAddress;
                    if (tagStartByteAddress < channelStartByteAddress && tagEndByteAddress > channelEndByteAddress)
                    {
                        udtTagIcon = TagIconCache.GetUdtTagIcon("MiddleOfTag");
                        return true;
                    }
                    else if (tagEndByteAddress == channelStartByteAddress || tagEndByteAddress == channelEndByteAddress)
                    {
                        udtTagIcon = TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordFoot");
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the tag icon for modules having one byte hardware representation
        /// </summary>
        /// <param name="channelStartByteAddress">channel start byte address</param>
        /// <param name="channelEndByteAddress">channel end byte address</param>
        /// <param name="tagByteLength">Tag length</param>
        /// <param name="tagStartByteAddress">Tag start byte address</param>
        /// <param name="udtTagIcon">output icon</param>
        /// <returns>true in case of success</returns>
        private static bool GetTagIconForByteLenthOne(int channelStartByteAddress, int channelEndByteAddress, int tagByteLength, int tagStartByteAddress, out object udtTagIcon)
        {
            udtTagIcon = null;
            if (tagByteLength == 1)
            {
                // This check comes before the equality check. A start strictly inside the channel
                // marks the second byte; for example, a channel at 4..5 and a tag at 5 gives the
                // second-byte icon.
                if (tagStartByteAddress > channelStartByteAddress && tagStartByteAddress <= channelEndByteAddress)
                {
                    udtTagIcon = TagIconCache.GetUdtTagIcon("ArrayCoversSecondByteInWord");
                    return true;
                }
                else if (tagStartByteAddress == channelStartByteAddress)
                {
                    udtTagIcon = TagIconCache.GetUdtTagIcon("ArrayCoversFirstByteInWord");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the tag icon for modules having one byte hardware representation
        /// </summary>
        /// <param name="channelStartByteAddress">channel start byte address</param>
        /// <param name="channelEndByteAddress">channel end byte address</param>
        /// <param name="tagByteLength">Tag length</param>
        /// <param name="tagStartByteAddress">Tag start byte address</param>
        /// <param name="udtTagIcon">output icon</param>
        /// <returns>true in case of success</returns>
        private static bool GetTagIconForByteLenthZero(int channelStartByteAddress, int channelEndByteAddress, int tagByteLength, int tagStartByteAddress, out object udtTagIcon)
        {
            udtTagIcon = null;
            // Sub-byte tags, such as a bool, get the bit icon whenever their start byte lies
            // within the channel bounds, inclusive.
            if (tagByteLength == 0 && tagStartByteAddress >= channelStartByteAddress && tagStartByteAddress <= channelEndByteAddress)
            {
                udtTagIcon = TagIconCache.GetUdtTagIcon("ICO_IECPL_AListBitInChannel");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the tag icon for modules having one byte hardware representation
        /// </summary>
        /// <param name="tagDetails">Tag details</param>
        /// <param name="channelDetails">channel details</param>
        /// <returns>Returns the proper icon for modules with one byte hardware representation</returns>
        internal static object AddTagIconForDigitalModule(AddressDetails? tagDetails, AddressDetails? channelDetails)
        {
            // Tags shorter than 8 bits get no icon here. Requires both details to have values.
            if ((tagDetails.Value.Length / 8) >= 1)
            {
                // Equal starts give a full-cover icon when the ends also match, and a head icon
                // otherwise.
                if (channelDetails.Value.StartAddress == tagDetails.Value.StartAddress)
                {
                    if (channelDetails.Value.EndAddress == tagDetails.Value.EndAddress)
                    {
                        return TagIconCache.GetUdtTagIcon("ArrayCoversFullyWord");
                    }
                    else
                    {
                        return TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteHeadSelectedUn");
                    }
                }
                else if ((channelDetails.Value.StartAddress < tagDetails.Value.StartAddress) && ((channelDetails.Value.EndAddress) >= tagDetails.Value.StartAddress))
                {
                    return TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordHead");
                }
                else if ((channelDetails.Value.StartAddress < tagDetails.Value.EndAddress) && (channelDetails.Value.EndAddress > tagDetails.Value.EndAddress))
                {
                    return TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordFoot");
                }
                else if ((channelDetails.Value.StartAddress > tagDetails.Value.StartAddress) && (channelDetails.Value.EndAddress == tagDetails.Value.EndAddress))
                {
                    return TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteFootSelectedUn");
                }
                else if (channelDetails.Value.StartAddress > tagDetails.Value.StartAddress && channelDetails.Value.StartAddress < tagDetails.Value.EndAddress)
                {
                    return TagIconCache.GetUdtTagIcon("MiddleOfTag");
                }
            }

            return null;
        }

        /// <summary>
        /// Does the data is available in selected area.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <returns>true if data is available in the selected area else false.</returns>
        internal static bool IsDataAvailableInSelectedArea(Grid grid)
        {
            string[] columnIdentifiers = GetColumnsFromFirstSelectedArea(grid);

            if (columnIdentifiers == null)
            {
                return false;
            }

            // An empty column selection means no data.
            if (columnIdentifiers.Any())
            {
                object[] rows = GetRowsFromFirstSelectedArea(grid);

                if (rows == null)
                {
                    return false;
                }

                bool isNameSelected = columnIdentifiers.Contains(TagWindowResources.Text_Name);
                bool isHwidSelected = columnIdentifiers.Contains(TagWindowResources.Text_HWIdentifier);
                bool isConstantTypeSelected = columnIdentifiers.Contains(TagWindowResources.Text_Type);
                bool isCommentSelected = columnIdentifiers.Contains(TagWindowResources.Text_Comment);

                // Each row must be a SystemTagBrowsables; any other row type throws an
                // InvalidCastException in the loop.
                foreach (SystemTagBrowsables currentRow in rows)
                {
                    if (!string.IsNullOrEmpty(currentRow.TagName))
                    {
                        // A named row counts as data unless the only relevant column selected is
                        // an empty comment. That is, the result is false only when name, HW
                        // identifier and type are all unselected, comment is selected and the
                        // row's comment is empty.
                        if (isNameSelected || isHwidSelected || isConstantTypeSelected || (!isCommentSelected || !string.IsNullOrEmpty(currentRow.Comment)))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        #endregion
    }
}
