/*
 * Finds the failsafe CPUs (IFCpu) that a device item connects to, as a base for concrete resolvers
 * that implement ResolveFCpus and CanResolve. It holds the device item, the failsafe object
 * factory, a link navigator and hardware configuration info, all set once in the constructor.
 * Subclasses pick one of two helpers. One returns the single assigned controller target, but only
 * when the device's subtree holds a module linked to FModuleInfo. The other collects every linked
 * S7 controller target that the factory can turn into an IFCpu.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.HwConfiguration.Architecture.Itf.Model;
using Siemens.Welrator.HwConfiguration.Basics.DataObject.Attributes;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Plugin.Tia.DataObject.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal abstract class DeviceConnectionResolver : IDeviceConnectionResolver
    {
        protected readonly ICoreObject m_DeviceItemData;
        protected readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Child types that CheckChildrenForSafetyModule descends into. Children of any other type
        /// are tested directly but never searched below.
        /// </summary>
        private static readonly List<Type> s_ValidParentTypes = new List<Type>
                                                                    {
                                                                        typeof(DeviceItemData),
                                                                        typeof(DeviceData), 
                                                                        typeof(HeadDeviceItemData)
                                                                    };

        /// <summary>
        /// All four dependencies are required. A null throws ArgumentNullException naming the
        /// parameter.
        /// </summary>
        internal DeviceConnectionResolver(ICoreObject deviceItem, IFailsafeObjectFactory failsafeObjectFactory, ILinkNavigator linkNavigator, IHwcnInfo hwcnInfo)
        {
            m_DeviceItemData = deviceItem ?? throw new ArgumentNullException(nameof(deviceItem));
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            LinkNavigator = linkNavigator ?? throw new ArgumentNullException(nameof(linkNavigator));
            HwcnInfo = hwcnInfo ?? throw new ArgumentNullException(nameof(hwcnInfo));
        }

        protected ILinkNavigator LinkNavigator { get; }

        protected IHwcnInfo HwcnInfo { get; }

        /// <summary>
        /// Returns zero or one CPU. The result is empty when there is no assigned target, when the
        /// factory cannot create an IFCpu from it, or when no descendant links to FModuleInfo. The
        /// &amp;&amp; chain short-circuits, so the factory runs only for a non-null target. The
        /// subtree walk runs only after the factory succeeds. The check uses the argument, not
        /// m_DeviceItemData.
        /// </summary>
        protected IEnumerable<IFCpu> ResolveAssignedControllerTargetWithFModules(ICoreObject deviceItemData)
        {
            var associatedHwcnObject = HwcnInfo.GetAssignedControllerTarget(deviceItemData);
            if(associatedHwcnObject != null
               && m_FailsafeObjectFactory.TryCreate(associatedHwcnObject, out IFCpu cpu)
               && CheckChildrenForSafetyModule(deviceItemData))
            {
                return new[] { cpu };
            }
            return Enumerable.Empty<IFCpu>();
        }

        protected IEnumerable<IFCpu> ResolveAllLinkedControllerTargets(ICoreObject deviceItemData)
        {
            var associated = new List<IFCpu>();
            // Lazy query, enumerated by the foreach below. Only S7ControllerTargetData objects
            // pass the filter. Cast throws InvalidCastException if a returned object is not an
            // ICoreObject.
            var allAssociatedHwcnObjects = LinkNavigator.GetObjects(deviceItemData, "LinkNavigator", "GetControllerTargets")
                                                 .Cast<ICoreObject>()
                                                 .Where((childObj) => childObj.IsTypeOf(typeof(S7ControllerTargetData)));

            foreach (var associatedHwcnObject in allAssociatedHwcnObjects)
            {
                IFCpu associatedFailsafeObject;
                // Targets the factory cannot map are skipped silently, so the list may be empty
                // but is never null.
                if(m_FailsafeObjectFactory.TryCreate(associatedHwcnObject, out associatedFailsafeObject))
                {
                    associated.Add(associatedFailsafeObject);
                }
            }

            return associated;
        }

        /// <summary>
        /// Depth-first search through Elements links. A null device gives false. It returns true at
        /// the first DeviceItemData child that has a linked FModuleInfo. Otherwise it recurses into
        /// children of a valid parent type. Example: DeviceData → HeadDeviceItemData →
        /// DeviceItemData with FModuleInfo yields true two levels down.
        /// </summary>
        protected bool CheckChildrenForSafetyModule(ICoreObject coDevice)
        {
            if (coDevice != null)
            {
                // The using block disposes the linked-object collection, including on the early
                // returns inside the loop.
                using (var coChildren = coDevice.GetLinkedObjects(DeviceData.Elements))
                {
                    foreach (ICoreObject coChild in coChildren)
                    {
                        if(coChild.IsTypeOf(typeof(DeviceItemData))
                            && coChild.GetLinkedObject(FModuleInfo.InRelations.DeviceItemDataToFModuleInfo) != null)
                        {
                            return true;
                        }
                        // A DeviceItemData child without FModuleInfo is still searched, because
                        // DeviceItemData is a valid parent type.
                        if (IsValidParentType(coChild) && CheckChildrenForSafetyModule(coChild))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private bool IsValidParentType(ICoreObject coChild)
        {
            return s_ValidParentTypes.Any(t => coChild.IsTypeOf(t));
        }

        public abstract IEnumerable<IFCpu> ResolveFCpus();

        public abstract bool CanResolve(ICoreObject coreObject);
    }
}
