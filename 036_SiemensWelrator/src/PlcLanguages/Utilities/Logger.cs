using System;
using System.IO;
using System.Diagnostics;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Services;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  /// Provides logging capabilities using a <see cref="IFeedbackContext"/>
  /// </summary>
  public class Logger : ILogger
  {
    /// <summary>
    /// Set only by the working-context constructor. While it is null, WriteLog and FeedBack do
    /// nothing.
    /// </summary>
    private static IFeedbackContext _feedbackContext;
    /// <summary>
    /// Gates FeedBack and Log(string, CommandResult). It does not gate WriteLog, so Log(string)
    /// writes whenever a feedback context exists.
    /// </summary>
    private static bool _doLog;

    /// <summary>
    /// Empty constructor to initialize a Logger instance which will not write debug messages.
    /// </summary>
    public Logger()
    {
    }

    /// <summary>
    /// Initialize a Logger instance which provides a logging capability using a <see cref="IFeedbackContext"/>.
    /// </summary>
    /// <param name="workingContext">working context</param>
    public Logger(IWorkingContext workingContext)
    {
      // Set before the null checks, so logging stays enabled even when no feedback service is
      // found. Output still needs _feedbackContext.
      _doLog = true;

      if (workingContext == null)
      {
        return;
      }

      // The service is loaded by name. A failed lookup leaves the previous static context in place
      // rather than clearing it.
      IFeedbackService feedService = (IFeedbackService)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
      if (feedService == null)
      {
        return;
      }

      _feedbackContext = feedService.DefaultContext;
    }

    /// <see cref="ILogger.Log(string)"/>
    public void Log(string content)
    {
      WriteLog(content);
    }

    /// <see cref="ILogger.LogAndFeedback(string, string)"/>
    public void LogAndFeedback(string content, string feedBack)
    {
      LogAndFeedback(content, feedBack, MessageClass.Information);
    }
    /// <see cref="ILogger.LogAndFeedback(string, string, MessageClass)"/>
    public void LogAndFeedback(string content, string feedBack, MessageClass messageClass)
    {
      Log(content);
      FeedBack(feedBack, messageClass);
    }

    /// <see cref="ILogger.Log(string, CommandResult)"/>
    public void Log(string content, CommandResult commandResult)
    {
      if (!_doLog)
      {
        return;
      }

      // A null content becomes empty, so the result still starts with the command result, e.g. "
      // (Return Code: 'X')".
      string finalContent = content ?? string.Empty;

      // Each optional part is added only when it is non-null and its ToString() is non-empty. For
      // example: "Return Code: 'A', Exception: 'B'".
      string commandResultText = string.Format("Return Code: '{0}'", commandResult.ReturnCode) +
        ((commandResult.ReturnValue != null && !(commandResult.ReturnValue.ToString().Length.Equals(0))) ? string.Format(", Return Value: '{0}'", commandResult.ReturnValue) : string.Empty) +
        ((commandResult.Exception != null && !(commandResult.Exception.ToString().Length.Equals(0))) ? string.Format(", Exception: '{0}'", commandResult.Exception) : string.Empty) +
        ((commandResult.ReturnFeedback != null && !(commandResult.ReturnFeedback.ToString().Length.Equals(0))) ? string.Format(", ReturnFeedback: '{0}'", commandResult.ReturnFeedback) : string.Empty);

      finalContent += string.Format(" ({0})", commandResultText);

      // Passes through Log(string), so this still needs a feedback context even though _doLog was
      // checked.
      Log(finalContent);
    }

    private static void WriteLog(string content)
    {
      if (_feedbackContext == null)
      {
        return;
      }

      int processId = Process.GetCurrentProcess().Id;

      // One file per calendar day and process id. Restarts and parallel processes therefore never
      // share a file.
      string file = string.Format("TIA_ExportImportPlcData_{0:yyyyMMdd}_{1}.log", DateTime.Today, processId);
      string logFilePath = Path.Combine(Path.GetTempPath(), file);
      string logContent = string.Empty;
      // Empty or null content still appends a bare newline.
      if (!string.IsNullOrEmpty(content))
      {
        // "HH" is the 24-hour clock, so morning and evening times are distinct.
        logContent = string.Format("{0:dd.MM.yyyy HH:mm:ss.fff}: {1}", DateTime.UtcNow.ToLocalTime(), content);
      }

      // AppendAllText creates the file if missing. IO exceptions reach the caller.
      File.AppendAllText(logFilePath, logContent + Environment.NewLine);
    }

    private static void FeedBack(string feedBack, MessageClass messageClass)
    {
      if (!_doLog || _feedbackContext == null)
      {
        return;
      }

      // The two numeric ids are passed as they stand. A null item means nothing was logged and
      // nothing is flushed.
      var item = _feedbackContext.LogDirect(messageClass, 4711, 101, new MultiLanguageString(feedBack), null, false, null);
      if (item == null)
      {
        return;
      }

      // Silent display strategy: the entry is queued without forcing it in front of the user.
      item.FlushDelayed(_feedbackContext, DisplayStrategy.Silent);
    }

    /// <summary>The feedback categories (message classes) the PLC languages log under.</summary>
    public static class Categories
    {
      public const string FeedbackBlocklogic = "FeedbackBlocklogic";
    }

    /// <summary>The message codes the PLC languages log, each keyed by its own name.</summary>
    public static class MessageCodes
    {
      public const string BL_CHECK_105F = "BL_CHECK_105F";
      public const string BL_COPYPROTECTION_NO_KHP = "BL_COPYPROTECTION_NO_KHP";
      public const string BL_DATATYPE = "BL_DATATYPE";
      public const string BL_ERROR_BINDING_V1 = "BL_ERROR_BINDING_V1";
      public const string BL_INT_ERROR = "BL_INT_ERROR";
      public const string BL_LIBRARYVERSIONCONFLICT_EX = "BL_LIBRARYVERSIONCONFLICT_EX";
    }
  }
}
