/*
 * Declares the per-variable context bookkeeping of the coded tree. It maps a call and the current
 * context to a calculation context and records write and read accesses of evtalinble values. It
 * keeps undetermined contexts paired with their values and handles jump and label registrations
 * per call context. Reference values can also be tied to their real memory.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Tracks writes, reads and undetermined reads per evtalinble value, as well as jump and label
    /// registrations.
    /// </summary>
    internal interface IVariableContextState : IClosedAllowedVariableContextStateManipulation
    {
        /// <summary>
        /// Derives the calculation context for a call context group from the context that is
        /// current at that point.
        /// </summary>
        ICalculationContext GetCalculationContext(ICallContextGroup call, ICalculationContext currentContext);
        void SetWrite(IEvtalinbleValue evtalinbleValue, ICalculationContext calculationContext);
        void SetWriteAccess(IEvtalinbleValue evtalinbleValue, ICalculationContext calculationContext);
        void SetReadAccess(IEvtalinbleValue evtalinbleValue);

        /// <summary>
        /// Gives the last recorded write context of one value; LastWrittenStates lists that pairing
        /// for all recorded values.
        /// </summary>
        ICalculationContext GetLastWrittenContextOf(IEvtalinbleValue evtalinbleValue);
        /// <summary>
        /// Each pair links an undetermined context with the value it belongs to; the context can be
        /// resolved later through SetDetermined.
        /// </summary>
        IEnumerable<Tuple<IUndeterminedCalculationContext, IEvtalinbleValue>> GetUndeterminedReads();
        IEnumerable<Tuple<IEvtalinbleValue, ICalculationContext>> LastWrittenStates { get; }

        /// <summary>
        /// Registering a jump returns its direction, while registering a label returns a sequence
        /// of jump context groups.
        /// </summary>
        JumpLabelDirection RegisterJump(IJumpGlobalContextGroup contextGroup, IGlobalFProgramCallContext callContext);
        IEnumerable<IJumpGlobalContextGroup> RegisterLabel(IGlobalContextGroup contextGroup, IGlobalFProgramCallContext callContext);

        /// <summary>
        /// Generic over the write-state type, so callers can ask for the read/write variant that
        /// derives from the write state.
        /// </summary>
        T GetRegisteredJumpLabelCorrectionContextState<T>(IJumpGlobalContextGroup jumpLabel, IGlobalFProgramCallContext callContext)
            where T: class, IJumpLabelVariableWriteContextState;

        /// <summary>
        /// Removes the jump and label registrations made for one call context.
        /// </summary>
        void UnregisterJumpLablesFor(IGlobalFProgramCallContext callContext);

        IEnumerable<Tuple<IUndeterminedCalculationContext, IEvtalinbleValue>> RegisteredUndeterminedContexts { get; }

        IEvtalinbleValue GetRealMemoryForRef(IEvtalinbleValue value);
        /// <summary>
        /// The real memory comes first and the reference value second; GetRealMemoryForRef looks
        /// the pairing up from the reference side.
        /// </summary>
        void SetRealMemoryForRef(IEvtalinbleValue realMemory, IEvtalinbleValue unknownRefValue);
    }
}
