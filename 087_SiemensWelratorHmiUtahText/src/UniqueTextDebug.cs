/*
 * Static logging helpers under the category "TextSubsystem", shaped like the text logging helpers
 * but with their own category. Methods marked Conditional("DEBUG") vanish from call sites,
 * argument evaluation included, when the caller is compiled without DEBUG. LogException is the
 * only method kept in all builds, and it hands its exception to HmiDebugEx.LogException. The
 * formatted variants compose their message first and pass it through LogLine or LogAttentionLine.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    class UniqueTextDebug
    {
        /// <summary>
        /// Label that HmiDebugEx receives for every exception logged through this class.
        /// </summary>
        public const string Category = "TextSubsystem";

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

        public static void LogException(object obj, Exception ex)
        {
            // Not conditional, so exception reports are forwarded in release builds too.
            HmiDebugEx.LogException(obj, ex, UniqueTextDebug.Category);
        }

        #endregion

        #region Log with formatting Methods

        [Conditional("DEBUG")]
        public static void LogAttentionLine(string value)
        {
            // Two dashed separators on each side make the message stand out; each is its own
            // LogLine call.
            LogLine("------------------------------------------------------");
            LogLine("------------------------------------------------------");
            LogLine(value);
            LogLine("------------------------------------------------------");
            LogLine("------------------------------------------------------");
        }

        [Conditional("DEBUG")]
        public static void LogFormatString(string format, params object[] args)
        {
            // String.Format throws FormatException when the placeholders ask for more arguments
            // than were passed.
            LogLine(String.Format(format, args));
        }

        [Conditional("DEBUG")]
        public static void LogAttentionFormatString(string format, params object[] args)
        {
            // Formats first, then applies the dashed framing of LogAttentionLine.
            LogAttentionLine(String.Format(format, args));
        }

        [Conditional("DEBUG")]
        public static void LogUnknownError()
        {
            // Writes the framed attention block, then two plain lines after it.
            LogAttentionLine("This situation may not occur!");
            LogLine("It looks like there is a major design mistake");
            LogLine("somewhere in memory management.");
        }

        #endregion

    }
}
