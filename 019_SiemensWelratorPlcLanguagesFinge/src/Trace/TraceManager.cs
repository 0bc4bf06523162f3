using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Trace
{
	internal static class TraceManager
	{
		public static ITraceInfrastructure CreateTracer(string nameOfTracer)
		{
			// Always returns null, so callers get no tracer from here and must treat the result as
			// possibly null.
			return null;
		}

		private class Tracer : ITraceInfrastructure
		{
			/// <summary>
			/// The prefix is stored as given; SpecificTracer turns a blank prefix into no prefix at
			/// all.
			/// </summary>
			public Tracer(string prefix = "")
			{
				m_Prefix = prefix;
			}

            /// <summary>
            /// This member encapsulates the output and access to the log
            /// </summary>
            public ITrace TraceDebug
            {
                get
                {
                    // Debug tracing is created with no appenders, so every debug message is
                    // dropped.
                    return m_DebugLog ?? (m_DebugLog = new TraceAppender());
                }
            }

            /// <summary>
            /// This member encapsulates the output and access to the log
            /// </summary>
            public ITrace TraceInfo
            {
                get
                {
                    // Each level's appender is created on first access and then reused; the lazy
                    // creation is not thread-safe, so two first calls at once can build two
                    // instances.
                    return m_InfoLog ?? (m_InfoLog = new TraceAppender
                                           { new SpecificTracer(MessageLevel.Information, m_Prefix)});
                }
            }
            
            /// <summary>
            /// This member encapsulates the output and access to the log
            /// </summary>
            public ITrace TraceWarning
            {
                get
                {
                    return m_WarningLog ?? (m_WarningLog = new TraceAppender
                                              { new SpecificTracer(MessageLevel.Warning, m_Prefix) });
                }
            }

            /// <summary>
            /// This member encapsulates the output and access to the log
            /// </summary>
            public ITrace TraceError
            {
                get
                {
                    return m_ErrorLog ?? (m_ErrorLog = new TraceAppender
                                             { new SpecificTracer(MessageLevel.Error, m_Prefix) });
                }
            }

            /// <summary>
            /// Shared by every Tracer; all levels write to this one diagnostics event source.
            /// </summary>
            private static readonly ISplDiagnosticsEventSource s_Log = SplDiagnosticsProvider.DiagnosticsEvents;

			private readonly string m_Prefix;

            private TraceAppender m_DebugLog;
            private TraceAppender m_InfoLog;
            private TraceAppender m_WarningLog;
            private TraceAppender m_ErrorLog;
            
            public string ObjectTraceId
            {
                // No per-object id is traced, so the coordinators' messages start with an empty
                // string.
                get { return string.Empty; }
            }
            
            /// <summary>
            /// This class encapsulates the output of a single trace level.
            /// This class is needed to realize the function cascade of ITrace.
            /// </summary>
            private class TraceAppender : ITrace, System.Collections.IEnumerable
            {
                readonly List<ITrace> m_TraceAppenders = new List<ITrace>();

                public void Add(ITrace appender)
                {
                    m_TraceAppenders.Add(appender);
                }

                /// <summary>
                /// Forwards the message to every appender in the order they were added; an empty
                /// list makes this a no-op.
                /// </summary>
                public void Trace(string sourceMethod, string message)
                {
                    foreach (ITrace appender in m_TraceAppenders)
                    {
                        appender.Trace(sourceMethod, message);
                    }
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return m_TraceAppenders.GetEnumerator();
                }
            }

            /// <summary>
            /// This class represents the bridge to the tracing framework.
            /// </summary>
            private class SpecificTracer : ITrace
            {
                public SpecificTracer(MessageLevel logLevel, string prefix)
                {
                    m_LogLevel = logLevel;
                    // A prefix "Plc" becomes "Plc:", so the source reads "Plc:Method"; null or
                    // whitespace gives just "Method".
                    m_TracePrefix = string.IsNullOrWhiteSpace(prefix) ? string.Empty : prefix + ":";
                }

                void ITrace.Trace(string sourceMethod, string message)
                {
                    s_Log.Write(m_LogLevel, m_TracePrefix + sourceMethod, message);
                }

                private readonly MessageLevel m_LogLevel;
                readonly string m_TracePrefix;
			}
		}
	}
}
