/*
 * Message result for an error: the constructors forward the message and title data to
 * BreakpointResult, and Yes, No and OK all map to Cancel, so no answer to an error yields True or
 * False.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Debug.Component;
using Siemens.Welrator.Lang.DocumentsToUiChannelTransfer;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  internal class Error : BreakpointResult
  {
    public Error(IMessageCell messageCell)
      : base(messageCell)
    {
    }

    public Error(
      IFeedbackService feedbackService,
      string messageId,
      string titleId,
      object[] titleParameters = null,
      MessageCellParameters messageCellParameters = null)
      : base(feedbackService, messageId, titleId, titleParameters, messageCellParameters)
    {
    }

    /// <summary>
    /// Yes is mapped to Cancel like the other answers, so a message that offers Yes still ends the
    /// same way.
    /// </summary>
    protected override Result ProcessYes(
      IWorkingContext viewWorkingContext)
    {
      return Result.Cancel;
    }

    protected override Result ProcessNo(
      IWorkingContext viewWorkingContext)
    {
      return Result.Cancel;
    }

    protected override Result ProcessOk(
      IWorkingContext viewWorkingContext)
    {
      return Result.Cancel;
    }
  }
}
