using System.Diagnostics;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>
	/// Writes trace messages as far as a trace switch lets them through.
	/// </summary>
	public static class UtahTrace
	{
		/// <summary>Writes the message where the switch is set to its level or higher.</summary>
		public static void WriteLine(string message, TraceLevel level, TraceSwitch traceSwitch)
		{
			if (traceSwitch != null && traceSwitch.Level >= level)
			{
				Trace.WriteLine(message, traceSwitch.DisplayName);
			}
		}
	}
}
