using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency
{
    /// <summary>
    /// Performs block checks
    /// </summary>
    public interface ICheckBlockVersusTarget
    {
        /// <summary>
        /// Check if block and target are in a valid state to be used for online actions.
        /// </summary>
        bool DoCheckOnControllerTargetChanged();
        /// <summary>
        /// Check if block and target are in a valid state to be used for compilation and report
        /// errors in a feedback context. Used after the block has been compiled.
        /// </summary>
        bool DoCheckAndReportErrorAfterCompile(IFeedbackContext feedbackContext);
    }
}
