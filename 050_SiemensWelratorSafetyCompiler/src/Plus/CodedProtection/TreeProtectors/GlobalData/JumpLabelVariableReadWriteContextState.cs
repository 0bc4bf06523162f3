/*
 * Extends the write tracking for a jump label block with tracking of variables that are read
 * before any write inside the block. Reads and writes are recorded only while the state is open;
 * once Close has been called they are ignored. The query methods work only after Close. Clone
 * copies all collections into a new open instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    class JumpLabelVariableReadWriteContextState : JumpLabelVariableWriteContextState, IJumpLabelVariableReadWriteContextState
    {
        /// <summary>
        /// Uses the same comparer as the inherited dictionaries, so membership here agrees with
        /// their keys.
        /// </summary>
        private readonly HashSet<IEvtalinbleValue> m_FirstReadVariables = new HashSet<IEvtalinbleValue>(s_EvtalinbleValueWithoutType);

        public JumpLabelVariableReadWriteContextState(IVariableContextState variableContextState)
            : base(variableContextState)
        {
        }

        private JumpLabelVariableReadWriteContextState(IVariableContextState variableContextState,
            Dictionary<IEvtalinbleValue, ICalculationContext> lastWrittenStatesInJumpLabelBlock,
            Dictionary<IEvtalinbleValue, ICalculationContext> lastWrittenStatesBeforeJumpLabelBlock,
            IEnumerable<IEvtalinbleValue> firstReadVariables)
             : base(variableContextState, lastWrittenStatesInJumpLabelBlock, lastWrittenStatesBeforeJumpLabelBlock)
        {
            // Entries are copied one by one, so the clone's set is independent of the source set.
            foreach(var variable in firstReadVariables)
            {
                m_FirstReadVariables.Add(variable);
            }
        }

        public void SetRead(IEvtalinbleValue evtalinbleValue)
        {
            if(evtalinbleValue == null)
            {
                throw new ArgumentNullException(nameof(evtalinbleValue));
            }
            if (!Closed)
            {
                // The first access to a variable, read or write, records the context it had before
                // the block. Later accesses keep that first snapshot.
                if (!LastWrittenStatesBeforeJumpLabelBlock.ContainsKey(evtalinbleValue))
                {
                    LastWrittenStatesBeforeJumpLabelBlock.Add(evtalinbleValue, VariableContextState.GetLastWrittenContextOf(evtalinbleValue));
                }

                // A read counts as a first read only if the block has not yet written the
                // variable. For example, read x then write x marks x as first-read, but write x
                // then read x does not.
                if (!LastWrittenStatesInJumpLabelBlock.ContainsKey(evtalinbleValue))
                {
                    m_FirstReadVariables.Add(evtalinbleValue);
                }
            }
        }

        public void OverwriteFirstRead(IEvtalinbleValue evtalinbleValue)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException(nameof(evtalinbleValue));
            }
            if (!Closed)
            {
                // Unlike SetRead, this marks the variable as first-read even if the block has
                // already written it.
                m_FirstReadVariables.Add(evtalinbleValue);
            }
        }

        public ICalculationContext GrabLastWrittenContextInJumpLabelBlockBeforeContextBeforeJlOf(IEvtalinbleValue externalGlobal)
        {
            CheckForClosed();

            // An in-block write takes precedence over the snapshot from before the block. A
            // variable recorded in neither dictionary makes the indexer throw
            // KeyNotFoundException.
            if (!LastWrittenStatesInJumpLabelBlock.TryGetValue(externalGlobal, out var result))
            {
                result = LastWrittenStatesBeforeJumpLabelBlock[externalGlobal];
            }
            return result;
        }

        public IEnumerable<IEvtalinbleValue> GetFirstReadAndWrittenContextExcept(IEnumerable<IEvtalinbleValue> exceptContextElements)
        {
            if(exceptContextElements == null)
            {
                throw new ArgumentNullException(nameof(exceptContextElements));
            }
            CheckForClosed();

            // The result is a lazy union of first-read variables and variables written in the
            // block, minus the exceptions and without duplicates. It is evaluated against the live
            // collections each time it is enumerated.
            return m_FirstReadVariables.Concat(LastWrittenStatesInJumpLabelBlock.Keys).Except(exceptContextElements, s_EvtalinbleValueWithoutType).Distinct(s_EvtalinbleValueWithoutType);
        }

        public IEnumerable<IEvtalinbleValue> GetFirstReadContextExcept(IEnumerable<IEvtalinbleValue> exceptContextElements)
        {
            if (exceptContextElements == null)
            {
                throw new ArgumentNullException(nameof(exceptContextElements));
            }
            CheckForClosed();

            return m_FirstReadVariables.Except(exceptContextElements, s_EvtalinbleValueWithoutType).Distinct(s_EvtalinbleValueWithoutType);
        }

        /// <summary>
        /// Works only on an open state: on a closed one VariableContextState is null, and the base
        /// constructor throws ArgumentNullException.
        /// </summary>
        public IJumpLabelVariableReadWriteContextState Clone()
        {
            return new JumpLabelVariableReadWriteContextState(VariableContextState, this.LastWrittenStatesInJumpLabelBlock,
                LastWrittenStatesBeforeJumpLabelBlock, m_FirstReadVariables);
        }
    }
}
