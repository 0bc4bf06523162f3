/*
 * Checks a step's interlock in two phases; only the interface phase also gets a string-to-string
 * dictionary of allowed instructions and a feedback context.
 */
using Siemens.Automation.CommonServices;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IInterlockSyntaxCheck
    {
        void ExecuteInterfaceRelevantChecks(IInterlockToCheck interlock, Dictionary<string, string> allowedInstructionsInSupIlTrans, IFeedbackContext feedbackContext);
        void ExecuteBodyRelevantChecks(IInterlockToCheck interlock);
    }
}
