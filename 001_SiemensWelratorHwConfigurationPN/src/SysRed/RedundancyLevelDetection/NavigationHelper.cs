using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection
{
    /// <summary>
    /// Navigates from interface submodules to their head modules and redundant partners.
    /// </summary>
    internal class NavigationHelper : INavigationHelper
    {
        /// <summary>
        /// Gets the head module, CPU or CP that holds the given interface submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>The owning module or null.</returns>
        public ICoreObject GetHeadModule(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return null;
            }

            // The nearest ancestor that is a head module, CPU or CP wins, so nested items resolve
            // to their own module.
            for (ICoreObject parent = interfaceSubmodule.GetParent(); parent != null; parent = parent.GetParent())
            {
                if (DeviceItemType.IsHeadmodule(parent) || DeviceItemType.IsCpu(parent) || DeviceItemType.IsCp(parent))
                {
                    return parent;
                }
            }

            // When no such ancestor exists, falls back to the first head module of the submodule's
            // device.
            ICoreObject device = NavigationUtilities.GetDevice(interfaceSubmodule);
            if (device != null)
            {
                return NavigationUtilities.GetModulesOfDevice(device, false)
                    .FirstOrDefault(item => DeviceItemType.IsHeadmodule(item));
            }

            return null;
        }

        /// <summary>
        /// Gets the interface submodule at the same position on the redundant partner module.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>The partner interface submodule or null.</returns>
        public ICoreObject GetRedundantPartnerInterface(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return null;
            }

            // The partner interface is the element with the same position number on the partner
            // module, for example position 3 maps to position 3. Returns null when there is no
            // partner.
            ICoreObject headModule = GetHeadModule(interfaceSubmodule);
            int positionNumber = AttributeUtilities.GetPositionNumber(interfaceSubmodule);
            ICoreObject redundantPartner = NavigationUtilities.GetRedundantPartner(headModule);
            if (redundantPartner == null)
            {
                return null;
            }

            return NavigationUtilities.GetElementByPositionNumber(redundantPartner, positionNumber);
        }
    }
}
