using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using System;
using System.Diagnostics;

namespace Siemens.Welrator.Hmi.Utah.Text;

/// <summary>
///Logging class for debugging the font snapin.
/// </summary>
public class FontSnapInDebug
{
    /// <summary>
    /// Category attached to every logged exception.
    /// </summary>
    public const string Category = "FontSnapIn";

    /// <summary>
    /// Writes the string to the debug console if debug mode is active.
    /// </summary>
    /// <param name="value">The string that should be written to the console.</param>
    [Conditional("DEBUG")]
    public static void LogLine(string value)
    {
    }

    [Conditional("DEBUG")]
    public static void LogMethodCall(string methodname)
    {
    }

    /// <summary>
    /// Writes the type of the created object to the debug.
    /// </summary>
    [Conditional("DEBUG")]
    public static void LogObjectCreated(string objecttype)
    {
    }

    /// <summary>
    /// The only method that is not conditional, so exceptions are logged in release builds too.
    /// </summary>
    public static void LogException(object obj, Exception ex)
    {
        HmiDebugEx.LogException(obj, ex, Category);
    }

    /// <summary>
    /// Logs an unknown occured error.
    /// </summary>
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

    [Conditional("DEBUG")] // Debug
    public static void LogCallStack()
    {
        // Frame 0 is this method, so the loop starts at 1.
        StackTrace st = new StackTrace();

        int maxFrame = st.FrameCount;

        for (int i = 1; i < maxFrame; ++i)
        {
            StackFrame sf = st.GetFrame(i);
        }

    }
}
