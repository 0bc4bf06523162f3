using System;
using System.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// OnlineLanguageDebug gives the possiblity to debug more easier in the hmi context.
	/// </summary>
	public class OnlineLanguageDebug
	{
		public const string Category = "OnlineLanguage";

		/// <summary>
		/// Insert breakpoint into this method to stop at this place!
		/// The compiler will remove this method for every debug call!
		/// </summary>
		[Conditional("DEBUG")]
		public static void LogLine(string value) {}

		[Conditional("DEBUG")]
		public static void LogMethodCall(string methodname) {}

		[Conditional("DEBUG")]
		public static void LogObjectCreated(string objecttype) {}

		/// <summary>
		/// This one is Conditional, so online-language exceptions are logged only in DEBUG builds,
		/// and the call and its argument evaluation vanish elsewhere.
		/// </summary>
		[Conditional("DEBUG")]
		public static void LogException(object obj, Exception ex)
		{
            HmiDebugEx.LogException(obj, ex, Category);
		}

		[Conditional("DEBUG")]
		public static void LogUnknownError() {}

		[Conditional("DEBUG")]
		public static void LogAttentionLine(string value) {}

		[Conditional("DEBUG")]
		public static void LogFormatString(string format, params object[] args) {}

		[Conditional("DEBUG")]
		public static void LogAttentionFormatString(string format, params object[] args) {}

	}
}
