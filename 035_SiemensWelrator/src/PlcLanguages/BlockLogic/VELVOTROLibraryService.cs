/*
 * Finds library elements for a controller target by name and namespace, by block class and number,
 * or by type or version Guid. It copies library objects into the project, and each copy takes an
 * undertakeVersion flag. FindBlock and the copy methods return plain core objects, while the
 * element finders return VELVOTROLibraryElement pairs. GetPartFromIECPLInstruction resolves an
 * instruction to a part, either from parameter and operation lists plus a compiler type string, or
 * from a part name alone. Display versions come from a version Guid, or from a type Guid together
 * with a controller target.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Interface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ISplSwType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]    
    public interface VELVOTROLibraryService
    {
        IList<ICoreObject> GetNeededFxInPnv(ICoreObject libraryObjectInPnV);
        /// <summary>
        /// The two overloads differ in key, name plus namespace or block class plus number, and
        /// both need the controller target.
        /// </summary>
        VELVOTROLibraryElement FindPlcLibraryElement(string blockName, ICoreObject controllerTarget, LibraryElementNamespace libNamespace);
        VELVOTROLibraryElement FindPlcLibraryElement(BlockClass type, int number, ICoreObject controllerTarget);

        ICoreObject FindBlock(BlockClass type, Int32 number, ICoreObject controllerTarget);
        VELVOTROLibraryElement FindPlcType(Guid typeGuid, ICoreObject controllerTarget);

        VELVOTROLibraryElement FindPlcTypeByVersionGuid(Guid versionGuid, ICoreObject controllerTarget);
        /// <summary>
        /// This takes an element already found and a parent, while
        /// CopyCustomerLibraryObjectToProject takes a raw library object and the controller target.
        /// </summary>
        ICoreObject CopyPlcLibraryObjectToProject(VELVOTROLibraryElement libraryObject, ICoreObject parent, bool undertakeVersion);
        ICoreObject CopyCustomerLibraryObjectToProject(ICoreObject libObject, ICoreObject controllerTarget, bool undertakeVersion);

        ICoreObject CopyLibraryPartProject(ICoreObject libraryObject, IInstruction instruction, ICoreObject controllerTarget, bool undertakeVersion);
        ICoreObject CopyLibraryPartToProject(ICoreObject libraryObject, ICoreObject libraryProjectType, ICoreObject controllerTarget, bool undertakeVersion);
        ICoreObject FindAndCopyLibraryType(String typeName, ICoreObject parent, LibraryElementNamespace libNamespace, bool undertakeVersion);
        ICoreObject FindAndCopyLibraryType(BlockClass type, int number, ICoreObject parent, bool undertakeVersion);

        /// <summary>
        /// Parameters and operations are each given as separate name and type lists, alongside the
        /// compiler type string and the controller target.
        /// </summary>
        ICoreObject GetPartFromIECPLInstruction(ICoreObject instruction, IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler, ICoreObject controllerTarget);

        /// <summary>
        /// Get information whether it's from the lib or availabe in the PnV
        /// </summary>
        /// <returns>Generic Iec command object or null</returns>
        ICoreObject GetPartFromIECPLInstruction(ICoreObject instruction, string partName, ICoreObject controllerTarget);

        string GetDisplayVersion(System.Guid versionguid);

        string GetDisplayVersion(System.Guid typeguid, ICoreObject controllertarget);
    }
}
