/*
 * Walks a coded instruction tree as a visitor and collects a calculation info for each instruction
 * the operation parser recognises, but only in blocks the filter accepts. A generic instruction is
 * handled after its section, so infos from nested instructions are added before the enclosing
 * instruction's own info. Macros are matched together with the innermost enclosing call. Both the
 * current call and the last accepted generic live in the instance. The last accepted generic
 * carries over from one TryGetFunctionalElementInfos call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing {
    internal class SystemCodeBlockStructureParser : ISystemCodeBlockStructureParser, IInstructionVisitor<ICollection<ISystemCodeOperationCalculationInfo>, bool> {
        private readonly ISystemCodeOperationStructureParser m_SystemCodeInstructionAnalyzer;
        private readonly ISystemCodeBlockFilter m_SystemCodeBlockFilter;

        /// <summary>
        /// The last generic whose info was accepted. CanAddToCallers compares against it to drop
        /// repeated Unique calls.
        /// </summary>
        private IGenericInstruction m_LastCallInfoState;
        /// <summary>
        /// The innermost call instruction being visited, or null outside any call. It is passed to
        /// the operation parser with each macro.
        /// </summary>
        private IGenericInstruction m_CurrentCall;

        public SystemCodeBlockStructureParser(ISystemCodeOperationStructureParser systemCodeInstructionAnalyzer, ISystemCodeBlockFilter systemCodeBlockFilter) {
            m_SystemCodeInstructionAnalyzer = systemCodeInstructionAnalyzer ?? throw new ArgumentNullException(nameof(systemCodeInstructionAnalyzer));
            m_SystemCodeBlockFilter = systemCodeBlockFilter ?? throw new ArgumentNullException(nameof(systemCodeBlockFilter));
        }

        public bool TryGetFunctionalElementInfos(IInstructionBlock instructionBlock, out IEnumerable<ISystemCodeOperationCalculationInfo> systemCodeOperationFunctionalElementInfos) {
            if (instructionBlock == null) {
                throw new ArgumentNullException(nameof(instructionBlock));
            }

            systemCodeOperationFunctionalElementInfos = null;
            // An irrelevant block gives false and a null output, and its instructions are not
            // visited.
            if (m_SystemCodeBlockFilter.IsRelevantBlock(instructionBlock)) {
                IList<ISystemCodeOperationCalculationInfo> data = new List<ISystemCodeOperationCalculationInfo>();
                instructionBlock.Visit(this, data);
                systemCodeOperationFunctionalElementInfos = data;
                return true;
            }
            return false;
        }

        public bool Accept(ICollection<ISystemCodeOperationCalculationInfo> data, IMacroInstruction macro) {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }
            if (macro == null) {
                throw new ArgumentNullException(nameof(macro));
            }

            ISystemCodeOperationCalculationInfo calculationElement;
            // Returns true whether or not an info was found, so a macro never stops its siblings
            // from being visited.
            if (m_SystemCodeInstructionAnalyzer.TryGetCalculationElement(macro, m_CurrentCall, out calculationElement)) {
                data.Add(calculationElement);
            }

            return true;
        }

        public bool Accept(ICollection<ISystemCodeOperationCalculationInfo> data, IGenericInstruction generic) {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }
            if (generic == null) {
                throw new ArgumentNullException(nameof(generic));
            }
            // The call must be set before the section is visited so nested macros see it, and
            // the enclosing call restored afterwards even when visiting throws.
            var enclosingCall = m_CurrentCall;
            if (generic.IsCall) {
                m_CurrentCall = generic;
            }

            var visitChildren = false;
            try {
                visitChildren = generic.Section.Visit(this, data);
            }
            finally {
                if (generic.IsCall) {
                    m_CurrentCall = enclosingCall;
                }
            }
            
            ISystemCodeOperationCalculationInfo calculationElement;
            // This check runs only after the section. CanAddToCallers runs only when an info
            // exists, so unrecognised generics leave the last-call state unchanged.
            if (m_SystemCodeInstructionAnalyzer.TryGetCalculationElement(generic, out calculationElement) && CanAddToCallers(calculationElement, generic)) {
                data.Add(calculationElement);
            }

            // The section's result is passed up, so a false from nested code also stops the
            // enclosing composite from visiting its remaining siblings.
            return visitChildren;
        }

        public bool Accept(ICollection<ISystemCodeOperationCalculationInfo> data, IInstructionBlock block) {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }
            if (block == null) {
                throw new ArgumentNullException(nameof(block));
            }

            // VisitChildrenOf is lazy and All stops at the first false, so instructions after a
            // child that returns false are never visited.
            return VisitChildrenOf(block, data).All(x => x);
        }

        public bool Accept(ICollection<ISystemCodeOperationCalculationInfo> data, IInstructionSection section) {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }
            if (section == null) {
                throw new ArgumentNullException(nameof(section));
            }

            return VisitChildrenOf(section, data).All(x => x);
        }

        private IEnumerable<bool> VisitChildrenOf(IInstructionComposite target, ICollection<ISystemCodeOperationCalculationInfo> data) {
            if (target == null) {
                throw new ArgumentNullException(nameof(target));
            }

            // ToList copies the instructions first, so the loop does not enumerate the live
            // collection while visitors run.
            foreach (IInstruction instruction in target.Instructions.ToList()) {
                yield return instruction.Visit(this, data);
            }
        }

        private bool CanAddToCallers(ISystemCodeOperationCalculationInfo systemCodeCalculationInfo, IGenericInstruction generic) {
            // Example: of two consecutive Unique infos from generics that call the same block B,
            // only the first is kept. If an accepted info from a generic calling another block
            // comes between them, the second B call is kept too.
            if (systemCodeCalculationInfo.CallCardinalityRecognition == SafetySystemSignatureCallCardinalityRecognition.Unique &&
                EqualsLastCall(m_LastCallInfoState, generic)) {
                return false;
            }
            m_LastCallInfoState = generic;
            return true;
        }

        private bool EqualsLastCall(IGenericInstruction systemCodeCalculationInfo, IGenericInstruction generic) {
            // Only CalledBlock.Block is compared; no other property of the two instructions
            // affects the result.
            return systemCodeCalculationInfo != null &&
                   generic != null &&
                   systemCodeCalculationInfo.CalledBlock.Block.Equals(generic.CalledBlock.Block);
        }
    }
}
