using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>Logs the exceptions of the HMI parts to the log file, with the area (category) they come from.</summary>
	public static class HmiDebugEx
	{
		public static void LogException(object sender, Exception exception)
		{
			ErrorService.AddMessageToLogFile(sender, exception);
		}

		public static void LogException(object sender, Exception exception, string category)
		{
			ErrorService.AddMessage(sender, OutputChannels.File, category, MessageLevels.Error, exception?.Message, null, exception);
		}
	}
}
