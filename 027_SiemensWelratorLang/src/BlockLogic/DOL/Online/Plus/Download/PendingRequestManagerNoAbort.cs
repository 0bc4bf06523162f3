using System.Threading;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Manager variant that never cancels outstanding requests; AbortPendingRequests just waits for
    /// them to finish.
    /// </summary>
    internal class PendingRequestManagerNoAbort : PendingRequestManager
    {
        public PendingRequestManagerNoAbort(IPlusLoadContext loadContext)
        {
            m_LoadContext = loadContext;
            // Starts signalled because no request is pending yet, so an early wait returns at
            // once.
            m_FinishedSignal = new ManualResetEvent(true);
            m_PendingRequestCounter = 0;
            m_LastError = null;
        }

        /// <summary>
        /// Waits until all pending requests have been finished and calculates the ErrorCode
        /// </summary>
        public override Error AbortPendingRequests(bool showError)
        {
            //Wait until all pending requests are finished
            m_FinishedSignal.WaitOne();

            // CompareExchange with identical values is an atomic read of the last error written by
            // a callback thread.
            if (Interlocked.CompareExchange(ref m_LastError, null, null) != null)
            {
                // The dialog and the report are shown only on request; the error code is returned
                // either way.
                if (showError)
                {
                    lock (this)
                    {
                        m_LoadContext.OmsErrorHandling.ShowError(m_LastError.Result.Result, m_LastError.Result.ResponseExtension,true);
                        m_LoadContext.OmsErrorHandling.ShowErrorReport(m_LastError.Result.ResponseExtension, m_LoadContext.WorkingContext,
                            m_LoadContext.LoadConnection.OfflineTarget);
                    }
                }

                return m_LastError.Result.Result;
            }

            // A default Error means every request finished without a recorded error.
            return new Error();
        }
        /// <summary>
        /// Waits until all pending requests have been finished and calculates the ErrorCode
        /// </summary>
        public override Error AbortPendingRequests()
        {
          return  AbortPendingRequests(false);
        }
       
    }
}
