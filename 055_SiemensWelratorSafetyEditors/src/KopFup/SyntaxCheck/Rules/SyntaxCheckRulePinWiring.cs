/*
 * Checks that an operand wired to a box pin has a data type compatible with that pin, and returns
 * a result whose message cell is set when it does not. Validate does nothing when there is no
 * ident wrapper. CheckSafetyWiringRules then skips pins that are not type-checked and picks the
 * classic or plus rule set from the CPU type information of the block's parent. Each rule set
 * first compares the types against its own table of permitted pairs. It then adds one extra check:
 * classic CPUs reject certain BOOL interface reads on dynamic boxes, and plus CPUs reject INT/WORD
 * swaps on the Convert box. Message parameters are ordered by the pin's direction.
 */
using System.Globalization;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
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
    internal class SyntaxCheckRulePinWiring : SyntaxCheckRuleBase
    {
        private ICheckOperand CheckOperand { get; }

        /// <summary>
        /// May be null; Validate then returns an empty result, so every other member here assumes
        /// it is set.
        /// </summary>
        private IIdentWrapper IdentWrapper { get; }

        public SyntaxCheckRulePinWiring (IFeedbackContext feedbackContext, IIdentWrapper identWrapper,
            ICheckOperand checkOperand) : base (feedbackContext)
        {
            IdentWrapper = identWrapper;
            CheckOperand = checkOperand;
        }

        public override SyntaxCheckRuleResult Validate ()
        {
            if (IdentWrapper == null)
                return new SyntaxCheckRuleResult ();

            return CheckSafetyWiringRules ();
        }

        private SyntaxCheckRuleResult CheckSafetyWiringRules ()
        {
            // Instance, FB and FC pins, pins of move boxes and pins that are not connectable are
            // not type-checked at all and give an empty result, meaning no message; pin types are
            // compared as raw strings.
            if (CheckOperand.Operand.Pin.DataType == "Instance" ||
                CheckOperand.Operand.Pin.DataType == "FB" ||
                CheckOperand.Operand.Pin.DataType == "FC" ||
                FailsafeIdentifier.IsMove (CheckOperand.Operand.Pin.Owner.GateName) ||
                !CheckOperand.Operand.Pin.IsConnectable)
            {
                return new SyntaxCheckRuleResult ();
            }

            var operandType = IdentWrapper.OperandType;
            var pinTypeName = CheckOperand.Operand.Pin.DataType;

            // Only the IsClassic flag is tested, so any CPU not reported as classic is checked
            // with the plus table.
            if (IdentWrapper.BlockParent.Cpu.TypeInformation.IsClassic)
            {
                return ClassicWiringRule (operandType, pinTypeName);
            }

            return PlusWiringRule (operandType, pinTypeName);
        }

        private SyntaxCheckRuleResult ClassicWiringRule (TypeClass operandType, string pinTypeName)
        {
            var result = new SyntaxCheckRuleResult ();

            // The type check runs first and returns at once on a mismatch, so the multi-instance
            // check below only ever sees type-compatible wiring.
            if (!IsOperandTypeMatchingToClassicPinType (operandType, pinTypeName))
            {
                ModifySyntaxCheckResultWithMessageParameters (result, operandType, "SFCO_ERR_WIRING_TO_WRONG_DATATYPE");

                return result;
            }

            // All three conditions must hold: the owning gate is a dynamic box, the operand is
            // BOOL and CheckMultiInstanceConnection matches; the message then carries only the
            // variable name.
            if (CheckOperand.Operand.OwningGate is IFLGDynamicBox &&
                IdentWrapper.OperandType == TypeClass.BOOL &&
                CheckMultiInstanceConnection ())
            {
                result.MessageCell = GenerateMessage ("S7FCO_ERR_NO_READ_ACCESS_ALLOWED", IdentWrapper.VariableName);

                return result;
            }

            return result;
        }

        private SyntaxCheckRuleResult PlusWiringRule (TypeClass operandType, string pinTypeName)
        {
            var result = new SyntaxCheckRuleResult ();

            if (!IsOperandTypeMatchingToPinType (operandType, pinTypeName))
            {
                ModifySyntaxCheckResultWithMessageParameters (result, operandType, "SFCO_ERR_WIRING_TO_WRONG_DATATYPE");

                return result;
            }

            var gateName = CheckOperand.Operand.Pin.Owner.GateName;

            // The gate name must equal Convert exactly. INT to WORD and WORD to INT pass the type
            // table above but are reported here, with the gate name as the first message
            // parameter; INT or WORD on a UINT pin is not affected.
            if (gateName == "Convert" && IsPlusConvertConstraint (operandType, pinTypeName))
            {
                ModifySyntaxCheckResultWithMessageParameters (result, operandType, "S7FCO_ERR_WIRING_WORD_INT", gateName);

                return result;
            }

            return result;
        }

        /// <summary>
        /// Classic table: equal type names pass, and a POINTER pin accepts any operand. INT and
        /// WORD are accepted in both directions, and any two of DINT, TIME and DWORD are accepted
        /// in either direction. For example, a DINT operand on a TIME pin returns true, while an
        /// INT operand on a DINT pin returns false.
        /// </summary>
        private bool IsOperandTypeMatchingToClassicPinType (TypeClass operandType, string pinTypeName)
        {
            if (operandType.AsString() != pinTypeName &&
                pinTypeName != TypeClass.POINTER.AsString() &&
                !(operandType == TypeClass.INT && pinTypeName == TypeClass.WORD.AsString()) &&
                !(operandType == TypeClass.WORD && pinTypeName == TypeClass.INT.AsString()) &&
                !(operandType == TypeClass.DINT && pinTypeName == TypeClass.TIME.AsString()) &&
                !(operandType == TypeClass.DINT && pinTypeName == TypeClass.DWORD.AsString()) &&
                !(operandType == TypeClass.TIME && pinTypeName == TypeClass.DINT.AsString()) &&
                !(operandType == TypeClass.TIME && pinTypeName == TypeClass.DWORD.AsString()) &&
                !(operandType == TypeClass.DWORD && pinTypeName == TypeClass.TIME.AsString()) &&
                !(operandType == TypeClass.DWORD && pinTypeName == TypeClass.DINT.AsString()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Without a gate name the message gets two parameters, the left-side and right-side types;
        /// with one, the upper-cased gate name comes first.
        /// </summary>
        private void ModifySyntaxCheckResultWithMessageParameters (SyntaxCheckRuleResult result, TypeClass operandType,
            string errorId, string gateName = null)
        {
            var messageParameters = GetMessageParametersForWrongWiring (operandType.AsString (), gateName);
            result.MessageCell = GenerateMessage (errorId, messageParameters);
        }

        /// <summary>
        /// Plus table: equal names pass, INT and WORD each also accept a UINT pin, and DINT and
        /// TIME swap. An ARRAY operand passes on an ARRAY or VARIANT pin. DWORD pairings are not
        /// listed, so a DINT operand on a DWORD pin is true in the classic table but false here.
        /// </summary>
        private bool IsOperandTypeMatchingToPinType (TypeClass operandType, string pinTypeName)
        {
            if (operandType.AsString() != pinTypeName &&
                !(operandType == TypeClass.INT && pinTypeName == TypeClass.WORD.AsString()) &&
                !(operandType == TypeClass.INT && pinTypeName == TypeClass.UINT.AsString()) &&
                !(operandType == TypeClass.WORD && pinTypeName == TypeClass.INT.AsString()) &&
                !(operandType == TypeClass.WORD && pinTypeName == TypeClass.UINT.AsString()) &&
                !(operandType == TypeClass.DINT && pinTypeName == TypeClass.TIME.AsString()) &&
                !(operandType == TypeClass.TIME && pinTypeName == TypeClass.DINT.AsString()) &&
                !(operandType == TypeClass.ARRAY && pinTypeName == TypeClass.ARRAY.AsString()) &&
                !(operandType == TypeClass.ARRAY && pinTypeName == TypeClass.VARIANT.AsString()))
            {
                return false;
            }

            return true;
        }

        private bool IsPlusConvertConstraint (TypeClass operandType, string pinTypeName)
        {
            return (operandType == TypeClass.INT && pinTypeName == TypeClass.WORD.AsString ()) ||
                   (operandType == TypeClass.WORD && pinTypeName == TypeClass.INT.AsString ());
        }

        /// <summary>
        /// Returns false unless the ident contains an interface-access kind and is an
        /// IInterfaceAccessWrapper. It is true only when the parent operand is TEMP, the accessed
        /// member lies in its interface's OUTPUT section and the pin being wired is an input.
        /// </summary>
        private bool CheckMultiInstanceConnection ()
        {
            if (!IdentWrapper.IsAnyKindContaining (IdentKind.INTERFACE_ACCESS) ||
                !(IdentWrapper is IInterfaceAccessWrapper identWrapper))
                return false;

            return identWrapper.ParentOperandType == TypeClass.TEMP &&
                   identWrapper.DataMember.Section == Section.OUTPUT &&
                   CheckOperand.Operand.Pin.Section == Section.INPUT;
        }

        private object[] GetMessageParametersForWrongWiring (string operandType, string gateName = null)
        {
            string leftSideType;
            string rightSideType;

            // Wiring to output => output variable (right side), inputpin (left side)
            if (CheckOperand.Operand.Pin.Section == Section.OUTPUT)
            {
                leftSideType = CheckOperand.Operand.Pin.DataType;
                rightSideType = operandType;
            }
            else
            {
                // For input and other non-output pins the order flips, so a WORD operand on an INT
                // pin gives the parameters WORD, INT.
                leftSideType = operandType;
                rightSideType = CheckOperand.Operand.Pin.DataType;

            }

            // The gate name is upper-cased with the invariant culture, so Convert appears as
            // CONVERT; a null or empty name gives the two-element form.
            if (!string.IsNullOrEmpty (gateName))
            {
                return new[]
                {
                    gateName.ToUpper (CultureInfo.InvariantCulture), leftSideType, rightSideType
                };
            }

            return new[] { leftSideType, rightSideType };
        }
    }
}
