/*
 * Reports when an IN_OUT pin of a gate that FailsafeIdentifier.IsFlipFlop matches is supplied with
 * an interface parameter of an FB or FC that lies in its IN, OUT or RETURN section. Validate
 * filters on gate and pin section first. IsRuleViolated then inspects the interface access
 * wrapper's parent operand type and section. The message names the instruction through
 * InstructionNameMapper.GetName applied to the owning gate's name.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Common.Instructions;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    [ConsistencyRule(ConsistencyRuleId.InOutFlipFlop, CheckLevel.Basic)]
    internal class SyntaxCheckRuleInOutFlipFlop : SyntaxCheckRuleBase
    {
        private IInterfaceAccessWrapper InterfaceAccessWrapper { get; }

        private IFLGPin FlgPin { get; }

        private string GateName { get; }

        private Section PinSection { get; }

        public SyntaxCheckRuleInOutFlipFlop(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand) : base(feedbackContext)
        {
            // The as-cast yields null for idents that are not interface accesses; IsRuleViolated
            // treats null as no violation.
            InterfaceAccessWrapper = identWrapper as IInterfaceAccessWrapper;
            FlgPin = checkOperand.Operand.Pin;
            GateName = checkOperand.Operand.OwningGate.GateName;
            PinSection = checkOperand.Operand.Pin.Section;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            // Only IN_OUT pins of flip-flop gates are checked; any other gate or pin section
            // returns an empty result.
            if (!FailsafeIdentifier.IsFlipFlop(GateName)
                || PinSection != Section.IN_OUT)
            {
                return result;
            }

            if (IsRuleViolated())
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_INVALID_OPERAND_INOUT", InstructionNameMapper.GetName(FlgPin.Operand.OwningGate.GateName));
            }

            return result;
        }

        private bool IsRuleViolated()
        {
            if (InterfaceAccessWrapper == null)
            {
                return false;
            }

            // Both conditions must hold. For example, an IN parameter of an FC passed here is
            // reported, while a STAT or IN_OUT member of an FB is not.
            return IsOperandTypeOfTypeFbOrFc(InterfaceAccessWrapper.ParentOperandType)
                && IsSectionApplicable(InterfaceAccessWrapper.Section);
        }

        private static bool IsSectionApplicable(Section section)
        {
            // IN_OUT, STAT and every other section are left out, so passing those is accepted.
            return section == Section.IN
                || section == Section.OUT
                || section == Section.RETURN;
        }

        private static bool IsOperandTypeOfTypeFbOrFc(TypeClass operandType)
        {
            return operandType == TypeClass.FB
                || operandType == TypeClass.FC;
        }
    }
}
