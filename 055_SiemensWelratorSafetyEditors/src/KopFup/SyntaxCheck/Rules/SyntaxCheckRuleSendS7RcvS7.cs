/*
 * Checks the ID and RID pins of the send and receive S7 boxes, which accept only a constant
 * operand. The gate name, pin and ident wrapper are captured once at construction. Validate
 * returns an empty result for any other box or pin. For these pins it sets a message when the
 * wrapper is not a constant.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.SyntaxCheck.Diagnosis;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Util;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Tia;
using System.Linq;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    /// <summary>
    /// Registered as a consistency rule at the minimal precompile level, like the read-from-array
    /// rule.
    /// </summary>
    [ConsistencyRule (Consistency.ConsistencyCheckReferenceId.SEND_S7_RECV_S7_RULE, PrecompileLevel.Min)]
    internal class SyntaxCheckRuleSendS7RcvS7 : SyntaxCheckRuleBase
    {
        private IFLGPin FlgPin { get; }

        private IIdentWrapper IdentWrapper { get; }

        private string GateName { get; }

        public SyntaxCheckRuleSendS7RcvS7 (IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
            : base (feedbackContext)
        {
            IdentWrapper = identWrapper;
            FlgPin = checkOperand.Operand.Pin;
            GateName = checkOperand.Operand.OwningGate.GateName;
        }

        public override SyntaxCheckRuleResult Validate ()
        {
            var result = new SyntaxCheckRuleResult ();

            // The gate must be a send or receive S7 box, and the pin's formal name must be ID or
            // RID; otherwise nothing is checked.
            if (!FailsafeIdentifier.IsSENDS7orRCVS7 (GateName) || (!FailsafeIdentifier.IsIdPin (FlgPin.FormalName) &&
                                                                  !FailsafeIdentifier.IsRidPin (FlgPin.FormalName)))
            {
                return result;
            }

            // Only the wrapper kind is tested, so any constant value, fail-safe or not, passes.
            if (!(IdentWrapper is IConstantWrapper))
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_ONLY_CONSTANT_CONNECTION_ALLOWED", FlgPin.FormalName);
            }

            return result;
        }
    }
}
