/*
 * Limits what may be connected to the first input of an ACK_OP gate. Validate returns an empty
 * result for any other gate or pin. For that input, it reports an error naming the variable unless
 * the wrapper is one of two kinds. The first is a simple access to memory range M. The second is a
 * global access that is not failsafe. Any other operand, including a failsafe data block access or
 * a local tag, is rejected.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    [ConsistencyRule(classRuleId: 32, sequenceNumber: 0)]
    internal class SyntaxCheckRuleFAckOp : SyntaxCheckRuleBase
    {
        private IIdentWrapper IdentWrapper { get; }

        private IFLGPin FlgPin { get; }

        public SyntaxCheckRuleFAckOp(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            // The pin is captured at construction, so checkOperand.Operand must already be
            // non-null when the rule is created.
            FlgPin = checkOperand.Operand.Pin;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();
            // Checked against the name of the gate that owns the pin, not the pin itself.
            if (!FailsafeIdentifier.IsACK_OP(FlgPin.Owner.GateName))
            {
                return result;
            }

            if (!FailsafeIdentifier.IsFirstInputPin(FlgPin.FormalName))
            {
                return result;
            }

            // An operand fitting either allowed kind passes. For example, a marker bit or a tag in
            // a standard data block gives no message.
            if (!IsMarkerAccess(IdentWrapper) && !IsStandardDbAccess(IdentWrapper))
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_FACKOP_PARAM_CONNECTION_NOT_ALLOWED", IdentWrapper.VariableName);
            }

            return result;
        }

        private bool IsMarkerAccess(IIdentWrapper identWrapper)
        {
            return identWrapper is ISimpleAccessWrapper simpleAccessWrapper &&
                   simpleAccessWrapper.Range == OperandRange.M;
        }

        private bool IsStandardDbAccess(IIdentWrapper identWrapper)
        {
            // A global access into a failsafe data block fails this test and is therefore
            // reported.
            return identWrapper is IGlobalAccessWrapper globalAccess && !globalAccess.IsFailSafe;
        }
    }
}
