using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Debug.Component;
using Siemens.Welrator.Lang.DocumentsToUiChannelTransfer;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  /// <summary>
  /// Message result for a warning: acknowledging with OK or answering Yes lets the request go on,
  /// while No cancels it.
  /// </summary>
  internal class Warning : BreakpointResult
  {
    public Warning(IMessageCell messageCell)
      : base(messageCell)
    {
    }

    public Warning(
      IFeedbackService feedbackService,
      string messageId,
      string titleId,
      object[] titleParameters,
      MessageCellParameters messageCellParameters)
      : base(feedbackService, messageId, titleId, titleParameters, messageCellParameters)
    {
    }

    /// <summary>
    /// Yes confirms the warning and lets the request go on; No cancels it.
    /// </summary>
    protected override Result ProcessYes(
      IWorkingContext viewWorkingContext)
    {
      return Result.True;
    }

    protected override Result ProcessNo(
      IWorkingContext viewWorkingContext)
    {
      return Result.Cancel;
    }

    protected override Result ProcessOk(
      IWorkingContext viewWorkingContext)
    {
      // True is the only non-cancel outcome here, so dismissing the warning with OK continues the
      // operation.
      return Result.True;
    }
  }
}
