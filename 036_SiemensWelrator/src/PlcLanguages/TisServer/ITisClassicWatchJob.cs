namespace Siemens.Welrator.PlcLanguages.TisServer {

    using System;

    /// <summary>
    /// Interface to the TiS Server watch job object.
    /// Corresponds to the TiS_CClassicWatchJob c++ class.
    /// </summary>
    public interface ITisClassicWatchJob : ITisWatchJob, IDisposable, ITisJob {

        /// <summary>
        /// Gets the protokoll.
        /// </summary>
        /// <value>The protokoll.</value>
        TisJobType Protokoll { get; }

        /// <summary>
        /// Sets the protokoll.
        /// </summary>
        /// <param name="type">The protokoll.</param>
        TisResult SetProtokoll(TisJobType type);

        /// <summary>
        /// Gets the entry point.
        /// Throws not supported exception if watch job protokoll is invalid.
        /// </summary>
        /// <param name="watchPoint">The watch job.</param>
        TisResult GetEntryPoint(out ITisWatchPoint watchPoint);
    }
}
