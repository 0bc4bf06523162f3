/*
 * Wraps one asynchronous remote delete. InvokeRequest sends DeleteObjectRemoteCB through the load
 * context's client session with this object's callback. Callback then stores the result and the
 * returned Rid under a lock before reporting the request as finished to the manager.
 */
using Siemens.Automation.OMSPlus.Managed;
using static Siemens.Automation.OMSPlus.Managed.ClientSession;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class PendingRequestDeleteObject : PendingRequest
    {
        internal DeleteObjectRemoteCBHandler m_CallbackDelegate;
        internal Rid m_Rid;

        public DeleteObjectRemoteCBHandler CallbackDelegate
        {
            get { return m_CallbackDelegate; }
        }

        public Rid Rid
        {
            get { return m_Rid; }
        }

        public PendingRequestDeleteObject()
        {
            // The delegate is created once and kept in a field, so each InvokeRequest hands the
            // session the same instance, and it stays referenced while this request lives.
            m_CallbackDelegate = Callback;
        }

        public Error InvokeRequest(uint rid, byte sequenceNr)
        {
            return m_PendingRequestManager.LoadContext.LoadConnection.ClientSession.DeleteObjectRemoteCB(new Rid(rid), sequenceNr, CallbackDelegate, true);
        }

        internal void Callback(ServiceCBData callbackData, Rid rid)
        {
            lock (this)
            {
                m_RequestResult = callbackData;
                m_Rid = rid;
                m_CallbackCalled = true;
            }
            m_PendingRequestManager.FinishedPendingRequest(this);
        }
    }
}
