/*
 * Navigation queries for system redundancy that return their result as an out parameter together
 * with a success flag.
 */
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal class SysRedNavigation : ISysRedNavigation
    {
        /// <summary>
        /// The success flag is just a non-null check on the partner found by NavigationUtilities.
        /// </summary>
        public bool TryGetRedundantPartner(ICoreObject headModule, out ICoreObject partnerHeadModule)
        {
            partnerHeadModule = NavigationUtilities.GetRedundantPartner(headModule);
            return partnerHeadModule != null;
        }

        /// <summary>
        /// The facade is loaded from the head module to obtain the meta service needed to find its
        /// interface submodule. Only IO devices linked to a master system count. Exactly one must
        /// remain, and then three parent steps up from its master system give the CPU head module.
        /// Zero or several matches, or any missing parent, return false with a null out value.
        /// </summary>
        public bool TryGetSingleAssignedController(ICoreObject ioHeadModule, out ICoreObject cpuHeadModule)
        {
            cpuHeadModule = null;

            if (ioHeadModule == null)
            {
                return false;
            }

            ICoreObject pnio = ioHeadModule.GetInterfaceSubmodule(((IHwcnBasicsFacade)ioHeadModule.LoadHwcnBasicsFacadeDlc()).HwcnMetaService);
            if (pnio == null)
            {
                return false;
            }

            var interactors = pnio.GetIODevices().Where(connector => connector.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) != null).ToList();

            if (interactors.Count() == 1)
            {
                cpuHeadModule = interactors.First().GetLinkedObject(DeviceItemData.HeadModuleToMastersystem).GetParent()?.GetParent()?.GetParent();
            }

            return cpuHeadModule != null;
        }
    }
}
