using PLCLibrary = Siemens.Welrator.PlcLanguages.PLInternal;
using Model = Siemens.Welrator.Lang.Model;
using System;
using Automation = Siemens.Automation;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common
{
    /// <summary>
    /// Interface for ILibraryObjectWrapper which performs operations on CoreObjects.
    /// </summary>
    internal interface ILibraryObjectWrapper
    {
        /// <summary>
        /// Gets PLCLibraryServiceInternalUpgrade object from CoreObject.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>the PLCLibraryServiceInternalUpgrade object.</returns>
        PLCLibrary::VELVOTROLibraryServiceInternalUpgrade GetPLCLibraryServiceInternalUpgrade(Automation::ObjectFrame.ICoreObject coreObject);

        /// <summary>
        /// Gets InterfaceLibraryData from CoreObject.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>the InterfaceLibraryData attribute set.</returns>
        Model::Structures.IInterfaceLibraryData GetInterfaceLibraryDataAttributeSet(Automation::ObjectFrame.ICoreObject coreObject);

        /// <summary>
        /// Checks if given CopyVersionElement depends on the another CopyVersionElement.
        /// </summary>
        /// <param name="copyVersionElement">The copy version element.</param>
        /// <param name="usedCopyVersionElement">The used copy version element.</param>
        /// <returns>True if dependent, false if not.</returns>
        bool DependsOnCopyVersionElement(Automation::ObjectFrame.ICoreObject copyVersionElement, Automation::ObjectFrame.ICoreObject usedCopyVersionElement);

        /// <summary>
        /// Gets the library RootPart from the block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>The library root part.</returns>
        Automation::ObjectFrame.ICoreObject GetLibraryRootPart(Automation::ObjectFrame.ICoreObject block);

        /// <summary>
        /// Finds the missing dependency with given type name in SystemLibrary or ProjectLibrary.
        /// </summary>
        /// <remarks>This method can find blocks with hideLevel set</remarks>
        /// <param name="versionObject">The version object.</param>
        /// <param name="name">The name.</param>
        /// <param name="structureModified">The structure modified for which the type should be searched. If null or min value the search should un-modified types (normal search).</param>
        /// <returns>CoreObject with the found dependency. <c>null</c> otherwise.</returns>
        Automation::ObjectFrame.ICoreObject FindMissingDependencyInProjectLibrary(Automation::CommonServices.Library.IByCopyVersionObject versionObject, string name, DateTime structureModified = default(DateTime));

        /// <summary>
        /// Gets the library element from the root for a specified structure modified date.
        /// </summary>
        /// <param name="libRootPart">The library root part.</param>
        /// <param name="blockOrTarget">block or target to be checked.</param>
        /// <param name="returnTRef">Specifies whether TRef blocks should be taken or not.</param>
        /// <param name="copyVersionElement">The copy version element.</param>
        /// <param name="inverseDependsOn">Specifies whether inverse depends on call should be taken when checking for copy version object.</param>
        /// <returns>Core object containing the library element.</returns>
        Automation::ObjectFrame.ICoreObject GetLibElementFromRoot(
            Automation::ObjectFrame.ICoreObject libRootPart,
            Automation::ObjectFrame.ICoreObject blockOrTarget = null,
            bool returnTRef = true,
            Automation::ObjectFrame.ICoreObject copyVersionElement = null,
            bool inverseDependsOn = false);

        /// <summary>
        /// Relink a provided system library root part to an existing one.
        /// When a dependency is missing within the system library type duplication might occur since the missing
        /// dependency will be searched for in the user library. If any of the found dependencies of this missing
        /// dependency are already unpackaged as system library parts they need to be relinked.
        /// </summary>
        /// <param name="libRootPart">The newly linked system library root part.</param>
        /// <param name="existingPart">The existing system library root part.</param>
        void RelinkSystemLibraryRoot(Automation::ObjectFrame.ICoreObject libRootPart, Automation::ObjectFrame.ICoreObject existingPart);

        /// <summary>
        /// Gets the ByCopyVersionObject from the given VersionCoreObject.
        /// </summary>
        /// <param name="versionCoreObject">Version core object to get the ByCopyVersionObject from.</param>
        /// <returns>The By copy version object.</returns>
        Automation::CommonServices.Library.IByCopyVersionObject GetByCopyVersionObjectFromVersionCoreObject(Automation::ObjectFrame.ICoreObject versionCoreObject);

        /// <summary>
        /// Try get typeGuid and versionGuid from user library instance.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="typeGuid">Output of type guid.</param>
        /// <param name="versionGuid">Output of version guid.</param>
        /// <returns>true if guids are returned; false otherwise.</returns>
        bool TryGetTypeAndVersionGuidFromUserLibInstance(Automation::ObjectFrame.ICoreObject coreObject, out Guid typeGuid, out Guid versionGuid);

        /// <summary>
        /// Finds the dependency with given name.
        /// </summary>
        /// <param name="starterCoreObject">The starter core object.</param>
        /// <param name="objectName">Name of the object.</param>
        /// <returns>Core object containing the dependency.</returns>
        Automation::ObjectFrame.ICoreObject FindDependencyByName(Automation::ObjectFrame.ICoreObject starterCoreObject, string objectName);

        /// <summary>
        /// Gets the dependencies independent of state.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The enumeration of dependencies.</returns>
        IEnumerable<Automation::ObjectFrame.ICoreObject> GetDependenciesIndependentOfState(Automation::ObjectFrame.ICoreObject coreObject);

        /// <summary>
        /// Gets the dependents for upgrade, excluding indirectly dependent.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The list of dependent core objects.</returns>
        IEnumerable<Automation::ObjectFrame.ICoreObject> GetDependentsForUpgrade(Automation::ObjectFrame.ICoreObject coreObject);

        /// <summary>
        /// Determines whether the given block has a bool DomainProperty with the given id that has a true value.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="propertyId">The DomainProperty's Guid.</param>
        /// <returns>True, when the DomainProperty with the given id is exists and true; otherwise false.</returns>
        bool HasDomainPropertyValue(Automation::ObjectFrame.ICoreObject block, string propertyId);
    }
}
