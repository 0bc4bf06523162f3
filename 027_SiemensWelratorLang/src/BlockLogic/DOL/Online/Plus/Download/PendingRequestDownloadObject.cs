/*
 * Wraps one asynchronous object download. InvokeRequest picks a placement hint from the object's
 * native-fixed flag and sends DownloadObjectCB under the given sequence number and parent rid,
 * with this object's callback. Callback records the result, the returned object and the activate
 * responses under a lock, then reports the request as finished to the manager, which can read them
 * through the properties.
 */
using Siemens.Automation.OMSPlus.Managed;
using static Siemens.Automation.OMSPlus.Managed.ClientSession;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class PendingRequestDownloadObject : PendingRequest
    {
        internal DownloadObjectCBHandler m_CallbackDelegate;
        internal Object m_ObjectPtr;
        internal ActivateResponse[] m_ResponseList;

        public DownloadObjectCBHandler CallbackDelegate
        {
            get { return m_CallbackDelegate; }
        }

        public Object ObjectPtr
        {
            get { return m_ObjectPtr; }
        }

        public ActivateResponse[] ResponseList
        {
            get { return m_ResponseList; }
        }

        public PendingRequestDownloadObject()
        {
            m_CallbackDelegate = Callback;
        }

        public Error InvokeRequest(Object downloadObject, byte sequenceNr, Rid parentRid)
        {
            // The default is end placement; an object with FlagObjectNativeFixed set goes to
            // CONST_STORAGE instead.
            PlacementHint hint = PlacementHint.PLACEMENT_END;

            if (downloadObject.FlagObjectNativeFixed)
            {
                hint = PlacementHint.CONST_STORAGE;
            }

            return m_PendingRequestManager.LoadContext.LoadConnection.ClientSession.DownloadObjectCB(
                downloadObject,
                true,
                sequenceNr,
                false,
                parentRid,
                new Aid(),
                hint,
                new Rid(),
                true,
                CallbackDelegate
                );
        }

        internal void Callback(ServiceCBData callbackData, Object objectPtr, ActivateResponse[] responseList)
        {
            lock (this)
            {
                m_RequestResult = callbackData;
                m_ObjectPtr = objectPtr;
                m_ResponseList = responseList;
                m_CallbackCalled = true;
            }
            // The manager is notified only after every field is written, so it never sees a
            // request with CallbackCalled set but with its responses missing.
            m_PendingRequestManager.FinishedPendingRequest(this);
        }
    }
}
