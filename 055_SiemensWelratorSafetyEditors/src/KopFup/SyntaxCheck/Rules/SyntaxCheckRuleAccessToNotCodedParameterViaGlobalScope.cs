/*
 * Narrows the inherited not-coded-parameter check to global-scope operands and supplies how the
 * called block is found. PreValidate accepts only a global scope reported by an
 * IGlobalAccessWrapper. The called-block lookup first tries the function block of the instance
 * data block reached through the global access. If that fails, it falls back to the inherited
 * multi-instance lookup.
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
    internal class SyntaxCheckRuleAccessToNotCodedParameterViaGlobalScope : SyntaxCheckRuleAccessToNotCodedParameter
    {
        /// <summary>
        /// Holds the same wrapper passed to the base constructor, for the scope and type test in
        /// PreValidate.
        /// </summary>
        private readonly IIdentWrapper m_IdentWrapper;

        public SyntaxCheckRuleAccessToNotCodedParameterViaGlobalScope(IFeedbackContext feedbackContext,
            IIdentWrapper identWrapper, ICheckOperand checkOperand, IFailsafeObjectFactory failsafeObjectFactory, 
            IIdentManagerExternal identManagerExternal, IFailsafeKnowHowFactory knowHowFactory) : base(feedbackContext, identWrapper, checkOperand, 
            failsafeObjectFactory, identManagerExternal, knowHowFactory)
        {
            m_IdentWrapper = identWrapper;
        }

        protected override bool PreValidate()
        {
            return m_IdentWrapper.Scope == OperandScope.Global && m_IdentWrapper is IGlobalAccessWrapper;
        }

        protected override bool TryGetCalledBlockFromGlobalOrMultiInstanceAccess(out IOfflineBlockBase calledBlock)
        {
            // Cleared first so the out parameter is null when neither lookup succeeds. The global
            // helper assigns it only on its success path.
            calledBlock = null;
            if (TryGetCalledBlockFromGlobalAccess(ref calledBlock))
            {
                return true;
            }

            // Fallback for accesses that do not resolve through a valid F instance data block.
            if (TryGetCalledBlockFromMultiInstanceAccess(ref calledBlock))
            {
                return true;
            }

            return false;
        }

        private bool TryGetCalledBlockFromGlobalAccess(ref IOfflineBlockBase calledBlock)
        {
            // Tests the inherited m_InterfaceAccessInfo, not m_IdentWrapper. It must be a global
            // access wrapper whose ident state is IS_VALID, otherwise no block is reported.
            if (!(m_InterfaceAccessInfo is IGlobalAccessWrapper identWrapper) || identWrapper.IdentState != IdentStates.IS_VALID)
            {
                return false;
            }
            // The data block must be a valid F instance data block that has a function block. That
            // function block becomes the called block.
            if (!(identWrapper.DataBlockBase is IFInstanceDataBlock calledIDB) || !calledIDB.IsValid || !calledIDB.HasFunctionBlock)
            {
                return false;
            }

            calledBlock = calledIDB.FunctionBlock;
            return true;
        }
    }
}
