/*
 * Forwards library-related queries and repairs on core objects to static helpers, and to services
 * and attribute sets looked up on the object, behind the ILibraryObjectWrapper interface so that
 * check-and-repair code can be given a replacement. Each method is a single pass-through. The only
 * added logic is the null guard for the library root part and the bool conversion of a classifier
 * property. No state is kept between calls, so the methods can be called in any order.
 */
using System;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Attributes;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.LibraryTypes.Modeling;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common
{
    internal class LibraryObjectWrapper : ILibraryObjectWrapper
    {
        /// <summary>
        /// Created once when the type is first used and returned by every access, so all callers
        /// share one wrapper; this works because the class keeps no fields.
        /// </summary>
        public static ILibraryObjectWrapper Instance { get; } = new LibraryObjectWrapper();

        public VELVOTROLibraryServiceInternalUpgrade GetPLCLibraryServiceInternalUpgrade(ICoreObject coreObject)
        {
            // The common service is requested as its base type and then cast down. A null service
            // casts to null, while a service of another runtime type makes the explicit cast throw
            // InvalidCastException.
            return (VELVOTROLibraryServiceInternalUpgrade)coreObject.GetCommonService<VELVOTROLibraryServiceInternal>();
        }

        public IInterfaceLibraryData GetInterfaceLibraryDataAttributeSet(ICoreObject coreObject)
        {
            return coreObject.GetAttributeSet<IInterfaceLibraryData>();
        }

        public bool DependsOnCopyVersionElement(ICoreObject copyVersionElement, ICoreObject usedCopyVersionElement)
        {
            // The helper's third argument is fixed to false here, so callers of this wrapper
            // cannot choose it.
            return InterfaceModelHelper.DependsOnCopyVersionElement(copyVersionElement, usedCopyVersionElement, false);
        }

        public ICoreObject GetLibraryRootPart(ICoreObject block)
        {
            // A null block returns null at once instead of being handed to the helper.
            if (block == null)
            {
                return null;
            }
            return InterfaceModelHelper.GetLibraryRootPart(block);
        }

        /// <summary>
        /// When the caller omits structureModified it is default(DateTime), which is
        /// DateTime.MinValue, and it is passed on unchanged.
        /// </summary>
        public ICoreObject FindMissingDependencyInProjectLibrary(IByCopyVersionObject versionObject, string name, DateTime structureModified = default(DateTime))
        {
            return IecplLibraryTypeHelperInternal.FindMissingDependencyInProjectLibrary(versionObject, name, structureModified);
        }

        /// <summary>
        /// The optional parameters keep their defaults as they are forwarded, so omitting them all
        /// hands the helper null, true, null and false.
        /// </summary>
        public ICoreObject GetLibElementFromRoot(ICoreObject libRootPart, ICoreObject blockOrTarget = null,
            bool returnTRef = true,
            ICoreObject copyVersionElement = null, bool inverseDependsOn = false)
        {
            return InterfaceModelHelper.GetLibElementFromRoot(libRootPart, blockOrTarget, returnTRef, copyVersionElement,
                inverseDependsOn);
        }

        public void RelinkSystemLibraryRoot(ICoreObject libRootPart, ICoreObject existingPart)
        {
            RepairModelHelper.RelinkSystemLibraryRoot(libRootPart, existingPart);
        }

        public IByCopyVersionObject GetByCopyVersionObjectFromVersionCoreObject(ICoreObject versionCoreObject)
        {
            return IecplLibraryTypeHelper.GetByCopyVersionObjectFromVersionCoreObject(versionCoreObject);
        }

        public bool TryGetTypeAndVersionGuidFromUserLibInstance(ICoreObject coreObject, out Guid typeGuid, out Guid versionGuid)
        {
            return IecplLibraryTypeHelperInternal.TryGetTypeAndVersionGuidFromUserLibInstance(coreObject, out typeGuid, out versionGuid);
        }

        public ICoreObject FindDependencyByName(ICoreObject starterCoreObject, string objectName)
        {
            return IecplLibraryTypeHelperInternal.FindDependencyByName(starterCoreObject, objectName);
        }

        public System.Collections.Generic.IEnumerable<ICoreObject> GetDependenciesIndependentOfState(ICoreObject coreObject)
        {
            return LibraryDependencyHelper.GetDependenciesIndependentOfState(coreObject);
        }

        public System.Collections.Generic.IEnumerable<ICoreObject> GetDependentsForUpgrade(ICoreObject coreObject)
        {
            return LibraryDependencyHelper.GetDependentsForUpgrade(coreObject);
        }

        public bool HasDomainPropertyValue(ICoreObject block, string propertyId)
        {
            // Unboxes the classifier's value. A missing value, or one that is not a bool, gives
            // false.
            return block.GetCommonService<IClassifier>().GetDomainPropertyValue(block, propertyId) as bool? ?? false;
        }

    }
}
