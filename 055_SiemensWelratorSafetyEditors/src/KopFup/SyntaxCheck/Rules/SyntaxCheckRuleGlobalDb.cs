/*
 * Restricts non-fail-safe accesses into data blocks that the know-how service classifies as S7FB
 * or F_IDB_MODULARIZED. Such an access must address a data member, must not sit on an OUT pin, and
 * the member name must pass IsVKE0, IsVKE1 or IsMODE. Fail-safe accesses and every other block
 * classification get an empty result. The pin section is captured at construction and later read
 * by IsInvalidAccess.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    internal class SyntaxCheckRuleGlobalDb : SyntaxCheckRuleGlobalDbBase
    {
        private Section OperandAccessSection { get; }
        private IFailsafeKnowHow FailsafeKnowHow { get; }

        public SyntaxCheckRuleGlobalDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand, IFailsafeKnowHowFactory failsafeKnowHowFactory) : base(feedbackContext, identWrapper)
        {
            // Reads Operand.Pin without null checks, so the checked operand must have a pin.
            OperandAccessSection = checkOperand.Operand.Pin.Section;
            FailsafeKnowHow = failsafeKnowHowFactory.FailsafeKnowHow;
        }

        protected override SyntaxCheckRuleResult OnValidate()
        {
            var result = new SyntaxCheckRuleResult();
            // Only non-fail-safe accesses are checked here, the reverse of the filter in the
            // fail-safe instance DB rule.
            if (GlobalAccessWrapper.IsFailSafe)
            {
                return result;
            }

            switch (FailsafeKnowHow.GetS7FBlkType(DbBlock))
            {
                case FailsafeBlockType.S7FB:
                case FailsafeBlockType.F_IDB_MODULARIZED:
                    {
                        return CheckS7FBAccess();
                    }
                default:
                    {
                        return result;
                    }
            }

            // The local function writes into the result object of the enclosing method, so both
            // return paths hand back that same instance.
            SyntaxCheckRuleResult CheckS7FBAccess()
            {
                // A missing member is reported before DataMember is read. Such an access gets the
                // addressing message instead of the member message.
                if (!GlobalAccessWrapper.HasDataMember)
                {
                    result.MessageCell = GenerateMessage("S7FCO_ERR_INVALID_PARAM_ADDRESSING", GlobalAccessWrapper.VariableName, GlobalAccessWrapper.DbName);
                    return result;
                }

                IFDataMember blockInterfaceMember = GlobalAccessWrapper.DataMember;
                if (IsInvalidAccess(blockInterfaceMember))
                {
                    result.MessageCell = GenerateMessage("S7FCO_ERR_INVALID_FGLOBDB_ACCESS", GlobalAccessWrapper.VariableName, blockInterfaceMember.Name);
                    return result;
                }

                return result;
            }

        }

        private bool IsInvalidAccess(IFDataMember blockInterfaceMember)
        {
            // An OUT pin is invalid whatever the member name. On any other section the member must
            // be one of the three accepted names; for example, a member passing IsMODE on an IN
            // pin is valid.
            return OperandAccessSection == Section.OUT
                || (!FailsafeIdentifier.IsVKE0(blockInterfaceMember.Name)
                && !FailsafeIdentifier.IsVKE1(blockInterfaceMember.Name)
                && !FailsafeIdentifier.IsMODE(blockInterfaceMember.Name));
        }
    }
}
