/*
 * Static helpers run on a decentral interface submodule. One asks the IO device manager, resolved
 * from the working context, to create any additional IO devices the interface needs. Another
 * re-applies redundancy attributes to every IO device below the submodule. A third adapts the
 * decentral station's logical-address capabilities to the interface's current redundancy level.
 * The three helpers throw ArgumentNullException for a null submodule.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{

    internal static class SysRedUtility
    {
        internal static void AddIoDeviceToInterfaceIfNecessary(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            IIODeviceManager ioDeviceManager = interfaceSubmodule.CoreObject.GetWorkingContext().DlcResolver.Get<IIODeviceManager>();
            IIODeviceManagerContext context = new IODeviceManagerContext();
            // Marks the request as coming from a decentral interface, so the manager treats the
            // submodule that way.
            context.AddParameter(IODeviceManagerContextParameter.IsDecentralInterface, true);

            ioDeviceManager.EnsureNeededAdditionalIODevicesAreCreated(interfaceSubmodule, context);
        }

        internal static void AddNecessaryAttributesToIoDevices(IConfigObject interfaceSubmodule)
        {
            HandleAttributes(interfaceSubmodule);
        }

        public static void HandleLAddressCapabilies(IConfigBase decentralInterfacesubmodule)
        {
            if (decentralInterfacesubmodule == null)
            {
                throw new ArgumentNullException(nameof(decentralInterfacesubmodule));
            }

            // The builder may return null; in that case no capabilities are adapted.
            IDecentralStation decentralStation = new DecentralStationBuilder(decentralInterfacesubmodule.CoreObject).Build();

            if (decentralStation != null)
            {
                // The level is read just before the handler is built, so the capabilities follow
                // the current configuration.
                RedundancyLevel redundancyLevel = RedundancyLevelHelper.GetRedundancyLevel(decentralInterfacesubmodule.CoreObject, decentralInterfacesubmodule.HwcnBasicsFacade);
                ILaddressCapabilityHandler laddressCapabilityHandler = new LaddressCapabilityHandler(decentralStation, redundancyLevel);
                laddressCapabilityHandler.AdaptLaddrCapabilities();
            }
        }

        private static void HandleAttributes(IConfigObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            foreach (IConfigObject ioDevice in NavigationUtilities.GetIODevices(interfaceSubmodule))
            {
                // The "as" cast yields null when the ACF found under that name is of another type;
                // the result is passed on unchanged.
                AcfPnIODeviceBase.HandleRedundantAttributes(ioDevice.AcfManager.GetAcfByName("AcfPnIODeviceBase") as AcfPnIODeviceBase, ioDevice.AcfManager);
            }
        }
    }
}
