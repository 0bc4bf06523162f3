/*
 * Checks a step's actions in two phases; only the interface phase takes a feedback context.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IActionsSyntaxCheck
    {
        void ExecuteInterfaceRelevantChecks(IActionsToCheck actions, IFeedbackContext feedbackContext);
        void ExecuteBodyRelevantChecks(IActionsToCheck actions);
    }
}
