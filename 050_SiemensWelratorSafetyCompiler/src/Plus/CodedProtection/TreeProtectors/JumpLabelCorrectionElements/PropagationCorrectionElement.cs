/*
 * Adds one correction macro to the correction section for each propagation contained in the basic
 * blocks between a jump and its label. A forward jump selects the propagation's simulation macro
 * and a backward jump selects its elimination macro. Each macro has its D-signatures wired to the
 * temporary D before it is appended. Call instructions then get their Instance parameter copied
 * into the macro. All other instructions get their named B-signature copied into the macro's Temp
 * parameter.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class PropagationCorrectionElement : JumpLabelCorrectionElementBase
    {
        public PropagationCorrectionElement(JumpLabelCorrectionElementFactories factories) : base(factories)
        {
        }

        protected override void Correct()
        {
            // This holds propagation infos rather than basic blocks: the propagations of each
            // in-between block, flattened in block order.
            var basicBlocksBetweenJumpAndLabel = GetBasicBlocksBetweenJumpAndLabel().SelectMany(t => t.PropagationState.ContainedPropagations);

            foreach (var propagationInfo in basicBlocksBetweenJumpAndLabel)
            {
                var correctionMacroInstruction = GetCorrectionMacroInstruction(propagationInfo.PropagationMacro);
                WireDSignaturesToTempD(correctionMacroInstruction);
                // The macro is added before its B-signature wiring is done, and the wiring below
                // changes the same instance that is already in the section.
                CorrectionSection.Add(correctionMacroInstruction);
                if (IsCall(propagationInfo.MacroInstruction))
                {
                    WireBiSignature(correctionMacroInstruction, propagationInfo);
                }
                else
                {
                    WireBSignature(correctionMacroInstruction, propagationInfo);
                }
            }
        }

        private void WireBiSignature(IMacroInstruction correctionMacro, IPropagationInfo propagation)
        {
            // Both the interface value and the B-signature value of the Instance parameter are
            // copied from the original call. The correction therefore refers to the same instance
            // with the same signature.
            var currentInterfaceValue = propagation.MacroInstruction.AllParameters.Single(BSignatureParameterDefinitions.Instance).InterfaceParameter.Value;
            correctionMacro.AllParameters.Single(BSignatureParameterDefinitions.Instance).InterfaceParameter.Value = currentInterfaceValue;

            var currentBSignatureValue = propagation.MacroInstruction.AllParameters.Single(BSignatureParameterDefinitions.Instance).Value;
            correctionMacro.AllParameters.Single(BSignatureParameterDefinitions.Instance).Value = currentBSignatureValue;
        }

        private bool IsCall(IMacroInstruction macroInstruction)
        {
            return macroInstruction.GateType == GateType.CALL || (int)macroInstruction.GateType == 170;
        }

        private void WireBSignature(IMacroInstruction correctionMacro, IPropagationInfo propagation)
        {
            // The source parameter is chosen by the B-signature name stored in the propagation
            // macro. The target is always the correction macro's Temp parameter.
            var currentBSignatureValue = propagation.MacroInstruction.AllParameters.Single(BSignatureParameterDefinitions.ByName(propagation.PropagationMacro.BSignatureName)).Value;
            correctionMacro.AllParameters.Single(BSignatureParameterDefinitions.Temp).Value = currentBSignatureValue;
        }

        private IMacroInstruction GetCorrectionMacroInstruction(IPropagationMacro ropagationMacro)
        {
            IFCompilerIntrinsicInstruction correctionMacroId = IsForwardJump
                ? ropagationMacro.PropagationSimulationMacro
                : ropagationMacro.PropagationEliminationMacro;
            return InstructionFactory.CreateMacroInstruction(CorrectionSection, correctionMacroId, FGateType.FGT_None);
        }
    }
}
