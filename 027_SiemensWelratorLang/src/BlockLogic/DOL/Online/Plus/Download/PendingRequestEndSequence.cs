/*
 * Wraps the asynchronous end of a sequence. InvokeRequest passes the abort flag and this object's
 * callback to EndSequenceCB, and its return value is only the result of issuing the call. The
 * outcome arrives later in Callback, which stores it with the activate responses under a lock and
 * then informs the manager.
 */
using Siemens.Automation.OMSPlus.Managed;
using static Siemens.Automation.OMSPlus.Managed.ClientSession;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class PendingRequestEndSequence : PendingRequest
    {
        internal EndSequenceCBHandler m_CallbackDelegate;
        internal ActivateResponse[] m_ResponseList;

        public EndSequenceCBHandler CallbackDelegate
        {
            get { return m_CallbackDelegate; }
        }

        public ActivateResponse[] ResponseList
        {
            get { return m_ResponseList; }
        }

        public PendingRequestEndSequence()
        {
            m_CallbackDelegate = Callback;
        }

        public Error InvokeRequest(bool abort)
        {
            return m_PendingRequestManager.LoadContext.LoadConnection.ClientSession.EndSequenceCB(abort, CallbackDelegate);
        }

        internal void Callback(ServiceCBData callbackData, ActivateResponse[] responseList)
        {
            lock (this)
            {
                m_RequestResult = callbackData;
                m_ResponseList = responseList;
                m_CallbackCalled = true;
            }
            // Called outside the lock, after CallbackCalled is already true.
            m_PendingRequestManager.FinishedPendingRequest(this);
        }
    }
}
