/*
 * Exposes one recorded snapshot of call information as lookups: which IBlockEvtalinble items were
 * called before, their last call type, the type they are marked with next, and the callable that
 * called them directly. The three dictionaries are kept by reference, not copied, so the
 * recorder's marks and pushes show up here while this is its newest sub-state.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class DCorrSubState:IDCorrSubState
    {
        private readonly Dictionary<IBlockEvtalinble, CallType> m_BlockEvtalinbleMapCurrent;
        private readonly Dictionary<IBlockEvtalinble, CallType> m_BlockEvtalinbleMapNext;
        private readonly Dictionary<IBlockEvtalinble, ICallable> m_BlockEvtalinbleToDirectlyBlockEvtalinbleMap;

        public DCorrSubState(Dictionary<IBlockEvtalinble, CallType> blockEvtalinbleMapCurrent, Dictionary<IBlockEvtalinble, CallType> blockEvtalinbleMapNext, Dictionary<IBlockEvtalinble, ICallable> blockEvtalinbleToDirectlyBlockEvtalinbleMap, IGenericInstruction genericInstruction)
        {
            if(blockEvtalinbleMapCurrent==null)
            {
                throw new ArgumentNullException("blockEvtalinbleMapCurrent");
            }

            if(blockEvtalinbleMapNext==null)
            {
                throw new ArgumentNullException("blockEvtalinbleMapNext");
            }

            if(blockEvtalinbleToDirectlyBlockEvtalinbleMap==null)
            {
                throw new ArgumentNullException("blockEvtalinbleToDirectlyBlockEvtalinbleMap");
            }

            m_BlockEvtalinbleMapCurrent = blockEvtalinbleMapCurrent;
            m_BlockEvtalinbleMapNext = blockEvtalinbleMapNext;
            m_BlockEvtalinbleToDirectlyBlockEvtalinbleMap = blockEvtalinbleToDirectlyBlockEvtalinbleMap;
            GenericInstructionOfSubState = genericInstruction;
        }

        public bool IsFirstCall(IBlockEvtalinble blockEvtalinble)
        {
            // An item counts as already called once a push has put it into the current map.
            return !m_BlockEvtalinbleMapCurrent.ContainsKey(blockEvtalinble);
        }

        public CallType GetLastCallTypeOf(IBlockEvtalinble blockEvtalinble)
        {
            // Throws KeyNotFoundException for an item that IsFirstCall reports as first, so check
            // IsFirstCall before.
            return m_BlockEvtalinbleMapCurrent[blockEvtalinble];
        }

        public CallType GetNextCallTypeOf(IBlockEvtalinble blockEvtalinble)
        {
            // When filled by DCorrStatePreparation, only sub-states tagged with a call instruction
            // keep a filled next map; after-call sub-states have it cleared, so the lookup there
            // throws KeyNotFoundException.
            return m_BlockEvtalinbleMapNext[blockEvtalinble];
        }

        public IEnumerable<IBlockEvtalinble> GetBlockEvtalinbles()
        {
            // Returns the live key view of the current map, not a copy.
            return m_BlockEvtalinbleMapCurrent.Keys;
        }

        public ICallable GetCallerCallableFor(IBlockEvtalinble blockEvtalinble)
        {
            // Throws KeyNotFoundException for an item that no push has included yet.
            return m_BlockEvtalinbleToDirectlyBlockEvtalinbleMap[blockEvtalinble];
        }

        public IGenericInstruction GenericInstructionOfSubState
        {
            get; private set;
        }
    }
}
