using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using System;
using System.Diagnostics;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// This class serves a debug output channel for debug channel of the module <see cref="Font"/>.
    /// </summary>
    public class FontDebug
    {
        /// <summary>
        /// The Category to be used by Font debugging
        /// </summary>
        public const string Category = "Font";

        #region methodes to output inforamtions

        /// <summary>
        /// Writes the specified value string to the debug listener in one line
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogLine(string value)
        {
        }
        /// <summary>
        /// Writes to the debug log that a specified method in the font module has been called
        /// </summary>
        /// <param name="methodname">Name of the method</param>
        [Conditional("DEBUG")]
        public static void LogMethodCall(string methodname)
        {
        }
        /// <summary>
        /// Writes to the debug log, that a object of a specified type has been created
        /// </summary>
        /// <param name="objecttype">Name of the objecttype</param>
        [Conditional("DEBUG")]
        public static void LogObjectCreated(string objecttype)
        {
        }
        /// <summary>
        /// Writes to the debug log that there was an exception
        /// </summary>
        /// <param name="ex">Exception that happened</param>
        public static void LogException(object obj, Exception ex)
        {
            HmiDebugEx.LogException(obj, ex, Category);
        }
        /// <summary>
        /// Writes to the debug log that an undefined problem happened
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogUnknownError()
        {
        }
        /// <summary>
        /// Writes a value the debug log and marks it for attention because the impact can be temporary only
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogAttentionLine(string value)
        {
        }
        /// <summary>
        /// Writes a formatted value to the debug log
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogFormatString(string format, params object[] args)
        {
        }
        /// <summary>
        /// Writes a formatted value the debug log and marks it for attention because the impact can be temporary only
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogAttentionFormatString(string format, params object[] args)
        {
        }
        /// <summary>
        /// Walks the current call stack for the debug log
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogCallStack()
        {
            StackTrace theTrace = new StackTrace();
            int frameCount = theTrace.FrameCount;

            // Starts at frame 1 so that this method's own frame is skipped.
            for (int k = 1; k < frameCount; k++)
            {
                var frame = theTrace.GetFrame(k);
            }
        }
        #endregion methodes to output inforamtions
    }
}
