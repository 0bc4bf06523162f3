using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Represents a reference, which hold the block interface data (e.g. FB or FC interface).
    /// </summary>
    [PublicUse]
    public interface IBlockInterfaceInfo : IIdent
    {
        /// <summary>
        /// Gets a list of all formal parameters.
        /// </summary>
        /// <returns>The list with all formal parameters.</returns>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_BlockParameterInfos", UseCaseDescription = "As a client I will \nget a list of all formal parameters.",
          Requirement = "IBlockInterfaceInfo_Data", RequirementDescription = "Data to represent a BlockInterfaceInfo ident.")]
        List<IBlockParameterInfo> BlockParameterInfos { get; }

        /// <summary>
        /// Gets the RefId of the type operand 
        /// to identify the type ident for higher types.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_TypeOperandRefId",
            UseCaseDescription = "As a client I will \nget the RefId of the type operand  \nto identify the type ident for higher types.",
            Requirement = "IBlockInterfaceInfo_Data", RequirementDescription = "Data to represent a BlockInterfaceInfo ident.")]
        int TypeOperandRefId { get; }

        /// <summary>
        /// Gets the date of last parameter modification
        /// to identify when the last change of parameter data was done.
        /// </summary>
        /// <returns>The datetime of the last PAR change modification.</returns>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_ParameterModifiedTimeStamp_BlockInterfaceInfo",
            UseCaseDescription = "As a client I will \nget the date of last parameter modification \nto identify when the last change of parameter data was done.",
            Requirement = "ModificationTime", RequirementDescription = "Get the timestamp of the last modification.")]
        DateTime ParameterModified { get; }

        /// <summary>
        /// Gets the date of last structure modification 
        /// to identify when the last structure change was done.
        /// </summary>
        /// <returns>The datetime of the last STRUCT change.</returns>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_StructureModifiedTimeStamp_BlockInterfaceInfo",
            UseCaseDescription = "As a client I will \nget the date of last structure modification \nto identify when the last structure change was done.",
            Requirement = "ModificationTime", RequirementDescription = "Get the timestamp of the last modification.")]
        DateTime StructureModified { get; }
    }
}
