/*
 * Builds the ordered list of sub-states that describe, call by call, which IBlockEvtalinble items
 * have been called, how they are called next, and through which callable. The three working maps
 * are copied into fresh dictionaries whenever a sub-state is created, and the newest sub-state
 * shares those working maps, so marks and pushes change only it. Recording stops on Dispose; after
 * that marking, pushing and moving throw, and AllStates becomes readable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class DCorrStateRecorder :IDCorrStateRecorderInternal
    {
        private Dictionary<IBlockEvtalinble, CallType> m_BlockEvtalinbleMapCurrent;
        private Dictionary<IBlockEvtalinble, CallType> m_BlockEvtalinbleMapNext;
        /// <summary>
        /// Maps each item to the callable marked Direct in the push that last included that item.
        /// </summary>
        private Dictionary<IBlockEvtalinble, ICallable> m_BlockEvtalinbleToDirectlyBlockEvtalinbleMap;
        private readonly IList<IDCorrSubState> m_SubStates;
        private bool m_Recording = true;

        public DCorrStateRecorder()
        {
            m_SubStates = new List<IDCorrSubState>();
            // The first sub-state has no instruction and empty maps: the state before any call.
            CreateSubItemState(null);
        }

        private void CreateSubItemState(IGenericInstruction genericInstruction)
        {
            // Copying leaves earlier sub-states unchanged, since each keeps references to the
            // dictionaries that were current at its creation.
            m_BlockEvtalinbleMapCurrent =
                    new Dictionary<IBlockEvtalinble, CallType>(m_BlockEvtalinbleMapCurrent ?? new Dictionary<IBlockEvtalinble, CallType>());
            m_BlockEvtalinbleMapNext =
                new Dictionary<IBlockEvtalinble, CallType>(m_BlockEvtalinbleMapNext ?? new Dictionary<IBlockEvtalinble, CallType>());
            m_BlockEvtalinbleToDirectlyBlockEvtalinbleMap =
                new Dictionary<IBlockEvtalinble, ICallable>(m_BlockEvtalinbleToDirectlyBlockEvtalinbleMap ??
                                                               new Dictionary<IBlockEvtalinble, ICallable>());

            m_SubStates.Add(new DCorrSubState(m_BlockEvtalinbleMapCurrent, m_BlockEvtalinbleMapNext, m_BlockEvtalinbleToDirectlyBlockEvtalinbleMap, genericInstruction));
        }
       
        public void MarkNextCallTypeOf(IBlockEvtalinble blockEvtalinble, CallType callType)
        {
            if(blockEvtalinble == null)
            {
                throw new ArgumentNullException("blockEvtalinble");
            }
            CheckRecording();

            // A Direct mark must be a callable because BuildDirectlyCallInstance casts the Direct
            // key to ICallable.
            if(callType==CallType.Direct && (!(blockEvtalinble is ICallable)))
            {
                throw new ArgumentException("blockEvtalinble is not a callable, but to be marked direct");
            }

            m_BlockEvtalinbleMapNext[blockEvtalinble] = callType;
        }


        private void CheckRecording()
        {
            if(!m_Recording)
            {
                throw new ObjectDisposedException("Recorder has already stopped recording!");
            }
        }

        public void PushNextCallsAsCurrent()
        {
            CheckRecording();

            // Later marks override the earlier call type of the same item; items not marked keep
            // their old type.
            foreach (var kvp in m_BlockEvtalinbleMapNext)
            {
                m_BlockEvtalinbleMapCurrent[kvp.Key] = kvp.Value;
            }
            // Must run before Clear because it reads the next map, and that map needs exactly one
            // Direct entry, since Single throws otherwise.
            BuildDirectlyCallInstance();
            m_BlockEvtalinbleMapNext.Clear();
        }

        private void BuildDirectlyCallInstance()
        {
            var directInstance = (ICallable)m_BlockEvtalinbleMapNext.Single(t => t.Value == CallType.Direct).Key;
            foreach(var kvp in m_BlockEvtalinbleMapNext)
            {
                m_BlockEvtalinbleToDirectlyBlockEvtalinbleMap[kvp.Key] = directInstance;
            }
        }

        public void MoveTo(IGenericInstruction genericInstruction)
        {
            CheckRecording();
            CreateSubItemState(genericInstruction);
        }

        public void MoveOver(IGenericInstruction genericInstruction)
        {
            if (m_SubStates.Last().GenericInstructionOfSubState != genericInstruction)
            {
                throw new FCodedProtectionException("The call sequence is incorrect.");
            }
            // Example: calls to A, whose deep references are X, then to B give s0 empty; s1 for A
            // with next A Direct and X Indirect; s2 with current A Direct, X Indirect and caller A
            // for both; s3 for B with next B Direct; s4 adding B with caller B.
            MoveTo(null);
        }

        public IEnumerable<IDCorrSubState> AllStates
        {
            get
            {
                if (m_Recording)
                {
                    // States are handed out only after Dispose, because until then the newest
                    // sub-state's maps can still change.
                    throw new FCodedProtectionException("Recorder is still recording. Can not return states yet. Call Dispose first.");
                }
                return m_SubStates.AsEnumerable();
            }
        }
        public void Dispose()
        {
            m_Recording = false;
        }
    }
}
