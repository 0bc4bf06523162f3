/*
 * Finds the device items of an element's device that carry a clock-sync mode.
 * DefaultRelatedObjects climbs from the element to its device, or keeps the element when no device
 * is found. It then walks that object's device item tree depth first and keeps what the current
 * Filter lets through, which is HasClockSyncMode unless a custom filter is set.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// The isochronous modules of the device the element (an interface or head module) lies in: the device items of
    /// the device that have a clock-sync mode.
    /// </summary>
    internal sealed class IsochronModules : ContextRelatedObjectsBase
    {
        public IsochronModules(ICoreObject element)
            : base(element)
        {
        }

        protected override ILogicalExpression DefaultFilter
        {
            get { return new HasClockSyncMode(); }
        }

        public override IEnumerable<ICoreObject> DefaultRelatedObjects()
        {
            // A null element gives a null device, which DeviceItems turns into an empty result.
            ICoreObject device = Element == null ? null : NavigationUtilities.GetDevice(Element) ?? Element;
            // ToList runs the lazy walk once, so the caller gets a snapshot.
            return DeviceItems(device).Where(item => Filter == null || Filter.LetsThrough(item)).ToList();
        }

        private static IEnumerable<ICoreObject> DeviceItems(ICoreObject parent)
        {
            if (parent == null)
            {
                yield break;
            }
            List<ICoreObject> children;
            // The children are copied out inside the using block, so the linked collection is
            // disposed before any child is yielded or descended into.
            using (ICoreObjectCollection linked = parent.GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
            {
                children = linked == null ? new List<ICoreObject>() : linked.Cast<ICoreObject>().Where(c => c != null).ToList();
            }
            foreach (ICoreObject child in children)
            {
                yield return child;
                foreach (ICoreObject item in DeviceItems(child))
                {
                    yield return item;
                }
            }
        }

        /// <summary>Lets through the objects that have the ClockSyncMode attribute.</summary>
        private sealed class HasClockSyncMode : ILogicalExpression
        {
            public bool LetsThrough(ICoreObject coreObject)
            {
                IConfigObject configObject = coreObject?.GetConfigObject();
                if (configObject == null)
                {
                    return false;
                }
                AttributeAccessCode accessCode = new AttributeAccessCode();
                // The value read is discarded and only whether the attribute could be read
                // decides, so an item whose ClockSyncMode is false still passes.
                configObject.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", accessCode, false);
                return accessCode.IsOkay;
            }
        }
    }
}
