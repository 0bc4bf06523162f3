using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common
{
    /// <summary>
    /// List of library related functionality supposed to be used by consistency checking and
    /// repair component(s). This should prevent tight coupling to underlying model and infrastructure
    /// code which could break down because of evolution of Core Object meta model and library, changes in
    /// the implementing infrastructure code or inappropriate usage of functionality.
    ///
    /// It's supposed to add new functionality to the implementation on demand and/or upon detection of a "drift" of
    /// underlying implementation components which might lead to loss of functionality or inappropriate behavior.
    /// </summary>
    internal class LibraryObjectWrapper : ILibraryObjectWrapper
    {
        public VELVOTROLibraryServiceInternalUpgrade GetPlcLibraryServiceInternalUpgrade(ICoreObject coreObject)
        {
            // The cast throws InvalidCastException if the registered VELVOTROLibraryServiceInternal
            // does not also implement the upgrade interface.
            return ((VELVOTROLibraryServiceInternalUpgrade)CoreExtensions.GetCommonService<VELVOTROLibraryServiceInternal>(coreObject));
        }

        public IInterfaceLibraryData GetInterfaceLibraryDataAttributeSet(ICoreObject coreObject)
        {
            return coreObject.GetAttributeSet<IInterfaceLibraryData>();
        }

        /// <summary>
        /// Determines wheter copy version element object depends from another copy version element
        /// Directly uses uma call
        /// If null is passed as second argument,
        /// false is returned.
        /// </summary>
        /// <param name="copyVersionElement">The CopyVersionElement of which interface version had been passed to another call argument</param>
        /// <param name="usedCopyVersionElement">The selected CopyVersionElement of choice of usedType tref</param>
        /// <returns>True if dependent otherwise false.</returns>
        public bool DependsOnCopyVersionElement(Siemens.Automation.ObjectFrame.ICoreObject copyVersionElement, Siemens.Automation.ObjectFrame.ICoreObject usedCopyVersionElement)
        {
            // The helper's last argument is fixed to false here.
            return InterfaceModelHelper.DependsOnCopyVersionElement(copyVersionElement, usedCopyVersionElement, false);
        }

        public ICoreObject GetLibraryRootPart(ICoreObject block)
        {
            // A null block returns null without calling the helper.
            return block == null ? null : InterfaceModelHelper.GetLibraryRootPart(block);
        }

        /// <summary>
        /// Checks if the core object is missing in the library.
        /// Checks if the version Object is not in the project library but 
        /// avails as a core object in a library below it.
        /// </summary>
        /// <param name="versionObject">object on which the check should be perfomed</param>
        /// <param name="name">name of the dependency to look for</param>
        /// <param name="structureModified">structure modification time</param>
        /// <returns>Null if no missing object exists in library.Big_Core_Object_In_Library if exists</returns>
        public ICoreObject FindMissingDependencyInProjectLibrary(IByCopyVersionObject versionObject, string name, System.DateTime structureModified = new System.DateTime())
        {
            // The default DateTime is passed on when no structure modification time is given.
            return IecplLibraryTypeHelperInternal.FindMissingDependencyInProjectLibrary(versionObject, name, structureModified);
        }

        public ICoreObject GetLibElementFromRoot(
              ICoreObject libRootPart,
              ICoreObject blockOrTarget = null,
              bool returnTRef = true,
              ICoreObject copyVersionElement = null,
              bool inverseDependsOn = false)
        {
            // By default the helper is asked to return the library reference, which the duplicate
            // handling then checks for a missing target.
            return InterfaceModelHelper.GetLibElementFromRoot(
              libRootPart,
              blockOrTarget,
              returnTRef,
              copyVersionElement,
              inverseDependsOn);
        }

        public void RelinkSystemLibraryRoot(ICoreObject libRootPart, ICoreObject existingPart)
        {
            // Links that point to libRootPart are redirected to existingPart; order matters, since
            // the first argument is the one replaced.
            RepairModelHelper.RelinkSystemLibraryRoot(libRootPart, existingPart);
        }

        public IByCopyVersionObject GetByCopyVersionObjectFromVersionCoreObject(ICoreObject versionCoreObject)
        {
            return IecplLibraryTypeHelper.GetByCopyVersionObjectFromVersionCoreObject(versionCoreObject);
        }

        public bool TryGetTypeAndVersionGuidFromUserLibInstance(ICoreObject coreObject, out System.Guid typeGuid, out System.Guid versionGuid)
        {
            return IecplLibraryTypeHelperInternal.TryGetTypeAndVersionGuidFromUserLibInstance(coreObject, out typeGuid, out versionGuid);
        }

        /// <summary>
        /// This call to IECPLClassLibrary dll is necessary cause FB_AXIS_POSITIONING crash due infinite
        /// recursion cause get version root via find dependency by name calls getAllParts of containerPartType
        /// for searchVersionRoot - therefore find interface via relations outgoing cause resolvedSVE of method
        /// is not resolved yet.
        ///
        /// Core of fix is as counter piece get all instance root parts of a container and then iterate over them
        /// to findInterface without using find dependency by name of root version instance - but iterate throughout
        /// all instances.
        /// </summary>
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
            // A null or non-bool value of the property gives false.
            return CoreExtensions.GetCommonService<Siemens.Welrator.Safety.Interfaces.IClassifier>(block).GetDomainPropertyValue(block, propertyId) as bool? ?? false;
        }

        /// <summary>
        /// Singleton pattern.
        /// </summary>
        public static ILibraryObjectWrapper Instance { get; } = new LibraryObjectWrapper();
    }
}
