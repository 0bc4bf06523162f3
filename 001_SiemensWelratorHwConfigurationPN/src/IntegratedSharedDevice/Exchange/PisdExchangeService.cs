namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Exchange
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.UpgradePisdCapableDevice;

    /// <summary>
    /// The rules of exchanging the head module of a device for one whose integrated shared device (PISD)
    /// capability differs: which way the exchange goes.
    /// </summary>
    internal static class PisdExchangeService
    {
        /// <summary>How the PISD capability changes with an exchange.</summary>
        internal enum ExchangeMode
        {
            /// <summary>Both or neither are PISD capable, with as many connectors.</summary>
            None,

            /// <summary>The new head module is PISD capable, the old one is not.</summary>
            Upgrade,

            /// <summary>The old head module is PISD capable, the new one is not.</summary>
            Downgrade,

            /// <summary>Both are PISD capable, the new one with fewer IO device connectors.</summary>
            RegradeLessConnectors
        }

        /// <summary>The way the exchange of the item (old: its target, new: its temporary object) goes.</summary>
        internal static ExchangeMode CheckExchangeMode(IActionDataExchangeItem exchangeItem)
        {
            IConfigBase oldObject = exchangeItem?.Target;
            IConfigBase newObject = exchangeItem?.TemporaryObject;
            if (oldObject == null || newObject == null)
            {
                return ExchangeMode.None;
            }
            bool oldCapable = IsPisdCapable(oldObject);
            bool newCapable = IsPisdCapable(newObject);
            if (!oldCapable && newCapable)
            {
                return ExchangeMode.Upgrade;
            }
            if (oldCapable && !newCapable)
            {
                return ExchangeMode.Downgrade;
            }
            if (oldCapable && ConnectorCount(newObject) < ConnectorCount(oldObject))
            {
                return ExchangeMode.RegradeLessConnectors;
            }
            return ExchangeMode.None;
        }

        /// <summary>
        /// Whether the new head module has fewer IO device connectors than the old one has assigned to IO systems, so
        /// that assignments are lost: <paramref name="currentConnectionCount"/> the old one's assigned connectors,
        /// <paramref name="newConnectionCount"/> the new one's connectors.
        /// </summary>
        internal static bool IsMultiAssignedConnectionLost(IActionDataExchangeItem exchangeItem, out int currentConnectionCount, out int newConnectionCount)
        {
            currentConnectionCount = exchangeItem?.Target == null ? 0 : Connectors(exchangeItem.Target).Count(IntegratedSharedIAndIoDeviceService.IsConnectorAssigned);
            newConnectionCount = exchangeItem?.TemporaryObject == null ? 0 : ConnectorCount(exchangeItem.TemporaryObject);
            return currentConnectionCount > newConnectionCount;
        }

        /// <summary>
        /// Whether the old head module's device is assigned through a connector other than an interface's default (first)
        /// one, which a head module that is not PISD capable doesn't have; <paramref name="otherPlcName"/> is the name of the
        /// station that connector is assigned to.
        /// </summary>
        internal static bool AreHigherConnectorsConnected(IActionDataExchangeItem exchangeItem, out string otherPlcName)
        {
            otherPlcName = string.Empty;
            if (exchangeItem?.Target == null)
            {
                return false;
            }
            foreach (IConfigObject interfaceSubmodule in NavigationUtilities.GetInterfaceSubmodules(exchangeItem.Target))
            {
                ICoreObject higher = NavigationUtilities.GetIODevices(interfaceSubmodule.CoreObject).Skip(1)
                    .FirstOrDefault(IntegratedSharedIAndIoDeviceService.IsConnectorAssigned);
                if (higher != null)
                {
                    otherPlcName = AttributeUtilities.GetName(IntegratedSharedIAndIoDeviceService.GetAssignedStationFromConnector(higher));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Upgrade: an interface of the old device is a shared device assigned to one PLC of the project (not an H system),
        /// its other sharers outside the project, which an integrated shared device can't keep.
        /// </summary>
        internal static bool IsIllegalPlcSingleAssignScenario(IActionDataExchangeItem exchangeItem)
        {
            return Aspects(exchangeItem?.Target).Any(a => a.IsSharedDeviceCapable && a.NumberOfAssignedPLCs == 1 && !a.AnyHSystemAssigned);
        }

        /// <summary>Upgrade: an interface of the old device is assigned to one PLC, an H system.</summary>
        internal static bool IsIllegalHSystemSingleAssignScenario(IActionDataExchangeItem exchangeItem)
        {
            return Aspects(exchangeItem?.Target).Any(a => a.NumberOfAssignedPLCs == 1 && a.AnyHSystemAssigned);
        }

        /// <summary>Upgrade: an interface of the old device is assigned to more than one PLC (without connectors).</summary>
        internal static bool IsIllegalMultiAssignScenario(IActionDataExchangeItem exchangeItem)
        {
            return Aspects(exchangeItem?.Target).Any(a => a.IsMultiAssigned);
        }

        /// <summary>Downgrade: an interface of the old (integrated shared) device is assigned to more than one PLC, which the new one can't be.</summary>
        internal static bool IsIllegalStrictMultiAssignScenario(IActionDataExchangeItem exchangeItem)
        {
            return Aspects(exchangeItem?.Target).Any(a => a.IsProjectIntegratedSharedDeviceCapable && a.IsMultiAssigned);
        }

        /// <summary>Downgrade: a submodule of the old device is assigned out of the project (non-local) while the device is an integrated shared one.</summary>
        internal static bool IsIllegalOoPScenario(IActionDataExchangeItem exchangeItem)
        {
            IConfigBase oldObject = exchangeItem?.Target;
            if (oldObject == null || !Aspects(oldObject).Any(a => a.IsProjectIntegratedSharedDeviceCapable))
            {
                return false;
            }
            return DeviceItems(NavigationUtilities.GetDevice(oldObject.CoreObject) ?? oldObject.CoreObject).Any(IsNonlocal);
        }

        /// <summary>
        /// After the first part of an exchange: the connectors of the new head module take over the IO systems the old one's
        /// connectors are assigned to, one for one in their order; the old ones are released.
        /// </summary>
        internal static void DoExchange(IActionData data)
        {
            if (!(data is IExchangeActionData exchangeData))
            {
                return;
            }
            var exchangeItem = exchangeData.GetFirstItem(exchangeData.CurrentObject, ActionObjectRoles.ExchangeOld) as IActionDataExchangeItem;
            IConfigBase oldObject = exchangeItem?.Source ?? exchangeItem?.Target;
            IConfigBase newObject = exchangeItem?.Source != null ? exchangeItem.Target : exchangeItem?.TemporaryObject;
            if (oldObject == null || newObject == null || oldObject.CoreObject == newObject.CoreObject)
            {
                return;
            }
            List<ICoreObject> oldConnectors = Connectors(oldObject).ToList();
            List<ICoreObject> newConnectors = Connectors(newObject).ToList();
            for (int i = 0; i < oldConnectors.Count && i < newConnectors.Count; i++)
            {
                ICoreObject masterSystem = NavigationUtilities.GetMastersystemFromIODevice(oldConnectors[i]);
                if (masterSystem == null || NavigationUtilities.GetMastersystemFromIODevice(newConnectors[i]) != null)
                {
                    continue;
                }
                oldConnectors[i].RemoveLink(DeviceItemData.HeadModuleToMastersystem, masterSystem);
                newConnectors[i].AddLink(DeviceItemData.HeadModuleToMastersystem, masterSystem);
            }
        }

        private static IEnumerable<PnInterfaceMultiAssignmentCheckAspect> Aspects(IConfigBase headModule)
        {
            if (headModule == null)
            {
                return Enumerable.Empty<PnInterfaceMultiAssignmentCheckAspect>();
            }
            return NavigationUtilities.GetInterfaceSubmodules(headModule).Where(i => i != null).Select(i => new PnInterfaceMultiAssignmentCheckAspect(i.CoreObject)).ToList();
        }

        private static IEnumerable<ICoreObject> DeviceItems(ICoreObject parent)
        {
            if (parent == null)
            {
                yield break;
            }
            using (ICoreObjectCollection children = parent.GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
            {
                foreach (ICoreObject child in (children ?? (IEnumerable<ICoreObject>)new ICoreObject[0]).Cast<ICoreObject>().ToList())
                {
                    yield return child;
                    foreach (ICoreObject item in DeviceItems(child))
                    {
                        yield return item;
                    }
                }
            }
        }

        private static bool IsNonlocal(ICoreObject deviceItem)
        {
            CoreAttributeAccess.GetAttributeFast<uint>(deviceItem, "SharedIoAssignment", typeof(IPersistentExpandoData), out uint assignment, 0, true);
            return assignment == (uint)SharedIoAssignment.Nonlocal;
        }

        private static IEnumerable<ICoreObject> Connectors(IConfigBase headModule)
        {
            return NavigationUtilities.GetInterfaceSubmodules(headModule).SelectMany(interfaceSubmodule => NavigationUtilities.GetIODevices(interfaceSubmodule.CoreObject));
        }

        private static bool IsPisdCapable(IConfigBase headModule)
        {
            return NavigationUtilities.GetInterfaceSubmodules(headModule)
                .Any(interfaceSubmodule => UpgradePisdCapableDeviceHelper.IsSharedCapable(interfaceSubmodule.CoreObject).BelongsToIntegratedSharedCapableIODevice);
        }

        private static int ConnectorCount(IConfigBase headModule)
        {
            return NavigationUtilities.GetInterfaceSubmodules(headModule).Sum(interfaceSubmodule => NavigationUtilities.GetIODevices(interfaceSubmodule.CoreObject).Count);
        }
    }
}
