using System;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>Logs the exceptions of the language and text snap-ins (category "LanguageSnapin").</summary>
	internal static class LanguageSnapinDebug
	{
		public const string Category = "LanguageSnapin";

		public static void LogException(object sender, Exception exception)
		{
			HmiDebugEx.LogException(sender, exception, Category);
		}
	}
}
