/*
 * Gathers the constant tags of virtual DX sender and receiver devices below an interface
 * submodule. GetSystemTags asks GetVirtualDxDevices for the direct child device items whose
 * subtype names a sender or receiver, and keeps those that DeviceItemType reports as virtual
 * slaves. For each one it adds the device's own constant tags, followed by those of its virtual
 * submodules. RetrieveVirtualDxSubmodulesSystemTags reads the first device item of each virtual
 * module container and skips it when its IoTypeStorage value is 64.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;

using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
    /************************************************************/

    /*
     * Class:VirtualDxDeviceTagsProvider
     * Description:retrieve system tags for virtual Dx devices in Tags Window
     **********************************************************/

    internal class VirtualDxDeviceTagsProvider : ITagsProvider
    {
        /// <summary>
        /// gets system constant collection for virtual Dx devices
        /// </summary>
        /// <param name="coreObject"></param>
        /// <returns></returns>
        IEnumerable<IBLTag> ITagsProvider.GetSystemTags(ICoreObject coreObject)
        {
            List<IBLTag> constTagDataList = new List<IBLTag>();

            List<ICoreObject> dxDevices = GetVirtualDxDevices(coreObject);

            // GetVirtualDxDevices returns null for a null input or when there are no children, and
            // an empty list when no child matches; both give an empty result here.
            if (null == dxDevices || dxDevices.Count == 0)
            {
                return constTagDataList;
            }

            foreach (ICoreObject dxDevice in dxDevices)
            {
                // A matching subtype is not enough on its own: the device must also be a virtual
                // slave, or neither its tags nor its submodules' tags are read.
                if (DeviceItemType.IsVirtualSlave(dxDevice))
                {
                    using (ICoreObjectCollection constTagsColl = dxDevice.GetLinkedObjects(DeviceItemBaseData.ConstantTags))
                    {
                        if (constTagsColl != null && constTagsColl.Count > 0)
                        {
                            constTagDataList.AddRange(SystemTagHelper.GetBlTagListFromCoreObjectCollection(constTagsColl));
                        }
                    }

                    // add system tags of its submodules
                    constTagDataList.AddRange(RetrieveVirtualDxSubmodulesSystemTags(dxDevice));
                }
            }
            return constTagDataList;
        }

        /// <summary>
        /// Public and static, so it can be used without an instance. Returns null when the input is
        /// null or has no DeviceItems, and otherwise the matching children in collection order,
        /// possibly none.
        /// </summary>
        public static List<ICoreObject> GetVirtualDxDevices(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
                return null;

            var virtualSlavesContainers = new List<ICoreObject>();
            using (ICoreObjectCollection dxDevicesColl = interfaceSubmodule.GetLinkedObjects(DeviceItemData.DeviceItems))
            {
                if (dxDevicesColl == null || dxDevicesColl.Count < 1)
                    return null;


                foreach (ICoreObject virtualSlaveContainer in dxDevicesColl)
                {
                    //virtual Slave can only be Sender or Receiver directly.
                    ICoreAttributes baseAttributes = virtualSlaveContainer.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                    // The match is a case-sensitive substring test, so a subtype such as
                    // "DxSender" or "ReceiverBox" qualifies but "sender" does not. Every child is
                    // expected to provide ICoreAttributes.
                    if (baseAttributes.Subtype.Contains("Sender") || baseAttributes.Subtype.Contains("Receiver"))
                    {
                        virtualSlavesContainers.Add(virtualSlaveContainer);
                    }
                }
            }

            return virtualSlavesContainers;
        }

        /// <summary>
        /// retrieves system tags of the virtual Dx submodules
        /// </summary>
        /// <param name="dxDevice"></param>
        /// <returns></returns>
        private IEnumerable<IBLTag> RetrieveVirtualDxSubmodulesSystemTags(ICoreObject dxDevice)
        {
            var constTagDataList = new List<IBLTag>();

            if (dxDevice != null)
            {
                // Virtual modules are fetched with false as the second argument; a null or empty
                // result yields an empty list.
                ICoreObject[] virtualModulesResourcesColl = NavigationUtilities.GetVirtualModules(dxDevice, false);
                if (virtualModulesResourcesColl == null || virtualModulesResourcesColl.Count() == 0)
                    return constTagDataList;

                foreach (ICoreObject submoduleContainer in virtualModulesResourcesColl)
                {

                    // Only the first device item of each container is read; any others are
                    // ignored. This collection is disposed once the first item is taken.
                    ICoreObjectCollection submoduleDeviceColl = submoduleContainer.GetLinkedObjects(HWObjectData.DeviceItems);

                    ICoreObject submodule = null;
                    if (submoduleDeviceColl!=null && submoduleDeviceColl.Count > 0)
                        submodule = submoduleDeviceColl[0];
                    if (submoduleDeviceColl != null)
                        submoduleDeviceColl.Dispose();

                    if (submodule != null)
                    {
                        // ioType starts at 0 and the call's default is 0, so a submodule without
                        // the IoTypeStorage expando attribute is treated as 0 and its tags are
                        // included; only the value 64 excludes it.
                        int ioType = 0;
                        CoreAttributeAccess.GetAttribute(submodule, "IoTypeStorage",
                            typeof (IPersistentExpandoData).FullName, out ioType, 0, false);
                        if (ioType != 64)
                        {
                            // Constant tags are read only from that first device item, not from
                            // the container itself.
                            using (ICoreObjectCollection constTagsColl = submodule.GetLinkedObjects(DeviceItemBaseData.ConstantTags))
                            {
                                if (constTagsColl != null && constTagsColl.Count > 0)
                                {
                                    constTagDataList.AddRange(SystemTagHelper.GetBlTagListFromCoreObjectCollection(constTagsColl));
                                }
                            }
                        }
                    }
                }
            }
            return constTagDataList;
        }
    }
}
