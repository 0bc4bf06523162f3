using System;

namespace Siemens.Welrator.Lang.Online.Scheduling.Tokens
{
    /// <summary>
    /// Represents the cancellation token for the online commands.
    /// </summary>
    internal class OnlineCommandToken : IUserToken, ISchedulerToken, ICancellationToken
    {
        /// <summary>
        /// Occurs when the token cancellation is handled.
        /// </summary>
        public event Action Cancelled;
        /// <summary>
        /// Occurs when the token optimization is handled.
        /// </summary>
        public event Action Optimized;

        /// <summary>
        /// Gets a value indicating whether the cancellation is triggered and requested for observation.
        /// </summary>
        /// <value>True, if the cancellation is requested by either owner or scheduler, otherwise false.</value>
        public bool IsCancellationRequested { get; private set; }


        /// <summary>
        /// Initializes an instance of <see cref="OnlineCommandToken"/>.
        /// </summary>
        public OnlineCommandToken()
        {
            IsCancellationRequested = false;
            Cancelled = null;
            Optimized = null;
        }


        /// <summary>
        /// Requests the cancellation of associated command.
        /// </summary>
        public void Cancel()
        {
            // Only sets the flag; the scheduler raises the Cancelled event later, when it skips
            // the item. The flag is never reset.
            IsCancellationRequested = true;
        }

        /// <summary>
        /// Notifies subscribers that cancellation of command has been requested.
        /// </summary>
        public void HandleCancelled()
        {
            // Also raised when only the generation token was cancelled, so IsCancellationRequested
            // may still be false here.
            Cancelled?.Invoke();
        }

        /// <summary>
        /// Notifies subscribers that the execution of command has been unnecessary.
        /// </summary>
        public void HandleOptimized()
        {
            Optimized?.Invoke();
        }
    }
}
