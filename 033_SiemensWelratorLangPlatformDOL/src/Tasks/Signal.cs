/*
 * A one-shot completion flag used as a wait handle. Set and Dispose are the same operation: both
 * mark it completed and, if a ManualResetEvent was ever created, set and dispose that event. The
 * event is created only when WaitOne must actually block.
 */
namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    using System;
    using System.Threading;
    using IWaitHandle = DOLInternal.Tasks.IWaitHandle;

    internal sealed class Signal : IWaitHandle, IDisposable
    {
        private bool m_IsCompleted;
        private bool m_IsDisposed;

        private readonly Lazy<ManualResetEvent> m_WaitHandle =
            new Lazy<ManualResetEvent>(() => new ManualResetEvent(false), LazyThreadSafetyMode.ExecutionAndPublication);

        private ManualResetEvent WaitHandle => m_WaitHandle.Value;

        public void Set()
        {
            Dispose();
        }

        public bool WaitOne(TimeSpan timeout)
        {
            // A zero timeout only polls the flag and never creates the event.
            if (m_IsCompleted || timeout == TimeSpan.Zero)
            {
                return m_IsCompleted;
            }

            ManualResetEvent waitHandle;
            lock (this)
            {
                // The signal was set between the first check and the lock, so the flag is already
                // true and no event is needed.
                if (m_IsDisposed)
                {
                    return m_IsCompleted;
                }

                waitHandle = WaitHandle;
            }

            bool result;
            try
            {
                result = waitHandle.WaitOne(timeout);
            }
            catch (ObjectDisposedException)
            {
                // The event was disposed while waiting, which only happens after completion was
                // recorded.
                result = m_IsCompleted;
            }

            return result;
        }

        public void Dispose()
        {
            lock (this)
            {
                if (!m_IsDisposed)
                {
                    m_IsDisposed = true;
                    m_IsCompleted = true;
                    if (m_WaitHandle.IsValueCreated)
                    {
                        m_WaitHandle.Value.Set();
                        m_WaitHandle.Value.Dispose();
                    }
                }
            }
        }
    }
}
