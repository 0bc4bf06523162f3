/*
 * Wraps the asynchronous end of a transaction. InvokeRequest passes commit or rollback and this
 * object's callback to EndTransactionCB. Callback then stores the result and the reported commit
 * flag under a lock and informs the manager that the request is finished.
 */
using Siemens.Automation.OMSPlus.Managed;
using static Siemens.Automation.OMSPlus.Managed.ClientSession;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class PendingRequestEndTransaction : PendingRequest
    {
        internal EndTransactionCBHandler m_CallbackDelegate;
        internal bool m_isCommit;

        public EndTransactionCBHandler CallbackDelegate
        {
            get { return m_CallbackDelegate; }
        }

        public bool IsCommit
        {
            get { return m_isCommit; }
        }

        public PendingRequestEndTransaction()
        {
            m_CallbackDelegate = Callback;
        }

        public Error InvokeRequest(bool commit)
        {
            return m_PendingRequestManager.LoadContext.LoadConnection.ClientSession.EndTransactionCB(commit, CallbackDelegate);
        }

        internal void Callback(ServiceCBData callbackData, bool isCommit)
        {
            lock (this)
            {
                m_RequestResult = callbackData;
                // IsCommit reflects the flag the callback reports, not the argument that was
                // passed to InvokeRequest.
                m_isCommit = isCommit;
                m_CallbackCalled = true;
            }
            m_PendingRequestManager.FinishedPendingRequest(this);
        }
    }
}
