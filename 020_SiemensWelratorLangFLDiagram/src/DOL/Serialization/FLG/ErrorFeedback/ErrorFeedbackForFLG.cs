/*
 * Wraps an IErrorFeedback so that it can be handed out through both FLG feedback interfaces. The
 * constructor rejects null, but the public setter lets the wrapped instance be replaced later.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using System;

#nullable disable
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ErrorFeedback
{
  internal class ErrorFeedbackForFLG : IErrorFeedbackForFLG, IErrorFeedbackForFLDProvider
  {
    public IErrorFeedback ErrorFeedback { get; set; }

    public ErrorFeedbackForFLG(IErrorFeedback errorFeedback)
    {
      if (errorFeedback == null)
        throw new ArgumentNullException(nameof (errorFeedback));
      this.ErrorFeedback = errorFeedback;
    }
  }
}
