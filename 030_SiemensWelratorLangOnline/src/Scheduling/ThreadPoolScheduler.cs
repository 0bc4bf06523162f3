using System;
using System.Threading;
using Siemens.Welrator.Lang.Online.Scheduling.Tokens;

namespace Siemens.Welrator.Lang.Online.Scheduling
{
    /// <summary>
    /// Represents the scheduler which processes the commands using .net thread pool.
    /// </summary>
    internal class ThreadPoolScheduler : IOnlineCommandScheduler
    {
        /// <summary>
        /// Cannot be called for the thread pool scheduler.
        /// </summary>
        public void Clear()
        {
            // There is no queue here to clear, because each item is handed to the pool at once.
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Schedules the specified command using the specified token.
        /// </summary>
        /// <param name="command">
        /// The command to schedule.
        /// </param>
        /// <param name="token">
        /// The cancellation token associated with the command. This argument is optional.
        /// Default value is <see cref="SchedulerToken.None"/>.
        /// </param>
        public void Post(IOnlineCommand command, Tokens.ISchedulerToken token)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            if (token.IsCancellationRequested)
            {
                throw new ArgumentException("Cancellation is requested before the command is posted!");
            }

            // Passing SchedulerToken.None as the generation token means only the command token can
            // cancel this item.
            ScheduledItem item = new ScheduledItem(command, token, SchedulerToken.None);
            PostScheduledItem(item);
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
        /// <param name="token">
        /// The cancellation token associated with the command. This argument is optional.
        /// Default value is <see cref="SchedulerToken.None"/>.
        /// </param>
        public void Post<TResponse>(IOnlineCommand<TResponse> command, Action<TResponse> callback, Tokens.ISchedulerToken token)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            if (token.IsCancellationRequested)
            {
                throw new ArgumentException("Cancellation is requested before the command is posted!");
            }

            ScheduledItem<TResponse> item = new ScheduledItem<TResponse>(command, callback, token, SchedulerToken.None);
            PostScheduledItem(item);
        }


        private void PostScheduledItem(IScheduledItem item)
        {
            // Items run independently on pool threads, with no ordering and no skipping of
            // duplicates between them.
            ThreadPool.QueueUserWorkItem(ExecuteScheduledItem, item);
        }

        private void ExecuteScheduledItem(object scheduledItemObject)
        {
            IScheduledItem item = (IScheduledItem)scheduledItemObject;
            // An exception escaping here is unhandled on a pool thread, which ends the process
            // under .NET Framework.
            item.Execute();
        }
    }
}
