using System.Collections.Generic;
using JetBrains.Annotations;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Tracing
{
    /// <summary>
    /// Tracer to measure and aggregate multiple execution times.
    /// Thread safe in the way that calls may be done from different threads.
    /// </summary>
    internal interface IActionTracer
    {
        /// <summary>
        /// Starts tracing a new action. The action should be unique.
        /// If called while tracing of the same action is active, aggregated measurements get started.
        /// </summary>
        /// <param name="action">The action to start tracing for.</param>
        /// <param name="additionalArg">An additional argument provided to the tracer.</param>
        void Start(string action, [CanBeNull] string additionalArg = null);

        /// <summary>
        /// Stops tracing a new action. If there where aggregated measurements on this action, the execution time is added.
        /// If all aggregated calls for this action stopped, the result is saved.
        /// The additional argument is replaced with the one provided on the stop call.
        /// </summary>
        /// <param name="action">The action to start tracing for.</param>
        /// <param name="additionalArg">An additional argument provided to the tracer.</param>
        void Stop(string action, [CanBeNull] string additionalArg = null);

        /// <summary>
        /// Gets all tracing results.
        /// </summary>
        /// <returns>A list of the collected action trace results.</returns>
        [NotNull]
        IEnumerable<ActionTraceResult> GetResults();
    }
}
