/*
 * Reports an export's outcome as success, error, warning and info flags, and forwards the
 * collected messages to a feedback context.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad
{
  public interface ITextLadErrorObject
  {
    bool HasError { get; }
    bool HasWarning { get; }
    bool HasInfo { get; }
    bool Success { get; }
    void LogMessagesTo(IFeedbackContext feedbackContext);
  }
}
