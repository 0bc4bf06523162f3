using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Toolbox.Tia.CommonServices
{
  /// <summary>
  /// A collection of extension functions using IFeedbackContext
  /// </summary>
  public static class FeedbackContextExtensions
  {
    /// <summary>
    /// Using the passed title in the passed context.
    /// After disposing, the feedback context will use the original title again.
    /// You shall use this method with using(){}
    /// </summary>
    public static IDisposable SetTitle(this IFeedbackContext feedbackContext, MultiLanguageString title)
    {
      if (feedbackContext == null)
      {
        throw new ArgumentNullException(nameof(feedbackContext));
      }

      // Saves the current title so the returned object can restore it; nested calls restore
      // correctly only if disposed in reverse order.
      MultiLanguageString oldValue = feedbackContext.TitleMultiLanguageString;
      feedbackContext.TitleMultiLanguageString = title;

      return OnDispose.Invoke(() => { feedbackContext.TitleMultiLanguageString = oldValue; });
    }
  }
}
