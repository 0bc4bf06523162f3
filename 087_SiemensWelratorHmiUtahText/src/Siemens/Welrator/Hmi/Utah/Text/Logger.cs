using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>The log of an import where the caller gives none: its lines go to the output as errors.</summary>
	public class Logger : ILogging
	{
		public void WriteLine(string message, LogLevel level)
		{
			ErrorService.AddMessage(this, OutputChannels.File, MessageLevels.Error, message);
		}

		public void WriteLine(MultiLanguageStringData message, LogLevel level)
		{
			this.WriteLine(message?.ToString(), level);
		}
	}
}
