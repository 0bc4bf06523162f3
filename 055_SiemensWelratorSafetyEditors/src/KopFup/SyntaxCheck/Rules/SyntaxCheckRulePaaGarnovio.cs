/*
 * Checks simple accesses to the GARNOVIO and PAA ranges against the section of the pin they are
 * linked to. Validate tries three checks in order and stops at the first that reports: a GARNOVIO
 * operand on an output, return or in-out pin, a PAA operand on an input or in-out pin, and extra
 * limits on output pins of SR, RS and R or S coil gates. GenerateErrorMessageBasedOnOperandRange
 * maps the range to the message id, so the same helper serves all three checks.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    /// <summary>
    /// Rules related to write/read operations on PAA (%QB) and GARNOVIO (%IB) areas.
    /// </summary>
    [ConsistencyRule(11, 0)]
    internal class SyntaxCheckRulePaaGarnovio : SyntaxCheckRuleBase
    {
        private IIdentWrapper IdentWrapper { get; }
        private ICheckOperand CheckOperand { get; }

        public SyntaxCheckRulePaaGarnovio(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            CheckOperand = checkOperand;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            // Only simple accesses to the GARNOVIO or PAA range are checked here.
            if (!TryGetSimpleAccessWrapper(IdentWrapper, out var linkSimpleAccessWrapper) ||
                !IdentHasRelevantOperandRange(linkSimpleAccessWrapper, OperandRange.GARNOVIO, OperandRange.PAA))
            {
                return result;
            }

            // A GARNOVIO operand on an output, return or in-out pin would be written, so it is reported
            // as a write to a peripheral input.
            if(IsInputRangeToOutSections(linkSimpleAccessWrapper.Range))
            {
                // Returning here keeps the later checks from replacing this message.
                GenerateErrorMessageBasedOnOperandRange(linkSimpleAccessWrapper.Range, result);
                return result;
            }

            // A PAA operand on an Input or InOut pin would be read, so it gets the
            // read-on-periphery-output message.
            if(IsOutputRangeToInSections(linkSimpleAccessWrapper.Range))
            {
                GenerateErrorMessageBasedOnOperandRange(linkSimpleAccessWrapper.Range, result);
                return result;
            }

            // A GARNOVIO operand on an Output pin has already returned above, so only a PAA range
            // reaches this step, and only the read-on-periphery-output message can come from it.
            if (CheckOperand.Operand.Pin.Section == Section.Output)
            {
                ValidateOutputSectionRestrictions(linkSimpleAccessWrapper.Range, result);
            }

            return result;
        }

        private bool IsInputRangeToOutSections(OperandRange identOperandRange)
        {
            return identOperandRange == OperandRange.GARNOVIO &&
                (CheckOperand.Operand.Pin.Section == Section.Output ||
                CheckOperand.Operand.Pin.Section == Section.Return ||
                CheckOperand.Operand.Pin.Section == Section.InOut);
        }

        private bool IsOutputRangeToInSections(OperandRange identOperandRange)
        {
            return identOperandRange == OperandRange.PAA &&
                (CheckOperand.Operand.Pin.Section == Section.Input ||
                CheckOperand.Operand.Pin.Section == Section.InOut);
        }

        private void ValidateOutputSectionRestrictions(OperandRange identOperandRange,
            SyntaxCheckRuleResult result)
        {
            if (IsInvalidOutputForSR_RS_R_S_Gates(identOperandRange))
            {
                GenerateErrorMessageBasedOnOperandRange(identOperandRange, result);
            }
        }
        private bool IsInvalidOutputForSR_RS_R_S_Gates(OperandRange identOperandRange)
        {
            // Because && binds tighter than ||, any SR or RS gate is invalid here, while an R or S
            // coil is invalid only when the identifier is not fail-safe or the range is not PAA.
            // For example, a fail-safe PAA operand on an S coil gives false || (true && (false ||
            // false)) = false and no message, while the same operand without fail-safe gives a
            // message.
            return FailsafeIdentifier.IsSrOrRs(CheckOperand.Operand.Pin.Owner.GateName)
                   || FailsafeIdentifier.IsRCoilOrSCoil(CheckOperand.Operand.Pin.Owner.GateName) &&
                   (!IdentWrapper.IsFailSafe || identOperandRange != OperandRange.PAA);
        }
        /// <summary>
        /// Any range other than GARNOVIO or PAA leaves the result unchanged.
        /// </summary>
        private void GenerateErrorMessageBasedOnOperandRange(OperandRange identOperandRange, SyntaxCheckRuleResult result)
        {
            if(identOperandRange == OperandRange.GARNOVIO)
            {
                result.MessageCell =
                    GenerateMessage(
                        "S7FCO_ERR_NO_WRITE_ON_PERIPHERIEINPUT_ALLOWED", IdentWrapper.VariableName);

            }
            else if(identOperandRange == OperandRange.PAA)
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_NO_READ_ON_PERIPHERIEOUTPUT_ALLOWED", IdentWrapper.VariableName);
            }
        }
    }
}
