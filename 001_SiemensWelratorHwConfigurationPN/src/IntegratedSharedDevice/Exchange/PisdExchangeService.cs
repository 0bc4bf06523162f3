namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Exchange
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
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
