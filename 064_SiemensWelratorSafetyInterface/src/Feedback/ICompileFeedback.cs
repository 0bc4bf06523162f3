/*
 * Extends feedback sending with compile cancellation for one or several entries, and declares a
 * provider reporting whether a compile is active.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.FHwcn.Services.DataCheck;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
   internal interface ICompileFeedback: ITiaFeedback
   {
      void CancelCompile(IFeedbackEntry feedback);
      void CancelCompile(IEnumerable<IFeedbackEntry> feedbackEntries);
     
   }

   internal interface ICompileFeedbackProvider
   {
	   bool IsCompileActive { get; }
      ICompileFeedback CompileFeedback { get; }
      
      
   }

}
