using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Factory interface that creates new coded protection instructions.
    /// </summary>
    internal interface IProtectionInstructionFactory
    {
        /// <summary>
        /// Creates a new macro instruction of coded protection instructions and returns it.
        /// </summary>
        /// <param name="parent">The parent instruction collection of the new macro instruction.</param>
        /// <param name="codeBlock">The code block associated with the newly created macro instruction.</param>
        /// <param name="basicBlock">
        /// The basic block that will contain the newly created instruction set instruction.
        /// </param>
        /// <param name="fGateType">The F-gate type of the instruction.</param>
        IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock,
            IBasicBlock basicBlock, FGateType fGateType = default(FGateType));

        /// <summary>
        /// Creates a new macro instruction of coded protection instructions and returns it.
        /// </summary>
        /// <param name="sectionParent">The parent instruction section of the new macro instruction.</param>
        /// <param name="codeBlock">The code block associated with the newly created macro instruction.</param>
        /// <param name="fGateType">The F-gate type of the instruction.</param>
        IMacroInstruction CreateMacroInstruction(IInstructionSection sectionParent, IFCompilerIntrinsicInstruction codeBlock, FGateType fGateType = default(FGateType));

        /// <summary>
        /// Creates a new instruction section of coded protection instructions and returns it.
        /// </summary>
        /// <param name="parent">The parent instruction collection of the new instruction section.</param>
        /// <param name="definition">The information that describes the instruction section.</param>
        /// <param name="basicBlock">The basic block the new instruction section is associated with.</param>
        IInstructionSection CreateInstructionSection(IInstructionCollection parent,
            TreeSectionDefinition definition, IBasicBlock basicBlock);

        /// <summary>
        /// Gets an empty, flagged, non-distinguished cliet safe F module for an ID.
        /// </summary>
        /// <param name="targetInformation">The symbol information about this instruction.</param>
        /// <param name="lookupId">The ID to look the instruction for.</param>
        /// <param name="source">The source of the instruction.</param>
        /// <param name="destination">The destination of the instruction.</param>
        IFCompilerIntrinsicInstruction GetMacroById(ICompilerMacroTargetInformation targetInformation, MacroLookupIds lookupId, TypeClass source,
            TypeClass destination);

        /// <summary>
        /// Gets an empty, flagged, non-distinguished cliet safe F module for an ID and corresponding selector.
        /// </summary>
        /// <param name="targetInformation">The symbol information about this instruction.</param>
        /// <param name="lookupId">The ID to look the instruction for.</param>
        /// <param name="selectorIds">The selectors to look the instruction for.</param>
        /// <param name="source">The source of the instruction.</param>
        /// <param name="destination">The destination of the instruction.</param>
        IFCompilerIntrinsicInstruction GetMacroById(ICompilerMacroTargetInformation targetInformation, MacroLookupIds lookupId,
            MacroSelectorIds selectorIds, TypeClass source,
            TypeClass destination);

        /// <summary>
        /// Gets an empty, flagged, non-distinguished cliet safe F module for a type and association.
        /// </summary>
        /// <param name="targetInformation">The symbol information about this instruction.</param>
        /// <param name="fGateType">The f-gate type to look the instruction for.</param>
        /// <param name="source">The source of the instruction.</param>
        /// <param name="destination">The destination of the instruction.</param>
        IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroTargetInformation targetInformation,
            FGateType fGateType, TypeClass source, TypeClass destination);
    }
}
