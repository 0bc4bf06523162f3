/*
 * Records timed actions under a key built from the action name and optional argument: Start opens
 * a trace under the key, Stop closes it and appends its result, and GetResults returns the
 * collected results; each of the three takes the same lock.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Tracing
{
    /// <summary>
    /// Trace implementation which can record multiple start & stop pairs
    /// </summary>
    internal class ActionTracerImpl : IActionTracer
    {
        readonly IDictionary<string, ActionTrace> m_Traces =
            new Dictionary<string, ActionTrace>();

        readonly IList<ActionTraceResult> m_Results =
            new List<ActionTraceResult>();

        int m_LastId;

        readonly object m_Lock = new object();

        public void Start(string action, string additionalArg = null)
        {
            var key = GetKey(action, additionalArg);
            lock (m_Lock)
            {
                // A second Start for a key that is still open throws, so the same action and
                // argument cannot overlap.
                if (m_Traces.TryGetValue(key, out var _))
                {
                    throw new InvalidOperationException($"Action {action} is already started");
                }
                m_Traces.Add(key, new ActionTrace(m_LastId++, action, additionalArg));
            }
        }

        public void Stop(string action, string additionalArg = null)
        {
            var key = GetKey(action, additionalArg);
            lock (m_Lock)
            {
                // A Stop without a matching open Start is ignored.
                if (m_Traces.TryGetValue(key, out var trace))
                {
                    m_Results.Add(trace.End());
                    m_Traces.Remove(key);
                }
            }
        }

        public IEnumerable<ActionTraceResult> GetResults()
        {
            lock (m_Lock)
            {
                // reset Id
                m_LastId = 0;
                return m_Results;
            }
        }

        private static string GetKey(string action, string additionalArg)
        {
            // For example, action MakeSingleItem with argument FB1 gives the key
            // "MakeSingleItem_FB1", and a null argument gives just "MakeSingleItem".
            return additionalArg != null ? $"{action}_{additionalArg}" : action;
        }
    }
}
