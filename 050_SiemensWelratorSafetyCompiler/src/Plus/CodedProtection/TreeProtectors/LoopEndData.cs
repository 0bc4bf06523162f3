/*
 * Carries one backward jump, the loop end section inserted behind it and the coded protection
 * block extension of its block to each loop end correction element.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class LoopEndData
    {
        #region Properties

        public IInstructionSection LoopEndSection { get; set; }

        public ITracerCheckMacroInstruction JumpBackwardMacro { get; set; }

        public ICodedProtectionBlockExtension Block { get; set; }

        #endregion
    }
}
