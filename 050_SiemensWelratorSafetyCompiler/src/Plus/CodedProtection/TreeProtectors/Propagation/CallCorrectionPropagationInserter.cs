/*
 * Places the correction macro of a call propagation into the init section. It accepts only
 * propagations of type CallMacro. PlaceMacro has the base class build a propagation instruction
 * compatible with the call macro and appends it to the init section. It then feeds the call
 * macro's Call value into that instruction's Input1 and lets the base class connect the input-less
 * B-signature through the output parameter it returned.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class CallCorrectionPropagationInserter : PropagationInserterBase, IPropagationMacroInserter
    {
        public CallCorrectionPropagationInserter(IProtectionInstructionFactory instructionFactory,
                                                 ICodedProtectionValueFactory valueCreatorFactory)
            : base(instructionFactory, valueCreatorFactory)
        {

        }

        /// <summary>
        /// Same test as CallPropagationInserter uses, so both inserters accept the same
        /// propagations.
        /// </summary>
        public bool WantToPlaceMacro(IPropagationMacro propagation)
        {
            return propagation.PropagationType == PropagationType.CallMacro;
        }

        public void PlaceMacro(IMacroInstruction macro, IPropagationMacro propagation, IPropagationCreatorData data)
        {
            // The basic block passed is the init section's, not the call macro's.
            var propagationInstruction = GetCompatiblePropagationMacro(macro,
                                                                       data.InitSection,
                                                                       propagation,
                                                                       propagation.CorrectionMacro,
                                                                       data.InitSection.GetBasicBlock<IBasicBlock>(),
                                                                       out var outputParameter);
            // Added before the inputs are connected, so the connections are made on an instruction
            // that is already in the section.
            data.InitSection.Add(propagationInstruction);

            ConnectUnusedCorrectionInputs(macro, propagationInstruction);
            ConnectInputlessBSignature(macro, outputParameter, propagationInstruction);
        }

        private void ConnectUnusedCorrectionInputs(IMacroInstruction macro, IMacroInstruction propagationInstruction)
        {
            // Single throws unless the propagation instruction has exactly one Input1 and the call
            // macro exactly one Call parameter.
            propagationInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input1).Value =
                macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Call).Value;
        }
    }
}
