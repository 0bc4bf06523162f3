using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    internal class SyntaxCheckRuleForbiddenCallsOfSystemBlocks : SyntaxCheckRuleBase
    {
        private IIdentWrapper IdentWrapper { get; }

        private IClassifier FailsafeClassifier { get; }

        /// <summary>
        /// initializes a new instance of the <see cref="SyntaxCheckRuleForbiddenCallsOfSystemBlocks"/> class.
        /// </summary>
        /// <param name="feedbackContext">includes the messagesContext</param>
        /// <param name="identWrapper">includes all DataInformations to the operand</param>
        /// <param name="failsafeClassifier">classifier of the S7Failsafe</param>
        public SyntaxCheckRuleForbiddenCallsOfSystemBlocks(
            IFeedbackContext feedbackContext,
            IIdentWrapper identWrapper,
            IClassifier failsafeClassifier)
            : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            FailsafeClassifier = failsafeClassifier;
        }        

        /// <summary>
        /// Reports a call of a system block that is not callable by the user.
        /// </summary>
        public override SyntaxCheckRuleResult Validate()
        {
            var syntaxCheckResult = new SyntaxCheckRuleResult();
            // Only operands that wrap a code block call are relevant; any other operand, or a call
            // with no resolved code block, passes.
            var blockIdentWrapper = IdentWrapper as ICodeBlockCallWrapper;
            if (blockIdentWrapper == null || !blockIdentWrapper.HasCodeBlock)
                return syntaxCheckResult;

            var codeBlock = blockIdentWrapper.CodeBlock;
            var coreObject = codeBlock.ExtractEncapsulatedCoreObject();
            // The property value is read only after HasDomainProperty reports success, so the bool
            // cast runs only for blocks that carry the property.
            if (FailsafeClassifier.HasDomainProperty(coreObject, "NotUserCallableSystemBlock") == ClassifierResult.Success
                && (bool) FailsafeClassifier.GetDomainPropertyValue(coreObject, "NotUserCallableSystemBlock"))
            {
                // The message names the called block rather than the operand variable.
                syntaxCheckResult.MessageCell = GenerateMessage("S7FCO_ERR_INVALID_CALL_OF_SYSTEMBLOCK", codeBlock.BlockName);
            }
            return syntaxCheckResult;
        }
    }
}
