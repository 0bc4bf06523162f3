/*
 * Checks what is wired to the LADDR and DP_DP_ID-style pins of the send and receive DP boxes. On
 * LADDR, and on the ID pin for non-plus CPUs or a called library block below display version 3,
 * only a constant is accepted, and a fail-safe constant is also reported. For plus CPUs with a
 * version 3 or later block, a constant ID must not be zero. A non-constant ID must be a fail-safe
 * global that is not in an F instance data block, and variable F-communication must be enabled in
 * the F program settings. Each path returns its own result with at most one message.
 */
using System.Globalization;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.SyntaxCheck.Diagnosis;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Util;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    internal class SyntaxCheckRuleSendDpRcvDp : SyntaxCheckRuleBase
    {
        private IFCpu FCpu { get; }

        private ICheckOperand CheckOperand { get; }

        private IIdentWrapper IdentWrapper { get; }

        private IIdentManagerExternal IdentManagerExternal { get; }

        private IBlCommonFactory BlCommonFactory { get; }

        private ILibraryDisplayVersionSerivce LibraryDisplayVersionService { get; }

        public SyntaxCheckRuleSendDpRcvDp (IFeedbackContext feedbackContext, IIdentWrapper identWrapper,
                                                 ICheckOperand checkOperand, IFCpu fCpu, IIdentManagerExternal identManagerExternal,
                                                 IBlCommonFactory blCommonFactory, ILibraryDisplayVersionSerivce libraryDisplayVersionService)
           : base (feedbackContext)
        {
            IdentWrapper = identWrapper;
            CheckOperand = checkOperand;
            FCpu = fCpu;
            IdentManagerExternal = identManagerExternal;
            BlCommonFactory = blCommonFactory;
            LibraryDisplayVersionService = libraryDisplayVersionService;
        }

        public override SyntaxCheckRuleResult Validate ()
        {
            var result = new SyntaxCheckRuleResult ();
            // Null when the operand is not a constant; each helper below treats null as a
            // non-constant connection.
            var constantIdentWrapper = IdentWrapper as IConstantWrapper;

            if (!FailsafeIdentifier.IsSendDpOrRcvDp (CheckOperand.Operand.Pin.Owner.GateName))
            {
                return result;
            }

            // LADDR is tested before the ID pin, and any pin that is neither gives an empty
            // result.
            if (FailsafeIdentifier.IsLaddrPin (CheckOperand.Operand.Pin.FormalName))
            {
                return CheckIfConnectedToNonFailsafeConstant (constantIdentWrapper);
            }

            if (!FailsafeIdentifier.IsDpDpIdPin (CheckOperand.Operand.Pin.FormalName))
            {
                return result;
            }

            // The version lookup runs only on plus CPUs, because the || stops at the first true
            // operand.
            if (!FCpu.TypeInformation.IsPlus || !IsIdentWithDisplayVersionGreaterOrEqual30 ())
            {
                return CheckIfConnectedToNonFailsafeConstant (constantIdentWrapper);
            }

            if (constantIdentWrapper == null)
            {
                return CheckConnectionForNonConstant ();
            }

            // Only the integer value is tested; zero is rejected and every other constant passes.
            if (constantIdentWrapper.ConstantValue.S7IntVal == 0)
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_DPDPID_ZERO_NOT_ALLOWED", CheckOperand.Operand.Pin.FormalName);
            }

            return result;
        }

        private SyntaxCheckRuleResult CheckConnectionForNonConstant ()
        {
            var result = new SyntaxCheckRuleResult ();
            // The wiring kind is checked before the program setting, so a wiring fault is reported
            // even when variable communication is disabled.
            if (!IsAllowedWiringForVariableCommunication (IdentWrapper))
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_DPDPID_CONNECTION_ONLY_ALLOWED_WITH_FAILSAFE_OR_CONSTANT", CheckOperand.Operand.Pin.FormalName);
            }
            else if (!FCpu.FProgramSettings.VariableCommunicationEnabled)
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_DPDPID_CONNECTION_ONLY_ALLOWED_WITH_FAILSAFE_IF_VARIABLE_FCOMMUNICATION", CheckOperand.Operand.Pin.FormalName);
            }

            return result;
        }

        private SyntaxCheckRuleResult CheckIfConnectedToNonFailsafeConstant (IConstantWrapper constant)
        {
            var result = new SyntaxCheckRuleResult ();

            // Null means the operand is not a constant. A constant whose IsFailSafe is true gets
            // the standard-to-F wiring message, and any other constant passes.
            if (constant == null)
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_ONLY_CONSTANT_CONNECTION_ALLOWED", CheckOperand.Operand.Pin.FormalName);
            }
            else if (constant.IsFailSafe)
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_WIRING_STANDARD_TO_F", CheckOperand.Operand.Pin.FormalName);
            }

            return result;
        }

        private bool IsIdentWithDisplayVersionGreaterOrEqual30 ()
        {
            // The owning gate is cast directly to IFLGDynamicBox, so this path requires that gate
            // to be a dynamic box. Its RefId is resolved through the ident manager and wrapped by
            // the factory, and any failure returns false.
            if (!BlCommonFactory.TryCreateFailsafeIdent (IdentManagerExternal.Get (((IFLGDynamicBox) CheckOperand.Operand.OwningGate).RefId), out var identWrapper))
            {
                return false;
            }

            if (!(identWrapper is ILibBlockCallWrapper blockCallWrapper))
            {
                return false;
            }

            return blockCallWrapper.HasCodeBlock && IsDisplayVersionGreaterOrEqual30 (blockCallWrapper.CodeBlock);
        }

        /// <summary>
        /// All three extension conditions must hold before the version is read. The first character
        /// of the display version is dropped and the rest is parsed as a double with the invariant
        /// culture. For example, V3.0 becomes 3.0, which passes, and V2.5 becomes 2.5, which fails.
        /// </summary>
        private bool IsDisplayVersionGreaterOrEqual30 (IFBlock calledLibBlock)
        {
            return calledLibBlock.HasBlockExtension &&
                   calledLibBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.LIB &&
                   calledLibBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.LIB &&
                   double.Parse (LibraryDisplayVersionService.GetDisplayVersion ((FBlockExtensions.IFLibraryBlock) calledLibBlock.FBlockExtension).Remove (0, 1), CultureInfo.InvariantCulture) >= 3;
        }

        /// <summary>
        /// An instance data block behind the access disqualifies it even when the access is global
        /// and fail-safe.
        /// </summary>
        private bool IsAllowedWiringForVariableCommunication (IIdentWrapper identWrapper)
        {
            return identWrapper is IGlobalAccessWrapper && !(identWrapper.DataBlockBase is IFInstanceDataBlock) && identWrapper.IsFailSafe;
        }
    }
}
