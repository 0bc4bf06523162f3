using Siemens.Welrator.Lang.Online.Scheduling.Selectors;

namespace Siemens.Welrator.Lang.Online.Scheduling
{
    /// <summary>
    /// Represents a factory for online command schedulers.
    /// </summary>
    internal class SchedulerFactory : ISchedulerFactory
    {
        /// <summary>
        /// Creates first in first out scheduler.
        /// </summary>
        public IOnlineCommandScheduler CreateFirstInFirstOutScheduler()
        {
            // Each FIFO scheduler gets its own queue and its own pool scheduler. Commands posted
            // to different FIFO instances are not ordered against each other.
            IOnlineCommandScheduler threadPoolScheduler = CreateThreadPoolScheduler();
            return new FifoScheduler(threadPoolScheduler, new DuplicatedItemOptimizingSelector());
        }

        /// <summary>
        /// Creates thread pool scheduler.
        /// </summary>
        public IOnlineCommandScheduler CreateThreadPoolScheduler()
        {
            return new ThreadPoolScheduler();
        }
    }
}
