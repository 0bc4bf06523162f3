/*
 * Base for feedback objects that log into a feedback context. Subclasses implement logging into a
 * given context, and the working-context overload fetches the default context from the feedback
 * service and delegates to it. SetTitle lets subclasses change the context title for the length of
 * a using block.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities {
  using System;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

  public abstract class Feedback : IFeedback {
    public abstract IMessageCell Log(IFeedbackContext feedbackContext);

    public IMessageCell Log(IWorkingContext workingContext) {
      if (workingContext == null) {
        throw new ArgumentNullException("workingContext");
      }
      IFeedbackContext defaultFeedbackContext = GetDefaultFeedbackContext(workingContext);
      return Log(defaultFeedbackContext);
    }

    protected static OnDisposeDo SetTitle(IFeedbackContext feedbackContext, MultiLanguageString title) {
      if (feedbackContext == null) {
        throw new ArgumentNullException("feedbackContext", "The feedback-context must not be null!");
      }
      // A missing current title is saved as an empty one and a null new title becomes an empty
      // string, so disposing the returned object always restores a non-null title.
      MultiLanguageString oldTitle = new MultiLanguageString("");
      if (feedbackContext.TitleMultiLanguageString != null) {
        oldTitle = feedbackContext.TitleMultiLanguageString;
      }
      feedbackContext.TitleMultiLanguageString = title ?? (MultiLanguageString)string.Empty;
      return OnDispose.Invoke(() => {
        feedbackContext.TitleMultiLanguageString = oldTitle;
      });
    }

    public static IFeedbackContext GetDefaultFeedbackContext(IWorkingContext workingContext) =>
      ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IFeedbackService>(workingContext).DefaultContext;
  }
}
