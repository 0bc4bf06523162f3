/*
 * Tracks, per value, which calculation context last wrote it, which values were read or
 * write-accessed, and, per program call context, an ordered list of jump and label groups with
 * their jump-label context states. Every write and read is first forwarded to all registered
 * jump-label states and then recorded here. A read of a value with no recorded writer gets an
 * undetermined routed context, which GetUndeterminedReads later resolves or reports. Jumps and
 * labels of one call context must be registered in program order, because a jump counts as
 * backward only when its label was registered before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Lookups in the value-keyed collections use ValueEqualityComparer.EvtalinbleValueWithoutType
    /// rather than reference identity.
    /// </summary>
    internal class VariableContextState : IVariableContextState, IClosedAllowedVariableContextStateManipulation
    {
        /// <summary>
        /// Creates every calculation context and jump-label context state this class hands out.
        /// </summary>
        private readonly IGlobalTreeFactory m_GlobalTreeFactory;
        /// <summary>
        /// Last writer per value; a later write of an equal value replaces the entry.
        /// </summary>
        private readonly Dictionary<IEvtalinbleValue, ICalculationContext> m_LastWrittenStates = new Dictionary<IEvtalinbleValue, ICalculationContext>(ValueEqualityComparer.EvtalinbleValueWithoutType);

        /// <summary>
        /// Every undetermined context handed out by GetLastWrittenContextOf, paired with its value;
        /// entries are never removed, even after they are determined.
        /// </summary>
        private readonly List<Tuple<IUndeterminedCalculationContext, IEvtalinbleValue>> m_UndeterminedContexts = new List<Tuple<IUndeterminedCalculationContext, IEvtalinbleValue>>();
        /// <summary>
        /// The list order is registration order, which RegisterJump relies on to tell backward from
        /// forward jumps.
        /// </summary>
        private readonly Dictionary<IGlobalFProgramCallContext, List<Tuple<IGlobalContextGroup, IJumpLabelVariableWriteContextState>>> m_JumpLabelContextStates = new Dictionary<IGlobalFProgramCallContext, List<Tuple<IGlobalContextGroup, IJumpLabelVariableWriteContextState>>>();

        /// <summary>
        /// Values read via SetReadAccess or written via SetWriteAccess; SetWrite alone does not add
        /// to it.
        /// </summary>
        private readonly HashSet<IEvtalinbleValue> m_Accesses = new HashSet<IEvtalinbleValue>(ValueEqualityComparer.EvtalinbleValueWithoutType);

        /// <summary>
        /// Candidates that DisableUnaccessedJumpLabelCorrections disables when their value was
        /// never accessed.
        /// </summary>
        private readonly List<Tuple<IEvtalinbleValue, IDisableableElement>> m_DisableableElements = new List<Tuple<IEvtalinbleValue, IDisableableElement>>();
        private readonly Dictionary<IEvtalinbleValue, IEvtalinbleValue> m_RealMemoryForRefParameters = new Dictionary<IEvtalinbleValue, IEvtalinbleValue>(ValueEqualityComparer.EvtalinbleValueWithoutType);

        /// <summary>
        /// runtimegroup is only checked for null and is not kept.
        /// </summary>
        public VariableContextState(Siemens.Welrator.Safety.Interface.FOM.IFRuntimegroup runtimegroup, IGlobalTreeFactory globalTreeFactory)
        {
            if (runtimegroup == null)
            {
                throw new ArgumentNullException("runtimegroup");
            }
            if (globalTreeFactory == null)
            {
                throw new ArgumentNullException("globalTreeFactory");
            }
            m_GlobalTreeFactory = globalTreeFactory;
        }

        #region state handling

        public ICalculationContext GetCalculationContext(ICallContextGroup call, ICalculationContext currentContext)
        {
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }
            if (currentContext == null)
            {
                throw new ArgumentNullException("currentContext");
            }
            // Example: a call whose Callable.InstanceName is "FB1" with LocalCallNumberOfCallable
            // 2 gets the name "CALL_FB1_2"; the new context takes the direction of currentContext
            // and also receives currentContext itself.
            long key = call.InstanceBSignatureValue;
            return m_GlobalTreeFactory.CreateCalculationContext(key, string.Format("CALL_{0}_{1}", call.Callable.InstanceName, call.LocalCallNumberOfCallable), currentContext.DirectionType, currentContext);
        }

        /// <summary>
        /// Writes do not count as accesses here; use SetWriteAccess when the write should keep
        /// dependent disableable elements active.
        /// </summary>
        public void SetWrite(IEvtalinbleValue evtalinbleValue, ICalculationContext calculationContext)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException("evtalinbleValue");
            }
            if (evtalinbleValue.DataBlock == null)
            {
                throw new ArgumentNullException("evtalinbleValue", "The DataBlock is null. This is def. not allowed for this context state");
            }
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            // The write goes to the states of every call context, not only the current one, and
            // this happens before the last writer is updated.
            m_JumpLabelContextStates.SelectMany(t => t.Value.Select(x => x.Item2)).ForEach(t => t.SetWrite(evtalinbleValue, calculationContext));
            m_LastWrittenStates[evtalinbleValue] = calculationContext;
        }

        /// <summary>
        /// Same as SetWrite, but also marks the value as accessed.
        /// </summary>
        public void SetWriteAccess(IEvtalinbleValue evtalinbleValue, ICalculationContext calculationContext)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException("evtalinbleValue");
            }
            SetWrite(evtalinbleValue, calculationContext);
            m_Accesses.Add(evtalinbleValue);
        }

        public void SetReadAccess(IEvtalinbleValue evtalinbleValue)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException("evtalinbleValue");
            }
            if (evtalinbleValue.DataBlock == null)
            {
                throw new ArgumentNullException("evtalinbleValue", "The DataBlock is null. This is def. not allowed for this context state");
            }

            // Only read-write jump-label states see reads; states of other types are skipped, and
            // the last-writer map is untouched.
            m_JumpLabelContextStates.SelectMany(t => t.Value.Select(x => x.Item2)).OfType<IJumpLabelVariableReadWriteContextState>().ForEach(t => t.SetRead(evtalinbleValue));
            m_Accesses.Add(evtalinbleValue);
        }

        public void OverwriteFirstRead(IEvtalinbleValue evtalinbleValue)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException("evtalinbleValue");
            }
            if (evtalinbleValue.DataBlock == null)
            {
                throw new ArgumentNullException("evtalinbleValue", "The DataBlock is null. This is def. not allowed for this context state");
            }

            // Only forwards to the read-write jump-label states; the value is not marked as
            // accessed.
            m_JumpLabelContextStates.SelectMany(t => t.Value.Select(x => x.Item2)).OfType<IJumpLabelVariableReadWriteContextState>().ForEach(t => t.OverwriteFirstRead(evtalinbleValue));
        }

        private bool IsAccessed(IEvtalinbleValue evtalinbleValue)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException("evtalinbleValue");
            }
            return m_Accesses.Contains(evtalinbleValue);
        }
        #endregion

        #region result handling
        /// <summary>
        /// Returns the recorded writer if there is one; otherwise every call creates a new
        /// undetermined context, so two reads of an unwritten value give two separate entries.
        /// </summary>
        public ICalculationContext GetLastWrittenContextOf(IEvtalinbleValue evtalinbleValue)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException("evtalinbleValue");
            }

            ICalculationContext lastState;
            if (m_LastWrittenStates.TryGetValue(evtalinbleValue, out lastState) == false)
            {
                lastState = m_GlobalTreeFactory.CreateUndeterminedRoutedCalculationContext();
                // The cast throws InvalidCastException if the factory's context does not implement
                // IUndeterminedCalculationContext.
                m_UndeterminedContexts.Add(new Tuple<IUndeterminedCalculationContext, IEvtalinbleValue>((IUndeterminedCalculationContext)lastState, evtalinbleValue));
            }

            return lastState;
        }

        /// <summary>
        /// Runs lazily as an iterator, so unaccessed elements are disabled only when enumeration
        /// starts, and again on every new enumeration.
        /// </summary>
        public IEnumerable<Tuple<IUndeterminedCalculationContext, IEvtalinbleValue>> GetUndeterminedReads()
        {
            this.DisableUnaccessedJumpLabelCorrections();

            // Contexts already determined, for example by an earlier enumeration, are skipped.
            foreach (var undeterminedContextInfo in m_UndeterminedContexts.Where(t => t.Item1.IsDetermined == false))
            {
                ICalculationContext lastState;
                // IsNotUndetermined never returns false, so this branch is taken whenever a writer
                // was recorded after the read; a writer chain that reaches an undetermined context
                // throws instead.
                if (m_LastWrittenStates.TryGetValue(undeterminedContextInfo.Item2, out lastState) && IsNotUndetermined(lastState))
                {
                    // The read is bound to a last-cycle context built from the later writer,
                    // keeping that writer's direction.
                    ICalculationContext newLastState = m_GlobalTreeFactory.CreateLastCycleCalculationContext(lastState, lastState.DirectionType);
                    undeterminedContextInfo.Item1.SetDetermined(newLastState);
                    continue;
                }


                // Only reads with no recorded writer at all are reported.
                yield return undeterminedContextInfo;
            }
        }

        /// <summary>
        /// Follows ActiveContext through nested disableable contexts and returns true at the first
        /// context that is not disableable (a null ActiveContext also gives true); it throws if any
        /// context on the way is undetermined.
        /// </summary>
        private bool IsNotUndetermined(ICalculationContext lastWrittenContext)
        {
            if (lastWrittenContext is IUndeterminedCalculationContext)
            {
                throw new InvalidOperationException("lastWrittenContext is not allowed to be undetermined");
            }

            IDisableableCalculationContext disableableCalculationContext = lastWrittenContext as IDisableableCalculationContext;
            if (disableableCalculationContext == null)
            {
                return true;
            }

            return IsNotUndetermined(disableableCalculationContext.ActiveContext);
        }

        public IEnumerable<Tuple<IEvtalinbleValue, ICalculationContext>> LastWrittenStates
        {
            get
            {
                // New tuples are built on each enumeration, in the dictionary's enumeration order.
                return m_LastWrittenStates.Select(t => new Tuple<IEvtalinbleValue, ICalculationContext>(t.Key, t.Value));
            }
        }
        #endregion

        #region JumpLabel stuff
        /// <summary>
        /// Example: after a label in network 5 is registered, a jump to network 5 returns Backward;
        /// a jump to network 7 before any label 7 returns Forward and gets an open state that
        /// collects writes and reads until that label is registered. A null callContext makes the
        /// dictionary lookup throw ArgumentNullException.
        /// </summary>
        public JumpLabelDirection RegisterJump(IJumpGlobalContextGroup contextGroup, IGlobalFProgramCallContext callContext)
        {
            if (contextGroup == null)
            {
                throw new ArgumentNullException("contextGroup");
            }

            if (contextGroup.GlobalContextGroupType != GlobalContextGroupType.Jump)
            {
                throw new ArgumentOutOfRangeException("contextGroup");
            }

            var jumpLabelList = GetJumpLabelListFor(callContext);

            // Only labels of the same call context are searched, and the first label with an equal
            // network identifier wins.
            var matchingJumpLabel = jumpLabelList.FirstOrDefault(t => t.Item1.GlobalContextGroupType == GlobalContextGroupType.JumpLabel && t.Item1.Get(GlobalContextGroupIdentifierType.NetworkIdentifier) == contextGroup.Get(GlobalContextGroupIdentifierType.NetworkIdentifier));
            if (matchingJumpLabel != null)
            {
                // A backward jump gets a closed copy of the label's state, so later writes and
                // reads no longer change what the jump sees.
                var jumpStateClone = ((IJumpLabelVariableReadWriteContextState)matchingJumpLabel.Item2).Clone();
                jumpStateClone.Close();
                jumpLabelList.Add(new Tuple<IGlobalContextGroup, IJumpLabelVariableWriteContextState>(contextGroup, jumpStateClone));
                return JumpLabelDirection.Backward;
            }

            jumpLabelList.Add(new Tuple<IGlobalContextGroup, IJumpLabelVariableWriteContextState>(contextGroup, m_GlobalTreeFactory.CreateJumpLabelVariableReadWriteContextState(this)));

            return JumpLabelDirection.Forward;
        }

        /// <summary>
        /// Closes the states of every registered jump in this call context whose network identifier
        /// equals the label's, and returns those jumps. Matching backward jumps, whose states are
        /// already closed, are closed again and returned as well.
        /// </summary>
        public IEnumerable<IJumpGlobalContextGroup> RegisterLabel(IGlobalContextGroup labelContextGroup, IGlobalFProgramCallContext callContext)
        {
            if (labelContextGroup == null)
            {
                throw new ArgumentNullException("labelContextGroup");
            }

            if (labelContextGroup.GlobalContextGroupType != GlobalContextGroupType.JumpLabel)
            {
                throw new ArgumentOutOfRangeException("labelContextGroup");
            }

            var jumpLabelList = GetJumpLabelListFor(callContext);

            var closeList = new List<IJumpGlobalContextGroup>();
            foreach (var jumpTuple in jumpLabelList.Where(t => IsJumpTo(t.Item1, labelContextGroup)))
            {
                jumpTuple.Item2.Close();
                closeList.Add((IJumpGlobalContextGroup)jumpTuple.Item1);
            }

            // The label is added after the search, so only later jumps to the same network see it
            // and become backward.
            jumpLabelList.Add(new Tuple<IGlobalContextGroup, IJumpLabelVariableWriteContextState>(labelContextGroup, m_GlobalTreeFactory.CreateJumpLabelVariableReadWriteContextState(this)));

            return closeList;
        }

        /// <summary>
        /// Looks up the entry by reference, not by network identifier.
        /// </summary>
        public T GetRegisteredJumpLabelCorrectionContextState<T>(IJumpGlobalContextGroup jumpLabel, IGlobalFProgramCallContext callContext) where T : class, IJumpLabelVariableWriteContextState
        {
            if (jumpLabel == null)
            {
                throw new ArgumentNullException("jumpLabel");
            }

            var jumpLabelList = GetJumpLabelListFor(callContext);


            // Single throws if the jump was never registered in this call context or was
            // registered twice; the as-cast yields null when the state is not of type T.
            var result = jumpLabelList.Single(t => object.ReferenceEquals(t.Item1, jumpLabel)).Item2 as T;
            CheckContextState(result);
            return result;
        }

        /// <summary>
        /// After this call, writes and reads are no longer forwarded to that call context's jump
        /// and label states, and a later registration starts with an empty list.
        /// </summary>
        public void UnregisterJumpLablesFor(IGlobalFProgramCallContext callContext)
        {
            if(m_JumpLabelContextStates.ContainsKey(callContext))
            {
                m_JumpLabelContextStates.Remove(callContext);
            }
            
        }

        #endregion

        /// <summary>
        /// The element stays active only if its value is accessed before GetUndeterminedReads is
        /// enumerated; the same value may be registered with several elements.
        /// </summary>
        public void RegisterPotentiallyToBeDisabled(IEvtalinbleValue evtalinbleValue, IDisableableElement disableableElement)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException("evtalinbleValue");
            }
            if (evtalinbleValue.DataBlock == null)
            {
                throw new ArgumentNullException("evtalinbleValue", "The DataBlock is null. This is def. not allowed for this context state");
            }
            if (disableableElement == null)
            {
                throw new ArgumentNullException("disableableElement");
            }

            m_DisableableElements.Add(new Tuple<IEvtalinbleValue, IDisableableElement>(evtalinbleValue, disableableElement));
        }

        public IEnumerable<Tuple<IUndeterminedCalculationContext, IEvtalinbleValue>> RegisteredUndeterminedContexts
        {
            // Exposes the live list, including contexts that are already determined.
            get { return m_UndeterminedContexts; }
        }


        #region Ref mapping
        /// <summary>
        /// Throws KeyNotFoundException if SetRealMemoryForRef was never called for an equal value.
        /// </summary>
        public IEvtalinbleValue GetRealMemoryForRef(IEvtalinbleValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return m_RealMemoryForRefParameters[value];
        }

        /// <summary>
        /// The key is unknownRefValue, the second argument, and a later call for an equal ref value
        /// replaces the mapping.
        /// </summary>
        public void SetRealMemoryForRef(IEvtalinbleValue realMemory, IEvtalinbleValue unknownRefValue)
        {
            if (realMemory == null)
            {
                throw new ArgumentNullException("realMemory");
            }
            if (unknownRefValue == null)
            {
                throw new ArgumentNullException("unknownRefValue");
            }
            m_RealMemoryForRefParameters[unknownRefValue] = realMemory;
        }
        #endregion


        /// <summary>
        /// A null here means the entry was found but its state is not of the requested type.
        /// </summary>
        private void CheckContextState<T>(T contextState) where T : class, IJumpLabelVariableWriteContextState
        {
            if (contextState == null)
            {
                throw new InvalidOperationException("Did not found the correct type of the context state");
            }
        }

        /// <summary>
        /// Called only from GetUndeterminedReads; an element registered for several values is
        /// disabled if any one of them was never accessed.
        /// </summary>
        private void DisableUnaccessedJumpLabelCorrections()
        {
            foreach (var jumpLabelInfo in m_DisableableElements)
            {
                if (IsAccessed(jumpLabelInfo.Item1) == false)
                {
                    jumpLabelInfo.Item2.Disable();
                }
            }
        }

        /// <summary>
        /// Creates and stores an empty list on first use, so even a failed lookup leaves an entry
        /// for the call context.
        /// </summary>
        private List<Tuple<IGlobalContextGroup, IJumpLabelVariableWriteContextState>> GetJumpLabelListFor(IGlobalFProgramCallContext callContext)
        {
            List<Tuple<IGlobalContextGroup, IJumpLabelVariableWriteContextState>> jumpLabelList;
            if (m_JumpLabelContextStates.TryGetValue(callContext, out jumpLabelList) == false)
            {
                jumpLabelList = new List<Tuple<IGlobalContextGroup, IJumpLabelVariableWriteContextState>>();
                m_JumpLabelContextStates.Add(callContext, jumpLabelList);
            }
            return jumpLabelList;
        }

        /// <summary>
        /// Only the group's type is checked; the label's type is not, and network identifiers are
        /// compared with ==.
        /// </summary>
        private bool IsJumpTo(IGlobalContextGroup group, IGlobalContextGroup label)
        {
            return group.GlobalContextGroupType == GlobalContextGroupType.Jump && group.Get(GlobalContextGroupIdentifierType.NetworkIdentifier) == label.Get(GlobalContextGroupIdentifierType.NetworkIdentifier);
        }

    }
}
