using System;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using IWaitHandle = DOLInternal.Tasks.IWaitHandle;

    /// <summary>
    /// Runs background tasks on at most MaxNumberOfThreads worker threads. A task with a prepare
    /// option is prepared on the UI thread first, and a finish step or exception is handled back on
    /// the UI thread.
    /// </summary>
    internal sealed class Scheduler : IScheduler, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Scheduler"/> class.
        /// </summary>
        /// <param name="services">Provider of all required services.</param>
        public Scheduler(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
            // One worker per logical processor, e.g. 8 on an eight-core machine. The property is
            // settable, and GetThread reads it each time it would create a new thread.
            MaxNumberOfThreads = GetNumberOfThreads();

            // Idle is used to flush a DeferredAsyncResult left behind when non-transactional
            // preparations had to wait for a transaction to close.
            m_Services.ApplicationIdleEvent.Event += Application_Idle;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Dispose all internal objects.
        /// </summary>
        public void Dispose()
        {
            if (m_Disposed)
            {
                return;
            }

            // Set before anything is torn down so RunTasks and RunPreparations return early and
            // queue no new work while threads are being disposed.
            m_Disposed = true;

            m_Services.ApplicationIdleEvent.Event -= Application_Idle;

            // first we cancel all tasks so that they don't do any more background work
            // the synchronous tasks (e.g. scheduled and UI-bound tasks) will be stopped at this point
            lock (m_Lock)
            {
                foreach (KeyValuePair<ITaskToken, ScheduledTask> kvp in m_ScheduledTasks)
                {
                    // Detaching from triggers first stops scheduled tasks from queueing new work
                    // items during shutdown.
                    kvp.Value.ScrapThis();
                }

                foreach (WorkItem workItem in m_WorkItems)
                {
                    workItem.Cancel();
                }
            }

            // second we stop all threads
            // the finish task queue should still work because the rest of the synchronous code will be blocked
            List<ISchedulerThread> threads;
            lock (m_Lock)
            {
                threads = new List<ISchedulerThread>(m_Threads);
            }

            foreach (ISchedulerThread thread in threads)
            {
                // Runs outside the lock because a worker finishing its item takes m_Lock in
                // RecycleThread and RunBackgroundAction.
                thread.Dispose();
            }

            // finally we can dispose all synchronous resources
            // the next line should be called after the disposing of the threads succeeded!
            lock (m_Lock)
            {
                // Only after the threads are stopped can no worker still be using these items'
                // cancellation sources and signals.
                foreach (WorkItem workItem in m_WorkItems)
                {
                    workItem.Dispose();
                }

                m_Disposer.Dispose();
            }
        }

        #endregion

        #region IScheduler

        /// <summary>
        /// Queue a task to execute it asynchronously.
        /// </summary>
        /// <param name="task">The task to execute.</param>
        /// <param name="context">An optional context object provided to the <see cref="IBackgroundTask"/>.</param>
        /// <returns>Returns a wait handle to wait for the task to complete.</returns>
        public IWaitHandle QueueTask(IBackgroundTask task, object? context = null)
        {
            WorkItem workItem = CreateWorkItem(task, context);
            QueueTask(workItem);
            // The caller's handle also drives finishing: waiting on it from the UI thread runs
            // Finish or rethrows the background exception.
            return workItem.WaitHandle;
        }

        /// <summary>
        /// Schedule a task to execute it at a scheduled trigger.
        /// </summary>
        /// <param name="trigger">The scheduler trigger object.</param>
        /// <param name="task">The task to execute.</param>
        /// <returns>Returns a token for canceling the scheduled task at a later time.</returns>
        public ITaskToken ScheduleTask(ITaskTrigger trigger, IBackgroundTask task)
        {
            ITaskToken token = new TaskToken();

            lock (m_Lock)
            {
                // The trigger is subscribed in the ScheduledTask constructor, so it may fire as
                // soon as it is created. A token is new each call, so Add never meets a duplicate
                // key.
                m_ScheduledTasks.Add(token, new ScheduledTask(trigger, task, this));
            }

            return token;
        }

        /// <summary>
        /// Cancel a previously scheduled task.
        /// </summary>
        /// <param name="token">The task token that was returned when the task was scheduled.</param>
        public void CancelTask(ITaskToken token)
        {
            lock (m_Lock)
            {
                if (m_ScheduledTasks.TryGetValue(token, out ScheduledTask? task))
                {
                    // Unsubscribe before removal so a trigger firing after cancel queues nothing.
                    // An unknown token is ignored.
                    task.ScrapThis();
                    m_ScheduledTasks.Remove(token);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers the item so Dispose can cancel it, then routes it: any nonzero prepare option
        /// goes through the UI-thread preparation queue first.
        /// </summary>
        private void QueueTask(WorkItem workItem)
        {
            lock (m_Lock)
            {
                // register workItem
                m_WorkItems.Add(workItem);

                // choose queue
                if (workItem.Task.PrepareOption != 0)
                {
                    m_PreparationQueue.Enqueue(workItem);
                }
                else
                {
                    m_BackgroundQueue.Enqueue(workItem);
                }
            }

            RunQueuedTasks();
        }

        private WorkItem CreateWorkItem(IBackgroundTask task, object? context)
        {
            return new WorkItem(task, context, m_Services.MainThreadSynchronizeInvoke);
        }

        private void RunQueuedTasks()
        {
            RunTasks();
            // Background work goes first so items needing no preparation are not held behind a
            // UI-thread round trip.
            RunPreparations();
        }

        /// <summary>
        /// scheduledInvoke is true only when called through BeginInvoke. Then it takes over the
        /// pending result so the next request can post a new invoke.
        /// </summary>
        private void RunPreparations(bool scheduledInvoke = false)
        {
            if (m_Disposed)
            {
                return;
            }

            IAsyncResult? finishedAsync = null;

            lock (m_Lock)
            {
                if (m_Services.MainThreadSynchronizeInvoke.InvokeRequired)
                {
                    // At most one preparation invoke is pending at a time. Its run drains the
                    // whole queue.
                    if (m_PrepareAsyncResult != null || m_PreparationQueue.Count == 0)
                    {
                        return;
                    }

                    // Posting to a stopped synchronizer deadlocks during shutdown, so items stay
                    // queued instead.
                    if (m_Services.IsMainSynchronizerRunning)
                    {
                        // do invoke inside the lock to make sure the message is put to the end of the queue and not somewhere in the middle
                        m_PrepareAsyncResult =
                            m_Services.MainThreadSynchronizeInvoke.BeginInvoke(new Action<bool>(RunPreparations), new object[] { true });
                    }

                    return;
                }

                if (scheduledInvoke)
                {
                    finishedAsync = m_PrepareAsyncResult;
                    m_PrepareAsyncResult = null;
                }
            }

            // Read once, so every item in this pass is judged against the same transaction state.
            bool transactionActive = m_Services.IsTransactionActive;
            List<WorkItem>? postponedQueue = null;

            while (m_PreparationQueue.TryDequeue(out WorkItem? workItem))
            {
                // Non-transactional preparations must not run inside an open transaction, so they
                // are collected and put back.
                if (transactionActive && workItem.Task.PrepareOption == PrepareOption.NonTransactional)
                {
                    postponedQueue ??= new List<WorkItem>();
                    postponedQueue.Add(workItem);
                }
                else
                {
                    // An exception from Prepare escapes this loop, and items not yet dequeued stay
                    // queued.
                    try
                    {
                        workItem.Task.Prepare(workItem.Context);
                    }
                    catch
                    {
                        lock (m_Lock)
                        {
                            // The failing item is not prepared again: it is released, so its
                            // waiters return, and the postponed items are put back.
                            m_WorkItems.Remove(workItem);
                            workItem.Dispose();
                            if (postponedQueue != null)
                            {
                                foreach (WorkItem postponedItem in postponedQueue)
                                {
                                    m_PreparationQueue.Enqueue(postponedItem);
                                }
                            }

                            if (m_PrepareAsyncResult == null && m_Services.IsMainSynchronizerRunning && !m_PreparationQueue.IsEmpty)
                            {
                                m_PrepareAsyncResult = new DeferredAsyncResult();
                            }
                        }

                        throw;
                    }

                    lock (m_Lock)
                    {
                        m_BackgroundQueue.Enqueue(workItem);
                    }
                }
            }

            if (postponedQueue != null)
            {
                // postponed queue was only instantiated if at least one item was added
                lock (m_Lock)
                {
                    // do this inside a lock to make sure that between dequeueing and enqueueing no changes are done
                    foreach (WorkItem workItem in postponedQueue)
                    {
                        m_PreparationQueue.Enqueue(workItem);
                    }

                    if (m_PrepareAsyncResult == null && m_Services.IsMainSynchronizerRunning)
                    {
                        // A placeholder marks a pending pass without posting one now.
                        // Application_Idle later turns it into a real invoke, so the retry waits
                        // for an idle UI instead of spinning.
                        m_PrepareAsyncResult = new DeferredAsyncResult();
                    }
                }
            }

            RunTasks();
            // A result cannot be disposed from inside its own invoke, so the disposer thread waits
            // until it completes.
            m_Disposer.Add(finishedAsync);
        }

        private void Application_Idle(object? sender, EventArgs e)
        {
            lock (m_Lock)
            {
                // Only a placeholder is turned into a real invoke. A real pending invoke is left
                // alone so a second one is not posted.
                if (m_PrepareAsyncResult is DeferredAsyncResult deferredAsyncResult)
                {
                    // The placeholder stays in m_PrepareAsyncResult, so a later idle event posts
                    // another invoke until a pass clears it.
                    deferredAsyncResult.SetAsyncResult(m_Services.MainThreadSynchronizeInvoke.BeginInvoke(new Action<bool>(RunPreparations), new object[] { true }));
                }
            }
        }

        private void RunTasks()
        {
            if (m_Disposed)
            {
                return;
            }

            lock (m_Lock)
            {
                while (m_BackgroundQueue.Count > 0)
                {
                    // Returns null once the pool is empty and MaxNumberOfThreads are busy. The
                    // rest stays queued until a worker is recycled.
                    ISchedulerThread? thread = GetThread();

                    if (thread == null)
                    {
                        // no background thread is available
                        break;
                    }

                    WorkItem workItem = m_BackgroundQueue.Dequeue();
                    workItem.WorkerThread = thread;

                    ISchedulerAsyncResult asyncResult = workItem.WorkerThread.BeginInvoke(new Action<WorkItem>(RunBackgroundAction), new object[] { workItem });
                    // The thread may already have run and disposed the item, in which case
                    // AssignAsyncResult disposes the result at once.
                    workItem.AssignAsyncResult(asyncResult);
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. The thread is recycled before further work is queued, so the
        /// dequeue in RunTasks can reuse it.
        /// </summary>
        private void RunBackgroundAction(WorkItem workItem)
        {
            workItem.Run();

            ISchedulerThread? oldThread = RecycleThread(workItem);

            // Items with a finish step or a failure are kept until the UI thread handles them
            // through the wait handle.
            if (workItem.Task.DoFinish || workItem.Exception != null)
            {
                // finishing required or exception occurred

                m_FinishingQueue.Enqueue(workItem);
                lock (m_Lock)
                {
                    if (m_FinishAsyncResult == null && m_Services.IsMainSynchronizerRunning)
                    {
                        // One UI invoke drains every item queued so far. Later items post a new
                        // invoke only after RunFinishActions clears this field.
                        m_FinishAsyncResult = m_Services.MainThreadSynchronizeInvoke.BeginInvoke(new Action(RunFinishActions), null);
                    }
                }
            }
            else
            {
                lock (m_Lock)
                {
                    m_WorkItems.Remove(workItem);
                    // With no finish step the item is done here, and its wait handle reports
                    // complete from now on.
                    workItem.Dispose();
                }
            }

            // This thread has just been recycled, so queued work can start at once.
            RunTasks();

            if (oldThread != null)
            {
                // A thread whose task threw is retired. It is disposed from a new thread because
                // it cannot join itself while still running this method.
                new Thread(() =>
                {
                    oldThread.Dispose();
                }).Start();
            }
        }

        private void RunFinishActions()
        {
            IAsyncResult? finishedAsync;

            lock (m_Lock)
            {
                finishedAsync = m_FinishAsyncResult;
                m_FinishAsyncResult = null;
            }

            while (m_FinishingQueue.TryDequeue(out WorkItem? workItem))
            {
                // A zero timeout on the UI thread does not block, but it still runs Finish, or
                // rethrows when HandleBackgroundException returns false, and then disposes the
                // item.
                workItem.WaitHandle.WaitOne(TimeSpan.Zero);

                lock (m_Lock)
                {
                    // Removal comes after the wait, so an exception from it leaves the item
                    // registered and the rest of the queue for a later pass.
                    m_WorkItems.Remove(workItem);
                }
            }

            // schedule asyncResult for this over to the disposer, it can't dispose itself
            m_Disposer.Add(finishedAsync);
        }

        private ISchedulerThread? RecycleThread(WorkItem workItem)
        {
            ISchedulerThread thread = workItem.WorkerThread;
            workItem.WorkerThread = null;

            lock (m_Lock)
            {
                if (workItem.Exception != null)
                {
                    // The thread is dropped from m_Threads, so a new one can be created in its
                    // place, and the caller disposes it.
                    m_Threads.Remove(thread);
                    return thread;
                }
                else
                {
                    m_ThreadPool.Enqueue(thread);
                }
            }

            return null;
        }

        private ISchedulerThread? GetThread()
        {
            lock (m_Lock)
            {
                if (m_ThreadPool.Count > 0)
                {
                    return m_ThreadPool.Dequeue();
                }

                if (m_Threads.Count < MaxNumberOfThreads)
                {
                    // Names count up from the current size, so a name can repeat after a thread
                    // was retired.
                    string threadName = $"{nameof(Scheduler)}WorkerThread{m_Threads.Count + 1}";
                    ISchedulerThread thread = m_Services.CreateThread(threadName);
                    m_Threads.Add(thread);
                    return thread;
                }
            }

            return null;
        }

        private static int GetNumberOfThreads()
        {
            return Environment.ProcessorCount;
        }
        #endregion

        #region Privates

        #region Services
        internal interface IServices
        {
            /// <summary>
            /// Gets a value indicating whether the main synchronizer is running or was already stopped.
            /// The synchronizer stops itself before the application is terminated.
            /// Invoking methods of the synchronizer during shutdown will lead to a deadlock.
            /// </summary>
            bool IsMainSynchronizerRunning { get; }

            /// <summary>
            /// While true, preparations with PrepareOption.NonTransactional are postponed.
            /// </summary>
            bool IsTransactionActive { get; }

            IEvent ApplicationIdleEvent { get; }

            ISchedulerThread CreateThread(string threadName);

            System.ComponentModel.ISynchronizeInvoke MainThreadSynchronizeInvoke { get; }

        }
        private readonly IServices m_Services;
        #endregion

        internal int MaxNumberOfThreads { get; set; }

        // used to prevent change of data by multiple threads
        private readonly object m_Lock = new object();

        // a special disposer for the synchronous AsyncWaitHandle objects
        private readonly Disposer m_Disposer = new Disposer();

        // list of threads, used for dispose operation
        private readonly IList<ISchedulerThread> m_Threads = new List<ISchedulerThread>();

        // list of work items used to check whether some tasks are still running, can only be accessed within a lock
        private readonly HashSet<WorkItem> m_WorkItems = new HashSet<WorkItem>();

        // thread pool used to reuse threads
        private readonly Queue<ISchedulerThread> m_ThreadPool = new Queue<ISchedulerThread>();

        // scheduled tasks for later retrieval cancellation, can only be accessed within a lock
        private readonly IDictionary<ITaskToken, ScheduledTask> m_ScheduledTasks = new Dictionary<ITaskToken, ScheduledTask>();

        // task queue, must be thread-safe
        private readonly ConcurrentQueue<WorkItem> m_PreparationQueue = new ConcurrentQueue<WorkItem>();

        // task queue, can only be accessed within a lock
        private readonly Queue<WorkItem> m_BackgroundQueue = new Queue<WorkItem>();

        // finishing task queue for synchronous finish actions, must be thread-safe
        private readonly ConcurrentQueue<WorkItem> m_FinishingQueue = new ConcurrentQueue<WorkItem>();

        // disposed flag
        private bool m_Disposed;

        // javascript-"deferred-like" result object, can only be accessed within a lock
        private IAsyncResult? m_PrepareAsyncResult;

        // result of the pending finish invocation, can only be accessed within a lock
        private IAsyncResult? m_FinishAsyncResult;

        #region ScheduledTask
        /// <summary>
        /// Store scheduled tasks inside this class for later cancellation.
        /// </summary>
        private sealed class ScheduledTask
        {
            private readonly Scheduler m_Scheduler;
            private readonly ITaskTrigger m_Trigger;
            private readonly IBackgroundTask m_Task;

            /// <summary>
            /// Initializes a new instance of the <see cref="ScheduledTask"/> class.
            /// </summary>
            public ScheduledTask(ITaskTrigger trigger, IBackgroundTask task, Scheduler scheduler)
            {
                m_Trigger = trigger;
                m_Task = task;
                m_Scheduler = scheduler;
                m_Trigger.RunTask += TriggerOnRunTask;
            }

            /// <summary>
            /// Cancel the scheduled task.
            /// </summary>
            public void ScrapThis()
            {
                m_Trigger.RunTask -= TriggerOnRunTask;
            }

            private void TriggerOnRunTask(object? sender, TriggerEventArgs e)
            {
                WorkItem workItem = m_Scheduler.CreateWorkItem(m_Task, e.Context);
                m_Scheduler.QueueTask(workItem);
            }
        }
        #endregion

        #region TaskToken
        private sealed class TaskToken : ITaskToken, IEquatable<ITaskToken>, IEquatable<TaskToken>
        {
            private readonly Guid m_Id = Guid.NewGuid();

            #region IEquatable

            /// <summary>
            /// Interface IEquatable.
            /// </summary>
            /// <param name="other">Object to test for equality.</param>
            /// <returns>Returns true if equal otherwise false.</returns>
            public bool Equals(ITaskToken? other)
            {
                return Equals(other as TaskToken);
            }

            /// <summary>
            /// Interface IEquatable.
            /// </summary>
            /// <param name="other">Object to test for equality.</param>
            /// <returns>Returns true if equal otherwise false.</returns>
            public bool Equals(TaskToken? other)
            {
                if (other == null)
                {
                    return false;
                }
                if (ReferenceEquals(this, other))
                {
                    return true;
                }

                return m_Id.Equals(other.m_Id);
            }

            #endregion

            /// <summary>
            /// Check if object is equal to this object.
            /// </summary>
            /// <param name="obj">The object to test for equality.</param>
            /// <returns>true if equal, otherwise false</returns>
            public override bool Equals(object? obj)
            {
                if (obj == null)
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                if (obj.GetType() != typeof(TaskToken))
                {
                    return false;
                }
                return Equals((TaskToken)obj);
            }

            public override int GetHashCode()
            {
                return m_Id.GetHashCode();
            }

            #region operator ==, !=

            public static bool operator ==(TaskToken left, TaskToken right)
            {
                return Equals(left, right);
            }

            public static bool operator !=(TaskToken left, TaskToken right)
            {
                return !Equals(left, right);
            }
            #endregion
        }
        #endregion

        #region WaitHandleImpl
        private delegate bool WaitOneDelegate(TimeSpan timeout);

        private sealed class WaitHandleProxy : IWaitHandle
        {
            private readonly WaitOneDelegate m_WaitOneCallback;

            internal WaitHandleProxy(WaitOneDelegate waitOneCallback)
            {
                m_WaitOneCallback = waitOneCallback;
            }

            public bool WaitOne(TimeSpan timeout)
            {
                return m_WaitOneCallback(timeout);
            }
        }
        #endregion

        #region WorkItem
        internal sealed class WorkItem : IDisposable
        {
            private readonly object m_Id = Guid.NewGuid();
            /// <summary>
            /// Set when the item is disposed, which means the UI-thread part is finished. Other
            /// threads wait on this.
            /// </summary>
            private readonly Signal m_MainWaitHandle = new Signal();
            /// <summary>
            /// Set after Task.Run returns or throws. The UI thread waits on this before finishing.
            /// </summary>
            private readonly Signal m_BackgroundWorkWaitHandle = new Signal();
            private readonly ISynchronizeInvoke m_SynchronizeInvoke;
            private CancellationTokenSource? m_CancellationToken;
            private bool m_Disposed;
            private ISchedulerAsyncResult? m_AsyncResult;
            public IBackgroundTask Task { get; }
            public object? Context { get; }
            public ISchedulerThread? WorkerThread { get; set; }

            public IWaitHandle WaitHandle { get; }

            public void Cancel()
            {
                lock (this)
                {
                    m_CancellationToken?.Cancel();
                }
            }

            public ExceptionDispatchInfo? Exception { get; set; }


            public WorkItem(IBackgroundTask task, object? context, ISynchronizeInvoke synchronizeInvoke)
            {
                Task = task;
                Context = context;

                m_SynchronizeInvoke = synchronizeInvoke;
                m_CancellationToken = new CancellationTokenSource();

                WaitHandle = new WaitHandleProxy(WaitOne);
            }

            public void Run()
            {
                try
                {
                    // Exceptions are captured, not thrown, so the worker survives until
                    // RecycleThread retires it. The stack trace is kept for the rethrow on the UI
                    // thread.
                    Task.Run(Context, m_CancellationToken!.Token);
                }
                catch (Exception ex)
                {
                    Exception = ExceptionDispatchInfo.Capture(ex);
                }

                m_BackgroundWorkWaitHandle.Set();
            }

            public void AssignAsyncResult(ISchedulerAsyncResult asyncResult)
            {
                lock (this)
                {
                    if (m_Disposed)
                    {
                        // The worker may have finished and disposed the item before BeginInvoke
                        // returned, so the late result is disposed at once.
                        asyncResult.Dispose();
                    }
                    else
                    {
                        m_AsyncResult = asyncResult;
                    }
                }
            }

            public void Dispose()
            {
                lock (this)
                {
                    if (!m_Disposed)
                    {
                        m_Disposed = true;

                        m_CancellationToken!.Dispose();
                        m_CancellationToken = null;

                        // Setting both signals first releases any waiter before the handles go
                        // away.
                        m_BackgroundWorkWaitHandle.Set();
                        m_MainWaitHandle.Set();

                        m_BackgroundWorkWaitHandle.Dispose();
                        m_MainWaitHandle.Dispose();

                        m_AsyncResult?.Dispose();
                    }
                }
            }

            /// <summary>
            /// Off the UI thread it only waits. On the UI thread it waits for the background work,
            /// then itself runs the exception handling and Finish once, guarded by the main signal.
            /// </summary>
            private bool WaitOne(TimeSpan timeout)
            {
                if (m_Disposed)
                {
                    return true;
                }

                if (m_SynchronizeInvoke.InvokeRequired)
                {
                    // a thread other than the main thread waits until the main thread has finished the work item
                    bool result;
                    try
                    {
                        result = m_MainWaitHandle.WaitOne(timeout);
                    }
                    catch (ObjectDisposedException)
                    {
                        // Disposal means the item has completed, so it counts as signalled, not as
                        // a timeout.
                        result = true;  // we have to know that the thread is finished, otherwise we'll never return and time out
                    }

                    return result;
                }
                else
                {
                    // the main thread waits for the background work before it runs the finish actions
                    bool workerThreadIsFinished;
                    try
                    {
                        workerThreadIsFinished = m_BackgroundWorkWaitHandle.WaitOne(timeout);
                    }
                    catch (ObjectDisposedException)
                    {
                        workerThreadIsFinished = true;  // we have to know that the thread is finished
                    }

                    if (!workerThreadIsFinished)
                    {
                        return false;
                    }

                    bool mainThreadIsFinished;
                    lock (this)
                    {
                        // Read under the lock so Finish runs once, even when several UI-thread
                        // waits overlap.
                        mainThreadIsFinished = m_Disposed || m_MainWaitHandle.WaitOne(TimeSpan.Zero);
                    }

                    if (!mainThreadIsFinished)
                    {
                        if (Exception != null && !Task.HandleBackgroundException(Context, Exception.SourceException))
                        {
                            // Rethrows on the UI thread with the original stack. The item is then
                            // not disposed and stays unfinished.
                            Exception.Throw();
                        }

                        // verify whether a synchronous continuation-task was assigned
                        // when true, the result will be evaluated on main synchronizer
                        if (Task.DoFinish)
                        {
                            Task.Finish(Context);
                        }

                        // real main wait handle is not required: signal dispose is sufficient at this point
                        Dispose();
                    }
                }

                return true;
            }

            public override int GetHashCode()
            {
                return m_Id.GetHashCode();
            }

            public override bool Equals(object? obj)
            {
                if (obj == null)
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                return obj is WorkItem workItem && m_Id.Equals(workItem.m_Id);
            }
        }
        #endregion

        #region Disposer
        /// <summary>
        /// A class only used to dispose asynchronous results of the main synchronizer and of type <see cref="Scheduler.DeferredAsyncResult"/>.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal sealed class Disposer : IDisposable
        {
            private readonly Thread m_Thread;
            private bool m_Terminate;
            private readonly Timer m_DelayTriggerTimer;
            private readonly AutoResetEvent m_RunEvent = new AutoResetEvent(false);
            private readonly ConcurrentQueue<IAsyncResult> m_Trash = new ConcurrentQueue<IAsyncResult>();

            /// <summary>
            /// Initializes a new instance of the <see cref="Disposer"/> class.
            /// </summary>
            public Disposer()
            {
                m_Thread = new Thread(WaitLoop);
                m_Thread.Start();

                // timer to observe the garbage work until all operations are finished
                m_DelayTriggerTimer = new Timer(_ => m_RunEvent.Set(), null, TimeSpan.FromSeconds(5), TimeSpan.Zero);
            }

            /// <summary>
            /// Add an <see cref="IAsyncResult"/> object to the garbage collect work.
            /// </summary>
            /// <param name="asyncResult">The object to be disposed.</param>
            public void Add(IAsyncResult? asyncResult)
            {
                if (asyncResult == null)
                {
                    return;
                }

                m_Trash.Enqueue(asyncResult);
                m_RunEvent.Set();
            }

            /// <summary>
            /// Dispose all garbage objects.
            /// </summary>
            public void Dispose()
            {
                // Results still in the queue when the loop ends are not disposed.
                m_Terminate = true;
                m_RunEvent.Set();
                m_Thread.Join();
                m_DelayTriggerTimer.Dispose();
                m_RunEvent.Dispose();
            }

            /// <summary>
            /// This thread loop runs until <see cref="Dispose"/> is called to destroy the worker thread.
            /// </summary>
            private void WaitLoop()
            {
                while (true)
                {
                    if (m_Trash.TryDequeue(out IAsyncResult? asyncResult))
                    {
                        if (asyncResult.IsCompleted)
                        {
                            (asyncResult as IDisposable)?.Dispose();
                        }
                        else
                        {
                            // re-schedule
                            m_Trash.Enqueue(asyncResult);
                        }
                    }
                    else
                    {
                        if (!m_Trash.IsEmpty)
                        {
                            // The dequeue can fail while another thread adds, so the timer is
                            // rearmed whenever items remain.
                            m_DelayTriggerTimer.Change(TimeSpan.FromSeconds(5), TimeSpan.Zero);
                        }

                        m_RunEvent.WaitOne();

                        if (m_Terminate)
                        {
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region DeferredAsyncResult
        /// <summary>
        /// The result of an BeginInvoke call to the main synchronizer.
        /// </summary>
        internal sealed class DeferredAsyncResult : IAsyncResult, IDisposable
        {
            private IAsyncResult? m_AsyncResult;

            public object? AsyncState => m_AsyncResult?.AsyncState;

            /// <summary>
            /// A placeholder has no handle of its own until SetAsyncResult. Until then IsCompleted
            /// is false, so the disposer keeps it.
            /// </summary>
            public WaitHandle AsyncWaitHandle => throw new NotSupportedException();

            public bool CompletedSynchronously => m_AsyncResult?.CompletedSynchronously ?? false;

            public bool IsCompleted => m_AsyncResult?.IsCompleted ?? false;

            public void Dispose()
            {
                (m_AsyncResult as IDisposable)?.Dispose();
            }

            public void SetAsyncResult(IAsyncResult asyncResult)
            {
                m_AsyncResult = asyncResult;
            }
        }
        #endregion

        #endregion
    }
}
