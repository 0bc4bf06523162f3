/*
 * Finds the interface submodule of a given head module through its basics facade's meta service
 * and passes that submodule's config object to the SysRed logic-address capability handling; a
 * head module without an interface submodule is ignored, and a null one throws.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers
{
    internal class LAddressCapabilitesChangeNotifier : ILAddressCapabilitesChangeNotifier
    {
        public void OnPossibleLAddressCapabilitesChange(ICoreObject headModule)
        {
            if (headModule == null)
            {
                throw new System.ArgumentNullException(nameof(headModule));
            }

            var interfaceSubmodule = NavigationUtilities.GetInterfaceSubmodule(headModule, ((IHwcnBasicsFacade)headModule.LoadHwcnBasicsFacadeDlc()).HwcnMetaService);

            if (interfaceSubmodule != null)
            {
                SysRedUtility.HandleLAddressCapabilies(interfaceSubmodule.GetConfigObject());
            }
        }
    }
}
