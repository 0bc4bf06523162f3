/*
 * Static logging helpers for the text snap-in. Every method except LogException carries
 * Conditional("DEBUG"), so calls to them are dropped from builds without the DEBUG symbol, and
 * their bodies are empty in any case.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Debug logging helpers for the text snap-in.
    /// </summary>
    internal class TextSnapInDebug
    {
        /// <summary>
        /// Category name passed along with each exception that LogException forwards.
        /// </summary>
        public const string Category = "TextSnapIn";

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
        /// Not conditional, so exceptions are forwarded to HmiDebugEx in every build configuration.
        /// </summary>
        public static void LogException(object obj, Exception ex)
        {
            HmiDebugEx.LogException(obj, ex, Category);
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

        [Conditional("DEBUG")]
        public static void LogUnknownError()
        {
        }
    }
}
