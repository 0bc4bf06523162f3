/*
 * Checks one transition in two phases; only the interface phase adds the allowed-instruction
 * dictionary and a feedback context.
 */
using Siemens.Automation.CommonServices;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface ITransitionSyntaxCheck
    {
        void ExecuteInterfaceRelevantChecks(ITransitionToCheck transition, Dictionary<string, string> allowedInstructionsInSupIlTrans, IFeedbackContext feedbackContext);
        void ExecuteBodyRelevantChecks(ITransitionToCheck transition);
    }
}
