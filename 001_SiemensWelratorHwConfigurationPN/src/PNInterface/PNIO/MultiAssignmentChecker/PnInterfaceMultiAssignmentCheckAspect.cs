/*
 * Answers questions about how an interface submodule is shared between assigned controllers and
 * redundancy partners. Every answer is computed again on each access. AssignedPLCs queries the
 * link navigator for "GetInterfacesOfAssignedMastersExt", and the count, the multi-assignment
 * check and AnyHSystemAssigned all build on it, so each repeats that query.
 * HSystemSyncCheckRequired combines the two integrated shared-device checks with a system
 * redundancy feature check.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemRedundancy;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    /// <summary>
    /// Aspect for returning informations about interface submodule multi assignments (e.g. HSystems, Ipars devices).
    /// </summary>
    class PnInterfaceMultiAssignmentCheckAspect : IPnInterfaceMultiAssignmentCheckAspect
    {
        #region private fields

        private readonly ICoreObject m_InterfaceSubmodule;
        
        #endregion

        /// <summary>
        /// False when the expando attribute cannot be read, not only when it is stored as false.
        /// </summary>
        public bool IsSharedDeviceCapable
        {
            get
            {
                var accessCode = CoreAttributeAccess.GetAttributeFast<bool>(m_InterfaceSubmodule, "IsSharedDeviceCapable",
                    typeof(IPersistentExpandoData), out var isSharedDeviceCapable, false, false);
                return accessCode == CoreAttributeAccess.AccessCode.Okay && isSharedDeviceCapable;
            }
        }

        public bool IsProjectIntegratedSharedDeviceCapable => IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(m_InterfaceSubmodule);

        /// <summary>
        /// True when the containing device item links to a redundant partner or a leading redundant
        /// partner; a submodule without a container yields false.
        /// </summary>
        public bool IsRedundantIM
        {
            get
            {
                ICoreObject deviceItem = m_InterfaceSubmodule.GetContainer();
                return deviceItem?.GetLinkedObject(DeviceItemData.RedundantPartner) != null ||
                       deviceItem?.GetLinkedObject(DeviceItemData.LeadingRedundantPartner) != null;
            }
        }
        
        /// <summary>
        /// A null navigator result counts as 0.
        /// </summary>
        public int NumberOfAssignedPLCs => AssignedPLCs?.Count() ?? 0;

        public IEnumerable<ICoreObject> AssignedPLCs 
        {
            get
            {
                var submoduleLinkNavigator = m_InterfaceSubmodule.LoadHwcnBasicsFacadeDlc().LinkNavigator;
                var objects = submoduleLinkNavigator.GetObjects(m_InterfaceSubmodule, LinkNavigator.LinkNavigatorNamespace, "GetInterfacesOfAssignedMastersExt");
                // May return null. The cast is lazy, so it throws during enumeration if a returned
                // object is not an ICoreObject.
                return objects?.Cast<ICoreObject>();
            }
        }

        public bool IsMultiAssigned => NumberOfAssignedPLCs > 1;

        public bool IsVirtualDeviceIntegratedSharedCapable => SharedIDeviceService.IsSharedIDeviceCapable(m_InterfaceSubmodule);

        /// <summary>
        /// Null entries are skipped, and a null list counts as no assignment.
        /// </summary>
        public bool AnyHSystemAssigned => AssignedPLCs?.Any(c =>
            c is not null && HSystemBasics.IsRedundant(c)) == true;

        public bool HSystemSyncCheckRequired => GetHSystemSyncCheckRequired();

        public PnInterfaceMultiAssignmentCheckAspect(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
                throw new ArgumentNullException(nameof(interfaceSubmodule));

            m_InterfaceSubmodule = interfaceSubmodule;
        }

        /// <summary>
        /// True when the device is project-integrated shareable and the virtual-device check fails
        /// (the isIopar case). If the virtual-device check passes, it is true only when SDR system
        /// redundancy is supported. A device that is not integrated shareable gives false.
        /// </summary>
        private bool GetHSystemSyncCheckRequired()
        {
            var isIopar = false;
            var isVirt = false;

            if (IsProjectIntegratedSharedDeviceCapable)
            {
                if (IsVirtualDeviceIntegratedSharedCapable)
                  isVirt = true;
                else
                  isIopar = true;
            }

            return isIopar || (isVirt && new SystemRedundancyFeatureChecks().IsSdrSystemRedundancySupported());
        }
    }
}
