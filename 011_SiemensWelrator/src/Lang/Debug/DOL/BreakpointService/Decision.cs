/*
 * Message result for a question with three possible answers: the constructors only forward the
 * feedback service, message and title data to BreakpointResult, and the three overrides turn the
 * answer into a Result. Yes maps to True, No to False and OK to Cancel.
 */
using System;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Debug.Component;
using Siemens.Welrator.Lang.DocumentsToUiChannelTransfer;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  internal class Decision : BreakpointResult
  {
    public Decision(IMessageCell messageCell)
      : base(messageCell)
    {
    }

    public Decision(
      IFeedbackService feedbackService,
      string messageId,
      string titleId,
      object[] titleParameters = null,
      MessageCellParameters messageCellParameters = null)
      : base(feedbackService, messageId, titleId, titleParameters, messageCellParameters)
    {
    }

    public Decision(
      IFeedbackService feedbackService,
      string messageId,
      string titleId,
      object[] titleParameters,
      MessageCellParameters messageCellParameters,
      string serviceId,
      Assembly titleResourceAssembly,
      Type titleResourceType,
      MultiLanguageString title)
      : base(feedbackService, messageId, titleId, titleParameters, messageCellParameters, serviceId, titleResourceAssembly, titleResourceType, title)
    {
    }

    protected override Result ProcessYes(
      IWorkingContext viewWorkingContext)
    {
      return Result.True;
    }

    protected override Result ProcessNo(
      IWorkingContext viewWorkingContext)
    {
      return Result.False;
    }

    /// <summary>
    /// OK returns Cancel rather than True, so acknowledging the message with OK does not count as
    /// answering Yes.
    /// </summary>
    protected override Result ProcessOk(
      IWorkingContext viewWorkingContext)
    {
      return Result.Cancel;
    }
  }
}
