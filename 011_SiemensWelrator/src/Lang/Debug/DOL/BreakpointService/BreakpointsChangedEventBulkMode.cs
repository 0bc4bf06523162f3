/*
 * Batches breakpoint-change notifications while any cookie from GetCookie is undisposed, and
 * forwards them directly otherwise. Cookies nest through a counter. Breakpoints reported in the
 * meantime are gathered in a set, so duplicates collapse. A report with a different change type
 * first sends the gathered batch, so each event carries one change type. Disposing the last cookie
 * sends whatever is left.
 */
using System;
using System.Linq;
using System.Threading;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal class BreakpointsChangedEventBulkMode
    {
        private readonly BreakpointListChangeEventHandler m_InvokeEvent;
        private readonly System.Collections.Generic.HashSet<IBreakPoint> m_BreakPoints = new System.Collections.Generic.HashSet<IBreakPoint>();

        private int m_CookieCounter;
        private ChangeType m_ChangeType;

        private bool IsBulkModeActive { get { return m_CookieCounter > 0; } }

        public BreakpointsChangedEventBulkMode(BreakpointListChangeEventHandler invokeEvent)
        {
            m_InvokeEvent = invokeEvent;
        }

        public IDisposable GetCookie()
        {
            Interlocked.Increment(ref m_CookieCounter);
            return OnDispose.Invoke(DisposeCookie);
        }

        public void HandleChangedEvent(IBreakPoint[] breakpoints, ChangeType changeType)
        {
            if (IsBulkModeActive)
            {
                // Example inside a cookie: Added [a, b], Added [b, c], Removed [a] sends Added {a,
                // b, c} here, then holds Removed {a} until the last cookie is disposed.
                if (m_BreakPoints.Count != 0 && changeType != m_ChangeType)
                {
                    FlushCache();
                }

                m_BreakPoints.AddRange(breakpoints);
                m_ChangeType = changeType;
            }
            else
            {
                InvokeEvent(breakpoints, changeType);
            }
        }

        private void DisposeCookie()
        {
            var result = Interlocked.Decrement(ref m_CookieCounter);
            // Only the dispose that brings the counter to zero flushes, while inner cookies just
            // decrement.
            if (result == 0 && m_BreakPoints.Count > 0)
            {
                FlushCache();
            }
        }

        private void FlushCache()
        {
            InvokeEvent(m_BreakPoints.ToArray(), m_ChangeType);
            m_BreakPoints.Clear();
        }

        private void InvokeEvent(IBreakPoint[] breakpoints, ChangeType changeType)
        {
            m_InvokeEvent?.Invoke(breakpoints, changeType);
        }
    }
}
