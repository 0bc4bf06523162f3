/*
 * Checks one sequence in two phases; only the interface phase adds the allowed-instruction
 * dictionary and a feedback context.
 */
using Siemens.Automation.CommonServices;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface ISequenceSyntaxCheck
    {
        void ExecuteInterfaceRelevantChecks(ISequenceToCheck sequence, Dictionary<string, string> allowedInstructionsInSupIlTrans, IFeedbackContext feedbackContext);
        void ExecuteBodyRelevantChecks(ISequenceToCheck sequence);
    }
}
