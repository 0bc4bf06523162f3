/*
 * Rejects the direct access modifier on simple accesses to the GARNOVIO or PAA ranges. Validate
 * leaves the result without a message unless the identifier yields a simple access wrapper in one
 * of these two ranges.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    /// <summary>
    /// Periphery access kind 'direct' is denied to failsafe
    /// </summary>
    [ConsistencyRule(12, 0)]
    internal class SyntaxCheckRulePeripheryDirectAccess : SyntaxCheckRuleBase
    {
        private IIdentWrapper IdentWrapper { get; }

        public SyntaxCheckRulePeripheryDirectAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper ) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            if (!TryGetSimpleAccessWrapper(IdentWrapper, out var linkSimpleAccessWrapper) ||
                !IdentHasRelevantOperandRange(linkSimpleAccessWrapper, OperandRange.GARNOVIO, OperandRange.PAA))
            {
                return result;
            }

            // Only the D access modifier is rejected; other modifiers on GARNOVIO or PAA pass.
            if (linkSimpleAccessWrapper.SimAccModifier == SimpleAccessModifier.D)
            {
                // The message uses the variable name from the simple access wrapper, not from
                // IdentWrapper.
                result.MessageCell = GenerateMessage("S7FCO_ERR_NO_DIRECT_PERIPHERIE_ACCESS_ALLOWED", linkSimpleAccessWrapper.VariableName);
            }

            return result;
        }
    }
}
