/*
 * A coded call that keeps the call instruction for Callable, Callee and Caller but refuses to
 * expose it as wiring. Every read of CallWiring throws InvalidOperationException, so code that may
 * receive this variant must work through the ICodedCall members only.
 */
#region Using directives
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;

#endregion // Using directives

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class CodedCallWithoutWiring : CodedCallBase
  {
    #region Construction and destruction

    public CodedCallWithoutWiring(IGenericInstruction callInstructionAsWiring)
      : base(callInstructionAsWiring)
    {
    }

    #endregion // Construction and destruction

    #region Public properties

    public override IGenericInstruction CallWiring
    {
      get
      {
        throw new InvalidOperationException($"This coded call has no {nameof(CallWiring)}. Please ask HasCallWiring before access. If you think you need the wiring from the coded call, you should only need it, if you have full access to the block conent. Looks like, if you are trying to read the internals of a khp protected block. You will not get more information from the wiring! The ICodedCall-Itf is all what you should need! Please check your code and concept.");
      }
    }

    #endregion // Public properties
  }
}
