/*
 * Checks a step's supervision in two phases; only the interface phase adds the allowed-instruction
 * dictionary and a feedback context.
 */
using Siemens.Automation.CommonServices;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface ISupervisionSyntaxCheck
    {
        void ExecuteInterfaceRelevantChecks(ISupervisionToCheck supervision, Dictionary<string, string> allowedInstructionsInSupIlTrans, IFeedbackContext feedbackContext);
        void ExecuteBodyRelevantChecks(ISupervisionToCheck supervision);
    }
}
