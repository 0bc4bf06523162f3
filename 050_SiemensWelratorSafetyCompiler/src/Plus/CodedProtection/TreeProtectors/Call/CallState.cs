/*
 * Holds the state used while protecting the calls of one instruction block: the current block, the
 * coded callables it calls, a call-number map per IBlockEvtalinble, the IsFob flag and an owned
 * DCorrState. Setting CurrentBlock recomputes the called instances, GetCallNumber numbers a call
 * among the block's calls to the same callable, and Reset clears all of this between blocks,
 * including the DCorrState recording. The object also serves as its own IInstanceBState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class CallState:ICallState, IInstanceBState
    {
        /// <summary>
        /// Filled only through SetCurrentCallNumberFor; GetCurrentCallNumberFor throws
        /// KeyNotFoundException for a key not set since the last Reset.
        /// </summary>
        private readonly Dictionary<IBlockEvtalinble, int> m_CurrentCallNumberMap = new Dictionary<IBlockEvtalinble, int>();
        private readonly IDCorrState m_DCorrState = new DCorrState();

        private IInstructionBlock m_CurrentBlock;

        public IInstanceBState InstanceBState
        {
            get { return this; }
        }

        public IGenericInstruction CurrentCall { get; set; }

        public IEnumerable<ICallable> CurrentCalledInstances { get; private set; }

        public bool HasCurrentCall
        {
            get { return CurrentCall != null; }
        }

        public void Reset()
        {
            CurrentBlock = null;
            m_CurrentCallNumberMap.Clear();
            m_DCorrState.Reset();
            IsFob = false;
        }

        public IInstructionBlock CurrentBlock
        {
            get { return m_CurrentBlock; }
            set
            {
                // The list is rebuilt only when a different, non-null block is assigned, so
                // assigning null, as Reset does, keeps the previous list. It holds each coded
                // callable called in the block once, in order of its first call.
                if(!ReferenceEquals(m_CurrentBlock,value) && value!=null)
                {
                    CurrentCalledInstances = value
                        .OfType<IGenericInstruction>()
                        .Where(x => x.IsCall &&
                                    x.CallParameter.Value.HasCallable &&
                                    x.CallParameter.Value.Callable.IsCoded)
                        .Select(x => x.CallParameter.Value.Callable)
                        .Distinct()
                        .ToList();
                }
                m_CurrentBlock = value;
            }
        }
        public bool IsFob { get; set; }

        public IDCorrState DCorrState
        {
            get { return m_DCorrState; }
        }

        public int GetCallNumber(IGenericInstruction genericInstruction)
        {
            // The number counts the later calls in the block that target the same callable:
            // matching calls are reversed and indexed, only the given instruction keeps its index,
            // and Max picks it. Example: calls A1, A2, A3 to one instance reverse to A3, A2, A1,
            // so A1 gets 2 and A3 gets 0. CurrentBlock must be set first.
            var callNumber = CurrentBlock.OfType<IGenericInstruction>()
                                .Where(x => x.IsCall && x.CallParameter.Value.HasCallable && x.CallParameter.Value.Callable.Equals(genericInstruction.CallParameter.Value.Callable))
                                .Reverse()
                                .Select((x, i) => ReferenceEquals(x, genericInstruction) ? i : int.MinValue)
                                .Max();
            // MinValue survives Max only when the instruction itself is not among the block's
            // matching calls.
            if (callNumber == int.MinValue)
            {
                throw new FCodedProtectionException(string.Format("call-generic to instance '{0}' not found on current block '{1}'.",
                    genericInstruction.CallParameter.Value.Callable.InstanceName,
                    CurrentBlock.Name));
            }
            return callNumber;
        }

        public void SetCurrentCallNumberFor(IBlockEvtalinble blockEvtalinble, int callNumber)
        {
            m_CurrentCallNumberMap[blockEvtalinble] = callNumber;
        }

        public int GetCurrentCallNumberFor(IBlockEvtalinble blockEvtalinble)
        {
            return m_CurrentCallNumberMap[blockEvtalinble];
        }

        public void Dispose()
        {
            if (m_DCorrState != null)
            {
                m_DCorrState.Dispose();
            }
            m_CurrentBlock = null;
        }
    }
}
