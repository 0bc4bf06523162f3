/*
 * Flags fail-safe global data block accesses that reach into a multi-instance, returning an empty
 * result for other accesses. OnValidate selects the error key through two helpers: IsMultiInstance
 * decides whether to report, and IsOperandInSection picks between static-data and parameter
 * wording.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules;

internal class SyntaxCheckRuleMultiInstanceGlobalDbAccess : SyntaxCheckRuleGlobalDbBase
{
    public SyntaxCheckRuleMultiInstanceGlobalDbAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper) : base(feedbackContext, identWrapper)
    {
    }

    protected override SyntaxCheckRuleResult OnValidate()
    {
        var result = new SyntaxCheckRuleResult();

        // Accesses that are not fail-safe skip every check below and return an empty result.
        if (!GlobalAccessWrapper.IsFailSafe)
        {
            return result;
        }

        if (IsMultiInstance(GlobalAccessWrapper))
        {
            // A member in the STATIC section gets the static-data key; any other section, or no
            // data member at all, gets the parameters key.
            var errorKey = IsOperandInSection(GlobalAccessWrapper, Section.STATIC)
                ? "S7FCO_ERR_NO_MULTIINST_BLK_STATIC_DATA_ACCESS_ALLOWED"
                : "S7FCO_ERR_IDB_MULTIINST_PARAMS_ACCESS_NOT_ALLOWED";

            result.MessageCell = GenerateMessage(errorKey, IdentWrapper.VariableName);
        }

        return result;
    }

    private bool IsMultiInstance(IGlobalAccessWrapper globalAccessWrapper)
    {
        // The type of both the operand and its parent is tested, so a member nested inside an
        // instance counts as well as the instance itself.
        return globalAccessWrapper.ParentOperandType == TypeClass.AnyUdt
               || globalAccessWrapper.ParentOperandType == TypeClass.TypeClassBlock
               || globalAccessWrapper.OperandType == TypeClass.AnyUdt
               || globalAccessWrapper.OperandType == TypeClass.TypeClassBlock
               || globalAccessWrapper.IsAnyKindContaining(IdentKind.FOC_PIN);
    }

    private bool IsOperandInSection(IInterfaceAccessInfo operand, Section operandSection)
    {
        // HasDataMember is checked first, so DataMember is only read when present; without one the
        // result is false.
        return operand.HasDataMember && operand.DataMember.Section == operandSection;
    }
}
