/*
 * Places one BlockD macro (selector E) for each called instance that the jump skips. Each macro is
 * wired through the injected wirings chosen by the jump's direction. The D-correction substates
 * before the first and after the last skipped call are computed once and shared by all instances.
 * Nothing is added when there are no called instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using IInstructionSection = Siemens.Welrator.Safety.Interface.Trees.Coded.IInstructionSection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class JumpDCorrCorrection : JumpLabelCorrectionElementBase
    {
        private readonly IDCorrState m_DCorrState;
        /// <summary>
        /// Read-only copies taken in the constructor, so later changes to the caller's sequences do
        /// not alter which wirings run.
        /// </summary>
        private readonly IDictionary<JumpLabelDirection, IEnumerable<IJumpCorrectionWiring>> m_Wirings;

        public JumpDCorrCorrection(JumpLabelCorrectionElementFactories factories,
            IDCorrState dCorrState,
            IEnumerable<IJumpCorrectionWiring> forwardWirings,
            IEnumerable<IJumpCorrectionWiring> backwardWirings) : base(factories)
        {
            if (forwardWirings == null)
            {
                throw new ArgumentNullException(nameof(forwardWirings));
            }

            if (backwardWirings == null)
            {
                throw new ArgumentNullException(nameof(backwardWirings));
            }

            m_DCorrState = dCorrState;
            m_Wirings = new Dictionary<JumpLabelDirection, IEnumerable<IJumpCorrectionWiring>>
            {
                {JumpLabelDirection.Forward, forwardWirings.ToList().AsReadOnly()},
                {JumpLabelDirection.Backward, backwardWirings.ToList().AsReadOnly()}
            };
        }

        protected override void Correct()
        {
            var calledInstances = GetCalledInstances().ToList();

            if (false == calledInstances.Any())
            {
                return;
            }

            // GetCalls must yield at least one call here, since First and Last throw on an empty
            // list; the guard above only checks called instances.
            var allSkippedCalls = GetCalls().ToList();
            m_DCorrState.MoveTo(allSkippedCalls.First());
            var startState = m_DCorrState.GetCurrentSubstate();

            m_DCorrState.MoveOver(allSkippedCalls.Last());
            var endState = m_DCorrState.GetCurrentSubstate();

            // With three called instances, three BlockD macros are added, each wired with the same
            // startState and endState.
            foreach (var instance in calledInstances)
            {
                PlaceAndWireDCorrection(instance, startState, endState, allSkippedCalls, JumpMacro);
            }
        }

        private void PlaceAndWireDCorrection(IBlockEvtalinble instance,
            IDCorrSubState startState,
            IDCorrSubState endState,
            IEnumerable<IGenericInstruction> allSkippedCalls,
            ITracerCheckMacroInstruction jump)
        {
            var dCorrectionMacro = GetMacro(CorrectionSection, MacroLookupIds.BlockD, MacroSelectorIds.E);

            CorrectionSection.Add(dCorrectionMacro);
            WireTrCheckWithB(dCorrectionMacro);
            WireDSignaturesToTempD(dCorrectionMacro);

            // The dictionary holds only Forward and Backward keys; any other direction throws
            // KeyNotFoundException.
            foreach (var wirings in m_Wirings[JumpMacro.Direction])
            {
                wirings.Wire(dCorrectionMacro, instance, startState, endState, allSkippedCalls, jump);
            }
        }

        /// <summary>
        /// Unlike the base GetMacroBlock, this only creates the macro, with no basic block and
        /// FGateType.INVALID; the caller must add it to the section itself.
        /// </summary>
        private IMacroInstruction GetMacro(IInstructionSection parent, MacroLookupIds lookupId, MacroSelectorIds selectorId)
        {
            var macroBlock = InstructionFactory.GetMacroById(parent.CodedTree.MacroTargetInformation, lookupId, selectorId, TypeClass.Invalid, TypeClass.Invalid);
            var macro = InstructionFactory.CreateMacroInstruction(parent, macroBlock, FGateType.INVALID);

            return macro;
        }
    }
}
