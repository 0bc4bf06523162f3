/*
 * Pre-pass for the propagation protector. It walks an instruction block and, for each macro
 * instruction, records every propagation of type BSignatureBypass as a simple propagation in the
 * PropagationState of that macro's basic block. All other propagation types are ignored here; the
 * main propagation visit adds them.
 */
using System;
using Siemens.Welrator.Safety.CodedProtection.TreeProtectors;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class CodedBlockSimplePropagationScanProtector
                                    : TreeProtectorRecursiveVisitorBase<IPropagationMacros>
    {
        private readonly IPropagationMacros m_PropagationMacros;

        public CodedBlockSimplePropagationScanProtector(IPropagationMacros propagationMacros)
        {
            this.m_PropagationMacros = propagationMacros;
        }

        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException(nameof(instructionBlock));
            }

            // The macro source is passed as the visit data, so each Accept call reads it from its
            // data argument.
            instructionBlock.Visit(this, this.m_PropagationMacros);
        }

        protected override bool Accept(IPropagationMacros data, IMacroInstruction macro)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (macro == null)
            {
                throw new ArgumentNullException(nameof(macro));
            }

            foreach (var propagation in data.GetPropagationMacrosFor(macro))
            {
                // A macro with no bypass propagations leaves its basic block's state unchanged.
                if (propagation.PropagationType == PropagationType.BSignatureBypass)
                {
                    macro.GetBasicBlock<IBasicBlock>()
                        .PropagationState.AddSimplePropagation(macro, propagation);
                }
            }
            return true;
        }
    }
}
