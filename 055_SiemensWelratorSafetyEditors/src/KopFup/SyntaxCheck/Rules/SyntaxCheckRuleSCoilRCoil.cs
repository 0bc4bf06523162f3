/*
 * Checks the operand wired to the output pin of a set or reset coil. It rejects temporary simple
 * accesses and global accesses that are not fail-safe. Gates other than set or reset coils, and
 * pins outside the OUTPUT section, give an empty result. The two checks run in order, and the
 * first that matches sets the single message and returns.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.SyntaxCheck.Diagnosis;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Util;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    internal class SyntaxCheckRuleSCoilRCoil : SyntaxCheckRuleBase
    {
        private IIdentWrapper IdentWrapper { get; }

        private ICheckOperand CheckOperand { get; }

        public SyntaxCheckRuleSCoilRCoil (IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
            : base (feedbackContext)
        {
            IdentWrapper = identWrapper;
            CheckOperand = checkOperand;
        }

        public override SyntaxCheckRuleResult Validate ()
        {
            var result = new SyntaxCheckRuleResult ();

            // The gate name is taken from the operand's owning gate, and both conditions must hold
            // for any check to run.
            if (!FailsafeIdentifier.IsRCoilOrSCoil (CheckOperand.Operand.OwningGate.GateName) ||
                CheckOperand.Operand.Pin.Section != Section.OUTPUT)
            {
                return result;
            }

            // Only a simple access whose range is TEMP is caught here; other wrapper kinds fall
            // through to the global check.
            if (IdentWrapper is ISimpleAccessWrapper simpleAccessWrapper &&
                simpleAccessWrapper.Range == OperandRange.TEMP)
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_INVALID_SRCOIL_OPERAND_ACCESS", IdentWrapper.VariableName);
                return result;
            }

            // A global access is rejected only when it is not fail-safe; fail-safe globals and all
            // other wrapper kinds give an empty result.
            if (IdentWrapper is IGlobalAccessWrapper && !IdentWrapper.IsFailSafe)
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_READ_NOT_ALLOWED_MARKER_ALSO_USED_WRITE", IdentWrapper.VariableName);
                return result;
            }

            return result;
        }
    }
}
