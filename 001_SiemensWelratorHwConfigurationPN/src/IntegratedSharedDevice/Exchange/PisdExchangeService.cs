namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Exchange
{
    using System.Linq;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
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
