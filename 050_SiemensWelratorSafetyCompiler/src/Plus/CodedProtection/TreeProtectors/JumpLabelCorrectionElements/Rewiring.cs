/*
 * Redirects the jump macro's Label parameter to the current correction label. It also sets the
 * Label parameter of the BJumpCheckToDataSet macro in the correction section's basic block to that
 * same label.
 */
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class Rewiring : JumpLabelCorrectionElementBase
    {
        public Rewiring(JumpLabelCorrectionElementFactories correctionElementFactories) : base(correctionElementFactories)
        {
        }

        protected override void Correct()
        {
            // The new interface value pairs the jump's existing label value with the correction
            // label.
            JumpMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Label).Value = 
                InterfaceValueFactory.CreateInterfaceValueForLabel(JumpMacro.LabelValue, Data.CurrentCorrectionLabel);
            
            // For this macro, both label arguments are the correction label.
            GetMacroBlock(MacroLookupIds.BJumpCheckToDataSet, CorrectionSection, CorrectionSection.GetBasicBlock<IBasicBlock>()).InterfaceParameters
                .Single(InterfaceParameterDefinitions.Label).Value = (IInterfaceValue) 
                InterfaceValueFactory.CreateInterfaceValueForLabel(Data.CurrentCorrectionLabel, Data.CurrentCorrectionLabel);
        }
    }
}
