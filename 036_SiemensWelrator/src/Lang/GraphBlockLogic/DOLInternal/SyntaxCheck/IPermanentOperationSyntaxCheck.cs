/*
 * Checks a pre- or post-operation in two phases; only the interface phase gets the dictionary of
 * instructions allowed in permanent operations and a feedback context.
 */
using Siemens.Automation.CommonServices;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IPermanentOperationSyntaxCheck
    {
        void ExecuteInterfaceRelevantChecks(IPermanentOperationToCheck permanentOperation, Dictionary<string, string> allowedInstructionsInPermOperations, IFeedbackContext feedbackContext);
        void ExecuteBodyRelevantChecks(IPermanentOperationToCheck permanentOperation);
    }
}
