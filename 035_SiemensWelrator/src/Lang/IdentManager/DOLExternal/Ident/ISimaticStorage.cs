using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// 
    /// This access operand points to specific element or place of
    /// a datastructure or a program interface.
    /// 
    /// Besides the SimaticStorage ident a complex interface access 
    /// contains some details about structures / elements / datatypes.
    ///
    /// As examples, only a part of the referenced element shall be accessed
    /// (e.g. bit0 of a byte), the element access requires an index
    /// (arrayElement[1]) or an structureMember is requested (structElement0.Member),
    /// or even all together (array[0].member0.member1.member2).
    ///
    /// If an element in a variable or interface is accessed, it is a complex access,
    /// if the variable/interface is accessed, it is not a complex access, unless the
    /// variable/interface has no name like a Db or file symbol or is a variable or
    /// interface parameter.
    ///
    /// Additionally the declaration section "Variable"/"ProgramInterface"/IO-Description 
    /// ensures that the accessible part of a variable or program interface element is declared 
    /// there. Any other declaration sections in these blocks are NOT supported. Therefore an 
    /// Ident is created for global access and also for variable  and program interface access via 
    /// simple syntax. 
    /// E.q. E1.0(global access to byte) or Inst(instance access) 
    /// </summary>
    [PublicUse]
    public interface ISimaticStorage : IStorage, IDebugMark
    {
        /// <summary>
        /// Name of the accessed component
        /// Identical to last element of ComponentNamePath
        /// </summary>
        [UseCase(UseCaseName = "GET_ComponentName",
            UseCaseDescription = "As a client I will get the name of the accessed component. This is also the last part of the name path.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        String ComponentName
        {
            // Always equal to the last entry of the component name path, so a rename must keep the
            // two in step.
            get;
        }

        /// <summary>
        /// Returns an Array of BaseAccessObjects for the ComplexAccess.
        /// BaseAccessObjects contain no offset data.
        /// </summary>
        [UseCase(UseCaseName = "GET_BaseAccessObjects",
            UseCaseDescription = "As a client I will get the Array of BaseAccessObjects for the ComplexAccess. BaseAccessObjects contain no offset data.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        IBaseAccessObject[] BaseAccessObjects
        {
            // Carries structure only; offsets for the same levels come from AccessObjects on the
            // extended storage.
            get;
        }

        /// <summary>
        /// Returns the Data Type of the first level of an operand.
        /// The last level is identified by BinderIdent.OperandType.
        /// This is the operand type of the first interface item in the
        /// structure path of a complex access.
        /// </summary>
        [UseCase(UseCaseName = "GET_TopType",
            UseCaseDescription = "As a client I will get the Data Type of the first level of an operand. This is the operand type of the first interface item in the structure path of a complex access.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        TypeClass TopType
        {
            // Type of the first level only, for example the array in array[0].member0. The type of
            // the final element is the operand type of the ident.
            get;
        }

        /// <summary>
        /// Returns the related blockInterface member.
        /// </summary>
        [UseCase(UseCaseName = "GetMember",
            UseCaseDescription = "As a client I will get the related blockInterface member of type IMember, that provides access to the BlockInterface this access points to.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_NoAllowed]
        IMember GetMember();

        /// <summary>
        /// internal idpath of the blockInterface
        /// </summary>
        [UseCase(UseCaseName = "GET_IdPath",
            UseCaseDescription = "As a client I will get the internal id path of the BlockInterface.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        uint[] IdPath
        {
            // Path of internal ids through the block interface. Consumers may compare it element
            // by element, so the order of levels matters.
            get;
        }

        /// <summary>
        /// Indicates if the accessed operand falls into a symbolic block.
        /// </summary>
        [UseCase(UseCaseName = "GET_IsSymbolicOnly",
            UseCaseDescription = "As a client I will know if the addressed target is in a symbolic block.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        Boolean IsSymbolicOnly
        {
            // Reports whether the target lies in a symbolic block, where the access may have no
            // usable absolute offset.
            get;
        }

        /// <summary>
        /// Indicates if the access is a read-only access.
        /// This is usually set if the access is a constant access or is accessed in
        /// a bpc in OP mode.
        /// </summary>
        [UseCase(UseCaseName = "GET_IsReadOnly",
            UseCaseDescription = "As a client I will know if the access is a read only access.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        Boolean IsReadOnly
        {
            // Set for constant accesses, among others. Writers must check it before they emit a
            // store.
            get;
        }

        /// <summary>
        /// Indicates whether this is a char access, and the char is a member of a string.
        /// </summary>
        [UseCase(UseCaseName = "GET_IsStringChar",
            UseCaseDescription = "As a client I will know if this is a char access and the char is a member of a string.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_NoAllowed]
        Boolean IsStringChar
        {
            // Marked NoAllowed, so it cannot be read in reader mode, unlike most members
            // here.
            get;
        }

        /// <summary>
        /// Indicates whether a given bit of type Bool is a ByteBool.
        /// A ByteBool is represented by a full byte in DataBlock memory and will 
        /// occupy 8 bits of memory in Blockinterface of a logic block.
        /// </summary>
        [UseCase(UseCaseName = "GET_IsByteBool",
            UseCaseDescription = "As a client I will know if the given Bool is a ByteBool.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        Boolean IsByteBool
        {
            // Relevant only for Bool accesses. A ByteBool takes a whole byte of data block memory
            // and 8 bits of memory in a logic block interface.
            get;
        }

        /// <summary>
        /// Returns the accessMoifier for bit/byte/word/dword (.x0, .b0, .w0, .d0)
        /// </summary>
        [UseCase(UseCaseName = "GET_AccessModifier",
            UseCaseDescription = "As a client I will get the accessMoifier for bit/byte/word/dword (.x0, .b0, .w0, .d0).",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        AccessModifier AccessModifier
        {
            // Describes a sub-access such as .x0, .b0, .w0 or .d0 that reads part of the element's
            // bits.
            get;
        }

        /// <summary>
        /// Returns the Accessibility of the item (Public/Internal/Private/ReadOnly/Constant)
        /// </summary>
        [UseCase(UseCaseName = "GET_ComponentName",
            UseCaseDescription = "As a client I will get Accessibility of the item (Public/Internal/Private/ReadOnly/Constant).",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        Accessibility Accessibility
        {
            // The use case name repeats GET_ComponentName, so it cannot serve as a unique key for
            // this member.
            get;
        }

        /// <summary>
        /// Returns the comment of the accessed member.
        /// </summary>
        [UseCase(UseCaseName = "GET_DefinitionComment",
            UseCaseDescription = "As a client I will get the comment of the accessed member.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_NoAllowed]
        String DefinitionComment
        {
            // Marked NoAllowed, so it is not available in reader mode.
            get;
        }

        /// <summary>
        /// Returns the index type of this access.
        /// </summary>
        [UseCase(UseCaseName = "GET_HasIndex",
            UseCaseDescription = "As a client I will get the index type of this access.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_ReadAllowed]
        HasIndex HasIndex
        {
            // Tells whether, and how, the access carries an index, as in arrayElement[1].
            get;
        }

        /// <summary>
        /// if access to array slice or member of dereferenced pointer returns parent operandType
        /// </summary>
        [UseCase(UseCaseName = "GET_ParentOperandType",
            UseCaseDescription = "As a client I will get operandType of the parent.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_NoAllowed]
        TypeClass ParentOperandType
        {
            // Meaningful only for an access to an array slice or to a member of a dereferenced
            // pointer.
            get;
        }

        /// <summary>
        /// returns section of this access
        /// </summary>
        [UseCase(UseCaseName = "GET_Section",
            UseCaseDescription = "As a client I will get section in BlockInterface.",
            Requirement = "ISimaticStorage_Data",
            RequirementDescription = "Data to represent a SimaticStorage ident.")]
        [ReaderMode_NoAllowed]
        Section Section
        {
            // Section of the block interface in which the accessed member is declared.
            get;
        }

        /// <summary>
        /// Returns true, if identString contains ".^" or "^"  
        /// </summary>
        [ReaderMode_CallAllowed]
        bool ContainsDereference();
    }
}
