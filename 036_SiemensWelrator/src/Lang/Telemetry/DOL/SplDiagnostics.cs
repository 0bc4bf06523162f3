/*
 * Per-class diagnostics logger. Each message goes to the shared diagnostics event source at the
 * chosen level, tagged with the short name of the type argument. Both the name and the source are
 * computed once and then cached.
 */
using Siemens.Welrator.Lang.Telemetry.DOLInternal;

namespace Siemens.Welrator.Lang.Telemetry.DOL
{
	internal sealed class SplDiagnostics<TClass> : ISplDiagnostics<TClass>
	{
		private string m_TypeName;
		private ISplDiagnosticsEventSource m_EventSource;
		
		private string TypeName => m_TypeName ?? (m_TypeName = typeof(TClass).Name);
		private ISplDiagnosticsEventSource EventSource => m_EventSource ?? (m_EventSource = SplDiagnosticsEventSource.Instance);

		public void Log<T>(MessageLevel level, T data)
		{
			EventSource.Write(level, TypeName, data);
		}

		public void Info(string data, params object[] parameters)
		{
			// string.Format throws for a null template, and braces in plain text must be doubled,
			// so "{x}" with no parameters fails.
			EventSource.Write(MessageLevel.Info, TypeName, string.Format(data, parameters));
		}

		public void Warning(string data, params object[] parameters)
		{
			EventSource.Write(MessageLevel.Warning, TypeName, string.Format(data, parameters));
		}

		public void Error(string data, params object[] parameters)
		{
			EventSource.Write(MessageLevel.Error, TypeName, string.Format(data, parameters));
		}
	}
}
