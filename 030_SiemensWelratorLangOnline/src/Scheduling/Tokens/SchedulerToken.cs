namespace Siemens.Welrator.Lang.Online.Scheduling.Tokens
{
    /// <summary>
    /// Represents a base implementation for scheduler token.
    /// </summary>
    internal class SchedulerToken : ISchedulerToken, ICancellationToken
    {
        /// <summary>
        /// Defines a cancellation token which is never canceled.
        /// </summary>
        public static ISchedulerToken None { get { return s_none; } }


        /// <summary>
        /// Shared singleton. The private constructor keeps None the only instance.
        /// </summary>
        private static ISchedulerToken s_none = new SchedulerToken();


        private SchedulerToken() { }


        /// <summary>
        /// Never cancelled, and its notifications do nothing.
        /// </summary>
        bool ICancellationToken.IsCancellationRequested => false;

        void ISchedulerToken.HandleCancelled() { }

        void ISchedulerToken.HandleOptimized() { }
    }
}
