/*
 * Wraps a thread as a task action: Wait blocks on the thread's Stopped handle, and the first wait
 * that succeeds stops the thread and calls the shared collector's Throw.
 */
using System;
using Siemens.Automation.Basics.Threading;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    internal class TaskAction : ITaskAction, IDisposable
    {
        private readonly IThread m_Thread;
        private readonly ExceptionCollector m_ExceptionCollector;
        /// <summary>
        /// Set on the first successful Wait, so later waits skip stopping the thread and calling
        /// the collector again.
        /// </summary>
        private bool m_HasThreadStopped;

        public TaskAction(IThread thread, ExceptionCollector exceptionCollector)
        {
            m_Thread = thread ?? throw new ArgumentNullException("thread");
            m_ExceptionCollector = exceptionCollector ?? throw new ArgumentNullException("exceptionCollector");
        }

        /// <summary>
        /// Main dispose method. Never override this method without explicietly calling GC.SuppressFinalize().
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the taskaction.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Thread.Dispose();
            }
        }

        public bool Wait(TimeSpan timeout)
        {
            // On timeout WaitOne returns false, and the result is returned without stopping
            // anything.
            var result = m_Thread.Stopped.WaitOne(timeout);
            if (result && !m_HasThreadStopped)
            {
                m_HasThreadStopped = true;
                m_Thread.Stop();
                m_ExceptionCollector.Throw();
            }
            return result;
        }

        /// <summary>
        /// Waiting on this handle directly skips the stop and collector steps done in Wait.
        /// </summary>
        public System.Threading.WaitHandle Completed => m_Thread.Stopped;
    }
}
