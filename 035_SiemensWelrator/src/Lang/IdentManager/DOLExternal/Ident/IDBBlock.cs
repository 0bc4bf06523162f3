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
using Siemens.Welrator.PlcLanguages.PLInterface.TModeInterface;
using Siemens.Welrator.PlcLanguages.ProgrammingInterface;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
  /// <summary>
  /// Component that provides the functionality of a DB (datablock).
  /// </summary>
  [PublicUse]
  public interface IDBBlock : ITypeOperand
  {
    /// <summary>
    /// Gets the time of last TypeChange as SPLDateTime, including milliseconds.
    /// In HC project the value is only set after a complete block re-initialization.
    /// Means: After changes in DB layout or in referenced FB
    /// it's necessary to perform at least BO+ for the DB to get synchronized
    /// </summary>
    [UseCase(UseCaseName = "GET_InterfaceModifiedTimeStamp_DBBlock",
             UseCaseDescription = "As a client I will get the timestamp of the last interface change.",
             Requirement = "ModificationTime", RequirementDescription = "Get the timestamp of the last modification.")]
    [ReaderMode_ReadAllowed]
    DateTime InterfaceModified { get; }

    /// <summary>
    /// Gets a value indicating whether the DB is an instance db.
    /// </summary>
    [UseCase(UseCaseName = "GET_IsInterface",
             UseCaseDescription = "As a client I will know if the db is an instance db.",
             Requirement = "IDBBlock_Data", RequirementDescription = "Data to represent a DBBlock ident.")]
    [ReaderMode_ReadAllowed]
    bool IsInstance { get; }

    /// <summary>
    /// Gets the referenced type operand for an instance db
    /// </summary>
    [UseCase(UseCaseName = "GetReferencedType",
             UseCaseDescription = "As a client I will get the referenced type operand for an instance db.",
             Requirement = "IDBBlock_Data", RequirementDescription = "Data to represent a DBBlock ident.")]
    [ReaderMode_CallAllowed]
    ITypeOperand GetReferencedType();

    /// <summary>
    /// Gets a value indicating whether this dataBlock is readOnly. 
    /// </summary>
    [UseCase(UseCaseName = "GET_ReadOnly",
             UseCaseDescription = "As a client I will know if the accessed block is ReadOnly.",
             Requirement = "IDBBlock_Data", RequirementDescription = "Data to represent a DBBlock ident.")]
    [ReaderMode_ReadAllowed]
    bool ReadOnly { get; }

    /// <summary>
    /// Gets a value indicating whether this dataBlock is unlinked. 
    /// In this case the block does NOT define a Domain Object from DB Community.
    /// </summary>
    [UseCase(UseCaseName = "GET_Unliked",
             UseCaseDescription = "As a client I will know if the accessed block is unliked.",
             Requirement = "IDBBlock_Data", RequirementDescription = "Data to represent a DBBlock ident.")]
    [ReaderMode_ReadAllowed]
    bool Unlinked { get; }

    /// <summary>
    /// Gets the type of DB 
    /// </summary>
    [UseCase(UseCaseName = "GET_TypeOfDB",
             UseCaseDescription = "As a client I will get the type of the related Db.",
             Requirement = "IDBBlock_Data", RequirementDescription = "Data to represent a DBBlock ident.")]
    [ReaderMode_ReadAllowed]
    DatablockType TypeOfDB { get; }



  }
}
