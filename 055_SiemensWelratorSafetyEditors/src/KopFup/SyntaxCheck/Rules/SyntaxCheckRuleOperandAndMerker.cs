/*
 * Reports an operand on a flip-flop output pin, or on the in-out pin of an N or P contact or box,
 * when inside an FC it refers to an input, output or return parameter whose parent operand is an
 * FC. Validate applies a chain of preconditions and returns a result without a message at the
 * first one that fails: a local interface access in an FC block, a matching gate and pin, an FC
 * parent operand and a qualifying section. The message id depends on a customer-specific setting
 * of the F-CPU. The message carries the variable name and the name InstructionNameMapper returns
 * for the gate.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    internal class SyntaxCheckRuleOperandAndMerker : SyntaxCheckRuleBase
    {
        private ICheckOperand CheckOperand { get; }
        private IFCpu FCpu { get; }
        private IIdentWrapper IdentWrapper { get; }
        private BlockClass BlockClass { get; }

        public SyntaxCheckRuleOperandAndMerker(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand, IFCpu fCpu, BlockClass blockClass) : base(
            feedbackContext)
        {
            IdentWrapper = identWrapper;
            CheckOperand = checkOperand;
            FCpu = fCpu;
            BlockClass = blockClass;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();
            // The null check comes first so the Scope read cannot throw; the BlockClass supplied
            // at construction must be FC for any check to run.
            if (IdentWrapper == null || IdentWrapper.Scope != OperandScope.LOCAL ||
                !(IdentWrapper is IInterfaceAccessWrapper interfaceAccessWrapper) || BlockClass != BlockClass.FC)
            {
                return result;
            }

            if (!IsOperandOrMerker(CheckOperand))
            {
                return result;
            }

            if (!ParentOperandTypeIsBlock_FC(interfaceAccessWrapper))
            {
                return result;
            }

            if (!InterfaceAccessWrapperInSection(interfaceAccessWrapper))
            {
                return result;
            }

            // Reached only when every precondition holds, for example a flip-flop output pin
            // linked to an Input parameter whose parent operand is an FC.
            result.MessageCell = GenerateMessage(GetErrorId(FCpu), interfaceAccessWrapper?.VariableName, Safety.Interface.Common.Instructions.InstructionNameMapper.GetName(CheckOperand.Operand.OwningGate.GateName));

            return result;
        }

        private string GetErrorId(IFCpu fCpu)
        {
            // Without the SfcMergerR302 setting the finding is an error; with it, the same case is
            // reported only as a warning.
            if (!fCpu.CustomerSpecificSettingsStorage.HasCustomerSpecificSetting(CustomerSpecificSettings.SfcMergerR302))
            {
                return "S7FCO_ERR_INVALID_OPERAND_INOUT";
            }

            return "S7FCO_WARN_INVALID_OPERAND_INOUT";
        }

        private bool ParentOperandTypeIsBlock_FC(IInterfaceAccessWrapper interfaceAccessWrapper)
        {
            if (interfaceAccessWrapper == null)
            {
                return false;
            }

            return interfaceAccessWrapper.ParentOperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.FC;
        }

        private bool InterfaceAccessWrapperInSection(IInterfaceAccessWrapper interfaceAccessWrapper)
        {
            // InOut and every other section return false, so in-out parameters never trigger this
            // rule.
            if (interfaceAccessWrapper?.Section != Section.Output && interfaceAccessWrapper?.Section != Section.Input &&
                interfaceAccessWrapper?.Section != Section.Return)
            {
                return false;
            }

            return true;
        }

        private bool IsOperandOrMerker(ICheckOperand operand)
        {
            return IsOperand(operand) || IsMerker(CheckOperand);
        }

        private bool IsOperand(ICheckOperand checkOperand)
        {
            return FailsafeIdentifier.IsFlipFlop(checkOperand.Operand.OwningGate.GateName)
                && checkOperand.Operand.Pin.Section == Section.Output;
        }

        private bool IsMerker(ICheckOperand checkOperand)
        {
            return IsNContactOrPContactOrNBoxOrPBox(checkOperand)
                   && checkOperand.Operand.Pin.Section == Section.InOut;
        }

        private bool IsNContactOrPContactOrNBoxOrPBox(ICheckOperand checkOperand)
        {
            return FailsafeIdentifier.IsNContactOrPContact(checkOperand.Operand.OwningGate.GateName)
                || FailsafeIdentifier.IsNBoxOrPBox(checkOperand.Operand.OwningGate.GateName);
        }
    }
}
