using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory {
  /// <summary>
  /// Creates expectation signatures for function organization blocks.
  /// </summary>
  interface IPropagationExpectationFactory {
    /// <summary>
    /// Gets the expectation signature stuff for the block of the call
    /// </summary>
    /// <param name="instruction">call for to another FOB (propagation node)</param>
    IPropagationExpectationSignature GetPropagationExpectation(IGenericInstruction instruction);

    /// <summary>
    /// Gets the expectation signature stuff for a block
    /// </summary>
    /// <param name="block">block for which propagation</param>
    IPropagationExpectationSignature GetPropagationExpectation(IOfflineBlockBase block);

    /// <summary>
    /// Gets the expectation signature stuff for a block connection
    /// </summary>
    IPropagationExpectationSignature GetPropagationExpectation(IInstructionBlock caller,
                                                               IInstructionBlock callee, UInt32 reverseCallNumber);
  }
}
