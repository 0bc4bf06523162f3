using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// R/H systems: two redundant CPUs (each the other's "RedundantPartner") with their interfaces in the same
    /// places; an interface's partner is the interface at the same position in the partner CPU.
    /// </summary>
    public static class HSystemUtilities
    {
        /// <summary>The redundant partner of the CPU (of the CPU the object lies in), or null when it is no R/H CPU.</summary>
        public static IConfigObject FindRedundantController(IConfigBase cpuOrItem)
        {
            IConfigBase cpu = cpuOrItem == null ? null : (IConfigBase)NavigationUtilities.GetCpuOfModule(cpuOrItem) ?? cpuOrItem;
            return cpu == null ? null : NavigationUtilities.GetRedundantPartner(cpu);
        }

        /// <summary>Whether the object belongs to a CPU that has a redundant partner.</summary>
        public static bool IsDeviceRedundant(IConfigBase configObject)
        {
            return FindRedundantController(configObject) != null;
        }

        /// <summary>The interface submodule of the partner CPU at the interface's position (in the same container), or null.</summary>
        public static ICoreObject GetRedundantPartnerSubmodule(ICoreObject interfaceSubmodule)
        {
            IConfigObject configObject = interfaceSubmodule?.GetConfigObject();
            IConfigObject partnerCpu = configObject == null ? null : FindRedundantController(configObject);
            if (partnerCpu == null)
            {
                return null;
            }
            IConfigObject container = NavigationUtilities.GetContainer(configObject);
            IConfigObject partnerContainer = container == null || Equals(container.CoreObject, NavigationUtilities.GetCpuOfModule(configObject)?.CoreObject)
                ? partnerCpu
                : NavigationUtilities.GetElementByPositionNumber(partnerCpu, AttributeUtilities.GetPositionNumber(container));
            return partnerContainer == null ? null : NavigationUtilities.GetElementByPositionNumber(partnerContainer, AttributeUtilities.GetPositionNumber(configObject))?.CoreObject;
        }
    }
}
