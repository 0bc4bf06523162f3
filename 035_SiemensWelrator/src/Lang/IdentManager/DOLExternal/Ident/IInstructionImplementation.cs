/*
 * Describes how a client obtains and manages the code block that implements an instruction for a
 * given compiler type. A block is fetched either through GetCodeBlock, which also records
 * implementation details, or through CopyAndGetCodeBlock, which leaves them as they are; both
 * return null when the template values are not set correctly. The recorded details are read back
 * through GetImplementationDetails, written through SetImplementationDetails, or refreshed with
 * UpdateImplementationDetails. GetTemplateParameterForCodeBlockRetrieval returns template
 * parameter lists of the same type that ILibraryElementServices.CopyCurrentCodeBlockToTarget
 * takes.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the IInstructionImplementation class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "RCS1084:Avoid usage of partial keyword for just a single file.", Justification = "Cleaner information split.")]
    [PublicUse]
    public partial interface IInstructionImplementation
    {
        /// <summary>
        /// Returns null when the template values are not set correctly, so callers must check the
        /// result before using the block. Unlike CopyAndGetCodeBlock, this also sets the
        /// implementation details. copyBlockToPnv decides whether the block's instantiation is
        /// placed in the Pnv; a caller that only reads the block leaves it out.
        /// </summary>
        [UseCase(UseCaseName = "GetCodeBlock", UseCaseDescription = "As a client I will get the block of the Implementation for the given template values.",
           Requirement = "IInstructionImplementation_InstructionImplementation", RequirementDescription = "Get data concering  the Instruction implementation.")]
        [ValueVariance("return null", "if template values are not set correctly.")]
        [ReaderMode_NoAllowed]
        IBlock GetCodeBlock(string typeOfCompiler, bool copyBlockToPnv = false);

        /// <summary>
        /// Callers must null-check the result, as with GetCodeBlock. Here copyBlockToPnv has no
        /// default, so every caller must decide whether the block's instantiation is placed in the
        /// Pnv.
        /// </summary>
        [UseCase(UseCaseName = "CopyAndGetCodeBlock", UseCaseDescription = "As a client I will copy and get the block of the Implementation for the given template values without setting the ImplementationDetails.",
           Requirement = "IInstructionImplementation_InstructionImplementation", RequirementDescription = "Get data concering  the Instruction implementation.")]
        [ValueVariance("return null", "if template values are not set correctly.")]
        [ReaderMode_NoAllowed]
        IBlock CopyAndGetCodeBlock(string typeOfCompiler, bool copyBlockToPnv);

        /// <summary>
        /// Takes only a part name and a compiler type. The counterpart in ILibraryElementServices
        /// also needs template parameter lists, and its summary says any code block already in the
        /// target is removed and replaced.
        /// </summary>
        [ReaderMode_NoAllowed]
        bool CopyCurrentCodeBlockToTarget(string originalPartName, string typeOfCompiler);

        /// <summary>
        /// The result depends only on the typeOfCompiler argument. It is marked
        /// ReaderMode_ReadAllowed, unlike the block retrieval and copy members, which carry
        /// ReaderMode_NoAllowed.
        /// </summary>
        [UseCase(UseCaseName = "GetTypeOfCodeGeneration", UseCaseDescription = "As a client I will get the type of code generation.",
           Requirement = "IInstructionImplementation_InstructionImplementation", RequirementDescription = "Get data concering  the Instruction implementation.")]
        [ReaderMode_ReadAllowed]
        TypeOfCodeGeneration GetTypeOfCodeGeneration(string typeOfCompiler);

        /// <summary>
        /// Takes no location or compiler argument, although its use case speaks of a specific
        /// location. The returned details expose the implementation kind, the block number and the
        /// original part name.
        /// </summary>
        [UseCase(UseCaseName = "GetImplementationDetails", UseCaseDescription = "As a client I will get the implementation details of instruction for a specific location.",
            Requirement = "IInstructionImplementation_InstructionImplementation", RequirementDescription = "Get data concering  the Instruction implementation.")]
        [ReaderMode_ReadAllowed]
        IInstructionImplementationDetails GetImplementationDetails();

        /// <summary>
        /// blockNumber defaults to 0 and origPartName to null, so a caller can record only the
        /// implementation kind. The three values come back as Implementation, BlockNumber and
        /// OriginalPartName on IInstructionImplementationDetails.
        /// </summary>
        [UseCase(UseCaseName = "SetImplementationDetailsForLocation", UseCaseDescription = "As a client I will set the implementation details of instruction for a specific location.",
            Requirement = "IInstructionImplementation_InstructionImplementation", RequirementDescription = "Get data concering  the Instruction implementation.")]
        [ReaderMode_NoAllowed]
        void SetImplementationDetails(TypeOfInstructionImplementation typeofImplementation, int blockNumber = 0, string origPartName = null);

        /// <summary>
        /// Has no parameters, so it can only work from state the implementation already holds. It
        /// carries the same ReaderMode_NoAllowed marker as SetImplementationDetails.
        /// </summary>
        [ReaderMode_NoAllowed]
        void UpdateImplementationDetails();

        /// <summary>
        /// Returns the ITemplateParameterLists type that
        /// ILibraryElementServices.CopyCurrentCodeBlockToTarget accepts as its templateParameter
        /// argument.
        /// </summary>
        [ReaderMode_ReadAllowed]
        ITemplateParameterLists GetTemplateParameterForCodeBlockRetrieval();
    }
}
