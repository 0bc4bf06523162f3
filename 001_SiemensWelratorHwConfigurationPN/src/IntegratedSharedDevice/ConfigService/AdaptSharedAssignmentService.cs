/*
 * Keeps shared-device access assignments consistent when an IO device connector is linked to or
 * unlinked from a controller. Both handlers do nothing in the LifeList or OnlineProject scopes or
 * for a null connector. On link, every connector without a master system under the same parent is
 * flagged ES-object-only and the ES-object handler is notified. Then, unless the connector itself
 * is ES-object-only, items still at UnassignedLocal are written with this connector's id. All
 * items are covered on a first assignment; when other connectors already have a master system,
 * only items with no assigned connector are covered. On unlink, the connector's linked head
 * modules are rewritten with the id of another connector on the detached controller's station, or
 * with ObjectId.Null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Internal.LanguageExtensions;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.UserLogging;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.IODeviceModule.Model;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ApplicationService;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

using SharedIoAssignment = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.SharedIoAssignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConfigService
{
    public class AdaptSharedAssignmentService : ConfigServiceBase<AdaptSharedAssignmentService>
    {
        #region Methods

        /// <summary>
        /// The steps run in order. Flags are corrected first and the handler is notified next, so
        /// the EsObjectOnly check reads the flag after both steps have run. An ES-object-only
        /// connector therefore leaves all module assignments untouched.
        /// </summary>
        public override void OnLinkCreatedForWrite(ObjectId objectId, ICoreObject ioDeviceConnector, string tag, IChangedLinks changedLinks)
        {
            if (IsInOnlineScope())
            {
                return;
            }

            if (ioDeviceConnector == null)
            {
                return;
            }

            EnsureCorrectEsObjectOnly(ioDeviceConnector);

            ManageEsObjectOnlyOnConnect(ioDeviceConnector);
            if (DeviceItemFeature.Get(ioDeviceConnector).EsObjectOnly)
            {
                return;
            }

            // Another connector with a master system means assignments may already exist, so only
            // items without an assigned connector are repaired. Otherwise every UnassignedLocal
            // item in the station is written with this connector's id.
            if (IsAnyOtherConnectorAssigned(ioDeviceConnector))
            {
                FixSharedAssignmentOnModulesInUnknownState(ioDeviceConnector);
            }
            else
            {
                FixAssignmentOnModulesAfterInitialization(ioDeviceConnector);
            }
        }

        /// <summary>
        /// The ES-object handler is notified first. The head modules come from the
        /// ArToAssignedDeviceItemsTwo link, and the method stops when there are none. All head
        /// modules receive the same replacement id, which is ObjectId.Null when no suitable
        /// connector exists.
        /// </summary>
        public override void OnLinkDeletedForWrite(ObjectId objectId, ICoreObject ioDeviceConnector, string tag, IChangedLinks changedLinks)
        {
            if (IsInOnlineScope())
            {
                return;
            }

            if (ioDeviceConnector == null)
            {
                return;
            }

            ManageEsObjectOnlyOnDisconnect(ioDeviceConnector);


            // The linked-object collection is disposed when the using block ends, including on the
            // early return.
            using (var headmodules = ioDeviceConnector.TryGetLinkedObjects(IODeviceModuleData.ArToAssignedDeviceItemsTwo, GetLinkedObjectsFlags.SuppressTranslation))
            {
                if (headmodules == null || headmodules.Count == 0)
                {
                    return;
                }

                ObjectId assignedConnectorId = this.GetNewAssignedConnectorAfterDisconnect(ioDeviceConnector, changedLinks);

                foreach (var headmodule in headmodules)
                {
                    ChangeOrRepairAssignment(headmodule, assignedConnectorId);
                }

            }
        }

        // input parameter changedLinks should actually not be needed, but I could not figure out an other way
        // to find out the controller to be detached from the connector at config service time
        private ObjectId GetNewAssignedConnectorAfterDisconnect(ICoreObject ioDeviceConnector, IEnumerable<IChangedLink> changedLinks)
        {
            // Every failing step returns ObjectId.Null: a deleted connector, no other connector
            // with a master system, no changed link, or a detached head module or station that is
            // null or being deleted.
            if (IsNullOrDeleted(ioDeviceConnector))
            {
                return ObjectId.Null;
            }

            var otherAssignedConnectors = this.GetOtherAssignedConnectors(ioDeviceConnector).ToList();
            if (!otherAssignedConnectors.Any())
            {
                return ObjectId.Null;
            }

            // Only the target of the first changed link is taken as the detached controller head
            // module. An empty sequence gives null here, which leads to ObjectId.Null.
            var detachedControllerHeadmodule = changedLinks.Select(a => a.TargetObject).FirstOrDefault();

            if (IsNullOrDeleted(detachedControllerHeadmodule))
            {
                return ObjectId.Null;
            }

            var detachedController = IntegratedSharedIAndIoDeviceService.GetStationFromMastersystem(detachedControllerHeadmodule);
            if (IsNullOrDeleted(detachedController))
            {
                return ObjectId.Null;
            }

            // find another connector assigned to the station of the detached controller
            ObjectId assignedConnectorId;
            // Despite its name, assignedConnectorId first holds the detached station's id for the
            // comparison. A connector matches when its assigned station has the same id and it is
            // not ES-object-only; a null station never matches, and the first match wins. Example:
            // if other connectors A on station S2 and B on S1 exist and S1 was detached, A is
            // skipped and B's id is returned.
            foreach (var connectorToLook in otherAssignedConnectors)
            {
                assignedConnectorId = detachedController.Id;

                var controllerAssignedToOtherConnector = IntegratedSharedIAndIoDeviceService.GetAssignedStationFromConnector(connectorToLook);

                var hasDifferentStation = assignedConnectorId != controllerAssignedToOtherConnector?.Id;
                if (!hasDifferentStation && !DeviceItemFeature.Get(connectorToLook).EsObjectOnly)
                {
                    assignedConnectorId = connectorToLook.Id;

                    return assignedConnectorId;
                }
            }

            return ObjectId.Null;
        }

        /// <summary>
        /// Skipped while the connector is being deleted or is already deleted, so the handler is
        /// only notified about a connector that still exists.
        /// </summary>
        private void ManageEsObjectOnlyOnDisconnect(ICoreObject ioDeviceConnector)
        {
            if (!ioDeviceConnector.IsDeleting && !ioDeviceConnector.IsDeleted)
            {
                var service = CreateESObjectHandlerService(ioDeviceConnector);
                service.OnDisconnect(ioDeviceConnector.Id.ToString());
            }
        }

        /// <summary>
        /// Unlike the disconnect path, this notifies the handler without checking the deletion
        /// state.
        /// </summary>
        private void ManageEsObjectOnlyOnConnect(ICoreObject ioDeviceConnector)
        {
            var service = CreateESObjectHandlerService(ioDeviceConnector);
            service.OnConnect(ioDeviceConnector.Id.ToString());
        }

        /// <summary>
        /// Lazily yields the connectors under the same parent that have a HeadModuleToMastersystem
        /// link, excluding the passed connector by reference. A connector with no parent yields
        /// nothing.
        /// </summary>
        private IEnumerable<ICoreObject> GetOtherAssignedConnectors(ICoreObject ioConnector)
        {
            var ioDevice = ioConnector.GetParent();
            if (ioDevice == null)
            {
                yield break;
            }

            var ioDeviceConnectors = NavigationUtilities.GetIODevices(ioDevice);

            foreach (var connector in ioDeviceConnectors)
            {
                if (ReferenceEquals(connector, ioConnector))
                {
                    continue;
                }

                var master = connector.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem, GetLinkedObjectsFlags.SuppressTranslation);
                if (master != null)
                {
                    yield return connector;
                }
            }
        }

        /// <summary>
        /// Stops at the first match, because Any ends the lazy enumeration early.
        /// </summary>
        private bool IsAnyOtherConnectorAssigned(ICoreObject ioConnector)
        {
            return GetOtherAssignedConnectors(ioConnector).Any();
        }

        /// <summary>
        /// Applies to every connector under the same parent whose master system lookup returns
        /// null, which may include the connector passed in.
        /// </summary>
        private void EnsureCorrectEsObjectOnly(ICoreObject ioDeviceConnector)
        {
            //the IODeviceConnectors were checked for mastersystem. 
            //The last connector by definition must have no mastersystem and should be esobject only.
            var connectorsWithoutMasterSystem = NavigationUtilities.GetIOConnectors(ioDeviceConnector.GetParent()).Where(a => NavigationUtilities.GetMastersystemFromIODevice(a) == null);
            foreach (var connectorWithoutMasterSystem in connectorsWithoutMasterSystem)
            {
                SetEsObjectOnly(connectorWithoutMasterSystem);
            }
        }

        /// <summary>
        /// Idempotent: returns early when the feature already reports EsObjectOnly. Otherwise it
        /// reads DeviceItemFeatures as a long and writes it back with one fixed bit ORed in, so all
        /// other bits are kept. A null connector throws.
        /// </summary>
        private static void SetEsObjectOnly(ICoreObject connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException("connector");
            }

            if (DeviceItemFeature.Get(connector).EsObjectOnly)
            {
                return;
            }

            var attribute = (IGenericAttributeSet)connector.GetAttributeSet(typeof(IDeviceItemData), false);
            var deviceItemFeatures = (long)attribute.GetAttribute("DeviceItemFeatures");
            attribute.SetAttribute("DeviceItemFeatures", deviceItemFeatures | 65536L);
        }


        /// <summary>
        /// The properties of shared device 'mastersystem','io connector' and 'assignment' are set as follows:
        /// - If the 'mastersystem' of the shared device has another shared controller assigned the 'io connector' is detected newly and the 'assignment' is changed.
        /// - If the other assigned controller (mastersystem) is set as unknown, the unknown assignment is resolved and the properties are set.
        /// </summary>
        /// <param name="ioDeviceConnector">The io connector.</param>
        private void FixAssignmentOnModulesAfterInitialization(ICoreObject ioDeviceConnector)
        {
            // When the connector's interface hosts a shared I-device, only its shareable
            // submodules in unknown assignment are handled, and the module walk below is skipped.
            var ioConnector = DomainObjectFactorySID.FromCapableIoDeviceConnector(ioDeviceConnector);
            var ifs = ioConnector.Parent;

            if (ifs.IsHostingSharedIDevice)
            {

                FixSharedAssignmentOnIDeviceModulesInUnknownState(ifs, ioConnector);
                return;
            }

            // Get head module (container) fo connector
            var connectorId = ioDeviceConnector.Id;

            ICoreObject headModuleOfStation = GetHeadModule(ioDeviceConnector);
            if (headModuleOfStation == null)
            {
                return;
            }

            // The head module goes first with special propagation, so its interface submodule is
            // propagated only when that submodule is itself UnassignedLocal. The walk then visits
            // interface submodules, submodules or modules, and transfer areas.
            ChangeOrRepairAssignment(headModuleOfStation, connectorId, true);

            IterateOverModules(
                headModuleOfStation,
                module => ChangeOrRepairAssignment(module, connectorId)
                );
        }

        /// <summary>
        /// Prefers the Container link of the connector's parent. Otherwise it falls back to the
        /// interface's head device, which is accepted only if it is a head module. Returns null
        /// when neither gives one.
        /// </summary>
        private ICoreObject GetHeadModule(ICoreObject ioDeviceConnector)
        {
            var head = ioDeviceConnector.GetParent()?.GetLinkedObject(DeviceItemData.Container);
            if (head == null)
            {
                head = PnNavigationUtility.GetHeadDeviceOfInterface(ioDeviceConnector.GetParent());
                if (head != null && !DeviceItemType.IsHeadmodule(head))
                {
                    head = null;
                }
            }

            return head;
        }

        /// <summary>
        /// The properties of shared device 'mastersystem','io connector' and 'assignment' are set as follows:
        /// In a project where shared device is used there may exist shared device items with shared device
        /// properties that have not been reinitialized yet (e.g 'assignment' was set to unknown when a
        /// controller has been not available). These shared device items are detected and the unknown
        /// state is resolved.
        /// </summary>
        /// <param name="ioDeviceConnector">The io connector.</param>
        private void FixSharedAssignmentOnModulesInUnknownState(ICoreObject ioDeviceConnector)
        {
            var ioConnector = DomainObjectFactorySID.FromCapableIoDeviceConnector(ioDeviceConnector);
            var ifs = ioConnector.Parent;

            if (ifs.IsHostingSharedIDevice)
            {

                FixSharedAssignmentOnIDeviceModulesInUnknownState(ifs, ioConnector);
                return;
            }

            // Get head module (container) fo connector
            var connectorId = ioDeviceConnector.Id;

            ICoreObject headModuleOfStation = GetHeadModule(ioDeviceConnector);
            if (headModuleOfStation == null)
            {
                return;
            }

            // Set correct access for modules (and children/similar submodules)
            foreach (var child in headModuleOfStation.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SuppressTranslation))
            {
                if (child != null && 
                    !DeviceItemType.IsModule(child) &&
                    !this.HasAssignedIoConnector(child))
                {
                    ChangeOrRepairAssignment(child, connectorId);
                }
            }

            IterateOverModules(headModuleOfStation,
                module =>
                {
                    if (this.HasAssignedIoConnector(module) == false)
                    {
                        ChangeOrRepairAssignment(module, connectorId);
                    }
                }
            );
        }

        private void FixSharedAssignmentOnIDeviceModulesInUnknownState(IInterfaceSubmoduleSID ifs,ICapableIoDeviceConnectorSID connector)
        {
            var sDeviceInfo = IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(ifs);

            var shareableSubs = SharedIDeviceService.GetShareableSubmodules(ifs, true);

            // ToArray takes a snapshot before any assignment is written, so the writes below
            // cannot change which submodules are visited.
            var unknownAccessSubs = shareableSubs.Where(a => sDeviceInfo.CreateSharedAccessInfo(a).IsUnknownAssignment(true)).ToArray();

            // A null connector gives ObjectId.Null as the assignment's connector id.
            var connectorid = connector?.CoreObject.Id ?? ObjectId.Null;

            foreach (var sub in unknownAccessSubs)
            {
                SharedDeviceUtility.SetAccessIntegrated(sub.CoreObject, SharedIoAssignment.UnassignedLocal, false, true, ifs.HwcnBasicsFacade, connectorid);
            }
        }
        

        /// <summary>
        /// Applies the action to each interface submodule of the head module. It then covers the
        /// submodules of the modules reached from the first interface submodule, and finally the
        /// non-module transfer areas of virtual devices. With no interface submodules it returns
        /// before transfer areas are visited.
        /// </summary>
        private void IterateOverModules(ICoreObject headModuleOfStation, Action<ICoreObject> action)
        {
            // the modules containing in stations supporting the new S7-Master-Slave mode
            using (var isfCollection = NavigationUtilities.GetInterfaceSubmodules(headModuleOfStation))
            {
                if (isfCollection == null || isfCollection.Count == 0)
                {
                    return;
                }

                //The correct value for a interface submodule is 'local'
                foreach (var isf in isfCollection)
                {
                    action(isf);

                }

                var modules = PnNavigationUtility.GetModulesFromInterfaceSubmodule(isfCollection[0], null);
                foreach (var module in modules)
                {
                    // Head modules and interface submodules are skipped here because they were
                    // either handled above or are handled separately by the caller.
                    if (DeviceItemType.IsHeadmodule(module) || DeviceItemType.IsInterfaceSubmodule(module))
                    {
                        continue;
                    }

                    // Counts only submodules of DeviceItemData type. A module whose submodules are
                    // all of other types keeps a count of 0 and gets the action itself, if it is
                    // DeviceItemBaseData.
                    var submoduleCount = 0u;

                    var submodules = PnNavigationUtility.GetSubmodules(module, false);
                    foreach (var submodule in submodules)
                    {
                        if (submodule.IsTypeOf(DeviceItemData.FullName))
                        {
                            action.Invoke(submodule);
                            ++submoduleCount;
                        }
                    }

                    // module doesn't contain any submodules -> update the module itself
                    if (submoduleCount == 0 && module.IsTypeOf(DeviceItemBaseData.FullName))
                    {
                        action.Invoke(module);
                    }
                }
            }

            // the Transferareas of the PROFINET Virtual Devices
            var vdTransferAreas = NavigationUtilities.GetTransferAreasOfVirtualDevices(NavigationUtilities.GetDevice(headModuleOfStation));
            foreach (var transferArea in vdTransferAreas)
            {
                if (!DeviceItemType.IsModule(transferArea))
                {
                    action(transferArea);
                }
            }
        }

        /// <summary>
        /// True only for DeviceItemData objects that have a connector reachable via an assigned AR
        /// relation. Any other type counts as having no connector, so it gets repaired.
        /// </summary>
        private bool HasAssignedIoConnector(ICoreObject objCoreObject)
        {
            var ioConnector = (ICoreObject) null;
            if (objCoreObject.IsTypeOf(DeviceItemData.FullName))
            {
                ioConnector = NavigationUtilities.GetIODeviceConnectorViaAssignedArRelation(objCoreObject);
            }

            return ioConnector != null;
        }


        /// <summary>
        /// If the shared device item has no access assignemnt yet (e.g Unknown), set it to 'assigned'.
        /// </summary>
        /// <param name="sharedDeviceItem">The shared device item to be updated.</param>
        /// <param name="connectorId">The id of io device connector the shared device item is assigned to.</param>
        /// <seealso cref="SharedDeviceUtility"/>
        private void ChangeOrRepairAssignment(ICoreObject sharedDeviceItem, ObjectId connectorId, bool useSpecialPropagationForHeadModule = false)
        {
            // Acts only when the current value is UnassignedLocal and leaves any other value
            // untouched. The item is written back as UnassignedLocal together with connectorId.
            // Propagation to the interface submodule is on unless the head-module special case
            // turns it off.
            var sDi = SharedDeviceUtility.GetAccessIntegrated(sharedDeviceItem);
            if (sDi.AssignmentValue == SharedIoAssignment.UnassignedLocal)
            {
                var propagateInterfaceSubmoduleToo = useSpecialPropagationForHeadModule ? IsInterfaceSubmoduleAssignedInsideTheProject(sharedDeviceItem)
                                                                                        : true;
                //-> set access to be 'assigned'
                SharedDeviceUtility.SetAccessIntegrated(sharedDeviceItem, SharedIoAssignment.UnassignedLocal, false, propagateInterfaceSubmoduleToo, this.WorkingContext.LoadHwcnBasicsFacadeDlc(), connectorId);
            }
        }

        /// <summary>
        /// Returns true for anything other than a head module. For a head module it returns true
        /// when there is no interface submodule or that submodule is UnassignedLocal, and false
        /// otherwise.
        /// </summary>
        private bool IsInterfaceSubmoduleAssignedInsideTheProject(ICoreObject sharedDeviceItem)
        {
            if (!DeviceItemType.IsHeadmodule(sharedDeviceItem))
            {
                //this optimization is only valid for the headModule
                return true;
            }

            bool propagateInterfaceSubmoduleToo = true;

            var interfaceSubmodule = NavigationUtilities.GetInterfaceSubmodule(sharedDeviceItem, this.WorkingContext.LoadHwcnBasicsFacadeDlc().HwcnMetaService);

            if (interfaceSubmodule != null)
            {
                propagateInterfaceSubmoduleToo = SharedDeviceUtility.GetAccessIntegrated(interfaceSubmodule).AssignmentValue == SharedIoAssignment.UnassignedLocal;
            }

            return propagateInterfaceSubmoduleToo;
        }

        #region EsObject assignment

        /// <summary>
        /// The scope is compared against two fixed strings, and both link handlers exit early when
        /// either one matches.
        /// </summary>
        private bool IsInOnlineScope()
        {
            return WorkingContext.Scope == "LifeList" || WorkingContext.Scope == "OnlineProject";
        }

        /// <summary>
        /// Builds a new handler on the connector's project context, with four fresh repositories,
        /// on every call; nothing is cached between calls.
        /// </summary>
        private IESObjectOnlyHandlingService CreateESObjectHandlerService(ICoreObject ioDevice)
        {
            var projectContext = ioDevice.Persistence.ProjectContext;
            IIntegratedSharedDeviceBaseRepository repositoryConnector = new IntegratedSharedDeviceIODeviceConnectorRepository(projectContext);
            IIntegratedSharedDeviceBaseRepository repositoryController = new IntegratedSharedDeviceControllerInterfaceRepository(projectContext);
            IIntegratedSharedDeviceBaseRepository repositoryDecentralHeadMod = new IntegratedSharedDeviceDecentralHeadmoduleRepository(projectContext);
            IIntegratedSharedDeviceBaseRepository repositoryDecentralIf = new IntegratedSharedDeviceDecentralInterfaceRepository(projectContext);
            var handler = new ESObjectOnlyHandlingService(repositoryConnector, repositoryController, repositoryDecentralHeadMod, repositoryDecentralIf);

            return handler;
        }


        /// <summary>
        /// An object that is in the middle of deletion is treated the same as one already deleted.
        /// </summary>
        private static bool IsNullOrDeleted(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return true;
            }

            return coreObject.IsDeleted || coreObject.IsDeleting;
        }


        #endregion
        #endregion


    }
}
