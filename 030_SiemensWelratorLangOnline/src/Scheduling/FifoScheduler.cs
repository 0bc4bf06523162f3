using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Siemens.Welrator.Lang.Online.Scheduling.Selectors;
using Siemens.Welrator.Lang.Online.Scheduling.Tokens;

namespace Siemens.Welrator.Lang.Online.Scheduling
{
    /// <summary>
    /// Represents the scheduler which processes the commands in fifo way.
    /// </summary>
    internal class FifoScheduler : IOnlineCommandScheduler, IOnlineCommand
    {
        /// <summary>
        /// m_queueVersion counts the posts not yet covered by a finished drain. Zero means no drain
        /// is scheduled or running.
        /// </summary>
        private const int INITIAL_VALUE = 0;
        private const int INITIAL_VALUE_PLUS_ONE = 1;
        /// <summary>
        /// If this many posts arrive without the drain resetting the counter, ResumeExecution
        /// throws. The item is already enqueued by then.
        /// </summary>
        private const int MAX_VALUE = 10000;

        private readonly IOnlineCommandScheduler m_threadPoolScheduler;
        private readonly IScheduledItemSelector m_commandSelector;
        private ConcurrentQueue<IScheduledItem> m_queue;
        /// <summary>
        /// Attached to every item posted until the next Clear. Clear cancels it and installs a
        /// fresh one.
        /// </summary>
        private OnlineCommandToken m_generationToken;
        private int m_queueVersion;


        /// <summary>
        /// Initializes an instance of <see cref="FifoScheduler"/>.
        /// </summary>
        /// <param name="threadPoolScheduler">
        /// The underlying scheduler.
        /// It's used to execute the commands.
        /// </param>
        /// <param name="commandSelector">
        /// Describes how the online commands shall be optimized.
        /// </param>
        public FifoScheduler(IOnlineCommandScheduler threadPoolScheduler, IScheduledItemSelector commandSelector)
        {
            m_threadPoolScheduler = threadPoolScheduler;
            m_commandSelector = commandSelector;
            m_queue = new ConcurrentQueue<IScheduledItem>();
            m_queueVersion = INITIAL_VALUE;
            m_generationToken = new OnlineCommandToken();
        }


        /// <summary>
        /// Resumes the execution of the queue.
        /// </summary>
        private void ResumeExecution()
        {
            // The increment is atomic, so concurrent posts each see a distinct value.
            int queueVersion = Interlocked.Increment(ref m_queueVersion);
            if (queueVersion >= MAX_VALUE)
            {
                throw new SchedulingException("The queue version exceeds the max allowed value!");
            }
            // Only the post that lifts the counter from zero schedules a drain. So at most one
            // Execute runs at a time and items are taken in order.
            if (queueVersion == INITIAL_VALUE_PLUS_ONE)
            {
                // The scheduler posts itself as the command, wrapped with SchedulerToken.None, so
                // the drain itself is never cancelled.
                m_threadPoolScheduler.Post(this, SchedulerToken.None);
            }
        }

        /// <summary>
        /// Processes the commands of the queue.
        /// </summary>
        /// <param name="token">
        /// The instance of the cancellation token to observe.
        /// </param>
        public void Execute(ICancellationToken token)
        {
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            int exitVersion;
            // The counter returns to zero only if no post arrived during the drain; otherwise the
            // queue is drained again. Example: snapshot 3, a post raises it to 4, the exchange
            // fails and the loop repeats with 4.
            do
            {
                // Snapshot the counter before draining. A post that lands after the queue looked
                // empty raises it above this value.
                exitVersion = m_queueVersion;
                ProcessTheQueue();
            }
            while (Interlocked.CompareExchange(ref m_queueVersion, INITIAL_VALUE, exitVersion) != exitVersion);
        }

        /// <summary>
        /// Processes the queue using the <see cref="m_commandSelector"/>.
        /// </summary>
        private void ProcessTheQueue()
        {
            IScheduledItem item = null;
            // The selector removes cancelled and superseded items before it returns the next one
            // to run.
            while (m_commandSelector.TrySelectNextItem(m_queue, out item))
            {
                item.Execute();
            }
        }

        /// <summary>
        /// Clears the internal queue.
        /// Each command from the old queue is cancelled.
        /// </summary>
        public void Clear()
        {
            OnlineCommandToken newGenerationToken = new OnlineCommandToken();
            // Swapping first means posts after this point get the new token, while items already
            // queued still hold the old one.
            OnlineCommandToken oldGenerationToken = Interlocked.Exchange(ref m_generationToken, newGenerationToken);
            // Cancelling the old token marks every item queued before the swap as cancelled. Each
            // is dropped with its Cancelled event when the selector reaches it.
            oldGenerationToken.Cancel();
        }

        /// <summary>
        /// Schedules the specified command using the specified token.
        /// </summary>
        /// <param name="command">
        /// The command to schedule.
        /// </param>
        /// <param name="commandToken">
        /// The cancellation token associated with the command. This argument is optional.
        /// Default value is <see cref="SchedulerToken.None"/>.
        /// </param>
        public void Post(IOnlineCommand command, ISchedulerToken commandToken)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (commandToken == null)
            {
                throw new ArgumentNullException("commandToken");
            }
            // A token that is already cancelled is rejected here rather than queued and then
            // skipped.
            if (commandToken.IsCancellationRequested)
            {
                throw new ArgumentException("Cancellation is requested before the command is posted!");
            }

            // The item captures the current generation token, so a later Clear cancels it.
            ScheduledItem item = new ScheduledItem(command, commandToken, m_generationToken);
            Post(item);
        }

        /// <summary>
        /// Schedules the specified command using the specified token.
        /// The posted command gets a callback when the value is available.
        /// </summary>
        /// <typeparam name="TResponse">
        /// The type of the command result.
        /// </typeparam>
        /// <param name="command">
        /// The command has to provide a result.
        /// </param>
        /// <param name="callback">
        /// The callback will be invoked with the result of the command i.e. online services as soon as this is available.
        /// </param>
        /// <param name="commandToken">
        /// The cancellation token associated with the command. This argument is optional.
        /// Default value is <see cref="SchedulerToken.None"/>.
        /// </param>
        public void Post<TResponse>(IOnlineCommand<TResponse> command, Action<TResponse> callback, ISchedulerToken commandToken)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (commandToken == null)
            {
                throw new ArgumentNullException("commandToken");
            }
            if (commandToken.IsCancellationRequested)
            {
                throw new ArgumentException("Cancellation is requested before the command is posted!");
            }

            ScheduledItem<TResponse> item = new ScheduledItem<TResponse>(command, callback, commandToken, m_generationToken);
            Post(item);
        }

        private void Post(IScheduledItem item)
        {
            // Enqueue before incrementing, so a drain that sees the new count also finds the item.
            m_queue.Enqueue(item);
            ResumeExecution();
        }
        
        /// <summary>
        /// Gets the type of this command. Used to optimize the command.
        /// </summary>
        /// <returns>
        /// the type.
        /// </returns>
        public Type GetCommandType()
        {
            // Lets the underlying scheduler treat the whole drain as one command type.
            return typeof(FifoScheduler);
        }
    }
}
