/*
 * Collects logging helpers under the PriSecGridsViewBase category; every method except
 * LogException is marked Conditional on DEBUG and has an empty body, so it does nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
    class PriSecGridsViewBaseDebug
	{
		public const string Category = "PriSecGridsViewBase";
        /// <summary>
        /// Calls to Conditional methods, with the evaluation of their arguments, are dropped from
        /// builds that do not define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogLine(string value)
		{
		}
        [Conditional("DEBUG")]
        public static void LogMethodCall(string methodname)
		{
		}
        [Conditional("DEBUG")]
        public static void LogObjectCreated(string objecttype)
		{
		}
		/// <summary>
		/// Always active: forwards the object and the exception to HmiDebugEx under this category.
		/// </summary>
		public static void LogException(object obj, Exception ex)
		{
			HmiDebugEx.LogException(obj, ex, Category);
		}
        [Conditional("DEBUG")]
        public static void LogUnknownError()
		{
		}
        [Conditional("DEBUG")]
        public static void LogAttentionLine(string value)
		{
		}
        [Conditional("DEBUG")]
        public static void LogFormatString(string format, params object[] args)
		{
		}
        [Conditional("DEBUG")]
        public static void LogAttentionFormatString(string format, params object[] args)
		{
		}
	}
}
