using System;
using System.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	public class DeviceFontSettingDebug
	{
		public const string Category = "DeviceFontSetting";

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
		/// Not Conditional, so font-setting exceptions are logged in every build.
		/// </summary>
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
