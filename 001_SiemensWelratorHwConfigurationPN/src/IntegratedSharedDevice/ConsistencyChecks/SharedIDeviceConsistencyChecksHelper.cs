/*
 * Gives consistency checks one instance, reached through the interface it implements, that passes
 * each call on unchanged to static shared-device services and utilities and returns their result.
 * No state is kept between calls, so the methods can be called in any order.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks
{
    /// <summary>
    /// Every member is a one-line forwarder, so any behavior on null or deleted objects comes from
    /// the static service being called.
    /// </summary>
    internal class SharedIDeviceConsistencyChecksHelper : ISharedIDeviceConsistencyChecksHelper
    {
        public IInterfaceSubmoduleSID FromInterfaceSubmodule(IConfigBase interfaceSubmodule)
        {
            return DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
        }

        public ISharedAccessInfo GetSharedAccessInfo(IDomainObjectSID deviceItem)
        {
            return IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(deviceItem);
        }

        public IList<ICoreObject> GetAssignedConnectors(ICoreObject deviceItem)
        {
            return IntegratedSharedIAndIoDeviceService.GetAssignedConnectors(deviceItem);
        }

        public SharedAccessResult GetSynchronizedAssignment(IVirtualSubmoduleSID virtualSubmodule)
        {
            return SharedIDeviceService.GetSynchronizedAssignment(virtualSubmodule);
        }

        public SharedAccessResult GetAccessIntegrated(ICoreObject sharedObject)
        {
            return SharedDeviceUtility.GetAccessIntegrated(sharedObject);
        }

        public ILocationNavigator GetLocationNavigator(IConfigBase targetObject, string sectionName, string detailInfo)
        {
            // The navigator is always built for the "LogicalNet" category, and the last argument
            // is always null, so callers choose only the section and the detail text.
            return GeneralUtilities.GetLocationNavigator(targetObject, "LogicalNet", sectionName, detailInfo, (string) null);
        }

        public MessageCellParameters MessageCellParameters(ILocationNavigator locationNavigator)
        {
            // Passes an empty parameter array rather than null, so messages without placeholders
            // still get a valid argument list.
            return new MessageCellParameters(locationNavigator, new object[0]);
        }

        public MessageCellParameters MessageCellParameters(
          ILocationNavigator locationNavigator,
          object[] errorParameters)
        {
            return new MessageCellParameters(locationNavigator, errorParameters);
        }
    }
}
