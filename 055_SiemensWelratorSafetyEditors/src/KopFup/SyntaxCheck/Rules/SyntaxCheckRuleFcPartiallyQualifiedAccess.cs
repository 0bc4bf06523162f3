/*
 * Rejects an operand whose operand range is PELEMENT_OPSTRUCT when it is wired to a pin of a call
 * whose called block is an IFCBlock. Validate resolves the call through the ident manager in two
 * steps. The call reference's RefId gives block interface info, and that info's TypeOperandRefId
 * gives the called block, which is then type-tested.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    [ConsistencyRule(ConsistencyRuleId.FcPartiallyQualifiedAccess, CheckLevel.Basic)]
    internal class SyntaxCheckRuleFcPartiallyQualifiedAccess : SyntaxCheckRuleBase
    {
        private IFLGCallReference PinOwnerCallReference { get; }

        private IIdentManagerExternal IdentManagerExternal { get; }

        private IIdentWrapper IdentWrapper { get; }

        public SyntaxCheckRuleFcPartiallyQualifiedAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper,
            ICheckOperand checkOperand, IIdentManagerExternal identManagerExternal) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            // The null-conditional chain yields null if the operand, pin or owner is missing, or
            // if the owner is not a call reference; Validate then returns an empty result.
            PinOwnerCallReference = (checkOperand?.Operand?.Pin?.Owner as IFLGCallReference);
            IdentManagerExternal = identManagerExternal;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            if (!TryGetSimpleAccessWrapper(IdentWrapper, out var simpleAccessWrapper)
                || !IdentHasRelevantOperandRange(simpleAccessWrapper, OperandRange.PELEMENT_OPSTRUCT)
                || PinOwnerCallReference == null)
            {
                return result;
            }

            // The direct cast throws InvalidCastException if the ident found for the call is not
            // an IBlockInterfaceInfo, so call references are expected to resolve to interface
            // info.
            var identInfo =
                (IBlockInterfaceInfo) IdentManagerExternal.Get(PinOwnerCallReference.RefId);
                
            var blockTypeRefId = IdentManagerExternal.Get(identInfo.TypeOperandRefId);

            // Any other called block type, or a null lookup result, leaves the result empty.
            if(blockTypeRefId as IFCBlock != null)
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_FC_PARAM_TEILQUAL_NOT_ALLOWED", IdentWrapper.VariableName); 
            }

            return result;
        }
    }
}
