using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;
using System;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// Appends the current online value of an operand to a hover tooltip, either at once or later
    /// through RequestUpdateTooltip when the value arrives asynchronously.
    /// </summary>
    public class OnlineValueTooltipExtender : IOnlineValueTooltipExtender
    {
        private const string c_UnknownValue = "???";
        private const string c_InProgress = "...";

        private readonly IMonitorHandler m_MonitorHandler;

        // The UId of the last segment with asynchronously updated online value. If updating is no longer required (or if 
        // the next update job only retrieves synchronous results), this value is reset.
        private int m_LastAsynchronouslyTooltipSegmentUId;

        public event EventHandler<TooltipEventArgs> RequestUpdateTooltip;
        private void OnRequestUpdateTooltip(TooltipEventArgs e)
        {
            RequestUpdateTooltip?.Invoke(this, e);
        }


        public OnlineValueTooltipExtender(IMonitorHandler monitorHandler)
        {
            if (monitorHandler == null)
            {
                throw new ArgumentNullException(nameof(monitorHandler));
            }

            m_MonitorHandler = monitorHandler;
        }

        /// <summary>
        /// Returns the tooltip unchanged when the operand cannot be monitored; otherwise appends "
        /// = value", " = ..." while an asynchronous result is pending, or " = ???" when no value is
        /// available.
        /// </summary>
        public string ExtendWithOnlineValue(string tooltipText, int uId, IOperand operand)
        {
            // Cleared first so a pending asynchronous result for an earlier hover no longer raises
            // an update once a new tooltip has been requested.
            m_LastAsynchronouslyTooltipSegmentUId = 0;

            if (m_MonitorHandler.CanMonitor(operand) && m_MonitorHandler.IsMonitorSupported(operand))
            {
                var monitorResultHandler = CreateMonitorResultHandler(tooltipText);

                // Set before monitoring starts so an asynchronous result delivered early still matches;
                // the result handler compares against this to decide whether its tooltip is still the current one.
                m_LastAsynchronouslyTooltipSegmentUId = uId;

                bool isAsynchronousMonitoring = m_MonitorHandler.Monitor(operand, uId, monitorResultHandler, out IDebugValue result);

                // Kept only when the result will arrive later.
                if (result != null || !isAsynchronousMonitoring)
                {
                    m_LastAsynchronouslyTooltipSegmentUId = 0;
                }

                // The handler for asynchronous updates is called from from a background thread.

                string debugValue;
                if (result != null)
                {
                    debugValue = GetStatusValue(result);
                }
                else if (isAsynchronousMonitoring)
                {
                    debugValue = c_InProgress;
                }
                else
                {
                    debugValue = c_UnknownValue;
                }

                return ExtendTooltip(tooltipText, debugValue);
            }
            else
            {
                return tooltipText; // do not extend
            }
        }

        private MonitorResultHandler CreateMonitorResultHandler(string tooltipText)
        {
            return delegate (object sender, int uid, IDebugValue result, JobResultArgs args)
            {
                // Atomically clears the pending UId only if it still matches this result, so
                // exactly one update is raised per request and stale results for other segments
                // are dropped.
                if (Interlocked.CompareExchange(ref m_LastAsynchronouslyTooltipSegmentUId, 0, uid) == uid)
                {
                    string debugValue = GetStatusValue(result);
                    // Raised on the background thread that delivered the result, so subscribers
                    // must marshal to the UI thread themselves.
                    OnRequestUpdateTooltip(new TooltipEventArgs(ExtendTooltip(tooltipText, debugValue)));
                }
            };
        }

        /// <summary>
        /// An invalid status yields "???" instead of whatever output string the value holds.
        /// </summary>
        private static string GetStatusValue(IDebugValue result)
        {
            string value;
            if (result.StatusValid)
            {
                value = result.OutputString;
            }
            else
            {
                value = c_UnknownValue;
            }
            return value;
        }

        private static string ExtendTooltip(string tooltipText, string debugValue)
        {
            return tooltipText + " = " + debugValue;
        }

    }

}
