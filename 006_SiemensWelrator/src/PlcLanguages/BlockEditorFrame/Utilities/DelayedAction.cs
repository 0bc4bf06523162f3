using System;
using System.ComponentModel;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
    /// <summary>
    /// Runs an action once, a delay after the last <see cref="Trigger"/>, on the thread of the given
    /// synchronizer (directly when there is none or no invoke is required). Triggering again before the
    /// delay has passed starts the delay anew.
    /// </summary>
    public sealed class DelayedAction : IDisposable
    {
        private readonly Action m_Action;
        private readonly TimeSpan m_Delay;
        private readonly ISynchronizeInvoke m_Synchronizer;
        private Timer m_Timer;
        private bool m_Disposed;

        public DelayedAction(Action action, TimeSpan delay, ISynchronizeInvoke synchronizer)
        {
            m_Action = action ?? throw new ArgumentNullException(nameof(action));
            m_Delay = delay;
            m_Synchronizer = synchronizer;
        }

        public void Trigger()
        {
            lock (m_Action)
            {
                if (m_Disposed)
                {
                    return;
                }
                if (m_Timer == null)
                {
                    m_Timer = new Timer(Elapsed, null, m_Delay, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    m_Timer.Change(m_Delay, Timeout.InfiniteTimeSpan);
                }
            }
        }

        private void Elapsed(object state)
        {
            lock (m_Action)
            {
                if (m_Disposed)
                {
                    return;
                }
            }
            if (m_Synchronizer != null && m_Synchronizer.InvokeRequired)
            {
                m_Synchronizer.BeginInvoke(m_Action, null);
            }
            else
            {
                m_Action();
            }
        }

        public void Dispose()
        {
            lock (m_Action)
            {
                m_Disposed = true;
                m_Timer?.Dispose();
                m_Timer = null;
            }
        }
    }
}
