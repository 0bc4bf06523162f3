namespace Siemens.Welrator.Safety.Interface.Common.Throttler
{
    /// <summary>
    /// Throttled updates of the offline object model.
    /// </summary>
    public interface IThrottledUpdater
    {
        /// <summary>
        /// Manipulating the offline object model or doing anything potentially time consuming on it during this procedure is a performance critical operation.
        /// The function is throttled, i.e. one call on a client autonomously performs all updates on all required offline blocks and therefore there is no risk
        /// of multiple executions.
        ///
        /// If supported, you may replace this implementation in your domain service by a time-varying implementation.
        /// However, be permanently aware to interrupt your update operation as soon as possible if it seems to be outdated due to new coming update requests.
        /// Do not waste CPU time on your clients for outdated update operations.
        /// </summary>
        void UpdateThrottled();
    }
}
