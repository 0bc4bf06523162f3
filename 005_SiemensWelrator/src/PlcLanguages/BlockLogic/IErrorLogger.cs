namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System.Collections.Generic;
  using Siemens.Automation.CommonServices;
  using Siemens.Welrator.PlcLanguages.PLInterface;

  /// <summary>
  /// Simple Error Logging facility.
  /// </summary>
  public interface IErrorLogger
  {
    /// <summary>
    /// The feedback context and the display strategy set here shape how every later logged error is
    /// reported.
    /// </summary>
    IFeedbackContext FeedbackContext { get; set; }

    DisplayStrategy ErrorDisplayStrategy { get; set; }

    /// <summary>
    /// Array snapshot of the error messages; EventArgs below holds every logged event as a list.
    /// </summary>
    LanguageEventArgs[] ErrorMessages { get; }

    // gets a list of all error event args logged
    IList<LanguageEventArgs> EventArgs { get; }

    /// <summary>
    /// A context used for messages that are not tied to one location; it is kept apart from
    /// FeedbackContext.
    /// </summary>
    IFeedbackContext GeneralFeedbackContext { get; set; }

    /// <summary>
    /// Service id under which messages are logged; the name is spelled as it stands.
    /// </summary>
    string ServicId { get; set; }

    /// <summary>
    /// Log an error.
    /// </summary>
    /// <param name="uid">Unique identifier.</param>
    /// <param name="blockLogicError">Error number.</param>
    /// <param name="err_args">Error arguments.</param>
    void LogError(int uid, BlockLogicError blockLogicError, params object[] err_args);

    // Logs an error with the specified message ID.
    void LogError(string messageId, params object[] err_args);

    // Logs an error with the specified message ID.
    void LogError(int uid, string messageId, params object[] err_args);

    // Logs an error with the specified error info.
    void LogError(ErrorInfo errorInfo);

    // Logs an error with the specified parameters.
    void LogError(int yy_err_num, int lineNumber, params object[] yy_err_args);

    /// <summary>
    /// Handels the error reports incremental.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Siemens.Simatic.PlcLanguages.PLInterface.LanguageEventArgs"/> instance containing the event data.</param>
    event ErrReportIncremental SetError;

    /// <summary>
    /// Called if the underlying Analyser signals an error.
    /// </summary>
    /// <param name="e">LanguageEventArgs, message to occured error</param>
    void ChildErrorReport(LanguageEventArgs e);

    /// <summary>
    /// Resets the error info list
    /// </summary>
    void Reset();

    // Adds the location navigator.
    void AddLocationNavigator(IBlock codeBlock, int netId);
  }
}
