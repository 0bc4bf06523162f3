/*
 * Gathers what the scheduler needs from one working context: the transaction manager taken from
 * project persistence, the main-thread synchronizer loaded through the DLC manager, and a thread
 * factory for worker threads. The same synchronizer object must serve both as ISynchronizeInvoke
 * and as ISynchronizer, otherwise construction fails with ArgumentException. The scheduler is
 * built on first access with this container as its services, and disposing the container disposes
 * it.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Synchronizer;
using Siemens.Automation.Basics.Threading;
using Siemens.Automation.CommonServices.Transactions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    internal sealed class DIContainer : IDisposable, Scheduler.IServices
    {
        private readonly ISynchronizer m_Synchronizer;
        private readonly IThreadFactory m_ThreadFactory;
        private readonly ITransactionManager m_TransactionManager;
        private Scheduler? m_Scheduler;

        public DIContainer(IWorkingContext workingContext, IEvent applicationIdleEvent)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            ApplicationIdleEvent = applicationIdleEvent ?? throw new ArgumentNullException(nameof(applicationIdleEvent));
            m_TransactionManager = (ITransactionManager)workingContext.GetProjectPersistence();
            MainThreadSynchronizeInvoke = (ISynchronizeInvoke)workingContext.DlcManager.Load("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer", true)!;
            m_ThreadFactory = ThreadFactory.Create();
            m_Synchronizer = MainThreadSynchronizeInvoke as ISynchronizer ?? throw new ArgumentException("The provided ISynchronizeInvoke does not implement ISynchronizer.");
        }

        /// <summary>
        /// Created lazily, so Dispose on a container whose Scheduler was never read disposes
        /// nothing.
        /// </summary>
        public Scheduler Scheduler => m_Scheduler ?? (m_Scheduler = new Scheduler(this));

        public bool IsMainSynchronizerRunning => m_Synchronizer!.IsOperational;
        public bool IsTransactionActive => m_TransactionManager!.IsTransactionActive;
        public IEvent ApplicationIdleEvent { get; }

        public ISchedulerThread CreateThread(string threadName)
        {
            // Each call builds a new thread from the shared factory, named by the caller.
            return new SchedulerThread(m_ThreadFactory!, threadName);
        }

        public ISynchronizeInvoke MainThreadSynchronizeInvoke { get; }

        public void Dispose()
        {
            m_Scheduler?.Dispose();
        }
    }
}
