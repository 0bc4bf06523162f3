/*
 * Reports an error when code reads a DpDpId pin of a failsafe instance data block through a global
 * access. The check applies only on a CPU whose type information reports IsPlus. Validate is a
 * chain of early returns that each give back an empty result: CPU type, then global scope, then
 * the instance data block cast, then an F-group block extension with a function block, then a
 * member whose name FailsafeIdentifier.IsDpDpIdPin accepts. Only when every guard passes does the
 * result carry a message naming the data block and the member.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    /// <summary>
    /// Check if a user access one of the DpDpId parameters.
    /// </summary>
    [ConsistencyRule(classRuleId: 91, sequenceNumber: 3)]
    internal class SyntaxCheckRuleAccessToDpDpId : SyntaxCheckRuleBase
    {
        private IFCpu FCpu { get; }

        private IIdentWrapper IdentWrapper { get; }

        /// <summary>
        /// Set once in the constructor from the runtime type of the wrapper, so it reflects only
        /// the wrapper passed in at construction.
        /// </summary>
        private bool IsGlobalAccessWrapper { get; }

        /// <summary>
        /// Evaluated on every read. It is null when the wrapper's data block is not an F instance
        /// data block, which Validate checks before using it.
        /// </summary>
        private IFInstanceDataBlock DataBlock => IdentWrapper.DataBlockBase as IFInstanceDataBlock;

        public SyntaxCheckRuleAccessToDpDpId(IFeedbackContext feedbackContext, IIdentWrapper identWrapper,
            IFCpu fCpu) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            FCpu = fCpu;
            IsGlobalAccessWrapper = IdentWrapper is IGlobalAccessWrapper;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            if (!FCpu.TypeInformation.IsPlus)
            {
                return result;
            }

            if (!IsGlobalAccess())
            {
                return result;
            }

            if (DataBlock == null)
            {
                return result;
            }

            // Short-circuit order matters here: FBlockExtension is read only after
            // HasBlockExtension and HasFunctionBlock are true.
            if (!DataBlock.HasBlockExtension ||
                !DataBlock.HasFunctionBlock ||
                DataBlock.FBlockExtension.Group != FBlockExtensions.BlockGroup.F)
            {
                return result;
            }

            // HasMember is tested first so that Member is never read on a wrapper without one.
            if (!IdentWrapper.HasMember ||
                !FailsafeIdentifier.IsDpDpIdPin(IdentWrapper.Member.Name))
            {
                return result;
            }

            const string error = @"S7FCO_ERR_DPDPID_INPUT_ACCESS_NOT_ALLOWED";
            result.MessageCell =
                GenerateMessage(error, DataBlock.BlockName, IdentWrapper.Member.Name);

            return result;
        }

        private bool IsGlobalAccess()
        {
            // Both conditions are required. A global scope reported by a wrapper that is not an
            // IGlobalAccessWrapper counts as non-global, and so does such a wrapper with any other
            // scope.
            return IdentWrapper.Scope == OperandScope.Global && IsGlobalAccessWrapper;
        }
    }
}
