using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
    /// <summary>
    /// Represents a factory to create Temporary ident types.
    /// </summary>
    [PublicUse]
    public interface ITmpIdentFactory : IBaseIdentFactory
    {
        /// <summary>
        /// Creates a temp reference to a program object by name.
        /// </summary>
        /// <param name="name">Name of the target object.</param>
        /// <param name="scope">OperandScope of the target object.</param>
        /// <param name="slice">The slice.</param>
        /// <returns>Identifier of the reference.</returns>
        [UseCase(UseCaseName = "CreateTempProgramObjectReferenceByName",
            UseCaseDescription = "As a client I want to create a temporary program object reference by name. ",
            Requirement = "CreateProgramObjectReference",
            RequirementDescription = "Create program object reference.")]
        IIdent CreateIdent(string name, OperandScope scope, AccessModifier slice = AccessModifier.None);

        /// <summary>
        /// This method creates a temp referenace of a given IIdent object.
        /// This clone has the same data as the ident given.
        /// It can only be used for Tag/GlobalAccess/InterfaceAccess/Expression/Constant Ident, all the other types will return null.
        /// </summary>
        /// <param name="ident">The given object to create the clone from.</param>
        /// <returns>
        /// If the given ident can not be used to produce a clone, null will be returned.
        /// If the given ident is null, null id returned.
        /// </returns>
        [UseCase(UseCaseName = "CreateTempCloneReferenceForTagAccess_GlobalAccess_InterfaceAccess_Expression_Or_ConstantIdent_With_ReferenceData",
            UseCaseDescription =
                "As a client I want \nto create a temporary clone reference to a Tag, DB Access, Blockinterface Access, Expression or Constant with data of the given reference.",
            Requirement = "CreateCloneReferenceForTagAccess_GlobalAccess_InterfaceAccess_Expression_Or_ConstantIdent",
            RequirementDescription = "Create a clone reference to a Tag, DB Access, Blockinterface Access, Expression or Constant. ")]
        IIdent CreateIdent(IIdent ident);
        
        /// <summary>
        /// Creates a temporary reference to a block interface information object.
        /// </summary>
        /// <param name="refIdBlock">The reference identifier of the block.</param>
        /// <returns></returns>
        [UseCase(UseCaseName = "CreateTempBlockInterfaceReferenceWithBlockReferenceId",
            UseCaseDescription = "As a client I want to create a temporary block interface reference with the Reference Id of the block. ",
            Requirement = "CreateBlockInterfaceReference",
            RequirementDescription = "Create a block interface reference. ")]
        IBlockInterfaceInfo CreateBlockInterfaceInfo(int refIdBlock);

        /// <summary>
        /// Create a temporary reference of a Block with given block number.
        /// </summary>
        /// <param name="blockType">Type for which a type operand should be created.</param>
        /// <param name="blockNumber">Block number of the type to create.</param>
        /// <returns>Returns the created Block reference.</returns>
        [UseCase(UseCaseName = "CreateTempBlockReferenceWithBlockNumber",
            UseCaseDescription = "As a client I want to create a temporary reference to a Block \nwith given block number.",
            Requirement = "CreateBlockReference",
            RequirementDescription = "Create a reference to a Block object.")]
        ITypeOperand CreateTypeOperand(BlockClass blockType, int blockNumber);

        /// <summary>
        /// Creates a temporal reference to itself.
        /// </summary>
        [UseCase(UseCaseName = "CreateTempThisBlockReferenceUseCase",
            UseCaseDescription =
                "As a client I want to create a temporary reference which references the FunctionBlock itself.",
            Requirement = "CreateThisBlockReferenceRequirement",
            RequirementDescription = "Create a reference which references the FunctionBlock itself.")]
        IThisBlock CreateThisBlock();

        /// <summary>
        /// Create an instruction reference for a block in library.
        /// </summary>
        /// <param name="block">The block as core object.</param>
        /// <returns>The Instruction as IIdent object.</returns>
        [UseCase(UseCaseName = "CreateTempInstructionReferenceOfLibraryBlock",
            UseCaseDescription =
                "As a client I want to create a temporary Instruction reference with given Library block.",
            Requirement = "CreateInstructionReference",
            RequirementDescription = "Create an instruction reference.")]
        IInstruction CreateInstruction(ICoreObject block);

        /// <summary>
        /// Create a temporary constant reference with given display, value and format flags.
        /// </summary>
        /// <param name="display">Displaystring of the constant.</param>
        /// <param name="constValue">The smallest length that are need to hold the real constant value.</param>
        /// <param name="formatFlags">Flags for formatting the value.</param>
        /// <returns>Constant reference.</returns>
        [UseCase(UseCaseName = "CreateTempConstantReferenceWithDisplayNameAndValue",
            UseCaseDescription =
                "As a client I want to create a temporary constant reference with displayname and value.",
            Requirement = "CreateConstantReference", RequirementDescription = "Create a constant reference.")]
        IConstant CreateConstant(string display, IInitInfo constValue, FormatFlags formatFlags);

        /// <summary>
        /// Create a temporary address ident, that references a simatic storage ident.
        /// </summary>
        /// <param name="simaticStorageRefId">ref id to simatic storage</param>
        /// <returns>Address ident</returns>
        [UseCase(UseCaseName = "CreateTempAddressPointerReferenceToUnspecifiedAccess",
            UseCaseDescription = "As a client I want to create a temporary reference to an address which points to a unspecified access.",
            Requirement = "CreateAddressPointerReference",
            RequirementDescription = "Create a temporary Ident.")]
        IAddress CreateAddressIdent(int simaticStorageRefId);

        /// <summary>
        /// Creates an access reference from a given structured path
        /// </summary>
        /// <param name="structurePath">Data to create a PDP operand. See PathElement[] type.</param>
        /// <param name="scope">Scope of the looked up operand</param>
        /// <param name="slice">The slice.</param>
        /// <returns>IPointeableDataPointOperand</returns>
        [UseCase(UseCaseName = "CreateTempAccessReferenceFromStructurePath",
            UseCaseDescription = "As a client I want to create a temporary reference for an access member from structured path.",
            Requirement = "CreateAccessReference",
            RequirementDescription = "Create a reference for an access member(e.g. access to BlockInterface, DB, Tag,...")]
        ISimaticStorage CreateStorageFromStructurePath(PathElement[] structurePath, OperandScope scope,
            AccessModifier slice = AccessModifier.None);

        /// <summary>
        /// Create a simple access ident without tag.
        /// </summary>
        /// <param name="range">Operand range.</param>
        /// <param name="address">The address of the access.</param>
        /// <param name="expectedType">The expected type.</param>
        /// <param name="modifier">The simple access modifier (none, assigned or read-only).</param>
        /// <param name="forceMatchingType">Construct the access with a type of the given width.</param>
        /// <returns>ISimpleAccess Ident.</returns>
        [UseCase(UseCaseName = "CreateTempSimpleAccessIdent_NoTagCreation",
            UseCaseDescription =
                "As a client I want to create a temporary reference to a tag with a specific address \nwithout creating a tag.",
            Requirement = "CreateTagRefererence",
            RequirementDescription = "Create a reference to a tag.")]
        ISimpleAccess CreateSimpleAccess(OperandRange range, uint address, TypeClass expectedType,
            SimpleAccessModifier modifier, bool forceMatchingType = false);

        /// <summary>
        /// Create a simple access ident without tag.
        /// </summary>
        /// <param name="range">Operand range.</param>
        /// <param name="address">The address of the access.</param>
        /// <param name="width">The width of the Access</param>
        /// <param name="modifier">The simple access modifier (none, assigned or read-only).</param>
        /// <returns>ISimpleAccess Ident.</returns>
        [UseCase(UseCaseName = "CreateTempTagReference_WithAddress_NoTagCreation",
            UseCaseDescription =
                "As a client I want to create a temporary reference to a tag with a specific address without creating a tag.",
            Requirement = "CreateTagRefererence",
            RequirementDescription = "Create a reference to a tag.")]
        ISimpleAccess CreateSimpleAccess(OperandRange range, uint address, OperandWidth width,
            SimpleAccessModifier modifier);

        /// <summary>
        /// Create a simple access ident for an existing tag.
        /// </summary>
        /// <param name="name">The tag name.</param>
        /// <param name="simpleAccessModifier">The simple access modifier (none, assigned or read-only).</param>
        /// <param name="accessModifier">The access modifier (none, ref/ptr, address).</param>
        /// <returns>ISimpleAccess Ident.</returns>
        [UseCase(UseCaseName = "CreateTempTagReference_WithName_ForExistingTag",
            UseCaseDescription = "As a client I want to create a temporary reference to a Tag with a specific name for an existing tag.",
            Requirement = "CreateTagRefererence",
            RequirementDescription = "Create a reference to a tag.")]
        ISimpleAccess CreateSimpleAccess(string name, SimpleAccessModifier simpleAccessModifier,
            AccessModifier accessModifier);

        /// <summary>
        /// Create a temporary interface access reference of the block with given width.
        /// </summary>
        /// <param name="absOffset">The absolute Offset in calling block.</param>
        /// <param name="width">The width of the access in the data block.</param>
        /// <param name="parameterArea">The (raw) parameter area. If this parameter is unknown, 
        /// pass an IN area! This behavior violates the BlockInterface Community Documents, but
        /// we keep it for compatibility reasons.</param>
        /// <returns>An Access to a blockinterface member with given width.</returns>
        [UseCase(UseCaseName = "CreateTempBlockInterfaceMemberAccessReference_UsingOperandWidth",
            UseCaseDescription = "As a client I want to create a temporary reference to an interface member access of the block with given width of the operand access.",
            Requirement = "CreateBlockInterfaceMemberAccessReference",
            RequirementDescription = "Create a reference to an interface member access of the block.")]
        IInterfaceAccess CreateInterfaceAccess(uint absOffset, OperandWidth width, ParameterArea parameterArea);

        /// <summary>
        /// Create a temporary global access reference of the given data block. The type oriented name of the given
        /// blockInterface member is looked up in the given dataBlock (blockInterface has to match dataBlock parameters).
        /// </summary>
        /// <param name="dataBlock">The data-block to look up the variable</param>
        /// <param name="member">The blockInterface member to look up in the data-block</param>
        /// <returns>An Access to a dataBlock.</returns>
        [UseCase(UseCaseName = "CreateTempReference_OfGlobalAccessOfDataBlock_FromBlockInterfaceMember",
            UseCaseDescription = "As a client I want to create a temporary reference to a global access of a DataBlock (DB)\nfrom given BlockInterface member in the given data block.",
            Requirement = "CreateReference_OfGlobalAccessOfDataBlockReference",
            RequirementDescription = "Create a reference to a global access of a DataBlock (DB).")]
        IGlobalAccess CreateGlobalAccess(ICoreObject dataBlock, IMember member);

        /// <summary>
        /// Create a temporary global access reference of the given data block. If you give a name rather than a number,
        /// the name will be resolved as soon as the copy/assignment is finished. (The name has to match a data block
        /// defined in the accessing block's interface, two-pass compile is possible).
        /// </summary>
        /// <param name="dbNumber">The data-block's number to look up the variable in</param>
        /// <param name="structurePath">The path to create a PDP operand. See structurePath in CreateOperand.</param>
        /// <param name="slice">The slice.</param>
        /// <returns>An Access to a dataBlock.</returns>
        [UseCase(UseCaseName = "CreateTempReference_OfGlobalAccessOfDataBlock_FromMixedAbsoluteTypesafeInput",
            UseCaseDescription = "As a client I want to create a temporary reference to a global access of a DataBlock (DB) \nfrom mixed absolute/typesafe input.",
            Requirement = "CreateReference_OfGlobalAccessOfDataBlockReference",
            RequirementDescription = "Create a reference to a global access of a DataBlock (DB).")]
        IGlobalAccess CreateGlobalAccess(int dbNumber, PathElement[] structurePath, AccessModifier slice = AccessModifier.None);
    }
}
