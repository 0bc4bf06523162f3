/*
 * Places propagation macros for External and BSignatureBypass propagations directly in front of
 * the macro instruction they belong to. It picks a compatible propagation macro for the same
 * parent and basic block, inserts it, and wires its input and B signature to the visited macro
 * through the destination parameter.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class ExternalAndSimplePropagationInserter : PropagationInserterBase, IPropagationMacroInserter
    {
        public ExternalAndSimplePropagationInserter(IProtectionInstructionFactory instructionFactory,
                                                    ICodedProtectionValueFactory valueCreatorFactory)
            : base(instructionFactory, valueCreatorFactory)
        {
        }

        public bool WantToPlaceMacro(IPropagationMacro propagation)
        {
            return propagation.PropagationType == PropagationType.External ||
                propagation.PropagationType == PropagationType.BSignatureBypass;
        }
        
        public void PlaceMacro(IMacroInstruction macro,
                               IPropagationMacro propagation,
                               IPropagationCreatorData data)
        {
            IInterfaceParameter destParameter;
            // destParameter is returned as the parameter the new macro is matched to, and both
            // connect calls below depend on it.
            var propagationMacro = this.GetCompatiblePropagationMacro(
                    macro, 
                    macro.Parent, 
                    propagation, 
                    propagation.PropagationMacro, 
                    macro.GetBasicBlock<IBasicBlock>(),
                    out destParameter);
            // Inserted just before the visited macro in the same parent.
            macro.Parent.Insert(InsertionPosition.Before, macro, propagationMacro);

            this.ConnectInput(propagationMacro, destParameter, macro);

            this.ConnectBSignature(macro, destParameter, propagationMacro, propagation);

        }
    }
}
