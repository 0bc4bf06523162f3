/*
 * Wraps a call instruction and answers callable, callee and caller questions by reading its call
 * parameter value and parent block on each access. Subclasses decide only whether the instruction
 * itself may be handed out as wiring. The constructor rejects null and non-call instructions, so
 * every later property read can dereference CallParameter without checks.
 */
#region Using directives
using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
#endregion // Using directives

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal abstract class CodedCallBase : ICodedCall
  {
    #region Protected constructors

    protected CodedCallBase(IGenericInstruction callInstructionAsWiring)
    {
      if (callInstructionAsWiring == null || !callInstructionAsWiring.IsCall)
      {
        throw new ArgumentException("callInstructionAsWiring is null or no call!");
      }

      CallInstructionAsWiring = callInstructionAsWiring;
    }
    #endregion Protected constructors

    #region Public properties

    public abstract IGenericInstruction CallWiring { get; }

    #endregion // Public properties

    #region Protected properties
    

    /// <summary>
    /// Read again on every access, so the properties below always reflect the instruction's current
    /// call parameter.
    /// </summary>
    private ICallValue CallValue => CallInstructionAsWiring.CallParameter.Value;


    protected IGenericInstruction CallInstructionAsWiring
    {
      get;
    }

    #endregion // Protected properties

    #region ICodedCall Members

    public ICallable Callable
    {
      get
      {
        // Callers must check HasCallable first, because reading Callable without a callable throws
        // InvalidOperationException.
        if (!HasCallable)
        {
          throw new InvalidOperationException("This coded call has no callable!");
        }

        return CallValue.Callable;
      }
    }

    public IInstructionBlock Callee => CallValue.CalledCodeBlock;

    public IInstructionBlock Caller => CallInstructionAsWiring.ParentInstructionBlock;

    public bool HasCallable => CallValue.HasCallable;

    #endregion
  }
}
