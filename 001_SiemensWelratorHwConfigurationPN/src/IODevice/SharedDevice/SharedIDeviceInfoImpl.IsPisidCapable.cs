/*
 * Describes one interface submodule as a shared I-device. It reports its sharing capabilities,
 * decides whether a configuration item belongs to it, and lists the core objects that feed the
 * shared-access cache. IsPisidCapable is read from the interface submodule once and then kept,
 * unless a constructor supplies it. IsPisidCapableDrive and IsIntegratedShareableDevice build on
 * IsPisidCapable, and PnIoNumberOfAr uses it to pick its default. BelongsToSameDevice climbs
 * recursively from an item towards its interface submodule.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal class SharedIDeviceInfoImpl : ISharedDeviceInfoImpl
    {
        #region Fields
        /// <summary>
        /// Never null, because both constructors throw ArgumentNullException for a null argument.
        /// </summary>
        private readonly IInterfaceSubmoduleSID m_InterfaceSubmodule;
        /// <summary>
        /// Stays null until first read unless the second constructor seeds it; once seeded, the
        /// submodule is never asked.
        /// </summary>
        private bool? m_IsPisidCapable;
        /// <summary>
        /// Computed on first read and then kept for the object's lifetime.
        /// </summary>
        private bool? m_IsPisidCapableDrive;
        #endregion

        #region Construction
        public SharedIDeviceInfoImpl(IInterfaceSubmoduleSID interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
        }

        public SharedIDeviceInfoImpl(IInterfaceSubmoduleSID interfaceSubmodule, bool isPisidCapable)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
            m_IsPisidCapable = isPisidCapable;
        }
        #endregion

        #region ISharedDeviceInfoImpl
        /// <summary>
        /// Constant false for this implementation.
        /// </summary>
        public bool IsPisdCapable => false;

        public bool IsPisidCapable
        {
            get
            {
                if (!m_IsPisidCapable.HasValue)
                {
                    m_IsPisidCapable = m_InterfaceSubmodule.IsSharedIDeviceCapable;
                }
                return m_IsPisidCapable.Value;
            }
        }

        public bool IsPisidCapableDrive
        {
            get
            {
                if (!m_IsPisidCapableDrive.HasValue)
                {
                    // Requires both PISID capability and a head module. Example: a capable
                    // submodule without a head module gives false, and that result is stored.
                    m_IsPisidCapableDrive = IsPisidCapable && m_InterfaceSubmodule.Headmodule != null;
                }
                return m_IsPisidCapableDrive.Value;
            }
        }

        /// <summary>
        /// Not cached, so IsHostingIDevice is read again on each access.
        /// </summary>
        public bool IsIntegratedShareableDevice => IsPisidCapable && m_InterfaceSubmodule.IsHostingIDevice;


        public uint PnIoNumberOfAr
        {
            get
            {
                // A stored PnIoNumberOfAR attribute overrides this default, which is 0 for a
                // PISID-capable interface and 1 otherwise.
                uint defaultValue = 1U;
                if (IsPisidCapable)
                {
                    defaultValue = 0U;
                }
                return InterfaceSubmodule.ConfigObject.GetAttribute("PnIoNumberOfAR", defaultValue).Value;
            }
        }

        public IInterfaceSubmoduleSID InterfaceSubmodule => m_InterfaceSubmodule;

        /// <summary>
        /// Walks upward by recursion until it reaches an InterfaceSubmoduleSID, which it compares
        /// by CoreObject Id. Virtual modules go to their parent and virtual submodules to their
        /// virtual slave. Remote and local virtual slaves and ports go to their interface
        /// submodule, and I/O device connectors go to their parent. Example: a port of this
        /// interface reaches InterfaceSubmodule and returns true. Null or any other type gives
        /// false.
        /// </summary>
        public bool BelongsToSameDevice(IDomainObjectSID item)
        {
            bool result;
            if (item != null)
            {
                // This test uses the concrete class InterfaceSubmoduleSID, and every walk that
                // succeeds ends here.
                if (item is InterfaceSubmoduleSID interfaceSubmoduleSID)
                {
                    result = (interfaceSubmoduleSID.CoreObject.Id == InterfaceSubmodule.CoreObject.Id);
                }
                else
                {
                    if (item is IVirtualModuleSID virtualModuleSID)
                    {
                        result = BelongsToSameDevice(virtualModuleSID.Parent);
                    }
                    else
                    {
                        if (item is IVirtualSubmoduleSID virtualSubmoduleSID)
                        {
                            result = BelongsToSameDevice(virtualSubmoduleSID.VirtualSlave);
                        }
                        else
                        {
                            if (item is IRemoteVirtualSlaveSID iremoteVirtualSlaveSID)
                            {
                                result = BelongsToSameDevice(iremoteVirtualSlaveSID.InterfaceSubmodule);
                            }
                            else
                            {
                                if (item is ILocalVirtualSlaveSID ilocalVirtualSlaveSID)
                                {
                                    result = BelongsToSameDevice(ilocalVirtualSlaveSID.InterfaceSubmodule);
                                }
                                else
                                {
                                    if (item is IPortSID portSID)
                                    {
                                        result = BelongsToSameDevice(portSID.InterfaceSubmodule);
                                    }
                                    else
                                    {
                                        if (!(item is IIoDeviceConnectorSID iIoDeviceConnectorSID))
                                        {
                                            result = false;
                                        }
                                        else
                                        {
                                            result = BelongsToSameDevice(iIoDeviceConnectorSID.Parent);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        public bool IsLocalVirtualObject(IDomainObjectSID item) => SharedIDeviceService.IsLocalVirtualObject(item);

        /// <summary>
        /// Returns true only for a submodule that is neither virtual nor an interface submodule,
        /// whose shared IO assignment is not okay, on a PISID-capable drive, and whose container is
        /// a head module. Each failed condition returns false early, in the order written.
        /// </summary>
        public bool IsNonSharedItemWhichMustFollowPDevAssignment(
            IDomainObjectSID item)
        {
            if (item == null)
            {
                return false;
            }
            ISubmoduleSID subModule = item as ISubmoduleSID;
            if (subModule == null)
            {
                return false;
            }
            if (item is IVirtualSubmoduleSID)
            {
                return false;
            }
            if (subModule is IInterfaceSubmoduleSID)
            {
                return false;
            }
            if (subModule.SharedIoAssignment.IsOkay)
            {
                return false;
            }
            if (!IsPisidCapableDrive)
            {
                return false;
            }
            return subModule.Container is IHeadmoduleSID;
        }

        public ICoreObject DeviceObject => InterfaceSubmodule.CoreObject;

        /// <summary>
        /// Yields lazily in a fixed order: the interface submodule itself, then each port, then
        /// every virtual submodule of every virtual module of every virtual slave. The collections
        /// are read only as the caller enumerates.
        /// </summary>
        public IEnumerable<ICoreObject> GetElementsForSharedAccessInfoCache()
        {
            yield return InterfaceSubmodule.CoreObject;
            foreach (IPortSID port in InterfaceSubmodule.Ports)
            {
                yield return port.CoreObject;
            }
            foreach (IVirtualSubmoduleSID virtSubmodule in InterfaceSubmodule.VirtualSlaves.SelectMany((IVirtualSlaveSID a) => a.VirtualModules).SelectMany((IVirtualModuleSID a) => a.VirtualSubmodules))
            {
                yield return virtSubmodule.CoreObject;
            }
        }
        #endregion
    }
}
