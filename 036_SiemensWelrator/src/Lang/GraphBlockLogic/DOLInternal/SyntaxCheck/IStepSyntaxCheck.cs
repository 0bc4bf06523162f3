/*
 * Checks one step in two phases; only the interface phase receives the allowed-instruction
 * dictionary and a feedback context.
 */
using Siemens.Automation.CommonServices;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IStepSyntaxCheck
    {
        void ExecuteInterfaceRelevantChecks(IStepToCheck step, Dictionary<string, string> allowedInstructionsInSupIlTrans, IFeedbackContext feedbackContext);
        void ExecuteBodyRelevantChecks(IStepToCheck step);
    }
}
