using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    [ConsistencyRule(4, 13)]
    class SyntaxCheckRuleMoveDataType : SyntaxCheckRuleBase
    {
        private IBlCommonFactory BlCommonFactory { get; }
        private IIdentManagerExternal IdentManagerExternal { get; }
        private ICheckOperand CheckOperand { get; }
        /// <summary>
        /// Type classes a MOVE operand may not have. IsTypeClassAllowed returns true for members of
        /// this set.
        /// </summary>
        private readonly IEnumerable<TypeClass> m_NotAllowedMoveDataTypes = new HashSet<TypeClass>{TypeClass.STRING, TypeClass.UDT};
        public SyntaxCheckRuleMoveDataType(IFeedbackContext feedbackContext, ICheckOperand checkOperand, IBlCommonFactory blCommonFactory, IIdentManagerExternal identManagerExternal)
            :base (feedbackContext)
        {
            CheckOperand = checkOperand;
            BlCommonFactory = blCommonFactory;
            IdentManagerExternal = identManagerExternal;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            // The gate that owns the operand decides whether the rule applies at all, so an
            // operand on a non-MOVE gate yields an empty result.
            if (!FailsafeIdentifier.IsMove(CheckOperand.Operand.OwningGate.GateName))
                return result;

            IMessageCell cell;
            // A false return means a violation, and its message is attached. True leaves the
            // result empty.
            if (!CheckMoveDataTypeConstraints(CheckOperand, out cell))
                result.MessageCell = cell;

            return result;
        }

        private bool CheckMoveDataTypeConstraints(ICheckOperand checkOperand, out IMessageCell messageCell)
        {
            messageCell = null;

            // If no fail-safe ident is created for the checked operand, the rule passes without
            // looking at the pins.
            var ident = BlCommonFactory.CreateFailsafeIdent(IdentManagerExternal.Get(checkOperand.RefId));
            if (ident == null)
                return true;

            // Only the first input and first output pin are compared. A MOVE lacking either of
            // them passes.
            var (inputPin, outPin) = GetPinsOfMoveInstruction(checkOperand.Operand.OwningGate);

            if (inputPin == null || outPin == null)
                return true;

            // The Try results are ignored, and whatever out value each call yields is passed on.
            // Null idents are handled by the synchronisation and the null test that follow.
            BlCommonFactory.TryCreateFailsafeIdent(IdentManagerExternal.Get(inputPin.Operand.RefId), out var paramIn);
            BlCommonFactory.TryCreateFailsafeIdent(IdentManagerExternal.Get(outPin.Operand.RefId), out var paramOut);

            return CheckParametersOfMoveInstruction(checkOperand.RefId, paramIn, paramOut, ident, out messageCell);
        }

        private bool CheckParametersOfMoveInstruction(int checkOperandRefId, IIdentWrapper paramIn, IIdentWrapper paramOut,
                                                      IIdentWrapper operandWrapper, out IMessageCell messageCell)
        {
            messageCell = null;

            // Worked example: the operand with RefId 5 has ident X, paramIn is null and paramOut
            // has RefId 7. The first call replaces paramIn with X, and the second sees paramOut
            // non-null and leaves it. If paramOut's RefId were 5, paramIn would stay null and the
            // type comparison would be skipped.
            SynchronizeWithNewlyCreatedIdent(ref paramIn, paramOut, operandWrapper, checkOperandRefId);
            SynchronizeWithNewlyCreatedIdent(ref paramOut, paramIn, operandWrapper, checkOperandRefId);

            if (paramIn != null && paramOut != null
                && ( !AreParameterDataTypesFittingTogether(paramIn, paramOut) && !IsRangeValidForNonMatchingTypes(paramIn, paramOut)))
            {
                messageCell = GenerateMessage("S7FCO_ERR_CO_MOVE_DTYP_DIFF");
                return false;
            }

            // This test applies to the operand being validated, not to the pins. True here means
            // its type is STRING or UDT.
            if (IsTypeClassAllowed(operandWrapper.OperandType))
            {
                messageCell = GenerateMessage("S7FCO_NO_VALID_FPROG_DATA_TYPE", operandWrapper.TypeName);
                return false;
            }

            return true;
        }

        private void SynchronizeWithNewlyCreatedIdent(ref IIdentWrapper paramToBeSynchronized, IIdentWrapper param, IIdentWrapper newIdent, int previousRefId)
        {
            // Replaces only a missing ident, and only when the other side exists and belongs to a
            // different operand than the one being checked.
            if (paramToBeSynchronized == null && param != null && param.RefId != previousRefId)
                paramToBeSynchronized = newIdent;
        }

        private Tuple<IFLGPin, IFLGPin> GetPinsOfMoveInstruction(IFLGElement flgElement)
        {
            // FirstOrDefault yields null when no pin name matches. The tuple carries that null to
            // the caller, which then passes the check.
            var inputPin = flgElement.Inputs.FirstOrDefault(pin => FailsafeIdentifier.IsFirstInputPin(pin.Name));
            var outputPin = flgElement.Outputs.FirstOrDefault(pin => FailsafeIdentifier.IsFirstOutputPin(pin.Name));

            return new Tuple<IFLGPin, IFLGPin>(inputPin, outputPin);
        }

        private TypeClass GetDataType(IIdentWrapper identWrapper)
        {
            // Instance data (both DATA and INSTANCE kinds) compares as FB whatever its OperandType
            // is, so two instance operands match each other.
            return IsIdentBlockFbType(identWrapper) ? TypeClass.FB : identWrapper.OperandType;
        }

        private static bool IsIdentBlockFbType(IIdentWrapper identWrapper)
        {
            return identWrapper.IsAnyKindContaining(IdentKind.DATA) &&
                identWrapper.IsAnyKindContaining(IdentKind.INSTANCE);
        }

        private uint GetBitLength(IIdentWrapper identWrapper)
        {
            return identWrapper.BitSize;
        }

        private bool AreParameterDataTypesFittingTogether(IIdentWrapper paramIn, IIdentWrapper paramOut)
        {
            var typeIn = GetDataType(paramIn);
            var typeOut = GetDataType(paramOut);

            if (typeIn == typeOut)
                return true;

            // The convertible pairs are listed in both directions: BOOL with INT, DINT with REAL,
            // and DINT or REAL with TIME. BOOL to INT passes, while INT to DINT does not.
            if (typeIn == TypeClass.BOOL && typeOut == TypeClass.INT
                || typeIn == TypeClass.INT && typeOut == TypeClass.BOOL
                || typeIn == TypeClass.DINT && typeOut == TypeClass.REAL
                || typeIn == TypeClass.REAL && typeOut == TypeClass.DINT
                || typeIn == TypeClass.DINT && typeOut == TypeClass.TIME
                || typeIn == TypeClass.REAL && typeOut == TypeClass.TIME
                || typeIn == TypeClass.TIME && typeOut == TypeClass.DINT
                || typeIn == TypeClass.TIME && typeOut == TypeClass.REAL)
            {
                return true;
            }

            return false;
        }

        private bool IsRangeValidForNonMatchingTypes(IIdentWrapper paramIn, IIdentWrapper paramOut)
        {
            var rangeIn = GetOperandRange(paramIn);
            var rangeOut = GetOperandRange(paramOut);

            var bitLenIn = GetBitLength(paramIn);
            var bitLenOut = GetBitLength(paramOut);

            return (rangeIn == OperandRange.M
                || rangeOut == OperandRange.M
                || rangeIn == OperandRange.I
                || rangeOut == OperandRange.I
                || rangeIn == OperandRange.Q
                || rangeOut == OperandRange.Q)
                && bitLenIn == bitLenOut;
        }

        private OperandRange GetOperandRange(IIdentWrapper identWrapper)
        {
            if (identWrapper.Scope == OperandScope.AccessToLocalData)
                return OperandRange.L;

            if (identWrapper.IsAnyKindContaining(IdentKind.NAMED_CONST))
                return ((ISimpleAccessWrapper)identWrapper).Range;

            if (IsFcOperandRange(identWrapper))
                return OperandRange.FC;

            if (IsFbOperandRange(identWrapper))
                return OperandRange.FB;

            if (IsDataOperandRange(identWrapper))
                return OperandRange.DATA;

            if (identWrapper.IsAnyKindContaining(IdentKind.UNARCHIVED))
                return OperandRange.UNARCHIVED;

            return OperandRange.UNKNOWN;
        }

        private bool IsDataOperandRange(IIdentWrapper identWrapper)
        {
            return identWrapper.IsAnyKindContaining(IdentKind.GLOBALDB)
                || identWrapper.IsAnyKindContaining(IdentKind.SHARED_GLOBALDB);
        }

        private bool IsFbOperandRange(IIdentWrapper identWrapper)
        {
            var codeBlockCallWrapper = identWrapper as ICodeBlockCallWrapper;

            // Instance data, or data of a FunctionBlock call, counts as FB. IsFcOperandRange
            // requires no INSTANCE kind and BlockClass.Function, so the two tests never both hold.
            return codeBlockCallWrapper != null &&
                identWrapper.IsAnyKindContaining(IdentKind.DATA)
                && (codeBlockCallWrapper.IsAnyKindContaining(IdentKind.INSTANCE)
                    || codeBlockCallWrapper.BlockType == BlockClass.FunctionBlock);
        }

        private bool IsFcOperandRange(IIdentWrapper identWrapper)
        {
            var codeBlockCallWrapper = identWrapper as ICodeBlockCallWrapper;

            return codeBlockCallWrapper != null &&
                          identWrapper.IsAnyKindContaining(IdentKind.DATA)
                          && !codeBlockCallWrapper.IsAnyKindContaining(IdentKind.INSTANCE)
                          && codeBlockCallWrapper.BlockType == BlockClass.Function;
        }

        /// <summary>
        /// Returns true when the type is in m_NotAllowedMoveDataTypes, and the caller treats true
        /// as a violation.
        /// </summary>
        private bool IsTypeClassAllowed(TypeClass typeClass)
        {
            return m_NotAllowedMoveDataTypes.Contains(typeClass);
        }
    }
}
