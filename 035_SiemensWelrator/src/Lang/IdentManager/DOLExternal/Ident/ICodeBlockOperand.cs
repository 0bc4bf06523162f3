using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface for code block operands for BRIVOBEX/CGF/LAD/FUP/STL
    /// </summary>
    [PublicUse]
    public interface ICodeBlockOperand : ITypeOperand
    {
        /// <summary>
        /// Gets the date of last parameter modification
        /// to identify when there is a new timestamp
        /// to get all instructions of the block to refresh it.
        /// </summary>
        /// <returns>The datetime of the last PAR change modification.</returns>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_ParameterModifiedTimeStamp_CodeBlock",
            UseCaseDescription = "As a client I will \nget the date of last parameter modification \nto identify when the last change of parameter data was done.",
            Requirement = "ModificationTime", RequirementDescription = "Get the timestamp of the last modification.")]
        DateTime ParameterModified { get; }

        /// <summary>
        /// Gets the number of instructions that are flagged with
        /// INSTR_SYM_INFO_REQUESTED
        /// and used in this block in all network CEs.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_SymbolInformationRequested",
            UseCaseDescription = @"As a client I will get the number of instructions that are flagged with SymbolInformationRequested and used in this block.",
            Requirement = "ICodeBlockOperand_Data", RequirementDescription = "Data to represent a CodeBlockOperand ident.")]
        ushort SymbolInformationRequested { get; }

        /// <summary>
        /// Gets the symbol information path requested.
        /// If != 0 handle it by using code block member node (Network) -> GetInstancePath/GetSymbolPath
        /// to get all instances
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_SymbolInformationPathRequested",
            UseCaseDescription = @"As a client I will handle symbol information path by using GetInstancePath/GetSymbolPath.",
            Requirement = "ICodeBlockOperand_Data", RequirementDescription = "Data to represent a CodeBlockOperand ident.")]
        uint SymbolInformationPathRequested { get; }
    }
}
