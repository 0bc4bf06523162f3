using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Finds the objects of the hardware model related to a configuration object.</summary>
    public static class NavigationUtilities
    {
        /// <summary>The object the configuration object is aggregated in (its parent), or null.</summary>
        public static IConfigObject GetParent(this IConfigBase configObject)
        {
            return configObject?.LinkAccess.ParentObject;
        }

        /// <summary>The device item that contains the object (e.g. the module of a submodule), or null.</summary>
        public static IConfigObject GetContainer(this IConfigBase configObject)
        {
            return configObject?.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
        }
    }
}
