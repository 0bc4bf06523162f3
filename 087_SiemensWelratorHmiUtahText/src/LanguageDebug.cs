using System;
using System.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;


namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// HmiDebug gives the possiblity to debug more easier in the hmi context.
    /// </summary>
    internal class LanguageDebug
    {
        /// <summary>
        /// Categories tag logged exceptions so each area's errors can be told apart in the shared
        /// log.
        /// </summary>
        public const string Category = "Language";

        /// <summary>
        /// Insert breakpoint into this method to stop at this place!
        /// The compiler will remove this method for every debug call!
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogLine(string value) { }

        [Conditional("DEBUG")]
        public static void LogMethodCall(string methodname) { }

        [Conditional("DEBUG")]
        public static void LogObjectCreated(string objecttype) { }

        /// <summary>
        /// Unlike the other members this one has no Conditional attribute, so exceptions are logged
        /// in release builds too.
        /// </summary>
        public static void LogException(object obj, Exception ex)
        {
            HmiDebugEx.LogException(obj, ex, Category);
        }

        [Conditional("DEBUG")]
        public static void LogUnknownError() { }

        [Conditional("DEBUG")]
        public static void LogAttentionLine(string value) { }

        [Conditional("DEBUG")]
        public static void LogFormatString(string format, params object[] args) { }

        [Conditional("DEBUG")]
        public static void LogAttentionFormatString(string format, params object[] args) { }

    }


    internal class LanguageCollectionDebug
    {
        public const string Category = "Language.Collection";

        /// <summary>
        /// Insert breakpoint into this method to stop at this place!
        /// The compiler will remove this method for every debug call!
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogLine(string value) { }

        [Conditional("DEBUG")]
        public static void LogMethodCall(string methodname) { }

        [Conditional("DEBUG")]
        public static void LogObjectCreated(string objecttype) { }

        /// <summary>
        /// Always compiled in, so collection errors are logged in every build.
        /// </summary>
        public static void LogException(object obj, Exception ex)
        {
            HmiDebugEx.LogException(obj, ex, Category);
        }

        [Conditional("DEBUG")]
        public static void LogUnknownError() { }

        [Conditional("DEBUG")]
        public static void LogAttentionLine(string value) { }

        [Conditional("DEBUG")]
        public static void LogFormatString(string format, params object[] args) { }

        [Conditional("DEBUG")]
        public static void LogAttentionFormatString(string format, params object[] args) { }

    }
}
