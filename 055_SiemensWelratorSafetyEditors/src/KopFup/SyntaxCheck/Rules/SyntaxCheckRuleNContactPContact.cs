/*
 * Rejects reading an FC output parameter through the constant-section pin of an N or P contact.
 * Validate first requires the owning gate to be an N or P contact and the pin section to be
 * Constant. It then reports a message only if the identifier is an interface access whose parent
 * operand is an FC and whose section is Output.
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
    [ConsistencyRule(23, 0)]
    internal class SyntaxCheckRuleNContactPContact : SyntaxCheckRuleBase
    {
        public IIdentWrapper IdentWrapper { get; }

        public ICheckOperand CheckOperand { get; }

        public SyntaxCheckRuleNContactPContact(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            CheckOperand = checkOperand;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            if (!FailsafeIdentifier.IsNContactOrPContact(CheckOperand.Operand.OwningGate.GateName) || CheckOperand.Operand.Pin.Section != Section.Constant)
            {
                return result;
            }

            // Because of the pattern match, an identifier that is not an interface access never
            // produces a message, even on a matching gate and pin.
            if (IdentWrapper is IInterfaceAccessWrapper interfaceAccessWrapper &&
                interfaceAccessWrapper.ParentOperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.FC &&
                interfaceAccessWrapper.Section == Section.Output)
            {
                result.MessageCell =
                    GenerateMessage(
                        "S7FCO_ERR_FC_OUTPARAM_READACCESS_NOT_ALLOWED", IdentWrapper.VariableName);
            }

            return result;
        }
    }
}
