using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
    /// <summary>
    /// An ident factory interface.
    /// </summary>
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public interface IIdentFactory : IBaseIdentFactory, INativeIdentFactory
    {
        /// <summary>
        /// Creates a general program object reference. The program object can be 
        /// e.g. a tag, a data block, a block call, a block interface data field, a alarm data type.
        /// The distinction is done by the name only.
        /// Numeric prefixes as, e.g. "#", "P#", "L#", "W#", "B#" and "DB" determine an absolute access.
        /// Other names are considered typesafe accesses.
        /// Numeric prefixes as, e.g. "C#", "DW#16#" and "DT#" determine a constant ident..
        /// </summary>
        /// <param name="xrefLocation">The cross reference location of the object.</param>
        /// <param name="name">The identifier.</param>
        /// <param name="scope">The operand scope (global when not given, as for a block or type name).</param>
        /// <param name="slice">The access modifier</param>
        /// <returns>The created ident.</returns>
        [UseCase(UseCaseName = "CreateProgramObjectReferenceByName", UseCaseDescription = "As a client I want to create a program object reference by name. ", Requirement = "CreateProgramObjectReference", RequirementDescription = "Create program object reference.")]
        IIdent CreateIdent(CrossRefLocation? xrefLocation, string name, OperandScope scope = OperandScope.Global, AccessModifier slice = AccessModifier.None);

        /// <summary>
        /// Creates a clone of a Tag, DB Access, Blockinterface Access, Expression or Constant.
        /// If the given ident is a storage, the typeinfo will be taken over form the given ident.
        /// </summary>
        /// <param name="xrefLocation">The cross reference location of the cloned reference object.</param>
        /// <param name="ident">The ident to clone.</param>
        /// <returns>Clone of a Tag, DB Access, Blockinterface Access, Expression or Constant.</returns>
        [UseCase(UseCaseName = "CreateCloneReferenceForTagAccess_GlobalAccess_InterfaceAccess_Expression_Or_ConstantIdent_With_ReferenceData", UseCaseDescription = "As a client I want \nto create a clone reference to a Tag, DB Access, Blockinterface Access, Expression or Constant with data of the given reference.", Requirement = "CreateCloneReferenceForTagAccess_GlobalAccess_InterfaceAccess_Expression_Or_ConstantIdent", RequirementDescription = "Create a clone reference to a Tag, DB Access, Blockinterface Access, Expression or Constant. ")]
        IIdent CreateIdent(CrossRefLocation? xrefLocation, IIdent ident);

        /// <summary>
        /// Creates a block interface reference ident.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the block interface reference.</param>
        /// <param name="refIdBlock">The reference id of the block.</param>        
        /// <returns>The created block interface info ident.</returns>
        [UseCase(UseCaseName = "CreateBlockInterfaceReferenceWithBlockReferenceId", UseCaseDescription = "As a client I want to create a block interface reference with the Reference Id of the block. ", Requirement = "CreateBlockInterfaceReference", RequirementDescription = "Create a block interface reference. ")]
        IBlockInterfaceInfo CreateBlockInterfaceInfo(CrossRefLocation? xrefLocation, int refIdBlock);

        /// <summary>
        /// Creates an Instruction reference with given Library block
        /// </summary>
        /// <param name="xrefLocation">The xref location of the block interface reference.</param>
        /// <param name="block">IIecPLBlock element from Library</param>        
        /// <returns>The created intruction ident.</returns>
        [UseCase(UseCaseName = "CreateInstructionReferenceOfLibraryBlock", UseCaseDescription = "As a client I want to create an Instruction reference with given Library block.", Requirement = "CreateInstructionReference", RequirementDescription = "Create an instruction reference.")]
        IInstruction CreateInstruction(CrossRefLocation? xrefLocation, ICoreObject block);

        /// <summary>
        /// Creates an Instruction reference with given Library instruction element.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the instruction reference.</param>
        /// <param name="libElement">The instruction element from Library</param>        
        /// <returns>The created intruction ident.</returns>
        [UseCase(UseCaseName = "CreateInstructionReferenceOfLibraryBlock", UseCaseDescription = "As a client I want to create an Instruction reference with given Library block.", Requirement = "CreateInstructionReference", RequirementDescription = "Create an instruction reference.")]
        IInstruction CreateInstruction(CrossRefLocation? xrefLocation, VelvoTroLibInstruction libElement);

        /// <summary>
        /// Creates a constant reference.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the constant.</param>
        /// <param name="display">The display of the constant.</param>
        /// <param name="constValue">The value of the constant.</param>        
        /// <param name="formatFlags">The constant format for display purposes</param>        
        /// <returns>The created constant ident.</returns>
        [UseCase(UseCaseName = "CreateConstantReferenceWithDisplayNameAndValue", UseCaseDescription = "As a client I want to create a constant reference with displayname and value.", Requirement = "CreateConstantReference", RequirementDescription = "Create constant reference.")]
        IConstant CreateConstant(CrossRefLocation? xrefLocation, string display, Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo constValue, FormatFlags formatFlags = FormatFlags.NoFormatOptionSet);

        /// <summary>
        /// Creates an adress reference which otherwise points to unspecifed access.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the adress.</param>        
        /// <param name="simaticStorageRefID">The reference id of the simaticStorage to which adress is pointing.</param>        
        /// <returns>The created address ident.</returns>
        [UseCase(UseCaseName = "CreateAddressPointerReferenceToUnspecifiedAccess", UseCaseDescription = "As a client I want to create a reference to an address which points to a unspecified access.", Requirement = "CreateAddressPointerReference", RequirementDescription = "Create a reference to a address which points to another reference.")]
        IAddress CreateAddressIdent(CrossRefLocation? xrefLocation, int simaticStorageRefID);

        /// <summary>
        /// Creates an alarm reference.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the alarm.</param>        
        /// <param name="dbIdent">The ident of the alarm data block.</param>
        /// <param name="paramterName">The name of the parameter.</param>
        /// <returns>The created alarm ident.</returns>
        [UseCase(UseCaseName = "CreateAlarmReferenceWithAlarmParameterName", UseCaseDescription = "As a client I want to create a reference to an alarm data type with the alarm parameter name.", Requirement = "CreateAlarmReference", RequirementDescription = "Create a reference to an alarm data type.")]
        IAlarm CreateAlarmIdent(CrossRefLocation xrefLocation, IDBBlock dbIdent, string paramterName);

        /// <summary>
        /// Creates a type operator that references a Block with the given block object.
        /// </summary>
        /// <param name="xrefLocation">The reference of the operand.</param>        
        /// <param name="blockObj">The block object of the block.</param>        
        /// <returns>The created ident.</returns>
        [UseCase(UseCaseName = "CreateBlockReferenceWithBlockObject", UseCaseDescription = "As a client I want to create a reference to a Block with the given block object.", Requirement = "CreateBlockReference", RequirementDescription = "Create a reference to a Block object.")]
        ITypeOperand CreateTypeOperand(CrossRefLocation? xrefLocation, ICoreObject blockObj);

        /// <summary>
        /// Creates a type operator that references a Block with the given block number.
        /// </summary>
        /// <param name="xrefLocation">The reference of the operand.</param>        
        /// <param name="blockType">The type of the block.</param>        
        /// <param name="blockNumber">The number of the block.</param>        
        /// <param name="useClassicUploadStrategy">true if the operand is loaded in the runtime by a classic element (e.g. TimeOfDayLink).</param>
        /// <returns>The created ident.</returns>
        [UseCase(UseCaseName = "CreateBlockReferenceWithBlockNumber", UseCaseDescription = "As a client I want to create a reference to a Block \nwith given block number.", Requirement = "CreateBlockReference", RequirementDescription = "Create a reference to a Block object.")]
        IIdent CreateTypeOperand(CrossRefLocation? xrefLocation, BlockClass blockType, int blockNumber, bool useClassicUploadStrategy = false);

        /// <summary>
        /// Creates a this block reference. The This Operator is often used in the movable areas of a
        /// block to access the block itself independent from the numer it is used in.
        /// </summary>
        /// <param name="xrefLocation">The reference of the (this) operand.</param>                
        /// <returns>The created ident.</returns>
        [UseCase(UseCaseName = "CreateThisBlockReferenceUseCase", UseCaseDescription = "As a client I want to create a reference which references the FunctionBlock itself.", Requirement = "CreateThisBlockReferenceRequirement", RequirementDescription = "Create a reference which references the FunctionBlock itself.")]
        IThisBlock CreateThisBlock(CrossRefLocation? xrefLocation);

        /// <summary>
        /// Creates a storage reference. ereference id and uid are based on the crossreference id and uid.
        /// e.g. create a reference of the parameter of the interface at a block.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the storage.</param>        
        /// <param name="structurePath">The structured path to the storage.</param>
        /// <param name="slice">The storage to be sliced.</param>
        /// <param name="scope">The OperandScope of the storage.</param>
        /// <returns>The created storage ident.</returns>
        /// <throws type="ArgumentException">If the namespace contains a path of mixed absolute and symbolic access elements.</throws>
        [UseCase(UseCaseName = "CreateAccessReferenceFromStructurePath", UseCaseDescription = "As a client I want to create a reference for an access member from structured path.", Requirement = "CreateAccessReference", RequirementDescription = "Create a reference for an access member(e.g. access to BlockInterface, DB, Tag,...")]
        ISimaticStorage CreateStorageFromStructurePath(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice = AccessModifier.None);

        /// <summary>
        /// Creates a reference of a tag with specific address. Withoug creating of a tag.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the tag as simple access.</param>        
        /// <param name="range">The range at which the operand is valid.</param>        
        /// <param name="address">The address of the tag.</param>        
        /// <param name="expectedType">This parameter is only for internal use! Use OperandWidth version of the method instead.</param>        
        /// <param name="modifier">The direct access modifier.</param>
        /// <param name="forceMatchingType">Force matching types in case of multi addresses e.g. MD21. Otherwise will try to create and address like this. EDB100.DBD 21".</param>
        /// /// <returns>The created ident.</returns>
        [UseCase(UseCaseName = "CreateSimpleAccessIdent_NoTagCreation", UseCaseDescription = "As a client I want to create a reference to a tag with a specific address and the Tag itself \nif it does not already exists.", Requirement = "CreateTagReference", RequirementDescription = "Create a reference to a tag.")]
        ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation, OperandRange range, uint address, TypeClass expectedType, SimpleAccessModifier modifier, bool forceMatchingType = false);

        /// <summary>
        /// Creates a reference of a tag with specific address. Withoug creating of a tag.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the tag.</param>        
        /// <param name="range">The range at which the operand is valid.</param>        
        /// <param name="address">The address of the tag.</param>        
        /// <param name="width">The width of the histogramm.</param>        
        /// <param name="modifier">The direct access modifier.</param>
        /// /// <returns>The created not bound simple access (expression).</returns>
        [UseCase(UseCaseName = "CreateTagReference_WithAddress_NoTagCreation", UseCaseDescription = "As a client I want to create a reference to a tag with a specific address without creating a tag.", Requirement = "CreateTagReference", RequirementDescription = "Create a reference to a tag.")]
        ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation, OperandRange range, uint address, OperandWidth width, SimpleAccessModifier modifier);

        /// <summary>
        /// Creates a reference of a tag with a specific name for an existing tag.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the tag.</param>        
        /// <param name="name">The absolute name of the tag reference. If no "#" or "P#" is the given string a typesafe access is created.</param>        
        /// <param name="simpleAccessModifier">The direct access modifier.</param>
        /// <param name="accessModifier">The slice modifier.</param>
        /// /// <returns>The created not bound simple access (expression).</returns>
        [UseCase(UseCaseName = "CreateTagReference_WithName_ForExistingTag", UseCaseDescription = "As a client I want to create a reference to a Tag with a specific name for an existing tag.", Requirement = "CreateTagReference", RequirementDescription = "Create a reference to a tag.")]
        ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation, string name, SimpleAccessModifier simpleAccessModifier, AccessModifier accessModifier);

        /// <summary>
        /// Creates a interface access of a block.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the interface access.</param>   
        /// <param name="absOffset">The absolute offset of the memory access within the block in bit. One single bit offset is valid.</param>
        /// <param name="width">The operand width of the memory access.</param>            
        /// <param name="parameterArea">The parameter area.</param>        
        /// <returns>The created interface access ident.</returns>
        [UseCase(UseCaseName = "CreateBlockInterfaceMemberAccessReference_UsingOperandWidth", UseCaseDescription = "As a client I want to create a reference to an interface member access of the block with given width of the operand access.", Requirement = "CreateBlockInterfaceMemberAccessReference", RequirementDescription = "Create a reference to an interface member access of the block.")]
        IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, uint absOffset, OperandWidth width, ParameterArea parameterArea);

        /// <summary>
        /// Creates a interface access of a block.
        /// </summary>
        /// <param name="xrefLocation">The xref location of the interface access.</param>   
        /// <param name="absOffset">The absolute offset of the memory access within the block in bit. One single bit offset is valid.</param>
        /// <param name="bitSize">The operand bit size of the memory access.</param>            
        /// <param name="parameterArea">The parameter area.</param>        
        /// <returns>The created interface access ident.</returns>
        [UseCase(UseCaseName = "CreateBlockInterfaceMemberAccessReference_UsingBitSize", UseCaseDescription = "As a client I want to create a reference to an interface member access of the block using the bitsize of the access.", Requirement = "CreateBlockInterfaceMemberAccessReference", RequirementDescription = "Create a reference to an interface member access of the block.")]
        IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, uint absOffset, uint bitSize, ParameterArea parameterArea);

        /// <summary>
        /// Creates a reference of a global access of a data block (DB).
        /// </summary>
        /// <param name="xrefLocation">The xref location of the direct access.</param>        
        /// <param name="dbNumber">The reference id of the data block of the storage.</param>
        /// <param name="absOffset">The absolute offset of the memory access within the data block in bit.</param>
        /// <param name="width">The width of the memory access.</param>
        /// <returns>The created global access ident.</returns>
        [UseCase(UseCaseName = "CreateReference_OfGlobalAccessOfDataBlock_WithDBNumber", UseCaseDescription = "As a client I want to create a reference to a global access of a DataBlock (DB) \nusing the DB number.", Requirement = "CreateReference_OfGlobalAccessOfDataBlockReference", RequirementDescription = "Create a reference to an global access of a DataBlock (DB).")]
        IGlobalAccess CreateGlobalAccess(CrossRefLocation xrefLocation, int dbNumber, uint absOffset, OperandWidth width);

        /// <summary>
        /// Creates a reference of a global access of a data block (DB).
        /// </summary>
        /// <param name="xrefLocation">The xref location of the direct access.</param>        
        /// <param name="dbNumber">The reference id of the data block of the storage.</param>
        /// <param name="structurePath">Structured path for typesafe access.</param>
        /// <param name="slice">Access modifier.</param>
        /// <returns>The created global access ident.</returns>
        [UseCase(UseCaseName = "CreateReference_OfGlobalAccessOfDataBlock_FromMixedAbsoluteTypesafeInput", UseCaseDescription = "As a client I want to create a reference to a global access of a DataBlock (DB) \nfrom mixed absolute/typesafe input.", Requirement = "CreateReference_OfGlobalAccessOfDataBlockReference", RequirementDescription = "Create a reference to a global access of a DataBlock (DB).")]
        IGlobalAccess CreateGlobalAccess(CrossRefLocation? xrefLocation, int dbNumber, PathElement[] structurePath, AccessModifier slice = AccessModifier.None);

        /// <summary>
        /// Creates a reference of a global access of a data block (DB).
        /// </summary>
        /// <param name="xrefLocation">The xref location of the direct access.</param>
        /// <param name="dataBlock">The ident of the data block of the storage.</param>
        /// <param name="member">A BlockInterface member in the given data block.</param>
        /// <returns>The created global access ident.</returns>
        [UseCase(UseCaseName = "CreateReference_OfGlobalAccessOfDataBlock_FromBlockInterfaceMember", UseCaseDescription = "As a client I want to create a reference to a global access of a DataBlock (DB)\nfrom given BlockInterface member in the given data block.", Requirement = "CreateReference_OfGlobalAccessOfDataBlockReference", RequirementDescription = "Create a reference to a global access of a DataBlock (DB).")]
        IGlobalAccess CreateGlobalAccess(CrossRefLocation? xrefLocation, ICoreObject dataBlock, IMember member);
    }
}
