/*
 * Base operand ident that exposes a software type, a bit size, a width, an optional reference to a
 * type ident and absolute display strings. INamedValueTypeIdent derives from it directly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the Operand class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1517:EnclosingBracesMustBeFollowedByBlankLine", Justification = "Too much clutter for all elements")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1200:UsingDirectivesMustBePlacedWithinNamespace", Justification = "Dotnet format favorised this.")]
    [PublicUse]
    public partial interface IOperand
        : IIdent
    {
        #region Properties
        /// <summary>
        /// Per its use case, this carries the data type and, where relevant, a number for UDT, FB
        /// or SFB or a length for String.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_Type", UseCaseDescription = "As a client I will \n" +
        "get an Interface for data type and number (UDT, FB, SFB) or Length (String) of an operand \n" +
        "to get the OperandSoftwareType of the Operand Ident.",
        Requirement = "IOperand_Data", RequirementDescription = "Data to represent a Operand ident.")]
        ISplSwType Type { get; }

        /// <summary>
        /// Includes alignment padding, so it can be larger than the raw size of the value. Use it
        /// when computing or validating offsets.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_BitSize", UseCaseDescription = "As a client I will \n" +
        "get the BitSize of the accessed item including aligment padding \n" +
        "to calculate or validate offsets.",
        Requirement = "IOperand_Data", RequirementDescription = "Data to represent a Operand ident.")]
        uint BitSize { get; }

        /// <summary>
        /// Compared with other operands' widths for validation. It is kept separate from BitSize,
        /// which includes padding.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_Width", UseCaseDescription = "As a client I will \n" +
        "get the Width of the datatype \n" +
        "to validate the operand Width with other one.",
        Requirement = "IOperand_Data", RequirementDescription = "Data to represent a Operand ident.")]
        OperandWidth Width { get; }

        /// <summary>
        /// Settable. Per its use case it refers to a type ident only when the operand has a higher
        /// type.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_SET_DataTypeReference", UseCaseDescription = "As a client I will \n" +
        "get the reference to the type ident, if it is a higher type \n" +
        "to validate the type ident with other one.",
        Requirement = "IOperand_Data", RequirementDescription = "Data to represent a Operand ident.")]
        ITypeOperand DataTypeReference { get; set; }

        /// <summary>
        /// Uses the current mnemonic, which matches GetAbsDispString called with its default
        /// Mnemonic.None, according to that method's variance notes.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_AbsDispString", UseCaseDescription = "As a client I will \n" +
        "get the absolute Operand string (based on the current TIA MNEMONIC) \n" +
        "to use it as DisplayString.",
        Requirement = "DisplayString", RequirementDescription = "Return a DisplayString for HMI usage.")]
        string AbsDispString { get; }

        /// <summary>
        /// Mnemonic.None, the default, selects the current mnemonic; any other value renders the
        /// absolute operand string in the given mnemonic.
        /// </summary>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetAbsDispString", UseCaseDescription = "As a client I will \n" +
        "get the absolute operand string in the given specified Mnemonic \n" +
        "to use it as absolute DisplayString.",
        Requirement = "DisplayString", RequirementDescription = "Return a DisplayString for HMI usage.")]
        [ParameterVariance("absolute operand string for current TIA MNEMONIC", "mnemonic", "None")]
        [ParameterVariance("absolut operand string for given mnemonic", "mnemonic", "is not None")]
        string GetAbsDispString(Mnemonic mnemonic = Mnemonic.None);
        #endregion
    }
}
