/*
 * Creates propagation helpers: an only-call inserter for an F organisation block, and several
 * IGlobalPropagationConnecter kinds. The connecters are built from a sum connection, a sum cover
 * connection, or a macro with a call and the FOB expectation signature.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory {
  interface IPropagationFactory {
    IOnlyCallPropagationInserter CreateOnlyCallPropagationInserter(IInstructionBlock fOrganisationBlock);

    IGlobalPropagationConnecter CreateGlobalPropagationSumConnecter(PropagationSumConnection connection);

    /// <summary>
    /// The check connecter also needs the global propagation variable, while the global init
    /// variant takes a ctrl1 call instead.
    /// </summary>
    IGlobalPropagationConnecter CreateGlobalPropagationCheckConnecter(IMacroInstruction macro, IGenericInstruction call,
                                                    IPropagationExpectationSignature fobExpectationSignature,
                                                    ICompileInterfaceMember globalPropagationVariable);

    IGlobalPropagationConnecter CreateGlobalPropagationGlobalInitConnecter(IMacroInstruction macro,
                                                         IPropagationExpectationSignature fobExpectationSignature,
                                                         IGenericInstruction ctrl1Call);

    IGlobalPropagationConnecter CreateGlobalPropagationSumCoverConnecter(PropagationSumCoverConnection connection);
  }
}
