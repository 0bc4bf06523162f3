/*
 * Works out, on demand, the redundancy facts the multi-assignment checks need about one interface
 * submodule. These are the PLCs its IO devices are assigned to and the redundant partner of its
 * parent device. They also cover the PLCs the partner's submodule is assigned to, the partner of
 * the first target PLC, the responsibility links of the device and of that partner PLC, and
 * whether the submodule acts as a virtual device. Each value is a Lazy created in the constructor,
 * and many factories read sibling lazies. Nothing is evaluated until a property is read, and each
 * value is computed at most once per instance.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemRedundancy;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal class RedundantConfigurationDto : IMultiAssignmentConfigurationDto, IRedundantConfigurationDtoExtended, IPisdConfigurationDtoExtended
    {
        /// <summary>
        /// All lazies use the default Lazy&lt;T&gt; mode, so a factory that throws has its
        /// exception cached and rethrown on every later read of that property.
        /// </summary>
        private Lazy<ICoreObject> m_ConsistencyTarget;
        private readonly ICoreObject m_InterfaceSubmodule;
        private readonly IHwcnMetaService m_MetaService;
        private Lazy<ICoreObject> m_TargetPlc;
        private Lazy<ICoreObject> m_IoDevicePartner;
        private Lazy<ICoreObject> m_PartnerPLC;
        /// <summary>
        /// Entries appear in the order NavigationUtilities.GetIODevices returns the IO devices.
        /// Devices that lead to no target are left out, so the list can be shorter than the device
        /// list.
        /// </summary>
        private Lazy<IList<ICoreObject>> m_TargetPLCs;
        private Lazy<IList<ICoreObject>> m_TargetPlcsOfPartnerIM;
        private Lazy<RedundantResponsibility> m_PartnerPlcResponsibility;
        private Lazy<RedundantResponsibility> m_DeviceResponsibility;
        private Lazy<bool> m_IsVirtualDevice;
        private Lazy<bool> m_IsSysRedSupportedByVirtualDevice;

        /// <summary>
        /// The list factory always returns a list, possibly empty, so this count never needs a null
        /// check.
        /// </summary>
        public int TargetPlcCount
        {
            get { return m_TargetPLCs.Value.Count; }
        }
        public int TargetPlcOfPartnerIMCount
        {
            // Zero when the parent device has no redundant partner, because the partner list is
            // then a new empty list.
            get { return m_TargetPlcsOfPartnerIM.Value?.Count ?? 0; }
        }
        public bool PartnerAndTargetAreEqual
        {
            // False when there is no partner PLC. True only when the partner of the first target
            // PLC has the same Id as the object chosen by the TargetPlc lazy.
            get { return m_PartnerPLC.Value?.Id.Equals(m_TargetPlc.Value?.Id) ?? false; }
        }

        public IList<ICoreObject> TargetPlcs
        {
            get { return m_TargetPLCs.Value; }
        }

        public ICoreObject ConsistencyTarget
        {
            get { return m_ConsistencyTarget.Value; }
        }
        public RedundantResponsibility PartnerPlcResponsibility
        {
            get { return m_PartnerPlcResponsibility.Value; }
        }
        public RedundantResponsibility DeviceResponsibility
        {
            get { return m_DeviceResponsibility.Value; }
        }
        public bool IsVirtualDevice
        {
            get { return m_IsVirtualDevice.Value; }
        }
        public bool IsSysRedSupportedByVirtualDevice
        {
            get { return m_IsSysRedSupportedByVirtualDevice.Value; }
        }

        /// <summary>
        /// Both arguments are required. Only the lazy factories are set up here, so construction
        /// itself does no navigation.
        /// </summary>
        public RedundantConfigurationDto(ICoreObject interfaceSubmodule, IHwcnMetaService metaService)
        {
            if (interfaceSubmodule == null)
                throw new ArgumentNullException(nameof(interfaceSubmodule));

            if (metaService == null)
                throw new ArgumentNullException(nameof(metaService));

            m_InterfaceSubmodule = interfaceSubmodule;
            m_MetaService = metaService;

            InitLazy();
        }

        /// <summary>
        /// Every lazy must be assigned before any Value is read, because factories dereference
        /// sibling fields. All are assigned here, before the constructor returns, so their order in
        /// this method does not matter.
        /// </summary>
        private void InitLazy()
        {
            InitConsistencyTarget();
            InitTargetPlc();
            InitIoDevicePartner();
            InitPartnerPLC();
            InitTargetPLCs();
            InitTargetPlcsOfPartnerIM();
            InitDeviceResponsibility();
            InitPartnerPlcResponsibility();
            InitIsVirtualDevice();
            InitIsSysRedSupportedByVirtualDevice();
        }

        /// <summary>
        /// For a master interface the answer comes from AttributeUtilities.IsIDevice. For any other
        /// interface it comes from AttributeUtilities.IsIDeviceModelUsed. Both read the submodule's
        /// config object, and the explicit cast throws if that object is not an IConfigObject.
        /// </summary>
        private void InitIsVirtualDevice()
        {
            m_IsVirtualDevice = new Lazy<bool>(() =>
            {
                var ifConfigObject = m_InterfaceSubmodule.GetConfigObject();

                if (DeviceItemType.IsMaster(m_InterfaceSubmodule))
                {
                    return AttributeUtilities.IsIDevice((IConfigObject)ifConfigObject);
                }
                return AttributeUtilities.IsIDeviceModelUsed((IConfigObject)ifConfigObject);
            });
        }

        /// <summary>
        /// A PN/PN coupler submodule is reported as supported without reading anything. Otherwise
        /// all three must hold: the SDR system redundancy feature check passes, the access code
        /// from reading PnIoRedundantConfigurationSupported passes FlagsEnumUtility.Is against the
        /// default code, and the value read is true.
        /// </summary>
        private void InitIsSysRedSupportedByVirtualDevice()
        {
            m_IsSysRedSupportedByVirtualDevice = new Lazy<bool>(() =>
            {
                if (Subtype.IsPnPnCoupler(m_InterfaceSubmodule))
                    return true;

                CoreAttributeAccess.AccessCode accessCode = CoreAttributeAccess.GetAttributeFast<bool>(m_InterfaceSubmodule, "PnIoRedundantConfigurationSupported", typeof(IPersistentExpandoData), out bool isSupported, false, false);
                var systemRedundancy = new SystemRedundancyFeatureChecks();
                return systemRedundancy.IsSdrSystemRedundancySupported()
                    && FlagsEnumUtility.Is(accessCode, default(CoreAttributeAccess.AccessCode))
                    && isSupported;
            });
        }

        /// <summary>
        /// When the parent device has a redundant partner, the result goes up two levels to the
        /// grandparent. Otherwise it is the direct parent. Reading this value forces the IO device
        /// partner lazy.
        /// </summary>
        private void InitConsistencyTarget()
        {
            m_ConsistencyTarget = new Lazy<ICoreObject>(() =>
            {
                if (m_IoDevicePartner.Value != null)
                {
                    return m_InterfaceSubmodule.GetParent()?.GetParent();
                }
                return m_InterfaceSubmodule.GetParent();
            });
        }

        /// <summary>
        /// Without a device partner, the result is the second entry of this submodule's own target
        /// list: for [A, B] it is B, and for [A] it is null. With a partner, it is the first entry
        /// of the partner's list, or null when that list is empty.
        /// </summary>
        private void InitTargetPlc()
        {
            m_TargetPlc = new Lazy<ICoreObject>(() =>
            {
                if (m_IoDevicePartner.Value == null)
                {
                    if (m_TargetPLCs.Value.Count > 1)
                    {
                        return m_TargetPLCs.Value[1];
                    }
                    return null;
                }

                if (m_TargetPlcsOfPartnerIM.Value.Count > 0)
                {
                    return m_TargetPlcsOfPartnerIM.Value[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Null when the submodule's parent has no redundant partner, and several other lazies
        /// branch on that null.
        /// </summary>
        private void InitIoDevicePartner()
        {
            m_IoDevicePartner = new Lazy<ICoreObject>(() =>
            {
                return HSystemBasics.GetRedundantPartner(m_InterfaceSubmodule.GetLinkedObject(CoreObject.Parent));
            });
        }

        /// <summary>
        /// Null when no target PLC was found. Otherwise it is the redundant partner of the first
        /// target PLC, which may itself be null.
        /// </summary>
        private void InitPartnerPLC()
        {
            m_PartnerPLC = new Lazy<ICoreObject>(() =>
            {
                if (m_TargetPLCs.Value.Count <= 0)
                {
                    return null;
                }
                return HSystemBasics.GetRedundantPartner(m_TargetPLCs.Value[0]);
            });
        }

        private void InitTargetPLCs()
        {
            m_TargetPLCs = new Lazy<IList<ICoreObject>>(() =>
            {
                return GetTargetPLCs(m_InterfaceSubmodule);
            });
        }

        /// <summary>
        /// An empty list, not null, is returned when there is no partner device.
        /// </summary>
        private void InitTargetPlcsOfPartnerIM()
        {
            m_TargetPlcsOfPartnerIM = new Lazy<IList<ICoreObject>>(() =>
            {
                if (m_IoDevicePartner.Value != null)
                {
                    return GetTargetPLCs(m_IoDevicePartner.Value.GetInterfaceSubmodule(m_MetaService));
                }
                return new List<ICoreObject>();
            });
        }

        /// <summary>
        /// The leading-partner link is checked first, so it wins when both links exist. A null
        /// partner PLC makes both null-conditional reads null, which gives None.
        /// </summary>
        private void InitPartnerPlcResponsibility()
        {
            m_PartnerPlcResponsibility = new Lazy<RedundantResponsibility>(() =>
            {
                if (m_PartnerPLC.Value?.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner) != null)
                {
                    return RedundantResponsibility.LeadingRedundantPartner;
                }
                if (m_PartnerPLC.Value?.GetLinkedObject(DeviceItemBaseData.RedundantPartner) != null)
                {
                    return RedundantResponsibility.RedundantPartner;
                }
                return RedundantResponsibility.None;
            });
        }

        /// <summary>
        /// Same precedence as the partner PLC responsibility, applied to the submodule's parent.
        /// The parent is dereferenced without a null check.
        /// </summary>
        private void InitDeviceResponsibility()
        {
            m_DeviceResponsibility = new Lazy<RedundantResponsibility>(() =>
            {
                ICoreObject parent = m_InterfaceSubmodule.GetParent();
                if (parent.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner) != null)
                {
                    return RedundantResponsibility.LeadingRedundantPartner;
                }
                if (parent.GetLinkedObject(DeviceItemBaseData.RedundantPartner) != null)
                {
                    return RedundantResponsibility.RedundantPartner;
                }
                return RedundantResponsibility.None;
            });
        }

        /// <summary>
        /// For each IO device, the link from head module to master system is followed to its
        /// Target. If that is missing or not an S7 controller target, the master system's Master is
        /// taken and the code climbs two Parent links from it. That fallback overwrites the target
        /// only when a Master is found. Devices where both routes yield null are skipped.
        /// </summary>
        private IList<ICoreObject> GetTargetPLCs(ICoreObject interfaceSubmodule)
        {
            List<ICoreObject> ioDevices = NavigationUtilities.GetIODevices(interfaceSubmodule);
            IList<ICoreObject> targetPLCs = new List<ICoreObject>();
            foreach (ICoreObject ioDevice in ioDevices)
            {
                var target = ioDevice.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem)
                    ?.GetLinkedObject(CoreObject.Target);
                if (target == null || !target.IsTypeOf(typeof(S7ControllerTargetData)))
                {
                    ICoreObject iFSubmodule = ioDevice.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem)
                        ?.GetLinkedObject(MastersystemData.Master);
                    if (iFSubmodule != null)
                    {
                        target = iFSubmodule.GetLinkedObject(CoreObject.Parent)
                            ?.GetLinkedObject(CoreObject.Parent);
                    }
                }
                if (target != null)
                {
                    targetPLCs.Add(target);
                }
            }
            return targetPLCs;
        }
    }
}
