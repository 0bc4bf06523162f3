/*
 * For forward jumps, emits one CALLCHECK_EXTERNAL_PROPAGATION macro (DL selector) for each
 * distinct callable among the calls in the basic blocks between the jump and its label; backward
 * jumps add nothing. Each macro has its D signatures routed to temporary D variables and is
 * appended to the correction section. It is then passed to every injected jump-correction wiring,
 * together with the D-correction substates read before the first and after the last skipped call.
 * This moves the shared IDCorrState.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.PlugUtilities.Modularity;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class CallcheckExternalPropagation : JumpLabelCorrectionElementBase
    {
        private IDCorrState DCorrState { get; }

        private IEnumerable<IJumpCorrectionWiring> JumpLabelCorrectionWirings { get; }

        public CallcheckExternalPropagation
        (
            JumpLabelCorrectionElementFactories correctionElementFactories,
            IDCorrState dCorrState,
            IEnumerable<IJumpCorrectionWiring> jumpLabelCorrectionWirings
        ) : base(correctionElementFactories)
        {
            DCorrState = dCorrState;
            JumpLabelCorrectionWirings = jumpLabelCorrectionWirings;
        }

        protected override void Correct()
        {
            if (false == IsForwardJump)
            {
                return;
            }

            var basicBlocks = GetBasicBlocksBetweenJumpAndLabel();
            var calls = basicBlocks.SelectMany(t => t.CallState.Calls);

            // GroupBy keeps groups in order of first appearance, and Last picks the latest call
            // per callable; with calls A1, B1, A2 the macros are built for A2 and then B1.
            foreach (var extPropGroup in calls.GroupBy(x => x.CallParameter.Value.Callable))
            {
                var call = extPropGroup.Last();
                var externalPropagationMacroDL = GetCallcheckExternalPropagationMacro(call, MacroLookupIds.CALLCHECK_EXTERNAL_PROPAGATION, MacroSelectorIds.DL);

                WireDSignaturesToTempD(externalPropagationMacroDL);
                CorrectionSection.Add(externalPropagationMacroDL);

                WireExternalPropagationMacro(externalPropagationMacroDL, call);
            }
        }

        private void WireExternalPropagationMacro
        (
            IMacroInstruction externalPropagationMacro,
            IGenericInstruction call
        )
        {
            // With no called instances the macro has already been added to the section but
            // receives no external wiring.
            if (false == GetCalledInstances().ToList().Any())
            {
                return;
            }

            // The skipped calls come from GetCalls, not from the current group, so the substates
            // span all skipped calls; First and Last throw if that list is empty, and the guard
            // above only checks called instances.
            var allSkippedCalls = GetCalls().ToList();
            DCorrState.MoveTo(allSkippedCalls.First());
            var startState = DCorrState.GetCurrentSubstate();
            // startState is read after moving to the first call and endState after moving over the
            // last one; both reads query the same IDCorrState, so this order must stay.
            DCorrState.MoveOver(allSkippedCalls.Last());
            var endState = DCorrState.GetCurrentSubstate();

            var extPropCallable = call.CallParameter.Value.Callable;

            foreach (var instruction in JumpLabelCorrectionWirings)
            {
                // The callable is cast to IBlockEvtalinble; a callable of any other type throws an
                // InvalidCastException here.
                instruction.Wire(externalPropagationMacro, (IBlockEvtalinble)extPropCallable, startState, endState, allSkippedCalls, JumpMacro);
            }
        }

        private IMacroInstruction GetCallcheckExternalPropagationMacro
        (
            IGenericInstruction call,
            MacroLookupIds lookupId,
            MacroSelectorIds selectorId
        )
        {
            var macroBlock = InstructionFactory.GetMacroById(call.CodedTree.MacroTargetInformation, lookupId, selectorId, TypeClass.Invalid, TypeClass.Invalid);

            return InstructionFactory.CreateMacroInstruction(CorrectionSection, macroBlock, FGateType.INVALID);
        }
    }
}
