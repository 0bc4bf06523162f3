/*
 * Flags an OOL-range simple access used on certain parameters of edge and flip-flop instructions.
 * The pin is taken from the operand at construction, and Validate first requires a simple access
 * wrapper whose range is OOL. It then reports a message if the pin is the BIT parameter of an N or
 * P contact or an N or P box, or a pin with the Instance specifier on an SR or RS gate.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    [ConsistencyRule(20, 0)]
    internal class SyntaxCheckRuleNegPosFlipFlopParameter : SyntaxCheckRuleBase
    {
        private IFLGPin Pin { get; }
        private IIdentWrapper IdentWrapper { get; }

        public SyntaxCheckRuleNegPosFlipFlopParameter(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            // The pin is read once here, and both pin checks in Validate use this captured value.
            Pin = checkOperand.Operand.Pin;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            if (!TryGetSimpleAccessWrapper(IdentWrapper, out var linkSimpleAccessWrapper) ||
                !IdentHasRelevantOperandRange(linkSimpleAccessWrapper, OperandRange.OOL))
            {
                return result;
            }

            // Either condition alone is enough, and both lead to the same message, built from the
            // identifier's variable name.
            if (IsPinBit() || IsPinSpecifierAnInstance())
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_READWRITE_PARAM_CMD_NOT_ALLOWED_PARAM_USED", IdentWrapper.VariableName);
            }

            return result;
        }

        private bool IsPinSpecifierAnInstance()
        {
            return FailsafeIdentifier.IsSrOrRs(Pin.Owner.GateName)
                && Pin.Specifier == PinSpecifiers.Instance;
        }

        private bool IsPinBit()
        {
            return (FailsafeIdentifier.IsNContactOrPContact(Pin.Owner.GateName)
                    || FailsafeIdentifier.IsNBoxOrPBox(Pin.Owner.GateName))
                && FailsafeIdentifier.IsBIT(Pin.FormalName);
        }
    }
}
