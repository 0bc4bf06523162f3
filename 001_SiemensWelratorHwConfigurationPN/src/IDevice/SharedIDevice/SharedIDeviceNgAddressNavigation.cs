using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Domain;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SharedIODevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal class SharedIDeviceNgAddressNavigation : ISharedIDeviceNgAddressNavigationInternal
    {
        /// <summary>
        /// Only remote virtual submodules whose interface hosts a shared I-device need this
        /// navigation.
        /// </summary>
        public bool IsSharedIDeviceNgAddressNavigationRequired(ICoreObject module)
        {
            var virtSubSid = DomainObjectFactorySID.FromVirtualSubmodule(module);
            var remoteVirtSlave = virtSubSid?.VirtualSlave as IRemoteVirtualSlaveSID;
            if (remoteVirtSlave == null) return false;
            return remoteVirtSlave.InterfaceSubmodule.IsHostingSharedIDevice;
        }

        public bool TryCalculateSharedIoAssignment(ICoreObject module, out SharedIoAssignment assignment)
        {
            assignment = SharedIoAssignment.None;

            var virtSubSid = DomainObjectFactorySID.FromVirtualSubmodule(module);
            var remoteVirtSlave = virtSubSid?.VirtualSlave as IRemoteVirtualSlaveSID;
            var ifs = remoteVirtSlave?.InterfaceSubmodule;
            if (ifs == null)
                return false;

            if (!ifs.IsHostingSharedIDevice)
                return false;

            if (!module.GetWorkingContext().DlcResolver.Get<ISharedIDeviceServiceInternal>().IsShareableVirtualObject(module))
                return false;

            // Only a known shared access is given a value; an unknown one returns false so that
            // nothing is calculated.
            if (!virtSubSid.SharedAccess.IsUnknown)
            {
                // We do not calculate if unknown. This way the address navigation creates missing virtual IO-Devices.
                // it is important for shared ioDevice addressing scheme that the sequence of new created virtual IO-Devices follows the sequence of opening or creating the assigned arTwo. 
                assignment = SharedIoAssignment.OpenSource;
                // OpenSource is set even when false is returned, so callers should check the
                // return value before using it.
                return ifs.IsAnyCapableConnectorAssigned;
            }
            return false;
        }
    }
}
