/*
 * Local-scope counterpart of the global-scope variant of the not-coded-parameter check.
 * PreValidate accepts only an operand with local scope whose wrapper is an
 * IInterfaceAccessWrapper. The called block is looked up only through the inherited multi-instance
 * access, with no global data block step.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    internal class SyntaxCheckRuleAccessToNotCodedParameterViaLocalScope : SyntaxCheckRuleAccessToNotCodedParameter
    {
        /// <summary>
        /// Same wrapper as passed to the base constructor; kept for the scope and type test in
        /// PreValidate.
        /// </summary>
        private readonly IIdentWrapper m_IdentWrapper;

        public SyntaxCheckRuleAccessToNotCodedParameterViaLocalScope(IFeedbackContext feedbackContext,
            IIdentWrapper identWrapper, ICheckOperand checkOperand, IFailsafeObjectFactory failsafeObjectFactory,
            IIdentManagerExternal identManagerExternal, IFailsafeKnowHowFactory knowHowFactory) :
            base(feedbackContext, identWrapper, checkOperand, failsafeObjectFactory, identManagerExternal, knowHowFactory)
        {
            m_IdentWrapper = identWrapper;
        }

        protected override bool PreValidate()
        {
            return m_IdentWrapper.Scope == OperandScope.Local && m_IdentWrapper is IInterfaceAccessWrapper;
        }

        protected override bool TryGetCalledBlockFromGlobalOrMultiInstanceAccess(out IOfflineBlockBase calledBlock)
        {
            // Null unless the multi-instance lookup assigns a block.
            calledBlock = null;
            return TryGetCalledBlockFromMultiInstanceAccess(ref calledBlock);
        }
    }
}
