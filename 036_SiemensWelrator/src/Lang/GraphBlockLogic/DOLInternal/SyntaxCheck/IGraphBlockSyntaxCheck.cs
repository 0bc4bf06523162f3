/*
 * Entry checker for a whole graph block model, with interface and body phases that both report to
 * a feedback context.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IGraphBlockSyntaxCheck
    {
        void ExecuteInterfaceRelevantChecks(IGraphModelToCheck model, IFeedbackContext feedbackContext);
        void ExecuteBodyRelevantChecks(IGraphModelToCheck model, IFeedbackContext feedbackContext);
    }
}
