using System;
using System.Threading;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class PendingRequestManager : IDisposable
    {
        // members for sync.
        internal IPlusLoadContext m_LoadContext;
        internal int m_PendingRequestCounter;
        internal System.Threading.ManualResetEvent m_FinishedSignal;
        internal PendingRequest m_LastError;

        /// <summary>
        /// Returns the load context.
        /// </summary>
        public IPlusLoadContext LoadContext { get { return m_LoadContext; } }

        public bool Succeeded
        {
            get
            {
                // Are there any pending requests?

                // request still pending or never supplied by result handler? -> fail
                if (Interlocked.CompareExchange(ref m_PendingRequestCounter, 0, 0) != 0)
                    return false;

                // result handler supplied an error?
                if (Interlocked.CompareExchange(ref m_LastError, null, null) != null)
                {
                    // The lock keeps this read from overlapping a failure being recorded in
                    // FinishedPendingRequest.
                    lock (this)
                        return m_LastError.Result.Result.Succeeded;
                }

                // request and error free -> succeed
                return true;
            }
        }


        /// <summary>
        /// Leaves the event and load context unset; members that use them cannot be called on this
        /// instance as is.
        /// </summary>
        internal PendingRequestManager() { }

        public PendingRequestManager(IPlusLoadContext loadContext)
        {
            m_LoadContext = loadContext;
            // Starts signaled so that a wait with no registered request returns at once;
            // CreatePendingRequest resets it for the first request.
            m_FinishedSignal = new ManualResetEvent(true);
            m_PendingRequestCounter = 0;
            m_LastError = null;

            // A timeout of zero is passed for this timeout type on the load session before any
            // request is sent.
            loadContext.LoadConnection.ClientSession.SetTimeOut(0, ServiceTimeoutType.OMS_RUBBERJIT_TIMEOUT);
        }

        /// <summary>
        /// Prepares the PendingRequestManager for the next wait.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// If there are still pending Request.</exception>
        public void Reset()
        {
            lock (this)
            {
                // Resetting with requests still outstanding would lose their completions, so it is
                // refused.
                if (Interlocked.CompareExchange(ref m_PendingRequestCounter, 0, 0) != 0)
                    throw new InvalidOperationException("PendingRequestManager.Reset(): There are still requests pending!");
                m_FinishedSignal.Set();
                Interlocked.Exchange(ref m_PendingRequestCounter, 0);
                Interlocked.Exchange(ref m_LastError, null);
            }
        }

        /// <summary>
        /// Creates a request and registers it at this manager.
        /// </summary>
        /// <typeparam name="T">Class of the request to create.</typeparam>
        /// <returns>The request object or null, if an error occurs.
        /// The error is stored in the manager.</returns>
        public T CreatePendingRequest<T>() where T : PendingRequest, new()
        {
            T request = default(T);
            lock (this)
            {
                // Once a failure is recorded no further requests are registered, and the caller
                // receives null.
                if (Interlocked.CompareExchange(ref m_LastError, null, null) == null)
                {
                    T newobject = new T();
                    newobject.m_PendingRequestManager = this;
                    request = newobject;
                    Interlocked.Increment(ref m_PendingRequestCounter);
                    // Each new request clears the signal; FinishedPendingRequest sets it again
                    // when the count reaches zero or a request fails.
                    m_FinishedSignal.Reset();
                }
            }
            return request;
        }

        /// <summary>
        /// Waits until all requests are finished or until an error occured.
        /// If there is no pending request no wait will occour but
        /// the error flag is returned!
        /// </summary>
        /// <param name="timeout">Time to wait in ms.</param>
        /// <returns>True if all requests are finished. False on some timeout.</returns>
        public bool WaitForPendingRequests(int timeout)
        {
            // The signal is set both when all requests finish and on the first failure, so the
            // recorded error is checked after the wait.
            bool b = m_FinishedSignal.WaitOne(timeout);
            // error that occurs while we are waiting opens a message box
            if (Interlocked.CompareExchange(ref m_LastError, null, null) != null)
            {
                lock (this)
                {
                    m_LoadContext.OmsErrorHandling.ShowError(m_LastError.Result.Result, m_LastError.Result.ResponseExtension, true, null);
                    m_LoadContext.OmsErrorHandling.ShowErrorReport(m_LastError.Result.ResponseExtension, m_LoadContext.WorkingContext, m_LoadContext.LoadConnection.OfflineTarget);
                }
                // After a failure the outstanding requests are aborted on the device so they do
                // not keep running.
                AbortPendingRequests(false);
                // Returns true when an error was recorded even though requests may still have been
                // outstanding; Succeeded then reports the failure.
                return true;
            }
            else
                return b;
        }

        public virtual Siemens.Automation.OMSPlus.Managed.Error AbortPendingRequests()
        {
            Siemens.Automation.OMSPlus.Managed.Error result = SendAbortCommand();
            // Waiters are released even when sending the abort fails.
            m_FinishedSignal.Set();
            return result;
        }

        public virtual Siemens.Automation.OMSPlus.Managed.Error AbortPendingRequests(bool showError)
        {
            return AbortPendingRequests();
        }

        /// <summary>
        /// Call this method to notice the manager about the finished request.
        /// Only to be called by PendingRequest.
        /// </summary>
        /// <param name="pendingRequest">
        /// Pointer to the pending request.</param>
        public void FinishedPendingRequest(PendingRequest pendingRequest)
        {
            lock (this)
            {
                // The count is decremented for failed requests too, so a failure does not leave it
                // permanently above zero.
                Interlocked.Decrement(ref m_PendingRequestCounter);
                if (pendingRequest.Result.Result.Failed)
                {
                    // The first error is taken. Ignore all other errors.
                    // Exchange is an atomar operation.
                    if (Interlocked.CompareExchange(ref m_LastError, null, null) != null)
                        return;
                    Interlocked.Exchange(ref m_LastError, pendingRequest);
                    // The event may already be disposed when a late completion arrives, so Set is
                    // only called on an open handle.
                    if (m_FinishedSignal.SafeWaitHandle.IsClosed == false)
                        m_FinishedSignal.Set();
                }
                else if (m_FinishedSignal.SafeWaitHandle.IsClosed == false
                    && Interlocked.CompareExchange(ref m_PendingRequestCounter, 0, 0) == 0)
                {
                    // So make sure the event is signaled.
                    m_FinishedSignal.Set();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_FinishedSignal.Dispose();
            }
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private Siemens.Automation.OMSPlus.Managed.Error SendAbortCommand()
        {
            Siemens.Automation.OMSPlus.Managed.Error result = new Siemens.Automation.OMSPlus.Managed.Error();
            // Returned unchanged when the connection service or the second connection cannot be
            // obtained.
            result.CompleteCode = -102L;

            IConnectionService connService = this.LoadContext.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.ConnectionService") as IConnectionService;
            if (connService == null) return result;
            // The abort is sent through a separate online connection because the load session
            // itself is busy with the pending requests.
            Automation.OnlineAccess.OnlineInterface.IOMSConnection conn = 
                connService.TryConnectToOnline(this.LoadContext.LoadConnection.OnlineTarget, "OMS", OnlineConnectionModes.None, null, default(Automation.OnlineAccess.OnlineInterface.OmsSessionType))
                as Automation.OnlineAccess.OnlineInterface.IOMSConnection;
            if (conn == null) return result;

            result = this.LoadContext.LoadConnection.ClientSession.AbortPendingRequests(conn.ClientSession);
            // The extra connection is only for the abort and is closed right after it.
            connService.CloseConnection(conn);

            if (result.Failed)
                this.LoadContext.OmsErrorHandling.ShowError(result, null, true, null);

            return result;
        }
    }
}
