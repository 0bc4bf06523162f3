/*
 * Wraps a DCorrStateRecorder and a cursor over the sub-states it records, so callers first fill
 * the recording and then step through it. Record hands out the recorder; once that recorder is
 * disposed, MoveToBeginning, MoveTo and MoveOver position the cursor, and the IDCorrSubState
 * members forward to the sub-state under the cursor after checking that one is set. Reset starts a
 * fresh recorder and clears the cursor.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class DCorrState:IDCorrState
    {
        private IDCorrStateRecorderInternal m_Recorder = new DCorrStateRecorder();
        private IDCorrSubState m_CurrentSubState;

        public void MoveToBeginning()
        {
            // The first sub-state is the one the recorder creates in its constructor, before any
            // call is recorded. AllStates throws while the recorder is still recording.
            m_CurrentSubState = m_Recorder.AllStates.First();
        }

        public void MoveTo(IGenericInstruction genericInstruction)
        {
            // Selects the sub-state created for this call instruction, which holds the state just
            // before the call; Single throws unless exactly one sub-state carries the instruction.
            m_CurrentSubState = m_Recorder.AllStates.Single(x => x.GenericInstructionOfSubState == genericInstruction);
        }

        public void MoveOver(IGenericInstruction genericInstruction)
        {
            // Skips to the instruction's sub-state and takes the one after it, which the recorder
            // created when moving over that call and which holds the state after the call.
            // ElementAt throws if the instruction was never recorded.
            m_CurrentSubState = m_Recorder.AllStates.SkipWhile(x => x.GenericInstructionOfSubState != genericInstruction).ElementAt(1);
        }

        public IDCorrSubState GetCurrentSubstate()
        {
            return m_CurrentSubState;
        }

        public IDCorrStateRecorder Record()
        {
            // Returns the same recorder until Reset; once it has been disposed, marking on it
            // throws ObjectDisposedException, so Reset must come before recording again.
            return m_Recorder;
        }

        public void Reset()
        {
            m_Recorder = new DCorrStateRecorder();
            m_CurrentSubState = null;
        }

        #region IDCorrSubState

        public bool IsFirstCall(IBlockEvtalinble blockEvtalinble)
        {
            CheckCurrentSubState();
            return m_CurrentSubState.IsFirstCall(blockEvtalinble);
        }

        public CallType GetLastCallTypeOf(IBlockEvtalinble blockEvtalinble)
        {
            CheckCurrentSubState();
            return m_CurrentSubState.GetLastCallTypeOf(blockEvtalinble);
        }

        public CallType GetNextCallTypeOf(IBlockEvtalinble blockEvtalinble)
        {
            CheckCurrentSubState();
            return m_CurrentSubState.GetNextCallTypeOf(blockEvtalinble);
        }

        public IEnumerable<IBlockEvtalinble> GetBlockEvtalinbles()
        {
            CheckCurrentSubState();
            return m_CurrentSubState.GetBlockEvtalinbles();
        }

        public ICallable GetCallerCallableFor(IBlockEvtalinble blockEvtalinble)
        {
            CheckCurrentSubState();
            return m_CurrentSubState.GetCallerCallableFor(blockEvtalinble);
        }

        public IGenericInstruction GenericInstructionOfSubState
        {
            get
            {
                CheckCurrentSubState();
                return m_CurrentSubState.GenericInstructionOfSubState;
            }
        }

        #endregion

        private void CheckCurrentSubState()
        {
            if(m_CurrentSubState==null)
            {
                throw new FCodedProtectionException("No state is currently assigned. Make a recording, and move to Beginning before starting.");
            }
        }


        public void Dispose()
        {
            if (m_Recorder != null)
            {
                m_Recorder.Dispose();
            }
            m_Recorder = null;
        }
    }
}
