using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Ident wich represents a "type driven" operand - block or namedCoordinate
    /// </summary>
    [PublicUse]
    public interface ITypeOperand : IOperand
    {
        /// <summary>
        /// Returns the number of the Block, if it is a block.
        /// </summary>
        [UseCase(UseCaseName = "GET_Number",
            UseCaseDescription = "As a client I will get the number of the Block, if it is a block.",
            Requirement = "ITypeOperand_Data",
            RequirementDescription = "Data to represent a TypeOperand ident.")]
        [ReaderMode_ReadAllowed]
        int Number
        {
            // Meaningful only when the operand is a block.
            get;
        }

        /// <summary>
        /// Get the structure modification time of the block (or algorithm)
        /// </summary>
        [UseCase(UseCaseName = "GET_StructureModifiedTimeStamp_TypeOperand",
            UseCaseDescription = "As a client I will get the structure modification time of the block.",
            Requirement = "ModificationTime",
            RequirementDescription = "Get the timestamp of the last modification.")]
        [ReaderMode_ReadAllowed]
        DateTime StructureModified
        {
            // Time at which the structure was last changed, used for timestamp checks. A body-only
            // edit need not change it.
            get;
        }

        /// <summary>
        /// Returns the type of the Block that is accessed.
        /// </summary>
        [UseCase(UseCaseName = "GET_BlockType",
            UseCaseDescription = "As a client I will get the type of the Block that is accessed.",
            Requirement = "ITypeOperand_Data",
            RequirementDescription = "Data to represent a TypeOperand ident.")]
        [ReaderMode_ReadAllowed]
        BlockClass BlockType
        {
            // Type of the accessed block.
            get;
        }

        /// <summary>
        /// Returns the object providing access to the members (BlockInterface) of GetBlock.
        /// </summary>
        [UseCase(UseCaseName = "GetMemberDataView",
            UseCaseDescription = "As a client I will get the members in the BlockInterface of GetBlock.",
            Requirement = "ITypeOperand_Data",
            RequirementDescription = "Data to represent a TypeOperand ident.")]
        [ReaderMode_NoAllowed]
        IMemberDataView GetMemberDataView();

        /// <summary>
        /// Returns the Block.
        /// </summary>
        [UseCase(UseCaseName = "GetBlock",
            UseCaseDescription = "As a client I will get the linked Block.",
            Requirement = "ITypeOperand_Data",
            RequirementDescription = "Data to represent a TypeOperand ident.")]
        [ReaderMode_CallAllowed]
        [Obsolete("Please use GetBlockBL to go the coreObject-free way")]
        ICoreObject GetBlock();

        /// <summary>
        /// Returns the BL of the linked block.
        /// </summary>
        [UseCase(UseCaseName = "GetBlockBL",
            UseCaseDescription = "As a client I will get the BL of the linked block.",
            Requirement = "ITypeOperand_Data",
            RequirementDescription = "Data to represent a TypeOperand ident.")]
        [ReaderMode_CallAllowed]
        IIECPLObject GetBlockBL();

        /// <summary>
        /// Returns the type Guid, if the element originated from the library.
        /// </summary>
        [UseCase(UseCaseName = "GET_TypeGUID",
            UseCaseDescription = "As a client I will get the type Guid, if the element originated from the library.",
            Requirement = "ITypeOperand_Data",
            RequirementDescription = "Data to represent a TypeOperand ident.")]
        [ReaderMode_ReadAllowed]
        Guid TypeGUID
        {
            // Set only for an element that came from the library.
            get;
        }

        /// <summary>
        /// Returns the version Guid, if the element originated from the library.
        /// </summary>
        [UseCase(UseCaseName = "GET_VersionGUID",
            UseCaseDescription = "As a client I will get the version Guid, if the element originated from the library.",
            Requirement = "ITypeOperand_Data",
            RequirementDescription = "Data to represent a TypeOperand ident.")]
        [ReaderMode_ReadAllowed]
        Guid VersionGUID
        {
            // Set only for an element that came from the library, alongside TypeGUID.
            get;
        }
    }
}
