/*
 * Runs delegates one at a time, in arrival order, on one dedicated thread. BeginInvoke wraps the
 * delegate and its arguments in a ThreadWorkItem, queues it and wakes the loop. The loop executes
 * each item and disposes it, which completes its wait handle. Abort ends the loop after the
 * current item. Dispose also disposes items still queued, so their waiters are released although
 * those delegates never run.
 */
using Siemens.Automation.Basics.Threading;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    using System;
    using System.Collections.Concurrent;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using IWaitHandle = DOLInternal.Tasks.IWaitHandle;

    [ExcludeFromCodeCoverage]
    internal sealed class SchedulerThread : ISchedulerThread, IDisposable
    {
        private readonly IThread m_Thread;
        private bool m_Abort;

        private readonly ConcurrentQueue<ThreadWorkItem> m_MessageQueue = new ConcurrentQueue<ThreadWorkItem>();
        private AutoResetEvent? m_RunEvent = new AutoResetEvent(false);

        /// <summary>
        /// Stays -1 until the message loop starts, so InvokeRequired is true for every caller
        /// before then.
        /// </summary>
        private int m_ThreadId = -1;
        private readonly object m_ThreadLock = new object();

        public SchedulerThread(IThreadFactory threadFactory, string threadName)
        {
            ThreadConfiguration configuration = new ThreadConfiguration
            {
                Name = threadName,
                Run = MessageLoop
            };

            IThread? result = threadFactory.Create(configuration);
            m_Thread = result!;
        }

        public bool InvokeRequired => m_ThreadId != Environment.CurrentManagedThreadId;

        public ISchedulerAsyncResult? BeginInvoke(Delegate method, object[]? args)
        {
            lock (m_ThreadLock)
            {
                if (m_Abort)
                {
                    // After Abort no work is accepted, and the caller receives null instead of a
                    // result.
                    return null;
                }

                // Null args pass through, and DynamicInvoke accepts null for a method without
                // parameters.
                ThreadWorkItem result = new ThreadWorkItem(method, args!);

                m_MessageQueue.Enqueue(result);
                // The auto-reset event releases one WaitOne; if the loop is busy, the event stays
                // set so its next wait returns at once.
                m_RunEvent?.Set();

                return result;
            }
        }

        public void Abort()
        {
            lock (m_ThreadLock)
            {
                if (m_Abort)
                {
                    return;
                }

                m_Abort = true;
                m_RunEvent?.Set();
            }
        }

        private void MessageLoop(object _)
        {
            m_ThreadId = Environment.CurrentManagedThreadId;
            while (!m_Abort)
            {
                if (m_MessageQueue.TryDequeue(out ThreadWorkItem? task))
                {
                    // An item taken after Abort is not run, but disposing it still completes its
                    // signal for any waiter.
                    if (m_Abort)
                    {
                        task.Dispose();
                        break;
                    }

                    try
                    {
                        task.Execute();
                    }
                    finally
                    {
                        task.Dispose();
                    }
                }
                else
                {
                    m_RunEvent?.WaitOne();
                }
            }
        }

        public void Dispose()
        {
            lock (m_ThreadLock)
            {
                if (!m_Abort)
                {
                    Abort();
                }

                // Disposing queued items sets their signals, so anyone waiting on a never-run item
                // returns.
                foreach (ThreadWorkItem workItem in m_MessageQueue)
                {
                    workItem.Dispose();
                }

                (m_Thread as IDisposable)?.Dispose();
                m_RunEvent?.Dispose();
                m_RunEvent = null;
            }
        }

        internal sealed class ThreadWorkItem : ISchedulerAsyncResult
        {
            private readonly Delegate m_Action;
            private readonly object[] m_Args;
            private readonly Signal m_Signal;

            public ThreadWorkItem(Delegate action, object[] args)
            {
                m_Action = action;
                m_Args = args;
                m_Signal = new Signal();
            }

            public IWaitHandle WaitHandle => m_Signal;

            public void Execute()
            {
                try
                {
                    // Exceptions thrown by the delegate arrive wrapped in
                    // TargetInvocationException. The finally block completes the signal either
                    // way, and the loop's own finally then disposes the item.
                    m_Action.DynamicInvoke(m_Args);
                }
                finally
                {
                    m_Signal.Set();
                }
            }

            public void Dispose()
            {
                m_Signal.Dispose();
            }
        }
    }
}
