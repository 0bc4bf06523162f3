/*
 * Answers naming questions for a core object inside a library master copy. It reports the
 * environment's name and namespace when that environment links the object as a visible part, and
 * tells whether the master copy wraps a unit or a device. Most queries start from
 * CoreObject.GetEnvironment(). GetMasterCopyData narrows that environment to
 * LibraryMasterCopyData, and GetVisiblePartOfType then narrows it to a sole visible part of a
 * requested type. No version property adapter is offered, and the PLC-name adapter comes from
 * GetTarget() rather than the environment.
 */
using System;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Linq;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Infrastructure.Basics.DataBinding;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames.Eventing;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Model.Devices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;

namespace Siemens.Welrator.Lang.Infrastructure.DAC.EntityNames
{
    class DacMasterCopy : DacLibrary, IDacMasterCopy, Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames.Eventing.IDacSubscriptionService
    {
        public DacMasterCopy(
            ICoreObject coreObject,
            IIecplFacade iecplFacade,
            ICoreExtensionFacade coreExtensionFacade)
            : base(coreObject, iecplFacade, coreExtensionFacade)
        {
        }

        /// <summary>
        /// The environment's Name is read only when its ByCopyVersionObject.VisibleParts links
        /// contain this object's Id. Otherwise name stays null, and the linked collection is
        /// disposed either way.
        /// </summary>
        public MultiLanguageString GetNameOfMasterCopyDataIfExists()
        {
            string name = null;

            var environment = CoreObject.GetEnvironment();
            using (var parents = environment.GetLinkedObjects(ByCopyVersionObject.VisibleParts))
            {
                if (parents != null && parents.Contains(CoreObject.Id))
                {
                    name = ((ICoreAttributes)environment.GetAttributeSet(typeof(ICoreAttributes)))?.Name;
                }
            }

            return name;
        }

        /// <summary>
        /// This uses the same membership test as GetNameOfMasterCopyDataIfExists. The namespace
        /// comes from the INamespaceEntity service of the object's IECPL counterpart, not from the
        /// environment. A missing IECPL object or service leaves it null.
        /// </summary>
        public MultiLanguageString GetNamespaceOfMasterCopyDataIfExists()
        {
            string @namespace = null;

            var environment = CoreObject.GetEnvironment();
            using (var parents = environment.GetLinkedObjects(ByCopyVersionObject.VisibleParts))
            {
                if (parents != null && parents.Contains(CoreObject.Id))
                {
                    var iecplObject = CoreObject.GetIECPLObject();
                    var namespaceEntity = iecplObject?.GetService<INamespaceEntity>();
                    if (namespaceEntity != null)
                    {
                        @namespace = namespaceEntity.Namespace;
                    }
                }
            }

            return @namespace;
        }

        /// <summary>
        /// Master copies expose no version adapter here, so callers receive null.
        /// </summary>
        public IPropertyAdapter GetPropertyAdapterForVersionProperty()
        {
            return null;
        }

        public IPropertyAdapter GetPropertyAdapterForBlockName()
        {
            // The block-name adapter is looked up on the environment's property container.
            var masterCopy = CoreObject.GetEnvironment();
            var propertyContainer = GetPropertyContainer(masterCopy);

            return propertyContainer?[NamePropertyAdapter];
        }

        public IPropertyAdapter GetPropertyAdapterForPLCName()
        {
            // This reads the same NamePropertyAdapter key, but from CoreObject.GetTarget() instead
            // of the environment.
            var masterCopy = CoreObject.GetTarget();
            var propertyContainer = GetPropertyContainer(masterCopy);

            return propertyContainer?[NamePropertyAdapter];
        }

        /// <summary>
        /// Returns the master copy's name only if its single visible part is UnitData.
        /// </summary>
        public string GetNameOfUnitMasterCopy()
        {
            return GetNameOfSpecificMasterCopy(typeof(UnitData));
        }

        /// <summary>
        /// Returns the master copy's name only if its single visible part is DeviceData.
        /// </summary>
        public string GetNameOfPlcMasterCopy()
        {
            return GetNameOfSpecificMasterCopy(typeof(DeviceData));
        }

        /// <summary>
        /// Unlike GetVisiblePartOfType, this does not require exactly one part; it inspects the
        /// first visible part only. For example, parts [UnitData, DeviceData] give false.
        /// </summary>
        public bool HasDeviceData()
        {
            var libData = GetMasterCopyData();
            if (libData != null)
            {
                using (var visibleParts = libData.GetLinkedObjects(CoreLibraryObject.VisibleParts))
                {
                    foreach (ICoreObject visiblePart in visibleParts)
                    {
                        if (visiblePart.IsTypeOf(typeof(DeviceData)))
                        {
                            return true;
                        }
                        // This is reached only when the first part is not DeviceData, so later
                        // parts are never examined.
                        break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A null master copy yields a null visible part, so this returns null. The name is read
        /// only after a part of the requested type is confirmed.
        /// </summary>
        private string GetNameOfSpecificMasterCopy(Type type)
        {
            var masterCopy = GetMasterCopyData();
            var visiblePart = GetVisiblePartOfType(masterCopy, type);
            if (visiblePart is null)
            {
                return null;
            }

            return masterCopy?.GetCoreAttributes().Name;
        }

        /// <summary>
        /// Throws InvalidOperationException when there is no environment at all. It returns null
        /// when an environment exists but is not LibraryMasterCopyData, which the callers treat as
        /// "not a master copy".
        /// </summary>
        private ICoreObject GetMasterCopyData()
        {
            var libData = CoreObject.GetEnvironment();
            if (libData == null)
            {
                throw new InvalidOperationException(@"The CoreObject does not have an environment object! No chance to check whether the object is within a master copy.");
            }

            if (!libData.IsTypeOf(typeof(LibraryMasterCopyData)))
            {
                return null;
            }

            return libData;
        }

        private static ICoreObject GetVisiblePartOfType(ICoreObject masterCopy, Type type)
        {
            if (masterCopy is null)
            {
                return null;
            }

            using (var visibleParts = masterCopy.GetLinkedObjects(CoreLibraryObject.VisibleParts))
            {
                // Zero or several visible parts both give null. For example, a master copy holding
                // a device and a unit matches neither UnitData nor DeviceData.
                if (visibleParts.Count != 1)
                {
                    return null;
                }

                var visiblePart = visibleParts[0];
                return visiblePart.IsTypeOf(type) ? visiblePart : null;
            }
        }
    }
}
