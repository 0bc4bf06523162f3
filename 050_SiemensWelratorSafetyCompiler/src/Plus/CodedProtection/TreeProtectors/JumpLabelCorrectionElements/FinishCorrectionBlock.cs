/*
 * Closes a jump-label correction section by appending a LabelD marker macro and wiring it, for
 * both jump directions. Its label parameter points at the label macro's label, and tracer-check
 * values are created. Its two B-signature temporaries receive the jump's correction B signatures
 * and the signatures valid after the label. Its D offset is then set.
 */
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class FinishCorrectionBlock : JumpLabelCorrectionElementBase
    {
        public FinishCorrectionBlock(JumpLabelCorrectionElementFactories correctionElementFactories) : base(correctionElementFactories)
        {
        }

        protected override void Correct()
        {
            // GetMacroBlock both creates the macro in the section's basic block and adds it to the
            // section, so the wiring below acts on an instruction already placed there.
            var end = GetMacroBlock(MacroLookupIds.LabelD, CorrectionSection, CorrectionSection.GetBasicBlock<IBasicBlock>());

            WireLabel(end);
            WireTracerCheck(end);
            WireBSignaturesForTracerCheck(end);

            // For a forward jump this writes a D offset of 0; for a backward jump it writes the
            // jump's correction value.
            WireDOffset(end);
        }

        private void WireLabel(IMacroInstruction end)
        {
            end.InterfaceParameters.Single(InterfaceParameterDefinitions.Label).Value = InterfaceValueFactory.CreateInterfaceValueForLabel(LabelMacro.LabelValue, LabelMacro.LabelValue.Label);
        }

        private void WireTracerCheck(IMacroInstruction end)
        {
            TracerCheckValueCreator.CreateValues(end);
        }

        private void WireBSignaturesForTracerCheck(IMacroInstruction end)
        {
            var bSignatures = end.AllParameters.OfType<IBSignatureParameter>(BSignatureParameterDefinitions.BSignature).ToList();
            // Single requires exactly one B-signature parameter with each TempIndex and throws
            // otherwise; index 1 takes the jump's correction signatures, index 2 the label's
            // outgoing signatures.
            bSignatures.Single(t => t.TempIndex == 1).Value = GetTrCheckBSignatureValueForCorrectionBlock();
            bSignatures.Single(t => t.TempIndex == 2).Value = GetBSignatureValueWhichIsValidAfterLabel();
        }

        private IBSignatureValue GetBSignatureValueWhichIsValidAfterLabel()
        {
            return CodedProtectionValueFactory.CreateBSignatureValue(LabelMacro.Outcoming.Value.BSignatures);
        }
    }
}
