/*
 * Hands every B-signature parameter of each macro instruction to the handler registered for that
 * parameter's signature type. A single shared state object carries the context the handlers read.
 * Accept for an instruction block resets it and stores the block. Accept for a macro sets the
 * macro's basic block before any handler runs. Accept and Finish for a generic instruction set and
 * clear the enclosing call around the call's contents. Within a macro, parameters are handled in
 * order of interface section, with 0 when there is none, and then by temp index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
    internal class BSignatureAssigner : ITreeProtectorGeneralVisitorClient<IBSignatureAssignerState>
    {
        private readonly IBSignatureAssignerState m_AssignerState;
        /// <summary>
        /// At most one handler per signature type; Dictionary.Add throws on a duplicate type during
        /// construction.
        /// </summary>
        private readonly IDictionary<BSignatureType, IBSignatureAssignerTypeHandler> m_AssignerTypeHandler;

        public BSignatureAssigner(IBSignatureAssignerState assignerState, IEnumerable<IBSignatureAssignerTypeHandler> assignerTypeHandlers)
        {
            if(assignerState == null)
            {
                throw new ArgumentNullException("assignerState");
            }
            m_AssignerState = assignerState;
            m_AssignerTypeHandler = new Dictionary<BSignatureType, IBSignatureAssignerTypeHandler>();
            OrganizeHandlers(assignerTypeHandlers);
        }

        private void OrganizeHandlers(IEnumerable<IBSignatureAssignerTypeHandler> assignerTypeHandlers)
        {
            foreach (var assignerTypeHandler in assignerTypeHandlers)
            {
                m_AssignerTypeHandler.Add(assignerTypeHandler.HandledBSignatureType, assignerTypeHandler);
            }
        }

        /// <summary>
        /// Every block gets the same state instance, cleared by Reset, so nothing set for a
        /// previous block survives into the next one; returning true lets the visit go on into the
        /// block.
        /// </summary>
        public bool Accept(IInstructionBlock instructionBlock, out IBSignatureAssignerState data)
        {
            if (instructionBlock == null) throw new ArgumentNullException("instructionBlock");
            data = m_AssignerState;
            data.Reset();
            data.CurrentBlock = instructionBlock;
            data.CurrentBasicBlock = null;
            return true;
        }

        public void Accept(IBSignatureAssignerState data, IMacroInstruction macro)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (macro == null) throw new ArgumentNullException("macro");
            // Must come before the handlers run, because they read the basic block from the state.
            GetAndSetBasicBlock(macro, data);
            // Example: parameters (section 2, temp 1), (no interface parameter, temp 3) and
            // (section 0, temp 2) run as section 0 temp 2, then none temp 3, then section 2 temp
            // 1.
            foreach (var parameter in BSignatureParameters(macro).OrderBy(x => x.HasInterfaceParameter ? x.InterfaceParameter.Section : 0).ThenBy(x => x.TempIndex))
            {
                IBSignatureAssignerTypeHandler bSignatureAssignerTypeHandler;
                // Signature types with no registered handler are skipped silently.
                if (m_AssignerTypeHandler.TryGetValue(parameter.BSignatureType, out bSignatureAssignerTypeHandler))
                {
                    bSignatureAssignerTypeHandler.Handle(data, parameter);
                }
            }
        }

        public bool Accept(IBSignatureAssignerState data, IGenericInstruction generic)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (generic == null) throw new ArgumentNullException("generic");
            if (generic.IsCall)
            {
                // Calls may not nest: a second call while one is still recorded throws instead of
                // overwriting it.
                if (data.HasCurrentCall)
                {
                    throw new InvalidOperationException("We found a call in a call. This should not exist in the coded tree.");
                }
                data.CurrentCall = generic;
            }
            return true;
        }

        /// <summary>
        /// Clearing the call here is what allows the next call to be recorded; without it, the next
        /// call would throw in Accept.
        /// </summary>
        public void Finish(IBSignatureAssignerState data, IGenericInstruction generic)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (generic == null) throw new ArgumentNullException("generic");
            if (generic.IsCall)
            {
                data.CurrentCall = null;
            }
        }

        private IEnumerable<IBSignatureParameter> BSignatureParameters(IMacroInstruction instruction)
        {
            return instruction.AllParameters.OfType<IBSignatureParameter>(BSignatureParameterDefinitions.BSignature);
        }

        private void GetAndSetBasicBlock(IInstruction instruction, IBSignatureAssignerState data)
        {
            // Throws instead of keeping the basic block of the previous macro in the state.
            var basicBlock = instruction.GetBasicBlock<IBasicBlock>();
            if (basicBlock == null)
            {
                throw new InvalidOperationException("The basic blocks of the current program are not consistent.");
            }
            data.CurrentBasicBlock = basicBlock;
        }
    }
}
