using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.OperationInfo;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.RWFunctions;
using Siemens.Welrator.PlcLanguages.PLInterface.TModeInterface;
using Siemens.Welrator.PlcLanguages.ProgrammingInterface;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
  /// <summary>
  /// Component that provides an access to a DB.
  /// </summary>
  [PublicUse]
  public interface IGlobalAccess : ISimaticStorageExtended, IDebugMark
  {
    /// <summary>
    /// Gets the reference identification number of the global access.
    /// </summary>
    [UseCase(UseCaseName = "GET_DBRefID",
             UseCaseDescription = "As a client I will get the RefId of DepDb of the GlobalAccess.",
             Requirement = "IGlobalAccess_Data", RequirementDescription = "Data to represent a GlobalAccess ident.")]
    [ReaderMode_ReadAllowed]
    int DBRefID { get; }

    /// <summary>
    /// Gets the number of the DBblock, the global access belongs to.
    /// </summary>
    [UseCase(UseCaseName = "GET_DBNumber",
             UseCaseDescription = "As a client I will get the number of DepDb of the GlobalAccess.",
             Requirement = "IGlobalAccess_Data", RequirementDescription = "Data to represent a GlobalAccess ident.")]
    [ReaderMode_ReadAllowed]
    int DBNumber { get; }

    /// <summary>
    /// Gets the core-object of the referenced dataBlock. 
    /// </summary>
    /// <returns>The ICoreObject of the referenced dataBlock.</returns>
    [UseCase(UseCaseName = "GetBlock",
             UseCaseDescription = "As a client I will get the CoreObject of the accessed DB.",
             Requirement = "IGlobalAccess_Data", RequirementDescription = "Data to represent a GlobalAccess ident.")]
    [ReaderMode_CallAllowed]
    [Obsolete("Please use GetBlockBL to go the coreObject-free way")]
    ICoreObject GetBlock();

    /// <summary>
    /// Gets the referenced datablock interface object of the referenced dataBlock 
    /// </summary>
    /// <returns>The IDataBlock interface  of the referenced dataBlock.</returns>
    [UseCase(UseCaseName = "GetBlockBL",
             UseCaseDescription = "As a client I will get the CoreObject of the accessed DB.",
             Requirement = "IGlobalAccess_Data", RequirementDescription = "Data to represent a GlobalAccess ident.")]
    [ReaderMode_CallAllowed]
    IDataBlock GetBlockBL();


    /// <summary>
    /// Gets a value indicating whether this global access is in the S7 classic IO area.
    /// </summary>
    /// <remarks>
    /// What people also call "block call parameter" or "Aufrufschnittstelle" 
    /// </remarks>
    [UseCase(UseCaseName = "GET_IsInOutComponent",
             UseCaseDescription = "As a client I will know if this access is a component access to an instance data block in the IO section.",
             Requirement = "IGlobalAccess_Data", RequirementDescription = "Data to represent a GlobalAccess ident.")]
    [ReaderMode_NoAllowed]
    bool IsInOutComponent { get; }

    /// <summary>
    /// Get an AnyPointer that points to the address. Only possible for classic addressed data.
    /// </summary>
    /// <returns> If a pointer can be created a result is returned, otherwise it's null.</returns>
    [UseCase(UseCaseName = "GetClassicAnyPointer",
             UseCaseDescription = "As a client I will get the AnyPointer that points to address of this GlobalAccess.",
             Requirement = "GetS7Any_Pointer", RequirementDescription = "Get an AnyPointer that points to address of linked ident.")]
    [ReaderMode_CallAllowed]
    S7Any GetClassicAnyPointer();

    /// <summary>
    /// Gets a value indicating whether this dataBlock is readOnly.
    /// </summary>
    [UseCase(UseCaseName = "GET_ReadOnlyBlock",
             UseCaseDescription = "As a client I will know if the accessed block is ReadOnly.",
             Requirement = "IGlobalAccess_Data", RequirementDescription = "Data to represent a GlobalAccess ident.")]
    [ReaderMode_ReadAllowed]
    bool ReadOnlyBlock { get; }

    /// <summary>
    /// Gets a value indicating whether this dataBlock is unlinked.
    /// </summary>
    [UseCase(UseCaseName = "GET_UnlinkedBlock",
             UseCaseDescription = "As a client I will know if the  accessed block is unlinked.",
             Requirement = "IGlobalAccess_Data", RequirementDescription = "Data to represent a GlobalAccess ident.")]
    [ReaderMode_ReadAllowed]
    bool UnlinkedBlock { get; }
  }
}
