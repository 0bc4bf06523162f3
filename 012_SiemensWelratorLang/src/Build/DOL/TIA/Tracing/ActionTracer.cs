/*
 * Static entry point for make tracing that forwards to one in-memory tracer, created only when the
 * build action tracing feature toggle is on; when it is off, Start, Stop and Trace do nothing and
 * GetResults yields an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.SharedServices;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Tracing
{
    /// <summary>
    /// Record the time spent in different steps of make/compile.
    /// Results are stored in memory.
    /// </summary>
    internal static class ActionTracer
    {
        static IActionTracer s_Tracer;
        static bool s_FeatureToggleChecked;
        static IActionTracer Tracer
        {
            get
            {
                // The toggle is read once; after a disabled check the flag stops further reads
                // until Reset.
                if (s_Tracer == null && !s_FeatureToggleChecked)
                {
                    if (FeatureToggles.FeatureBuildActionTracing.IsFeatureEnabled())
                    {
                        s_Tracer = new ActionTracerImpl();
                    }
                    s_FeatureToggleChecked = true;
                }
                return s_Tracer;
            }
        }
        public static IDisposable Trace(string action, string additionalArg = null)
        {
            Start(action, additionalArg);
            // The returned object calls Stop with the same action and argument on dispose, so a
            // using block pairs the two calls.
            return PlcLanguages.Utilities.OnDispose.Invoke(() => Stop(action, additionalArg));
        }

        public static void Start(string action, string additionalArg = null)
        {
            Tracer?.Start(action, additionalArg);
        }

        public static void Stop(string action, string additionalArg = null)
        {
            Tracer?.Stop(action, additionalArg);
        }
        public static IEnumerable<ActionTraceResult> GetResults()
        {
            return Tracer?.GetResults() ?? Enumerable.Empty<ActionTraceResult>();
        }

        public static void Reset()
        {
            // Drops the tracer and its results; the next access checks the toggle again.
            s_Tracer = null;
            s_FeatureToggleChecked = false;
        }
    }
}
