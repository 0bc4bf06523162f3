/*
 * Flags an access to a data block that the know-how service classifies as one of eleven fail-safe
 * DB kinds, unless the access itself is marked fail-safe. The base class supplies
 * GlobalAccessWrapper and DbBlock. OnValidate reads both, asks IFailsafeKnowHow for the block
 * type, and sets a message on the returned result only when that type is in the listed set.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    class SyntaxCheckRuleInvalidGlobalDb: SyntaxCheckRuleGlobalDbBase
    {
        /// <summary>
        /// Captured once from the factory in the constructor, and the rule keeps that instance for
        /// every validation.
        /// </summary>
        private IFailsafeKnowHow FailsafeKnowHow { get; }

        public SyntaxCheckRuleInvalidGlobalDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, IFailsafeKnowHowFactory failsafeKnowHowFactory)
            :base(feedbackContext,identWrapper)
        {
            FailsafeKnowHow = failsafeKnowHowFactory.FailsafeKnowHow;
        }

        protected override SyntaxCheckRuleResult OnValidate()
        {
            var result = new SyntaxCheckRuleResult();

            // An access marked fail-safe is never reported by this rule. The returned result
            // carries no message.
            if (GlobalAccessWrapper.IsFailSafe)
                return result;

            // Only the block's fail-safe classification decides the outcome. The variable's own
            // type plays no part here.
            var blockType = FailsafeKnowHow.GetS7FBlkType(DbBlock);
            switch (blockType)
            {
                // All eleven kinds share one message, which names the accessed variable and the
                // block. Any other block type falls to default and passes.
                case FailsafeBlockType.ActFailDetCycParValDb:
                case FailsafeBlockType.ActiveFailureDetectionDb:
                case FailsafeBlockType.FailsafeFlglibDb:
                case FailsafeBlockType.GlobalDbFailsafe:
                case FailsafeBlockType.IoFailsafeDb:
                case FailsafeBlockType.PasFailDetCycParValDb:
                case FailsafeBlockType.PassiveFailureDetectionDb:
                case FailsafeBlockType.SfrgLimitsDb:
                case FailsafeBlockType.SfrgLimitsFixedParDb:
                case FailsafeBlockType.SfrgStartupCheckDb:
                case FailsafeBlockType.SfrgStartupCheckFixParDb:
                    {
                        result.MessageCell = GenerateMessage("S7FCO_ERR_INVALID_DB_ACCESS", GlobalAccessWrapper.VariableName, DbBlock.BlockName);
                    }
                    break;
                default:
                    break;
            }
            return result;
        }
    }
}
