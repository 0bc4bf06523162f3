using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// R/H systems: two redundant CPUs (or head modules), each the other's "RedundantPartner"; the primary one is
    /// the one the pair's "LeadingRedundantPartner" link names (or that has none). An interface's partner is the
    /// interface at the same position in the partner.
    /// </summary>
    public static class HSystemBasics
    {
        /// <summary>The redundant partner of the CPU or head module (of the one the object lies in); null when it has none.</summary>
        public static ICoreObject GetRedundantPartner(ICoreObject deviceItem)
        {
            ICoreObject partner = deviceItem?.GetLinkedObject(DeviceItemData.RedundantPartner);
            if (partner != null || deviceItem == null)
            {
                return partner;
            }
            ICoreObject owner = NavigationUtilities.GetCpuOfModule(deviceItem) ?? NavigationUtilities.GetHeadmodule(deviceItem);
            return owner == null || Equals(owner, deviceItem) ? null : owner.GetLinkedObject(DeviceItemData.RedundantPartner);
        }

        public static bool IsRedundant(this ICoreObject deviceItem) => GetRedundantPartner(deviceItem) != null;

        /// <summary>As <see cref="GetRedundantPartner(ICoreObject)"/> for a configuration object.</summary>
        public static IConfigObject GetRedundantPartner(IConfigBase deviceItem) => GetRedundantPartner(deviceItem?.CoreObject)?.GetConfigObject();

        public static bool IsRedundant(IConfigBase deviceItem) => GetRedundantPartner(deviceItem?.CoreObject) != null;

        /// <summary>Whether the CPU can run in an R/H system (its device item features say so).</summary>
        public static bool IsHardwareRedundantCapable(this IConfigBase deviceItem) => DeviceItemFeature.IsHardwareRedundantCapable(deviceItem?.CoreObject);

        /// <summary>Whether the object is the primary of its redundant pair (false outside a pair).</summary>
        public static bool IsRedundantPrimary(ICoreObject deviceItem)
        {
            ICoreObject partner = GetRedundantPartner(deviceItem);
            if (partner == null)
            {
                return false;
            }
            ICoreObject leading = deviceItem.GetLinkedObject(DeviceItemData.LeadingRedundantPartner) ?? partner.GetLinkedObject(DeviceItemData.LeadingRedundantPartner);
            return leading == null ? deviceItem.Id.GetHashCode() <= partner.Id.GetHashCode() : Equals(leading, deviceItem);
        }

        /// <summary>The primary of the object's redundant pair; null outside a pair.</summary>
        public static ICoreObject GetRedundantPrimary(ICoreObject deviceItem)
        {
            ICoreObject partner = GetRedundantPartner(deviceItem);
            return partner == null ? null : IsRedundantPrimary(deviceItem) ? deviceItem : partner;
        }

        /// <summary>The redundant partner of the CPU the object belongs to, or null when it is no R/H CPU.</summary>
        public static IConfigObject FindRedundantController(IConfigBase cpuOrItem)
        {
            IConfigBase cpu = cpuOrItem == null ? null : (IConfigBase)NavigationUtilities.GetCpuOfModule(cpuOrItem) ?? cpuOrItem;
            return cpu == null ? null : NavigationUtilities.GetRedundantPartner(cpu);
        }

        public static bool IsDeviceRedundant(IConfigBase configObject) => FindRedundantController(configObject) != null;

        /// <summary>How many redundant partners the device item has: 1 in a redundant (H) pair, else 0.</summary>
        public static int GetRedundancy(ICoreObject deviceItem) => GetRedundantPartner(deviceItem) != null ? 1 : 0;

        /// <summary>The node of the redundant partner of the node's interface (its first node); null without a partner.</summary>
        public static IConfigObject GetRedundantPartnerNode(IConfigBase node)
        {
            IConfigObject partnerInterface = GetRedundantPartner(node == null ? null : NavigationUtilities.GetParent(node));
            return partnerInterface == null ? null : NavigationUtilities.GetFirstNode(partnerInterface);
        }

        /// <summary>The CPUs of the object's device that stand in a redundant pair (two for an R/H system, none otherwise).</summary>
        public static IEnumerable<ICoreObject> GetRedundantCapableCpus(this ICoreObject deviceOrItem)
        {
            IConfigObject device = (NavigationUtilities.GetDevice(deviceOrItem) ?? deviceOrItem)?.GetConfigObject();
            return device == null
                ? Enumerable.Empty<ICoreObject>()
                : NavigationUtilities.GetCpus(device).Select(cpu => cpu.CoreObject).Where(cpu => IsRedundant(cpu)).ToList();
        }

        /// <summary>As <see cref="GetRedundantPartnerSubmodule(ICoreObject)"/> for a configuration object.</summary>
        public static IConfigObject GetRedundantPartnerSubmodule(this IConfigBase interfaceSubmodule) => GetRedundantPartnerSubmodule(interfaceSubmodule?.CoreObject)?.GetConfigObject();

        /// <summary>The interface submodule of the partner at the interface's position (in the same container), or null.</summary>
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
