/*
 * Records, for each variable written inside a jump label block, the context it had before the
 * block and the last context written inside it. While open, SetWrite reads the "before" context
 * from the variable context state the first time a variable is written. Close drops that
 * reference, which freezes recording and unlocks the query methods. The original state stays
 * reachable through ClosedAllowedVariableContextStateManipulation.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    class JumpLabelVariableWriteContextState : IJumpLabelVariableWriteContextState
    {
        public JumpLabelVariableWriteContextState(IVariableContextState variableContextState)
        {
            VariableContextState = variableContextState;
            // This property is set once and never cleared, so it still holds the reference after
            // Close.
            ClosedAllowedVariableContextStateManipulation = variableContextState;
            LastWrittenStatesInJumpLabelBlock =
                new Dictionary<IEvtalinbleValue, ICalculationContext>(s_EvtalinbleValueWithoutType);
            LastWrittenStatesBeforeJumpLabelBlock = new Dictionary<IEvtalinbleValue, ICalculationContext>(s_EvtalinbleValueWithoutType);
        }

        protected JumpLabelVariableWriteContextState(IVariableContextState variableContextState,
            Dictionary<IEvtalinbleValue, ICalculationContext> lastWrittenStatesInJumpLabelBlock,
            Dictionary<IEvtalinbleValue, ICalculationContext> lastWrittenStatesBeforeJumpLabelBlock)
        : this(variableContextState)
        {
            if (variableContextState == null)
            {
                throw new ArgumentNullException(nameof(variableContextState));
            }
            if (lastWrittenStatesInJumpLabelBlock == null)
            {
                throw new ArgumentNullException(nameof(lastWrittenStatesInJumpLabelBlock));
            }
            if (lastWrittenStatesBeforeJumpLabelBlock == null)
            {
                throw new ArgumentNullException(nameof(lastWrittenStatesBeforeJumpLabelBlock));
            }

            foreach (var lastWritten in lastWrittenStatesBeforeJumpLabelBlock)
            {
                LastWrittenStatesBeforeJumpLabelBlock.Add(lastWritten.Key, lastWritten.Value);
            }

            foreach (var lastWritten in lastWrittenStatesInJumpLabelBlock)
            {
                LastWrittenStatesInJumpLabelBlock.Add(lastWritten.Key, lastWritten.Value);
            }
        }

        protected IVariableContextState VariableContextState { get; private set; }
        /// <summary>
        /// A state counts as closed exactly when the reference has been cleared by Close.
        /// </summary>
        protected bool Closed => VariableContextState == null;

        protected Dictionary<IEvtalinbleValue, ICalculationContext> LastWrittenStatesInJumpLabelBlock { get; }
        protected Dictionary<IEvtalinbleValue, ICalculationContext> LastWrittenStatesBeforeJumpLabelBlock { get; }

        public void SetWrite(IEvtalinbleValue element, ICalculationContext calculationContext)
        {
            if(element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (!Closed)
            {
                // The "before" context is captured once per element, from the state as it is at
                // that element's first recorded access.
                if (!LastWrittenStatesBeforeJumpLabelBlock.ContainsKey(element))
                {
                    LastWrittenStatesBeforeJumpLabelBlock.Add(element, VariableContextState.GetLastWrittenContextOf(element));
                }

                // Each write replaces the previous in-block entry, so only the last write in the
                // block remains. A null calculationContext is stored as given.
                LastWrittenStatesInJumpLabelBlock[element] = calculationContext;

            }
        }

        public ICalculationContext GetLastWrittenContextBeforeJumpLabelOf(IEvtalinbleValue externalGlobal)
        {
            CheckForClosed();
            // Throws KeyNotFoundException for an element the block never touched.
            return LastWrittenStatesBeforeJumpLabelBlock[externalGlobal];
        }

        public ICalculationContext GetLastWrittenContextInJumpLabelBlockOf(IEvtalinbleValue externalGlobal)
        {
            CheckForClosed();
            return LastWrittenStatesInJumpLabelBlock[externalGlobal];
        }

        public void Close()
        {
            // Close can be called more than once. Afterwards SetWrite and SetRead are silently
            // ignored.
            VariableContextState = null;
        }

        public IEnumerable<IEvtalinbleValue> GetAllWrittenGlobalValuesExcept(IEnumerable<IEvtalinbleValue> exceptContextElements)
        {
            if(exceptContextElements == null)
            {
                throw new ArgumentNullException(nameof(exceptContextElements));
            }
            CheckForClosed();
            // The result is lazy and is taken over the in-block write keys only; variables that
            // were only read are not included.
            return LastWrittenStatesInJumpLabelBlock.Keys.Except(exceptContextElements, s_EvtalinbleValueWithoutType);
        }

        public IClosedAllowedVariableContextStateManipulation ClosedAllowedVariableContextStateManipulation { get; }

        /// <summary>
        /// Despite its name, this method throws when the state is still open, so every query must
        /// come after Close.
        /// </summary>
        protected void CheckForClosed()
        {
            if (!Closed)
            {
                throw new InvalidOperationException("This variable context state must be closed first");
            }
        }

        protected static readonly IEqualityComparer<IEvtalinbleValue> s_EvtalinbleValueWithoutType = ValueEqualityComparer.EvtalinbleValueWithoutType;
    }
}
