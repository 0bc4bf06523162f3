/*
 * Reports local-data access that reaches through a nested multi-instance. Validate looks only at
 * local-scope idents that also implement ICalledInstanceInfo. It reports the variable name when
 * the parent operand type of the multi-instance access is INSTANCE_FB_FC or INSTANCE_SFB_SFC.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    class SyntaxCheckRuleMultiInstanceDataAccess : SyntaxCheckRuleBase
    {
        private IIdentWrapper IdentWrapper { get; }

        public SyntaxCheckRuleMultiInstanceDataAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
            :base(feedbackContext)
        {
            IdentWrapper = identWrapper;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            ICalledInstanceInfo calledInstanceInfo;
            // Idents of other scopes, and local idents without called-instance info, return an
            // empty result.
            if (IdentWrapper.Scope == OperandScope.AccessToLocalData
                && (calledInstanceInfo = IdentWrapper as ICalledInstanceInfo) != null)
            {
                if (IsNestedMultiInstanceAccess(calledInstanceInfo))
                {
                    result.MessageCell = GenerateMessage("S7FCO_ERR_NO_NESTED_MULTIINST_BLK_ACCESS_ALLOWED",
                        calledInstanceInfo.VariableName);
                }
            }
            return result;
        }

        private bool IsNestedMultiInstanceAccess(ICalledInstanceInfo calledInstanceInfo)
        {
            var multiInstanceAccess = calledInstanceInfo.MultiInstanceAccess;
            // The conditional operator binds more weakly than ||, so a null MultiInstanceAccess
            // gives false. Otherwise either instance parent type gives true, for example a parent
            // of INSTANCE_SFB_SFC.
            return multiInstanceAccess == null ? false :
               multiInstanceAccess.ParentOperandType == TypeClass.INSTANCE_FB_FC
                || multiInstanceAccess.ParentOperandType == TypeClass.INSTANCE_SFB_SFC;
        }
    }
}
