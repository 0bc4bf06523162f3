/*
 * Declares small emitters that each append statements to a caller-supplied list. They cover a nil
 * test on a pointer, a jump to a label reference, and placing that label.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces
{
    /// <summary>
    /// Generates the statements common to many instructions (implemented by CommonInstructionGenerator).
    /// </summary>
    public interface ICommonInstructionGenerator
    {
        void GenerateIS_NIL(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference ptr);

        /// <summary>
        /// Omitting the optional arguments gives cond true and negated false.
        /// </summary>
        void GenerateJMP(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef, bool cond = true, bool negated = false);

        void GenerateLabel(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef);
    }
}
