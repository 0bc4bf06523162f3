/*
 * Inserts a DCorrect macro instruction in front of a call for each block instance reached by that
 * call that needs one. Accept collects the directly called instance and its deep call references,
 * keeps those whose callable needs it, and checks several conditions for each. When all hold, it
 * builds the macro, fills tracer and temp-D values, runs every configured parameter wiring on it
 * and inserts it at the start of the call's section. Macro instructions passed to Accept are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class DCorrCorrectionNewGlobalDataConcept : ICallProtector
    {
        private readonly IEnumerable<IParameterWiring> m_ParameterWirings;
        private readonly IValueCreator m_TracerValueCreator;
        private readonly IValueCreator m_TempDValueCreator;
        private readonly IProtectionInstructionFactory m_InstructionFactory;
        private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;

        public DCorrCorrectionNewGlobalDataConcept(
            ISupplementCachingFailsafeObjectFactory failsafeObjectFactory, 
            IProtectionInstructionFactory instructionFactory, 
            IEnumerable<IParameterWiring> parameterWirings,
            IValueCreator tracerValueCreator,
            IValueCreator tempDValueCreator)
        {
            if (parameterWirings == null)
            {
                throw new ArgumentNullException("parameterWirings");
            }
            if (tracerValueCreator == null)
            {
                throw new ArgumentNullException("tracerValueCreator");
            }
            if (tempDValueCreator == null)
            {
                throw new ArgumentNullException("tempDValueCreator");
            }
            m_ParameterWirings = parameterWirings;
            m_TracerValueCreator = tracerValueCreator;
            m_TempDValueCreator = tempDValueCreator;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_InstructionFactory = instructionFactory;
        }

        /// <summary>
        /// Does nothing here; the method is virtual so a subclass can set up per-call state.
        /// </summary>
        public virtual void Initialize(ICallState callState)
        {
        }

        public void Accept(ICallState callState, IGenericInstruction genericInstruction)
        {
            // The instance being called is read from the call parameter of the call instruction.
            ICallable directlyCalledInstance = genericInstruction.CallParameter.Value.Callable;

            var callable = new List<IBlockEvtalinble> { directlyCalledInstance };
            // The direct instance plus everything it references through its call context; Distinct
            // keeps each block instance to at most one macro for this call.
            var blockEvtalinblesWithPossibleInstanceBSignatures = callable.Concat(directlyCalledInstance.CallContext.CallReferencesDeep).Distinct();
            foreach (var blockEvtalinble in blockEvtalinblesWithPossibleInstanceBSignatures.Where(t=>t.Callable.NeedsDCorr))
            {
                InsertDCorrMacroInstruction(callState, genericInstruction, blockEvtalinble, directlyCalledInstance);
            }
        }

        /// <summary>
        /// Macro instructions need no handling in this protector.
        /// </summary>
        public void Accept(ICallState callState, IMacroInstruction macroInstruction)
        {
        }

        /// <summary>
        /// A macro is added only if the block has a DCorr signature, this is the first call to the
        /// direct instance in its basic block, the call state is not Fob, and the parent
        /// instruction block contains a jump label.
        /// </summary>
        private void InsertDCorrMacroInstruction(ICallState callState, IGenericInstruction genericInstruction, IBlockEvtalinble blockEvtalinble, ICallable directlyCalledInstance)
        {
            var blockExtension = m_FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(blockEvtalinble.CodeBlock.Block);
            
            if (blockExtension.HasDCorrSignature)
            {
                // The check uses the directly called instance, not blockEvtalinble, so it gives
                // the same result for every block reached by this call.
                if (IsDirectlyCalledFirstInBasicBlock(genericInstruction, directlyCalledInstance))
                {
                    if (callState.IsFob == false)
                    {
                        if (genericInstruction.ParentInstructionBlock.ContainsJumpLabel)
                        {
                            var dCorrectionMacro = GetDCorrectionMacro(genericInstruction);
                            // Wiring runs before insertion, so the macro is complete when it
                            // enters the section.
                            WireParameters(blockEvtalinble, directlyCalledInstance, dCorrectionMacro);
                            InsertDCorrMacro(genericInstruction, dCorrectionMacro);
                        }
                    }
                }
            }
        }

        private void WireParameters(IBlockEvtalinble blockEvtalinble, ICallable directlyBlockEvtalinble, IMacroInstruction dCorrectionMacro)
        {
            foreach (var parameterWiring in m_ParameterWirings)
            {
                parameterWiring.WireTo(dCorrectionMacro, directlyBlockEvtalinble, blockEvtalinble);
            }
        }
        private void InsertDCorrMacro(IGenericInstruction genericInstruction, IMacroInstruction dCorrectionMacro)
        {
            // Each insert goes to position 0, so if block instances A and B are handled in that
            // order, B's macro ends up before A's.
            genericInstruction.Section.Insert(0, dCorrectionMacro);
        }

        private IMacroInstruction GetDCorrectionMacro(IGenericInstruction genericInstruction)
            
        {
            // The DCorrect safety macro is looked up with no type classes and created for normal
            // memory.
            var macroInstruction = m_InstructionFactory.CreateMacroInstruction(
                            genericInstruction.Section, 
                            m_InstructionFactory.GetMacroById(
                                genericInstruction.Section.CodedTree.MacroTargetInformation,
                                MacroLookupIds.Safety,
                                MacroSelectorIds.DCorrect,
                                TypeClass.NONE,
                                TypeClass.NONE
                                )
                                ,
                            FGateType.NormalMemory);

            // Tracer values are created first, then temp-D values, on the same new macro.
            m_TracerValueCreator.CreateValues(macroInstruction);
            m_TempDValueCreator.CreateValues(macroInstruction);
            return macroInstruction;
        }

        private bool IsDirectlyCalledFirstInBasicBlock(IGenericInstruction genericInstruction, IBlockEvtalinble blockEvtalinble)
        {
            // Finds the first call in the basic block's call list that targets the same callable
            // and compares it by reference with this instruction; later calls to the same instance
            // in that basic block return false.
            return genericInstruction.CallParameter.Value.Callable.Equals(blockEvtalinble)
                && ReferenceEquals(genericInstruction.GetBasicBlock<IBasicBlock>().CallState
                                        .Calls.First(x => x.CallParameter.Value.Callable.Equals(blockEvtalinble)), genericInstruction);
        }
    }
}
