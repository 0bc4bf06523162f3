/*
 * Picks where compile feedback for a compile unit is reported: the feedback context of the
 * parent's compile-context service, or else the parent's own feedback context.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
  internal static class CompileFeedbackContextExtension
  {
    public static IFeedbackContext GetFeedbackContextForCompile(this ICompileUnit compileUnit)
    {
      if (compileUnit == null)
        throw new ArgumentNullException(nameof(compileUnit));

      var compileContext = compileUnit.Parent.GetLanguageService<ICompileContext>();
      // A missing service or a null FeedbackContext on it both fall back to the parent's context.
      return compileContext?.FeedbackContext ?? compileUnit.Parent.FeedbackContext;
    }
  }
}
