/*
 * Resolves the fail-safe CPUs reachable from a device item whose core object is a DeviceData.
 * CanResolve decides which objects this resolver handles, and ResolveFCpus merges two base-class
 * lookups over m_DeviceItemData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class GenericDeviceConnectionResolver : DeviceConnectionResolver
    {
        internal GenericDeviceConnectionResolver(ICoreObject deviceItem, IFailsafeObjectFactory failsafeObjectFactory, ILinkNavigator linkNavigator, IHwcnInfo hwcnInfo)
            : base(deviceItem, failsafeObjectFactory, linkNavigator, hwcnInfo)
        {
        }

        public override IEnumerable<IFCpu> ResolveFCpus()
        {
            // Assigned controller targets with F-modules come first, then all linked controller
            // targets; Distinct drops a CPU that both lookups find, using IFCpu's default
            // equality.
            return ResolveAssignedControllerTargetWithFModules(m_DeviceItemData)
                .Concat(ResolveAllLinkedControllerTargets(m_DeviceItemData)).Distinct();
        }

        public override Boolean CanResolve(ICoreObject coreObject)
        {
            // A null object throws instead of returning false, so callers must filter nulls before
            // asking.
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            return coreObject.IsTypeOf(typeof(Siemens.Welrator.HwConfiguration.Model.DeviceData));
        }
    }
}
