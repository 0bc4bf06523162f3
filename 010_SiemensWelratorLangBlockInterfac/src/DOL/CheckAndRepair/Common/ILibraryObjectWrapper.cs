/*
 * Declares the library operations that check-and-repair code calls on ICoreObject instances. They
 * read library data and the internal upgrade service, locate library root parts and elements, and
 * resolve copy-version objects and their dependencies and dependents. They also relink a system
 * library root and read type and version GUIDs from a user library instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using DataModels = Siemens.Welrator.Lang.Model;
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using PlLib = Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common
{
  /// <summary>
  /// Wrapper for
  /// Siemens.Simatic.Lang.BlockInterface.DataLink.BlockInterfaceLibrary
  /// because of long names and extension methods   
  /// </summary>
  internal interface ILibraryObjectWrapper
  {
    PlLib.VELVOTROLibraryServiceInternalUpgrade GetPlcLibraryServiceInternalUpgrade(ICoreObject coreObject);
    DataModels.Structures.IInterfaceLibraryData GetInterfaceLibraryDataAttributeSet(ICoreObject coreObject);
    bool DependsOnCopyVersionElement(ICoreObject copyVersionElement, ICoreObject usedCopyVersionElement);
    ICoreObject GetLibraryRootPart(ICoreObject block);
    /// <summary>
    /// Omitting structureModified passes default(DateTime), which is DateTime.MinValue.
    /// </summary>
    ICoreObject FindMissingDependencyInProjectLibrary(Automation.CommonServices.Library.IByCopyVersionObject versionObject, string name, DateTime structureModified = default(DateTime));
    /// <summary>
    /// Called with the root part alone, blockOrTarget and copyVersionElement are null, returnTRef
    /// is true and inverseDependsOn is false.
    /// </summary>
    ICoreObject GetLibElementFromRoot(ICoreObject libRootPart,
      ICoreObject blockOrTarget = null, bool returnTRef = true, ICoreObject copyVersionElement = null,
      bool inverseDependsOn = false);
    void RelinkSystemLibraryRoot(ICoreObject libRootPart, ICoreObject existingPart);
    Automation.CommonServices.Library.IByCopyVersionObject GetByCopyVersionObjectFromVersionCoreObject(
      ICoreObject versionCoreObject);
    /// <summary>
    /// Both GUIDs are out parameters, so an implementation that returns normally has assigned them
    /// whatever the bool result says.
    /// </summary>
    bool TryGetTypeAndVersionGuidFromUserLibInstance(ICoreObject coreObject, out Guid typeGuid, out Guid versionGuid);
    ICoreObject FindDependencyByName(ICoreObject starterCoreObject, string objectName);
    IEnumerable<ICoreObject> GetDependenciesIndependentOfState(
      ICoreObject coreObject);
    IEnumerable<ICoreObject> GetDependentsForUpgrade(ICoreObject coreObject);
    bool HasDomainPropertyValue(ICoreObject block, string propertyId);
  }
}
