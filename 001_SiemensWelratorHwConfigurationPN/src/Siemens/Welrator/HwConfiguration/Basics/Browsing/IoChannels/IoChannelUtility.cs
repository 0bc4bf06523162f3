namespace Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
    using Siemens.Welrator.HwConfiguration.Model;

    /// <summary>
    /// Helpers of the IO channels: the device items of a tree that have addresses, and the tag behind a browsable.
    /// </summary>
    public static class IoChannelUtility
    {
        /// <summary>
        /// Adds <paramref name="deviceItem"/> and the device items below it that have an address to
        /// <paramref name="result"/>, parents before their children.
        /// </summary>
        public static void GetTreeItemsHavingAddressObj(ICoreObject deviceItem, List<ICoreObject> result)
        {
            if (deviceItem == null || result == null)
            {
                return;
            }
            if (deviceItem.GetAllAddressesChecked().Any())
            {
                result.Add(deviceItem);
            }
            using (ICoreObjectCollection children = deviceItem.GetLinkedObjects(DeviceItemBaseData.Children, GetLinkedObjectsFlags.None))
            {
                if (children == null)
                {
                    return;
                }
                foreach (ICoreObject child in children)
                {
                    GetTreeItemsHavingAddressObj(child, result);
                }
            }
        }

        /// <summary>The tag a browsable stands for: the browsable itself or the tag it serves; null for none.</summary>
        public static IBLTag GetIBLTagInterface(IBrowsable browsable)
        {
            if (browsable is IBLTag tag)
            {
                return tag;
            }
            return (browsable as IServiceProvider)?.GetService(typeof(IBLTag)) as IBLTag;
        }
    }
}
