using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;
using ICodedInstructionsListBuilder = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ICodedInstructionsListBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// Class to build the order of all FunctionElements which are included in the given
    /// CodedInstructionBlock.
    /// </summary>
    internal class CodedInstructionsListBuilder : ICodedInstructionsListBuilder
    {
        private readonly IFInstructionInfoFactory m_IFInstructionInfoFactory;

        public CodedInstructionsListBuilder(IFInstructionInfoFactory fInstructionInfoFactory)
        {
            if (fInstructionInfoFactory == null)
            {
                throw new ArgumentNullException("fInstructionInfoFactory");
            }

            m_IFInstructionInfoFactory = fInstructionInfoFactory;
        }

        /// <summary>Builds a list of all substances included in the given instruction block. </summary>
        /// <param name="instructionBlock">The instruction block element which contains the instructions.</param>
        /// <returns>A list of instructions.</returns>
        public IEnumerable<ISourceElement> BuildInstructions(IInstructionBlock instructionBlock)
        {
            IList<ISourceElement> fInstructions = new List<ISourceElement>();

            EnsureInitialStartLabel(instructionBlock, fInstructions);

            // Only macro instructions are taken; other instructions are skipped but their relative
            // order is kept.
            foreach(IMacroInstruction macroInstruction in instructionBlock.Instructions.Where(t => t is IMacroInstruction && t.Type == (InstructionType.Macro))) 
            {
                fInstructions.Add(m_IFInstructionInfoFactory.CreateFInstructionInfo(macroInstruction));
            }
            
            return fInstructions;
        }

        private void EnsureInitialStartLabel(IInstructionBlock instructionBlock, IList<ISourceElement> targetList)
        {
            // A start label is prepended when the block is empty or its first macro instruction is
            // not a label, so the list always begins with a label.
            if (!instructionBlock.Instructions.Any() || !IsLabel((IMacroInstruction) instructionBlock.Instructions.FirstOrDefault(t => t is IMacroInstruction && t.Type == (InstructionType.Macro))))
            {
                targetList.Add(BuildStartLabelInstruction());
            }
        }

        /// <summary>
        /// The label name must stay identical to the one produced by the simulation side, or the
        /// two signature parts will not match.
        /// </summary>
        private IFInstructionInfo BuildStartLabelInstruction()
        {
            // Sequence of 32 char is coming from the simulation part. Both functionSignature parts must match and the sequence of char
            // must be the same. So it must be checked when changing a sequence on this place!
            return BuildLabelInstruction("BlockStartAE4711BC0C414F09A05BE5FA909BEF9B");
        }

        private IFInstructionInfo BuildLabelInstruction(string labelName)
        {
            return m_IFInstructionInfoFactory.CreateLabelInstructionInfo(labelName);
        }

        private bool IsLabel(IMacroInstruction instruction)
        {
            // A label is a GateFL_Call gate (050 gives every F-gate macro that type) carrying the Label additional gate type; a null
            // instruction counts as no label.
            return instruction != null
                        && instruction.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.GateFL_Call
                        && instruction.AdditionalGateType == FGateType.Label;
        }
    }
}
