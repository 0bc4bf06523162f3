/*
 * Answers outgoing-link navigation queries by finding the master systems that a device item of an
 * integrated shared device is assigned to. Run filters the query, and TryGetAssignedMastersystems
 * then picks a search by item kind. A device or rack searches through its headmodules, a module or
 * submodule tries its IO device connector's AR relation first and falls back to its headmodules,
 * and an IO connector looks at its sibling IO devices. All searches fill one hash set passed by
 * ref, so duplicates collapse, and only a NotCapableDevice result counts as failure.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    internal class IntegratedSharedDeviceLinkNavigator : DlcBase, INavigation
    {
        /// <summary>
        /// NotCapableDevice makes TryGetAssignedMastersystems return false. NotFetched means a step
        /// added nothing and triggers the fallbacks. The headmodule search returns
        /// FetchedAllOnDevice even when it adds nothing.
        /// </summary>
        private enum FetchResult
        {
            NotCapableDevice,
            Fetched,
            NotFetched,
            FetchedAllOnDevice
        }

        /// <summary>
        /// Static, so every instance shares it; this class declares no instance fields.
        /// </summary>
        private static readonly INavigationUtilitiesFacade m_NavigationUtilitiesFacade = new NavigationUtilitiesFacade();

        bool INavigation.Run(string methodName, NavigationMode mode, ICoreObject source, out ICoreObjectCollection coreObjects)
        {
            coreObjects = null;

            if (source == null)
            {
                return false;
            }

            if (mode != NavigationMode.LinksOut)
            {
                return false;
            }

            if (DeviceItemType.IsVirtual(source))
            {
                return false;
            }

            // A search can succeed with an empty set, for example when capable heads exist but no
            // IO device under them has a master system, so the count is checked too.
            if (TryGetAssignedMastersystems(source, out var masterSystems) && masterSystems.Count > 0)
            {
                coreObjects = source.Persistence.CreateCoreObjectCollection();

                foreach (var coreObject in masterSystems)
                {
                    coreObjects.Add(coreObject);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the kinds in this order: device, rack, module, submodule, then an IO controller
        /// device that is not a master system carrier; any other item gives false. The out set is
        /// the same object the searches fill by ref.
        /// </summary>
        private bool TryGetAssignedMastersystems(ICoreObject source, out ICollection<ICoreObject> masterSystems)
        {
            ISet<ICoreObject> masterSystemsHashSet = new HashSet<ICoreObject>();
            masterSystems = masterSystemsHashSet;

            if (DeviceItemType.IsDevice(source))
            {
                // A device searches the headmodules among its logical elements, and a rack
                // searches those among its elements.
                return FetchMastersystemsFromCapableHeadmodules(GetLinkedObjects(source, DeviceData.LogicalElements).Where(DeviceItemType.IsHeadmodule), ref masterSystemsHashSet) != FetchResult.NotCapableDevice;
            }

            var type = DeviceItemType.Get(source);

            if (type.Rack)
            {
                return FetchMastersystemsFromCapableHeadmodules(GetLinkedObjects(source, DeviceData.Elements).Where(DeviceItemType.IsHeadmodule), ref masterSystemsHashSet) != FetchResult.NotCapableDevice;
            }

            if (type.Module)
            {
                return FetchAssignedMastersystemsFromModule(source, ref masterSystemsHashSet) != FetchResult.NotCapableDevice;
            }

            if (type.Submodule)
            {
                return FetchAssignedMastersystemsFromSubModule(source, ref masterSystemsHashSet) != FetchResult.NotCapableDevice;
            }

            return type.IOControllerDevice && !type.MasterSystemCarrier && FetchAssignedMastersystemsFromIOConnector(source, ref masterSystemsHashSet) != FetchResult.NotCapableDevice;
        }

        /// <summary>
        /// Without submodules, the module's own AR relation is tried; otherwise each submodule is
        /// tried, and any success makes the result Fetched. A submodule that found nothing and
        /// reports an unknown assignment switches at once to the headmodule search, and what
        /// earlier submodules added stays in the set. If nothing was found, the headmodule search
        /// is the fallback.
        /// </summary>
        private FetchResult FetchAssignedMastersystemsFromModule(ICoreObject module, ref ISet<ICoreObject> masterSystems)
        {
            if (!ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(module))
            {
                return FetchResult.NotCapableDevice;
            }

            var fetchResult = FetchResult.NotFetched;

            var subModules = GetLinkedObjects(module, DeviceItemData.Elements).Where(DeviceItemType.IsSubModule);

            if (!subModules.Any())
            {
                fetchResult = FetchMastersystemViaArRelation(module, ref masterSystems);
            }
            else
            {
                foreach (var subModule in subModules)
                {
                    var componentResult = FetchMastersystemViaArRelation(subModule, ref masterSystems);

                    if (componentResult == FetchResult.Fetched)
                    {
                        fetchResult = FetchResult.Fetched;
                    }
                    else if (componentResult == FetchResult.NotFetched &&
                             IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(subModule).IsUnknownAssignment(true))
                    {
                        return FetchMastersystemsViaHeadsRelation(module, ref masterSystems);
                    }
                }
            }

            if (fetchResult == FetchResult.NotFetched)
            {
                return FetchMastersystemsViaHeadsRelation(module, ref masterSystems);
            }

            return fetchResult;
        }

        /// <summary>
        /// A non-submodule gives NotFetched rather than NotCapableDevice, so the caller still
        /// returns true with an empty set. Capability is checked only inside the headmodule
        /// fallback.
        /// </summary>
        private static FetchResult FetchAssignedMastersystemsFromSubModule(ICoreObject submodule, ref ISet<ICoreObject> masterSystems)
        {
            if (!DeviceItemType.IsSubModule(submodule))
            {
                return FetchResult.NotFetched;
            }

            var fetchResult = FetchMastersystemViaArRelation(submodule, ref masterSystems);

            if (fetchResult == FetchResult.NotFetched)
            {
                return FetchMastersystemsViaHeadsRelation(submodule, ref masterSystems);
            }

            return fetchResult;
        }

        /// <summary>
        /// Walks the interface submodules of each capable head, then their IO devices, and adds
        /// each non-null master system. With no capable head the result is NotCapableDevice.
        /// </summary>
        private static FetchResult FetchMastersystemsFromCapableHeadmodules(IEnumerable<ICoreObject> heads, ref ISet<ICoreObject> result)
        {
            var capableHeads = heads.Where(ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice).ToList();

            if (capableHeads.Count == 0)
            {
                return FetchResult.NotCapableDevice;
            }

            foreach (var io in capableHeads.SelectMany(a => m_NavigationUtilitiesFacade.GetInterfaceSubmodules(a)).SelectMany(NavigationUtilities.GetIODevices))
            {
                var masterSystem = NavigationUtilities.GetMastersystemFromIODevice(io);

                if (masterSystem != null)
                {
                    result.Add(masterSystem);

                }
            }

            return FetchResult.FetchedAllOnDevice;
        }

        /// <summary>
        /// Looks at the IO devices under the connector's parent that have a master system: none
        /// gives NotFetched, exactly one adds that master system, and two or more go to the
        /// multi-assigned rules.
        /// </summary>
        private FetchResult FetchAssignedMastersystemsFromIOConnector(ICoreObject ioDevice, ref ISet<ICoreObject> masterSystemsHashSet)
        {
            if (!IntegratedSharedIAndIoDeviceService.IsIoConnectorForSharedModel(ioDevice))
            {
                return FetchResult.NotCapableDevice;
            }

            var ioDeviceParent = ioDevice.GetParent();

            var ioDevicesWithMastersystem = new List<KeyValuePair<ICoreObject, ICoreObject>>(4);

            foreach (var obj in NavigationUtilities.GetIODevices(ioDeviceParent))
            {
                var masterSystem = NavigationUtilities.GetMastersystemFromIODevice(obj);

                if (masterSystem != null)
                {
                    ioDevicesWithMastersystem.Add(new KeyValuePair<ICoreObject, ICoreObject>(obj, masterSystem));
                }
            }

            if (ioDevicesWithMastersystem.Count == 0)
            {
                return FetchResult.NotFetched;
            }

            if (ioDevicesWithMastersystem.Count == 1)
            {
                masterSystemsHashSet.Add(ioDevicesWithMastersystem.First().Value);

                return FetchResult.Fetched;
            }

            return FetchAssignedMastersystemsFromConnectorMultiAssignedCase(ioDevice, ioDevicesWithMastersystem,
                ref masterSystemsHashSet);
        }

        /// <summary>
        /// Example: siblings assigned A, B and C with only A relevant add A, B and C. With A and B
        /// relevant and the connector assigned B, only B is added; if the connector has no master
        /// system, A and B are added.
        /// </summary>
        private FetchResult FetchAssignedMastersystemsFromConnectorMultiAssignedCase(
            ICoreObject ioDevice,
            List<KeyValuePair<ICoreObject, ICoreObject>> ioDevicesWithMastersystem,
            ref ISet<ICoreObject> masterSystemsHashSet)
        {
            var ioDevicesWithIsrupMasterSystems =
                ioDevicesWithMastersystem
                    .Where(a => IntegratedSharedIAndIoDeviceService.IsIntegratedSharedDeviceUseCaseRelevantMastersystem(a.Value))
                    .ToList();

            // A lambda cannot capture a ref parameter, so the set is copied to a local that refers
            // to the same set.
            var localSetForClosure = masterSystemsHashSet;

            // if only one or no isru mastersystem is assigned
            if (ioDevicesWithIsrupMasterSystems.Count <= 1)
            {
                ioDevicesWithMastersystem.ForEach(a => localSetForClosure.Add(a.Value));

                return FetchResult.Fetched;
            }

            // if more than one isru mastersystem is assigned
            var ioDeviceMaster = NavigationUtilities.GetMastersystemFromIODevice(ioDevice);

            // assigned isru mastersystem does not belong to the ioDevice
            if (ioDeviceMaster == null)
            {
                // but add the existing isru mastersystems and return FetchResult.NotFetched or fetched on demand
                ioDevicesWithIsrupMasterSystems.ForEach(a => localSetForClosure.Add(a.Value));

                // The list holds at least two entries here, so this gives Fetched.
                return ioDevicesWithIsrupMasterSystems.Any() ? FetchResult.Fetched : FetchResult.NotFetched;
            }

            // assigned isru mastersystem belongs to the ioDevice
            masterSystemsHashSet.Add(ioDeviceMaster);
            return FetchResult.Fetched;
        }

        /// <summary>
        /// Follows the Heads relation to the headmodules and runs the capable-headmodule search on
        /// them.
        /// </summary>
        private static FetchResult FetchMastersystemsViaHeadsRelation(ICoreObject moduleOrSubmodule,
            ref ISet<ICoreObject> result)
        {
            return FetchMastersystemsFromCapableHeadmodules(GetLinkedObjects(moduleOrSubmodule, DeviceItemBaseData.Heads), ref result);
        }

        /// <summary>
        /// Takes the master system linked through HeadModuleToMastersystem from the connector found
        /// via the AR relation. A missing connector or link adds nothing.
        /// </summary>
        private static FetchResult FetchMastersystemViaArRelation(ICoreObject deviceItem, ref ISet<ICoreObject> mastersystems)
        {
            var masters = IntegratedSharedIAndIoDeviceService.GetIODeviceConnectorViaArRelation(deviceItem)?.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem);

            if (masters != null)
            {
                mastersystems.Add(masters);

                return FetchResult.Fetched;
            }

            return FetchResult.NotFetched;
        }

        /// <summary>
        /// As an iterator, it runs the lookup only when enumerated, and again on each enumeration.
        /// A null object or a null lookup yields nothing, unloaded objects are skipped, and using
        /// disposes the collection when enumeration ends.
        /// </summary>
        private static IEnumerable<ICoreObject> GetLinkedObjects(ICoreObject coreObject, RelationId desiredRelationId)
        {
            using (var objects = coreObject?.TryGetLinkedObjects(desiredRelationId, GetLinkedObjectsFlags.SkipUnloaded))
            {
                if (objects != null)
                {
                    foreach (var obj in objects)
                    {
                        yield return obj;
                    }
                }
            }
        }

        /// <inheritdoc />
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // The clone is a new navigator attached to the given working context and takes no
            // state from this one.
            var clone = new IntegratedSharedDeviceLinkNavigator();

            ((IDlc)clone).Attach(workingContext);

            return clone;
        }
    }
}
