/*
 * Static logging helpers for the text code, tagged with the category "Text". Every method except
 * LogException carries Conditional("DEBUG"). Calls to those methods, together with their argument
 * expressions such as string.Format, are therefore dropped from callers compiled without DEBUG.
 * LogException has no such attribute and always forwards to HmiDebugEx.LogException. The
 * formatting helpers build their text and route it through LogLine.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    class TextDebug
    {
        /// <summary>
        /// Passed to HmiDebugEx.LogException to label exceptions logged through this class.
        /// </summary>
        public const string Category = "Text";

        #region LogLine Methods

        [Conditional("DEBUG")]
        public static void LogLine(string value)
        {
        }

        #endregion

        #region LogMethod Methods

        [Conditional("DEBUG")]
        public static void LogMethodCall(string methodname)
        {
        }

        #endregion

        #region LogObjectCreated Methods

        [Conditional("DEBUG")]
        public static void LogObjectCreated(string objecttype)
        {
        }

        #endregion

        #region LogException Methods

        /// <summary>
        /// Runs in every build, passing the object and exception on unchanged with the Text
        /// category.
        /// </summary>
        public static void LogException(object obj, Exception ex)
        {
            HmiDebugEx.LogException(obj, ex, TextDebug.Category);
        }

        #endregion

        #region Log with formatting Methods

        [Conditional("DEBUG")]
        public static void LogAttentionLine(string value)
        {
            // The message is framed by two dashed lines above and two below, each sent as a
            // separate LogLine call.
            LogLine("------------------------------------------------------");
            LogLine("------------------------------------------------------");
            LogLine(value);
            LogLine("------------------------------------------------------");
            LogLine("------------------------------------------------------");
        }

        [Conditional("DEBUG")]
        public static void LogFormatString(string format, params object[] args)
        {
            // Formats with the current culture. A format string that refers to more arguments than
            // given throws FormatException, but only in DEBUG builds where the call exists.
            LogLine(string.Format(format, args));
        }

        [Conditional("DEBUG")]
        public static void LogAttentionFormatString(string format, params object[] args)
        {
            // Formats first, then hands the result to LogAttentionLine for the dashed framing.
            LogAttentionLine(string.Format(format, args));
        }

        [Conditional("DEBUG")]
        public static void LogUnknownError()
        {
            // Emits the framed attention block first, followed by two plain lines.
            LogAttentionLine("This situation may not occur!");
            LogLine("It looks like there is a major design mistake");
            LogLine("somewhere in memory management.");
        }

        #endregion

    }
}
