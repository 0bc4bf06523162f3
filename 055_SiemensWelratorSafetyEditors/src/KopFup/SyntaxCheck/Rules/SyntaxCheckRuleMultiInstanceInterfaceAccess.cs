/*
 * Checks a local interface access whose parent operand is an FB or SFB and reports a message when
 * it reaches static data or passes through more than one multi-instance level. Validate runs its
 * steps in a fixed order and returns a result without a message as soon as a precondition fails.
 * Both later checks write the same MessageCell, so when both hold, the nested-access message
 * replaces the static-data one because it is assigned last.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Linq;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    internal class SyntaxCheckRuleMultiInstanceInterfaceAccess : SyntaxCheckRuleBase
    {
        public IIdentWrapper IdentWrapper { get; }

        public SyntaxCheckRuleMultiInstanceInterfaceAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper) : base(
            feedbackContext)
        {
            IdentWrapper = identWrapper;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            // Non-local scopes and identifiers that are not interface accesses end the check; the
            // pattern match also supplies the typed wrapper that every later step uses.
            if (IdentWrapper.Scope != Lang.IdentManager.DOLExternal.Ident.OperandScope.LOCAL || !(IdentWrapper is IInterfaceAccessWrapper interfaceAccessWrapper))
            {
                return result;
            }

            if (!IsParentOperandTypeMultiFb(interfaceAccessWrapper))
            {
                return result;
            }

            if (IsOperandInStaticSection(interfaceAccessWrapper))
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_NO_MULTIINST_BLK_STATIC_DATA_ACCESS_ALLOWED", interfaceAccessWrapper.VariableName);
            }

            if (IsNestedMultiInstanceAccess(interfaceAccessWrapper))
            {                
                result.MessageCell = GenerateMessage("S7FCO_ERR_NO_NESTED_MULTIINST_BLK_ACCESS_ALLOWED", interfaceAccessWrapper.VariableName);
            }

            return result;
        }

        private bool IsParentOperandTypeMultiFb(IInterfaceAccessWrapper interfaceAccessWrapper)
        {
            return interfaceAccessWrapper.ParentOperandType == TypeClass.FB ||
                interfaceAccessWrapper.ParentOperandType == TypeClass.SFB;
        }

        private bool IsNestedMultiInstanceAccess(IInterfaceAccessWrapper interfaceAccess)
        {
            // Without a member there are no parents to count, so the access is treated as not
            // nested.
            if (!interfaceAccess.HasMember)
            {
                return false;
            }

            // For example, two entries of Parents reporting IsMultiInstance give a count of 2 and
            // the nested-access message, while a single one gives 1 and no message.
            var countMultiInstances = interfaceAccess.Member.Parents.Count(t => t.IsMultiInstance);

            return countMultiInstances > 1;
        }

        private bool IsOperandInStaticSection(IInterfaceAccessInfo operand)
        {
            return operand.HasDataMember && operand.DataMember.Section == Section.Static;
        }
    }
}
