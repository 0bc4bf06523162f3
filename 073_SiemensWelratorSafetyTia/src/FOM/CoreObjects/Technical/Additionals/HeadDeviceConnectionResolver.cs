/*
 * Resolves fail-safe CPUs for a head device item by moving up to its parent object. When that
 * parent is a DeviceData, it reuses the base lookup of assigned controller targets with F-modules.
 * CanResolve limits this resolver to HeadDeviceItemData objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class HeadDeviceConnectionResolver : DeviceConnectionResolver
    {
        internal HeadDeviceConnectionResolver(ICoreObject deviceItem, IFailsafeObjectFactory failsafeObjectFactory, ILinkNavigator linkNavigator, IHwcnInfo hwcnInfo)
            : base(deviceItem, failsafeObjectFactory, linkNavigator, hwcnInfo)
        {
        }

        public override IEnumerable<IFCpu> ResolveFCpus()
        {
            var parentDevice = m_DeviceItemData.GetParent();
            // A missing parent, or a parent of another type, yields an empty sequence rather than
            // null, so callers can enumerate the result directly; unlike the generic resolver,
            // linked controller targets are not searched.
            if (parentDevice != null && parentDevice.IsTypeOf(typeof(DeviceData)))
            {
                return this.ResolveAssignedControllerTargetWithFModules(parentDevice);
            }
            return Enumerable.Empty<IFCpu>();
        }

        public override Boolean CanResolve(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            return coreObject.IsTypeOf(typeof(HeadDeviceItemData));
        }
    }
}
