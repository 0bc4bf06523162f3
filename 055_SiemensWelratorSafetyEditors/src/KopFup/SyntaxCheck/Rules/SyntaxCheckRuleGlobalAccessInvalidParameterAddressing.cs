/*
 * Reports a global access that names a data block but addresses no member of it. Validate checks
 * three things in turn and returns an empty result at the first that does not hold: the scope must
 * be GLOBAL, the wrapper must be an IGlobalAccessWrapper, and it must lack a member. The message
 * carries both the variable name and the data block name.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules 
{
    internal class SyntaxCheckRuleGlobalAccessInvalidParameterAddressing : SyntaxCheckRuleBase 
    {
        private IIdentWrapper IdentWrapper { get; }

        /// <summary>
        /// Initializes a new instance of the rule.
        /// </summary>
        /// <param name="feedbackContext">includes the messagesContext</param>
        /// <param name="identWrapper">includes all DataInformations to the operand</param>
        public SyntaxCheckRuleGlobalAccessInvalidParameterAddressing(
            IFeedbackContext feedbackContext,
            IIdentWrapper identWrapper) : base(feedbackContext) {
            IdentWrapper = identWrapper;
        }

        /// <summary>
        /// Checks the rule S7FCO_ERR_INVALID_PARAM_ADDRESSING.
        /// </summary>
        public override SyntaxCheckRuleResult Validate() {
            var result = new SyntaxCheckRuleResult();
            // Local and other scopes never reach the wrapper cast.
            if (IdentWrapper.Scope != OperandScope.GLOBAL) {
                return result;
            }

            // A global ident that is not wrapped as a global access, such as a differently typed
            // global operand, is outside this rule.
            var globalAccessWrapper = IdentWrapper as IGlobalAccessWrapper;
            if (globalAccessWrapper == null) {
                return result;
            }

            // Any access with a member is accepted here; validity of the member itself is left to
            // other rules.
            if (globalAccessWrapper.HasMember)
            {
                return result;
            }
               
            result.MessageCell = GenerateMessage("S7FCO_ERR_INVALID_PARAM_ADDRESSING", globalAccessWrapper.VariableName, globalAccessWrapper.DbName);

            return result;
        }
    }
}
