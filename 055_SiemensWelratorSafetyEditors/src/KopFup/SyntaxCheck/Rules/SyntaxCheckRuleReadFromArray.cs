/*
 * Checks read-from-array boxes: whatever is wired to their pin named ARRAY must be a fail-safe
 * array whose element type suits the box variant. Validate passes through three gates in order:
 * the box name, the pin name, and then the array and element-type test. It returns an empty result
 * at the first gate that does not apply. Only a failed final test sets a message. The attribute
 * registers the rule as a consistency rule at the minimal precompile level.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.SyntaxCheck.Diagnosis;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Util;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    [ConsistencyRule (Consistency.ConsistencyCheckReferenceId.READ_FROM_ARRAY_RULE, PrecompileLevel.Min)]
    internal class SyntaxCheckRuleReadFromArray : SyntaxCheckRuleBase
    {
        private const string ArrayIdentifier = "ARRAY";

        private IFLGPin FlgPin { get; }
        
        private IIdentWrapper IdentWrapper { get; }

        public SyntaxCheckRuleReadFromArray (IFeedbackContext feedbackContext, IIdentWrapper identWrapper,
            ICheckOperand checkOperand) : base (feedbackContext)
        {
            // Only the pin is kept from the check operand; the gate name is read from its owner on
            // each call.
            FlgPin = checkOperand.Operand.Pin;
            IdentWrapper = identWrapper;
        }

        public override SyntaxCheckRuleResult Validate ()
        {
            var result = new SyntaxCheckRuleResult ();

            if (!FailsafeIdentifier.IsReadFromArray (FlgPin.Owner.GateName))
                return result;

            if (!IsArrayPin (FlgPin))
                return result;

            // Either failure gives the same message, with the ident's type name and the pin's
            // formal name as parameters.
            if (!IsValidArray (IdentWrapper) ||
                !HasValidType (IdentWrapper, FlgPin.Owner.GateName))
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_DATATYPE_FORMAL_ACTUAL_NOT_EQUAL", IdentWrapper.TypeName, FlgPin.FormalName);
            }

            return result;
        }

        private bool IsArrayPin (IFLGPin pin)
        {
            var ARRAY_IDENT = ArrayIdentifier;
            // Compares the pin's Name, not its FormalName, with ARRAY exactly and
            // case-sensitively.
            return pin.Name == ARRAY_IDENT;
        }

        private bool IsValidArray (IIdentWrapper identWrapper)
        {
            return identWrapper.OperandType == TypeClass.ARRAY &&
                identWrapper.IsFailSafe;
        }

        /// <summary>
        /// The element type comes from Member.TypeData. The INT variant needs INT elements and the
        /// DINT variant needs DINT elements; any other pairing returns false. For example, a DINT
        /// array on the INT variant fails, and Validate reports it.
        /// </summary>
        private bool HasValidType (IIdentWrapper identWrapper, string gateName)
        {
            return (FailsafeIdentifier.IsReadFromArrayInt (gateName) &&
                    identWrapper.Member.TypeData.OperandType == TypeClass.INT) ||
                   (FailsafeIdentifier.IsReadFromArrayDInt (gateName) &&
                    identWrapper.Member.TypeData.OperandType == TypeClass.DINT);
        }
    }
}
