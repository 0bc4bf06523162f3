// Stands in for the host framework's Siemens.Automation.Basics.Threading class ThreadFactory: the default thread
// factory. Each created thread is a started background thread that runs the configuration's work (with no
// working context: the framework's scoped contexts are not here) and signals Stopped when the work returns.
using System;
using System.Threading;

namespace Siemens.Automation.Basics.Threading
{
    public class ThreadFactory : IThreadFactory
    {
        public static IThreadFactory Create()
        {
            return new ThreadFactory();
        }

        public IThread Create(ThreadConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            return new WorkerThread(configuration);
        }

        private sealed class WorkerThread : IThread
        {
            private readonly ManualResetEvent m_Stopped = new ManualResetEvent(false);
            private readonly Thread m_Thread;

            public WorkerThread(ThreadConfiguration configuration)
            {
                m_Thread = new Thread(() =>
                {
                    try
                    {
                        configuration.Run?.Invoke(null);
                    }
                    finally
                    {
                        m_Stopped.Set();
                    }
                });
                m_Thread.IsBackground = true;
                m_Thread.Name = configuration.Name;
                m_Thread.Start();
            }

            public WaitHandle Stopped => m_Stopped;

            public void Stop()
            {
                if (!m_Stopped.WaitOne(0))
                {
                    m_Thread.Abort();
                }
            }

            public void Dispose()
            {
                Stop();
            }
        }
    }
}
