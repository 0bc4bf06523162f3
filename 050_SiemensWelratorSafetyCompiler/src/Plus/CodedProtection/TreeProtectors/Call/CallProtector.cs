/*
 * Walks a block's instruction tree with one shared call state and passes each macro, resolved call
 * and entered block to every registered call protector. ProtectInitialBlock has to run first: it
 * resets the state and has the supplier prepare the state's D-correction data for this block
 * before the visit starts. On entering a block, the state records the block and its IsFob flag,
 * rewinds the D-correction position, and then lets each protector initialize. For a call with a
 * known callable, the current call and the D-correction position frame both the protectors' work
 * and the base visit of that call.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class CallProtector : TreeProtectorRecursiveVisitorBase<ICallState>
    {
        #region Private properties

        /// <summary>
        /// This single state object is reused for every visit and is reset at the start of each
        /// ProtectInitialBlock.
        /// </summary>
        private readonly ICallState m_CallState;
        private readonly IEnumerable<ICallProtector> m_CallProtectors;
        private readonly IDCorrBlockSupplier m_DCorrStatePreparation;

        #endregion Private properties

        #region C'tor

        public CallProtector(ICallState callState, IEnumerable<ICallProtector> callProtectors, IDCorrBlockSupplier dCorrStatePreparation)
        {
            if (callState == null) throw new ArgumentNullException("callState");
            if (callProtectors == null) throw new ArgumentNullException("callProtectors");
            if (dCorrStatePreparation == null) throw new ArgumentNullException("dCorrStatePreparation");

            m_CallState = callState;
            m_CallProtectors = callProtectors;
            m_DCorrStatePreparation = dCorrStatePreparation;
        }

        #endregion C'tor

        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null) throw new ArgumentNullException("instructionBlock");

            // The order matters: reset first, then prepare this block's DCorrState, and only then
            // visit, so the visit begins from freshly prepared data.
            m_CallState.Reset();
            m_DCorrStatePreparation.Supply(instructionBlock, m_CallState.DCorrState);
            instructionBlock.Visit(this, m_CallState);
        }

        protected override bool Accept(ICallState data, IMacroInstruction macro)
        {
            foreach (ICallProtector protector in m_CallProtectors)
            {
                protector.Accept(data, macro);
            }

            // Returns true whatever the protectors do, so the visit always continues past macros.
            return true;
        }

        protected override bool Accept(ICallState data, IGenericInstruction genericInstruction)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (genericInstruction == null) throw new ArgumentNullException("genericInstruction");

            //The condition "genericInstruction.IsCall && genericInstruction.CallParameter.Value.HasCallable" is required to exclude the unknown call by runtime 
            if (genericInstruction.IsCall && genericInstruction.CallParameter.Value.HasCallable)
            {
                // The finally clears CurrentCall even when a protector or the base visit throws,
                // so the state is not left pointing at this call.
                try
                {
                    data.CurrentCall = genericInstruction;
                    // MoveTo comes before the protectors and MoveOver after the base visit.
                    // Protectors and nested content see the position at this call, and later
                    // instructions see the position past it.
                    data.DCorrState.MoveTo(genericInstruction);
                    foreach (ICallProtector protector in m_CallProtectors)
                    {
                        protector.Accept(data, genericInstruction);
                    }
                    base.Accept(data, genericInstruction);
                    data.DCorrState.MoveOver(genericInstruction);
                }
                finally
                {
                    data.CurrentCall = null; 
                }
            }
            else
            {
                // Calls without a callable, and all other generic instructions, bypass the
                // protectors and the state updates and get only the base visit.
                base.Accept(data, genericInstruction);
            }

            return true;
        }

        protected override bool Accept(ICallState data, IInstructionBlock block)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (block == null) throw new ArgumentNullException("block");

            data.CurrentBlock = block;
            data.IsFob = block.IsFob;
            data.DCorrState.MoveToBeginning();
            foreach (ICallProtector protector in m_CallProtectors)
            {
                // Initialize runs after CurrentBlock, IsFob and the D-correction position are set,
                // so each protector sees this block's values.
                protector.Initialize(data);
            }
            return base.Accept(data, block);
        }
    }
}
