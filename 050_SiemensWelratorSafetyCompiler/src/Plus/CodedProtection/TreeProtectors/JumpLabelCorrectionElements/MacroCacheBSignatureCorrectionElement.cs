/*
 * Assigns B signatures within a correction section by running the restricted temporary assigner
 * visitor over it. The shared assigner state's CurrentBlock is set to the section's parent
 * instruction block for the duration of the visit. It is reset to null in a finally block, so the
 * state never keeps a block after the call, even when the visitor throws.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using IInstruction = Siemens.Welrator.Safety.Interface.Trees.Coded.IInstruction;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class MacroCacheBSignatureCorrectionElement : IJumpLabelCorrectionElement
    {
        private readonly IInstructionVisitor<IBSignatureAssignerState, bool> m_RestrictedTempAssigner;
        private readonly IBSignatureAssignerState m_BSignatureAssignerState;

        public MacroCacheBSignatureCorrectionElement(IBSignatureAssignerState bSignatureAssignerState, IInstructionVisitor<IBSignatureAssignerState, bool> restrictedTempAssigner)
        {
            if (bSignatureAssignerState == null)
            {
                throw new ArgumentNullException(nameof(bSignatureAssignerState));
            }
            if (restrictedTempAssigner == null)
            {
                throw new ArgumentNullException(nameof(restrictedTempAssigner));
            }

            m_BSignatureAssignerState = bSignatureAssignerState;
            m_RestrictedTempAssigner = restrictedTempAssigner;
        }

        public void Correct(CorrectionElementData data)
        {
            try
            {
                // CurrentBlock must be set before Accept, since the visitor receives this same
                // state object.
                m_BSignatureAssignerState.CurrentBlock = data.CorrectionSection.ParentInstructionBlock;
                m_RestrictedTempAssigner.Accept(m_BSignatureAssignerState, data.CorrectionSection);
            }
            finally
            {
                m_BSignatureAssignerState.CurrentBlock = null;
            }
        }
    }
}
