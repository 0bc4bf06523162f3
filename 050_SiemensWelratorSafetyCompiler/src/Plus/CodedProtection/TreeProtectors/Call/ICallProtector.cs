using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    /// <summary>
    /// Initialize must run on a call state before either Accept overload uses it.
    /// </summary>
    interface ICallProtector
    {
        void Initialize(ICallState callState);

        void Accept(ICallState callState, IGenericInstruction genericInstruction);

        void Accept(ICallState callState, IMacroInstruction macroInstruction);
    }

    /// <summary>
    /// The state is disposable and can be reset. HasCurrentCall reports whether CurrentCall is set,
    /// and CurrentCalledInstances lists the callables reached by that call.
    /// </summary>
    interface ICallState : System.IDisposable
    {
        void Reset();

        IInstructionBlock CurrentBlock { get; set; }

        /// <summary>
        /// Flag stored per state; it is taken as set by callers and is not computed here.
        /// </summary>
        bool IsFob { get; set; }

        IDCorrState DCorrState { get; }
        IInstanceBState InstanceBState { get; }

        IGenericInstruction CurrentCall { get; set; }

        System.Collections.Generic.IEnumerable<ICallable> CurrentCalledInstances { get; }
        bool HasCurrentCall { get; }
    }

    /// <summary>
    /// A cursor over the recorded sub-states: MoveTo stops at an instruction and MoveOver steps
    /// past it, and the current sub-state is what the cursor now points at.
    /// </summary>
    interface IDCorrState : IDCorrSubState, System.IDisposable
    {
        void MoveToBeginning();
        void MoveTo(IGenericInstruction genericInstruction);
        void MoveOver(IGenericInstruction genericInstruction);

        IDCorrSubState GetCurrentSubstate();
        /// <summary>
        /// Record returns a disposable recorder. It marks the next call type for each evtalinble
        /// and pushes the next calls as current while it walks the instructions.
        /// </summary>
        IDCorrStateRecorder Record();
        void Reset();
    }

    interface IDCorrStateRecorder : System.IDisposable
    {
        void MarkNextCallTypeOf(IBlockEvtalinble blockEvtalinble, CallType callType);
        void PushNextCallsAsCurrent();
        void MoveTo(IGenericInstruction genericInstruction);
        void MoveOver(IGenericInstruction genericInstruction);
    }
    /// <summary>
    /// Gives the recorder's implementation access to every sub-state it has captured.
    /// </summary>
    interface IDCorrStateRecorderInternal : IDCorrStateRecorder
    {
       System.Collections.Generic.IEnumerable<IDCorrSubState> AllStates { get; }
  
    }

    interface IDCorrBlockSupplier
    {
        void Supply(IInstructionBlock instructionBlock, IDCorrState dCorrState);
    }

    /// <summary>
    /// A snapshot of call information tied to one instruction. It tells, for each block evtalinble,
    /// whether the call is the first one, what the last and next call types are, and which callable
    /// is the caller.
    /// </summary>
    interface IDCorrSubState
    {
        bool IsFirstCall(IBlockEvtalinble blockEvtalinble);
        CallType GetLastCallTypeOf(IBlockEvtalinble blockEvtalinble);
        CallType GetNextCallTypeOf(IBlockEvtalinble blockEvtalinble);
        System.Collections.Generic.IEnumerable<IBlockEvtalinble> GetBlockEvtalinbles();
        ICallable GetCallerCallableFor(IBlockEvtalinble blockEvtalinble);

        IGenericInstruction GenericInstructionOfSubState { get; }
    }

    /// <summary>
    /// Maps each call instruction to a number and tracks the current call number for each
    /// evtalinble.
    /// </summary>
    interface IInstanceBState
    {
        int GetCallNumber(IGenericInstruction genericInstruction);
        void SetCurrentCallNumberFor(IBlockEvtalinble blockEvtalinble, int callNumber);
        int GetCurrentCallNumberFor(IBlockEvtalinble blockEvtalinble);
    }

    interface IParameterWiring
    {
        /// <summary>
        /// Wires a macro's parameters from the current call to the evtalinble being supplied.
        /// </summary>
        void WireTo(IMacroInstruction macroInstruction, ICallable currentCall, IBlockEvtalinble evtalinbleToSupply);
    }
}
