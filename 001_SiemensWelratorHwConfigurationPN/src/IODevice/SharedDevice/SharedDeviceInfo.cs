/*
 * Answers shared-device questions for one device item by delegating to an ISharedDeviceInfoImpl
 * that SharedDeviceInfoImplFactory picks, and keeps each answer in its own ValueCache. The four
 * capability flags first try a BelongsToCacheEntry from a compile cache. That cache is resolved
 * per working context and held in one static weak reference shared by all instances. A cache hit
 * settles all four flags from one entry without building the impl, but once the impl is cached the
 * flags come from it instead. AR counts, connectors and SharedAccessInfo creation build on those
 * flags and on the impl's interface submodule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal class SharedDeviceInfo : ISharedDeviceInfoInternal
    {
        /// <summary>
        /// Shared by every instance, so objects of the same working context reuse one resolved
        /// cache; being weak, it does not keep that cache alive, and a collected target only makes
        /// CalcCompileCache resolve it again.
        /// </summary>
        private static readonly System.WeakReference<ISharedAccessCompileCache> s_SharedAccessCompileCache = new System.WeakReference<ISharedAccessCompileCache>(null);

        private readonly IDomainObjectSID m_DeviceItem;

        /// <summary>
        /// The constructor only hands each calculator to its ValueCache and calls none of them; the
        /// four flag caches can also be set from outside their own calculator through ImposeValue.
        /// </summary>
        private readonly ValueCache<ISharedDeviceInfoImpl> m_SharedDeviceInfoImpl;
        private readonly ValueCache<ISharedAccessCompileCache> m_CompileCache;
        private readonly ValueCache<IIoDeviceConnectorSID> m_DefaultIODeviceConnector;
        private readonly ValueCache<IEnumerable<IIoDeviceConnectorSID>> m_AssignedConnectors;
        private readonly ValueCache<bool> m_IsIntegratedSharedIODeviceCapable;
        private readonly ValueCache<bool> m_IsIntegratedSharedIDeviceCapable;
        private readonly ValueCache<bool> m_IsIntegratedSharedIDeviceCapableDrive;
        private readonly ValueCache<bool> m_IsIntegratedShareableDevice;

        public SharedDeviceInfo(IDomainObjectSID deviceItem)
        {
            m_DeviceItem = deviceItem ?? throw new ArgumentNullException(nameof(deviceItem));
            // The factory lambda captures m_DeviceItem, so the null check above has to come first.
            m_SharedDeviceInfoImpl = new(() => SharedDeviceInfoImplFactory.Create(m_DeviceItem));
            m_CompileCache = new(() => CalcCompileCache());
            m_DefaultIODeviceConnector = new(CalcDefaultIODeviceConnector);
            m_AssignedConnectors = new(CalcAssignedConnectors);
            m_IsIntegratedSharedIODeviceCapable = new(CalcIsIntegratedSharedIODeviceCapable);
            m_IsIntegratedSharedIDeviceCapable = new(CalcIsIntegratedSharedIDeviceCapable);
            m_IsIntegratedSharedIDeviceCapableDrive = new(CalcIsIntegratedSharedIDeviceDrive);
            m_IsIntegratedShareableDevice = new(CalcIsIntegratedShareableDevice);
        }

        /// <summary>
        /// All four flag calculators follow one pattern: while the impl is not cached, a
        /// compile-cache entry for the device's core object supplies this flag and imposes the
        /// other three from the same entry, so one lookup settles every flag; with no entry, or
        /// once the impl is cached, the impl answers, which may build it.
        /// </summary>
        private bool CalcIsIntegratedShareableDevice()
        {
            if (!m_SharedDeviceInfoImpl.IsValueCached && CompileCache.TryGetBelongsTo(m_DeviceItem.CoreObject, out BelongsToCacheEntry value))
            {
                m_IsIntegratedSharedIODeviceCapable.ImposeValue(value.BelongsToIntegratedSharedCapableIoDevice);
                m_IsIntegratedSharedIDeviceCapable.ImposeValue(value.BelongsToIntegratedSharedCapableIDeviceInterface);
                m_IsIntegratedSharedIDeviceCapableDrive.ImposeValue(value.BelongsToIntegratedSharedCapableIDeviceDrive);
                return value.BelongsToIntegratedShareableDevice;
            }

            return SharedDeviceInfoImpl.IsIntegratedShareableDevice;
        }

        /// <summary>
        /// Same pattern as CalcIsIntegratedShareableDevice; without a cache entry the impl's
        /// IsPisidCapableDrive answers.
        /// </summary>
        private bool CalcIsIntegratedSharedIDeviceDrive()
        {
            if (!m_SharedDeviceInfoImpl.IsValueCached && CompileCache.TryGetBelongsTo(m_DeviceItem.CoreObject, out BelongsToCacheEntry value))
            {
                m_IsIntegratedSharedIODeviceCapable.ImposeValue(value.BelongsToIntegratedSharedCapableIoDevice);
                m_IsIntegratedSharedIDeviceCapable.ImposeValue(value.BelongsToIntegratedSharedCapableIDeviceInterface);
                m_IsIntegratedShareableDevice.ImposeValue(value.BelongsToIntegratedShareableDevice);
                return value.BelongsToIntegratedSharedCapableIDeviceDrive;
            }

            return SharedDeviceInfoImpl.IsPisidCapableDrive;
        }

        /// <summary>
        /// Same pattern as CalcIsIntegratedShareableDevice; without a cache entry the impl's
        /// IsPisidCapable answers.
        /// </summary>
        private bool CalcIsIntegratedSharedIDeviceCapable()
        {
            if (!m_SharedDeviceInfoImpl.IsValueCached && CompileCache.TryGetBelongsTo(m_DeviceItem.CoreObject, out BelongsToCacheEntry value))
            {
                m_IsIntegratedSharedIODeviceCapable.ImposeValue(value.BelongsToIntegratedSharedCapableIoDevice);
                m_IsIntegratedSharedIDeviceCapableDrive.ImposeValue(value.BelongsToIntegratedSharedCapableIDeviceDrive);
                m_IsIntegratedShareableDevice.ImposeValue(value.BelongsToIntegratedShareableDevice);
                return value.BelongsToIntegratedSharedCapableIDeviceInterface;
            }

            return SharedDeviceInfoImpl.IsPisidCapable;
        }

        /// <summary>
        /// Unlike the other three flags, a cache miss on a headmodule item is answered by the
        /// headmodule itself, which still avoids building the impl; only a cached impl or a
        /// non-headmodule item reaches the impl's IsPisdCapable.
        /// </summary>
        private bool CalcIsIntegratedSharedIODeviceCapable()
        {
            if (!m_SharedDeviceInfoImpl.IsValueCached)
            {
                if (CompileCache.TryGetBelongsTo(m_DeviceItem.CoreObject, out BelongsToCacheEntry value))
                {
                    m_IsIntegratedSharedIDeviceCapable.ImposeValue(value.BelongsToIntegratedSharedCapableIDeviceInterface);
                    m_IsIntegratedSharedIDeviceCapableDrive.ImposeValue(value.BelongsToIntegratedSharedCapableIDeviceDrive);
                    m_IsIntegratedShareableDevice.ImposeValue(value.BelongsToIntegratedShareableDevice);
                    return value.BelongsToIntegratedSharedCapableIoDevice;
                }

                if (m_DeviceItem is IHeadmoduleSID headmodule)
                {
                    return headmodule.IsPisdCapable;
                }
            }

            return SharedDeviceInfoImpl.IsPisdCapable;
        }

        /// <summary>
        /// An impl without an interface submodule yields an empty sequence; otherwise the
        /// connectors assigned to the interface's IO devices are wrapped and copied into an array,
        /// so the cached sequence is not re-evaluated on each enumeration.
        /// </summary>
        private IEnumerable<IIoDeviceConnectorSID> CalcAssignedConnectors()
        {
            if (SharedDeviceInfoImpl.InterfaceSubmodule is not IInterfaceSubmoduleSID ifs)
            {
                return Enumerable.Empty<IIoDeviceConnectorSID>();
            }

            return DomainObjectFactorySID.FromEnumerable<IIoDeviceConnectorSID>(IntegratedSharedIAndIoDeviceService.GetAssignedConnectors(ifs.CoreObject.GetIODevices())).ToArray();
        }

        /// <summary>
        /// Null when the impl has no interface submodule, so readers of DefaultIODeviceConnector
        /// have to handle null.
        /// </summary>
        private IIoDeviceConnectorSID CalcDefaultIODeviceConnector()
        {
            if (SharedDeviceInfoImpl.InterfaceSubmodule is not IInterfaceSubmoduleSID ifsSid)
            {
                return null;
            }

            return ifsSid.DefaultIoDeviceConnector;
        }

        /// <summary>
        /// The shared cache is reused only while it is alive and its IDlc working context is the
        /// very same object, by reference, as the device item's. Otherwise a cache is resolved from
        /// this working context and replaces the shared target, so items alternating between two
        /// working contexts resolve anew on every switch.
        /// </summary>
        private ISharedAccessCompileCache CalcCompileCache()
        {
            ISharedAccessCompileCache sac = null;
            if (s_SharedAccessCompileCache != null && s_SharedAccessCompileCache.TryGetTarget(out sac) && sac is IDlc { WorkingContext: var wc } && ReferenceEquals(wc, m_DeviceItem.CoreObject.GetWorkingContext()))
            {
                return sac;
            }

            sac = m_DeviceItem.CoreObject.GetWorkingContext().DlcResolver.Get<ISharedAccessCompileCache>();
            s_SharedAccessCompileCache?.SetTarget(sac);

            return sac;
        }

        public bool IsIntegratedSharedIODeviceCapable => m_IsIntegratedSharedIODeviceCapable.Value;
        public bool IsIntegratedSharedIDeviceCapable => m_IsIntegratedSharedIDeviceCapable.Value;
        public bool IsIntegratedSharedIDeviceCapableDrive => m_IsIntegratedSharedIDeviceCapableDrive.Value;
        public bool IsIntegratedShareableDevice => m_IsIntegratedShareableDevice.Value;

        /// <summary>
        /// Wraps the raw core object and delegates to the domain-object overload, so both overloads
        /// apply the same device check.
        /// </summary>
        public ISharedAccessInfo CreateSharedAccessInfo(ICoreObject submoduleWithinDevice)
        {
            if (submoduleWithinDevice == null)
            {
                throw new ArgumentNullException(nameof(submoduleWithinDevice));
            }

            return CreateSharedAccessInfo(DomainObjectFactorySID.Create(submoduleWithinDevice));
        }

        public ISharedAccessInfo CreateSharedAccessInfo(IDomainObjectSID submoduleWithinDevice)
        {
            if (submoduleWithinDevice == null)
            {
                throw new ArgumentNullException(nameof(submoduleWithinDevice));
            }

            // Only a submodule on the same device as this info gets a SharedAccessInfo linked back
            // to this instance; any other submodule gets one built without it.
            if (SharedDeviceInfoImpl.BelongsToSameDevice(submoduleWithinDevice))
            {
#pragma warning disable CC0022
                return new SharedAccessInfo(submoduleWithinDevice, this);
#pragma warning restore CC0022
            }

            return new SharedAccessInfo(submoduleWithinDevice);
        }

        public IIoDeviceConnectorSID DefaultIODeviceConnector => m_DefaultIODeviceConnector.Value;
        public IEnumerable<IIoDeviceConnectorSID> AssignedIODeviceConnectors => m_AssignedConnectors.Value;

        /// <summary>
        /// A shared-capable i-device interface that is not the drive variant adds its assigned
        /// connectors to the configured AR count, and Math.Max keeps the sum at least 1: 2
        /// connectors and 4 ARs give 6, while 0 and 0 give 1. Every other case returns
        /// PnIoNumberOfAr unchanged.
        /// </summary>
        public uint PnIoNumberOfARBasedOnUseCase
        {
            get
            {
                if (IsIntegratedSharedIDeviceCapable && !IsIntegratedSharedIDeviceCapableDrive)
                {
                    return Math.Max(1, (uint)AssignedIODeviceConnectors.Count() + PnIoNumberOfAr);
                }

                return PnIoNumberOfAr;
            }
        }

        public uint PnIoNumberOfARExternal
        {
            get
            {
                if (InterfaceSubmodule == null)
                {
                    // For robustness
                    return 0;
                }

                // Internal ARs are subtracted only when the PnIoOperatingMode attribute reads as
                // valid, ARs are configured, the interface is not shared-i-device capable and it
                // does not sit under a headmodule; the value read into executioEngine plays no
                // part in the result.
                if (Basics.Basics.CoreAttributeAccess.GetAttributeFast(InterfaceSubmodule.CoreObject, "PnIoOperatingMode", typeof(Model.IPersistentExpandoData), out uint executioEngine, 0U, false) == Basics.Basics.CoreAttributeAccess.AccessCode.Valid && PnIoNumberOfAr != 0 && !IsIntegratedSharedIDeviceCapable && !HasHeadModule)
                {
                    uint nblocked = (uint)NumberOfInternalARs(InterfaceSubmodule.ConfigObject);
                    // Clamped at zero so the unsigned subtraction cannot wrap: 8 ARs with 2
                    // internal give 6, while 1 AR with 2 internal gives 0 rather than a huge
                    // number.
                    return PnIoNumberOfAr < nblocked ? 0 : PnIoNumberOfAr - nblocked;
                }

                return PnIoNumberOfAr;
            }
        }

        /// <summary>
        /// Reads the impl directly, so an item without a device gets SharedNoDeviceInfoImpl's count
        /// of 1.
        /// </summary>
        public uint PnIoNumberOfAr => m_SharedDeviceInfoImpl.Value.PnIoNumberOfAr;
        public IInterfaceSubmoduleSID InterfaceSubmodule => SharedDeviceInfoImpl.InterfaceSubmodule;

        public bool IsLocalVirtualObject(IDomainObjectSID item) => SharedDeviceInfoImpl.IsLocalVirtualObject(item);
        public bool IsNonSharedItemWhichMustFollowPDevAssignment(IDomainObjectSID item) => SharedDeviceInfoImpl.IsNonSharedItemWhichMustFollowPDevAssignment(item);
        /// <summary>
        /// The first read runs CalcCompileCache, which may reuse or replace the shared weak
        /// reference.
        /// </summary>
        public ISharedAccessCompileCache CompileCache => m_CompileCache.Value;
        public ICoreObject DeviceObject => SharedDeviceInfoImpl.DeviceObject;

        public IEnumerable<ICoreObject> GetElementsForSharedAccessInfoCache()
        {
            return SharedDeviceInfoImpl.GetElementsForSharedAccessInfoCache();
        }

        /// <summary>
        /// Reading this builds the impl through the factory on first use, after which the
        /// IsValueCached checks in the flag calculators skip the compile cache.
        /// </summary>
        private ISharedDeviceInfoImpl SharedDeviceInfoImpl => m_SharedDeviceInfoImpl.Value;

        /// <summary>
        /// True only when an interface submodule exists and its navigation parent is a headmodule;
        /// it blocks the internal-AR subtraction in PnIoNumberOfARExternal.
        /// </summary>
        private bool HasHeadModule => InterfaceSubmodule != null && InterfaceSubmodule.CoreObject != null && DeviceItemType.IsHeadmodule(NavigationUtilities.GetParent(InterfaceSubmodule.CoreObject));

        /// <summary>
        /// Reads PnIoNumberOfInternalARs as int, with 1 passed as the fallback argument, and
        /// truncates it to ushort; the caller widens it to uint before subtracting.
        /// </summary>
        private ushort NumberOfInternalARs(Basics.Basics.IConfigBase interfaceSubmodule)
        {
            return (ushort)interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoNumberOfInternalARs", new Basics.Basics.AttributeAccessCode(), 1);
        }
    }
}
