using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.FindReplace;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Shows the message boxes of the find and replace functionality
    /// </summary>
    public interface IExtendedFindReplaceMessageBoxHelper
    {
        /// <summary>
        /// Reports through the feedback service that items were adjusted during Replace All.
        /// </summary>
        void ShowReplaceAllAdjusted(IFeedbackService feedbackService);
        void ShowSearchingFinished(Actions action);
        void ShowSearchingFinishedNoItemsFound(Actions action);
        /// <summary>
        /// Returns true if the search should wrap around and start again from the beginning.
        /// </summary>
        bool AskKeepSearchingFromBeginning(Actions action);
    }
}
