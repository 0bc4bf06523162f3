using System;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Raises <see cref="DelayedEvent"/> once a burst of <see cref="UpdateEventData"/> calls has
    /// calmed down: every update restarts the delay, and when it runs out the event is raised
    /// with the sender and arguments of the last update. The event is raised on the
    /// synchronization context that created the object (the UI thread for editor controls), or
    /// on a pool thread when there is none.
    /// </summary>
    public sealed class TimerDelayedEvent : IDisposable
    {
        /// <summary>The delay used by the parameterless constructor, in milliseconds.</summary>
        public const int DefaultDelayMilliseconds = 300;

        private readonly object m_Lock = new object();
        private readonly int m_DelayMilliseconds;
        private readonly SynchronizationContext m_Context;
        private Timer m_Timer;
        private object m_Sender;
        private EventArgs m_EventArgs;
        private bool m_Disposed;

        /// <summary>Creates the object with the default delay.</summary>
        public TimerDelayedEvent()
            : this(DefaultDelayMilliseconds)
        {
        }

        /// <summary>Creates the object with the given delay in milliseconds (at least 0).</summary>
        public TimerDelayedEvent(int delayMilliseconds)
        {
            if (delayMilliseconds < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(delayMilliseconds));
            }

            m_DelayMilliseconds = delayMilliseconds;
            m_Context = SynchronizationContext.Current;
        }

        /// <summary>Raised once after the last update's delay ran out.</summary>
        public event EventHandler DelayedEvent;

        /// <summary>The delay in milliseconds.</summary>
        public int DelayMilliseconds
        {
            get { return m_DelayMilliseconds; }
        }

        /// <summary>
        /// Keeps sender and arguments for the delayed event and restarts the delay. Ignored after
        /// <see cref="Dispose"/>.
        /// </summary>
        public void UpdateEventData(object sender, EventArgs e)
        {
            lock (m_Lock)
            {
                if (m_Disposed)
                {
                    return;
                }

                m_Sender = sender;
                m_EventArgs = e ?? EventArgs.Empty;
                if (m_Timer == null)
                {
                    m_Timer = new Timer(OnTimer, null, m_DelayMilliseconds, Timeout.Infinite);
                }
                else
                {
                    m_Timer.Change(m_DelayMilliseconds, Timeout.Infinite);
                }
            }
        }

        /// <summary>Stops the delay; a pending event is not raised any more.</summary>
        public void Dispose()
        {
            lock (m_Lock)
            {
                if (m_Disposed)
                {
                    return;
                }

                m_Disposed = true;
                if (m_Timer != null)
                {
                    m_Timer.Dispose();
                    m_Timer = null;
                }

                m_Sender = null;
                m_EventArgs = null;
                DelayedEvent = null;
            }
        }

        private void OnTimer(object state)
        {
            if (m_Context != null)
            {
                m_Context.Post(_ => Raise(), null);
            }
            else
            {
                Raise();
            }
        }

        private void Raise()
        {
            object sender;
            EventArgs e;
            EventHandler handler;
            lock (m_Lock)
            {
                if (m_Disposed)
                {
                    return;
                }

                sender = m_Sender;
                e = m_EventArgs;
                handler = DelayedEvent;
            }

            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
