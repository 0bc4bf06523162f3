/*
 * Chooses which ISharedDeviceInfoImpl describes the device an item belongs to. Create dispatches
 * on the item's runtime type in case order, so an item that matches several interfaces takes the
 * first matching case. Parts of a device, such as virtual modules and submodules, ports,
 * connectors and address managers, recurse to their owner until an interface submodule, a virtual
 * slave or a headmodule is reached. The helpers then build an i-device impl, an IO-device impl or
 * SharedNoDeviceInfoImpl, and the last one is also the result whenever a step finds nothing.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal static class SharedDeviceInfoImplFactory
    {
        public static ISharedDeviceInfoImpl Create(IDomainObjectSID item)
        {
            switch (item)
            {
                case null:
                    // A null item, including a null owner reached through recursion, ends in the
                    // empty impl.
                    return new SharedNoDeviceInfoImpl();

                case IInterfaceSubmoduleSID ifs:
                    return CreateImplForSharedIoOrIDevice(ifs);

                case ILocalVirtualSlaveSID lvsISid:
                    return CreateImplForSharedIDevice(lvsISid.InterfaceSubmodule);

                case IRemoteVirtualSlaveSID rvsISid:
                    return CreateImplForSharedIDevice(rvsISid.InterfaceSubmodule);

                case IVirtualModuleSID vmodSid:
                    return Create(vmodSid.Parent);

                case IVirtualSubmoduleSID vsubmSid:
                    return Create(vsubmSid.VirtualSlave);

                case IPortSID portSid:
                    return Create(portSid.InterfaceSubmodule);

                case IIoDeviceConnectorSID ioDevSid:
                    return Create(ioDevSid.Parent);

                case ILAddressManagerSID lAdrManagerSid:
                    // Prefers the address manager's first owner and falls back to its parent when
                    // it has no owners.
                    var parent = lAdrManagerSid.AddressManagerOwners.FirstOrDefault();
                    return Create(parent ?? lAdrManagerSid.Parent);

                case IHeadmoduleSID headModuleSid:
                    return CreateImplFromHeadmodule(headModuleSid);

                // If the project-wide search finds no headmodule, CreateImplFromHeadmodule returns
                // the empty impl.
                default:
                    // Fallback as last resort: try to find a headmodule
                    return CreateImplFromHeadmodule(DomainObjectFactorySID.FromHeadmodule(ProjectIntegratedSharedDeviceService.FindHeadModule(item.CoreObject)));
            }
        }

        /// <summary>
        /// Order decides the result: a headmodule that is itself shared-IO capable wins; otherwise
        /// its first interface flagged IsPnInterfaceSubmodule makes it an i-device if that
        /// interface is shared-i-device capable; otherwise an IO-device impl is built with that
        /// interface, which may be null.
        /// </summary>
        private static ISharedDeviceInfoImpl CreateImplFromHeadmodule(IHeadmoduleSID headmodule)
        {
            if (headmodule == null)
            {
                return new SharedNoDeviceInfoImpl();
            }

            if (headmodule.IsPisdCapable)
            {
                return CreateImplForSharedIoDevice(headmodule);
            }

            var ifsSid = headmodule.InterfaceSubmodules.FirstOrDefault(a => a.IsPnInterfaceSubmodule);
            if (ifsSid != null && ifsSid.IsSharedIDeviceCapable)
            {
                return CreateImplForSharedIDevice(ifsSid);
            }

            return new SharedIODeviceInfoImpl(headmodule, ifsSid);
        }

        private static ISharedDeviceInfoImpl CreateImplForSharedIDevice(IInterfaceSubmoduleSID ifs)
        {
            if (ifs == null)
            {
                return new SharedNoDeviceInfoImpl();
            }

            return new SharedIDeviceInfoImpl(ifs);
        }

        /// <summary>
        /// Tries, in order, a shared-i-device capable interface, an owning headmodule, an interface
        /// with a controller target, a system PC interface and finally a project-wide headmodule
        /// search; the first match decides the impl.
        /// </summary>
        private static ISharedDeviceInfoImpl CreateImplForSharedIoOrIDevice(IInterfaceSubmoduleSID ifs)
        {
            if (ifs == null)
            {
                return new SharedNoDeviceInfoImpl();
            }

            if (ifs.IsSharedIDeviceCapable)
            {
                // isPisidCapable: true makes the constructor repeat the capability check just made
                // here.
                return new SharedIDeviceInfoImpl(ifs, isPisidCapable: true);
            }

            var headmoduleSid = ifs.Headmodule;
            if (headmoduleSid != null)
            {
                return new SharedIODeviceInfoImpl(headmoduleSid);
            }

            if (ifs.ControllerTarget != null)
            {
                return new SharedIDeviceInfoImpl(ifs);
            }

            if (Subtype.IsSystemPC(ifs.CoreObject))
            {
                return new SharedIDeviceInfoImpl(ifs);
            }

            // Fallback as last resort: try to find a headmodule
            headmoduleSid = DomainObjectFactorySID.FromHeadmodule(ProjectIntegratedSharedDeviceService.FindHeadModule(ifs.CoreObject));
            // When the search finds no headmodule, the empty impl is returned.
            return CreateImplForSharedIoDevice(headmoduleSid);
        }

        private static ISharedDeviceInfoImpl CreateImplForSharedIoDevice(IHeadmoduleSID hm)
        {
            if (hm == null)
            {
                return new SharedNoDeviceInfoImpl();
            }

            return new SharedIODeviceInfoImpl(hm);
        }
    }
}
