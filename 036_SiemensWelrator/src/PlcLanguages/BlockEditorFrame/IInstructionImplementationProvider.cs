using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides a faithfull instruction name from a call ident to a callee.
    /// All instructions are ment to be FC blocks with a fixed interface.
    /// </summary>
    public interface IInstructionImplementationProvider
    {
        /// <summary>
        /// Resolves an instruction from a callee by using the supplied ident interface.
        /// </summary>
        /// <param name="instruction">The instruction to resolve the implementation for.</param>
        /// <param name="templateParameterNamesAndValues">A dictionary that identifies all genric names and their according typeRefId.</param>
        /// <returns></returns>
        ICoreObject GetImplementationFromInstruction(IInstructionInternal instruction, TemplateParameterNamesAndValues templateParameterNamesAndValues);
    }
}
