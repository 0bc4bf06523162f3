/*
 * Computes debug values for the RLO and the status word while plus statements are built, using
 * calculators fetched from DebugInfoCreator. The bit-logic helpers read the shared RloDebugValue
 * as the previous RLO and combine it with the operand's decorated value. S2 writes the result back
 * into RloDebugValue, so each bit statement chains on the one before. CalcRloByBitOperation
 * chooses between a path where the operand alone becomes the new RLO and a path that merges the
 * operand with the current RLO. The status-word helpers fill one or two positional slots and pass
 * null for the rest.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;
using IConstant = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.IConstant;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
	internal partial class PlusSequence
	{
		/// <summary>
		/// Only operands[0] is used here, while the other comparisons read two values. An empty
		/// array throws IndexOutOfRangeException.
		/// </summary>
		private IDebugValue CalcLdStwLE(Condition condition, params IDebugValue[] operands)
		{
			return DebugInfoCreator.Get<ILdStw>().CalculateRloLE(condition, operands[0].GetDecorated()!);
		}

		private IDebugValue CalcLdStwGT(Condition condition, params IDebugValue[] operands)
		{
			// Reads operands[0] and operands[1], as LT, EQ, NE and UO below also do. Passing fewer
			// than two values throws IndexOutOfRangeException.
			return DebugInfoCreator.Get<ILdStw>().CalculateRloGT(condition, operands[0].GetDecorated()!, operands[1].GetDecorated()!);
		}

		private IDebugValue CalcLdStwLT(Condition condition, params IDebugValue[] operands)
		{
			return DebugInfoCreator.Get<ILdStw>().CalculateRloLT(condition, operands[0].GetDecorated()!, operands[1].GetDecorated()!);
		}

		private IDebugValue CalcLdStwEQ(Condition condition, params IDebugValue[] operands)
		{
			return DebugInfoCreator.Get<ILdStw>().CalculateRloEQ(condition, operands[0].GetDecorated()!, operands[1].GetDecorated()!);
		}

		private IDebugValue CalcLdStwNE(Condition condition, params IDebugValue[] operands)
		{
			return DebugInfoCreator.Get<ILdStw>().CalculateRloNE(condition, operands[0].GetDecorated()!, operands[1].GetDecorated()!);
		}

		private IDebugValue CalcLdStwUO(Condition condition, params IDebugValue[] operands)
		{
			return DebugInfoCreator.Get<ILdStw>().CalculateRloUO(condition, operands[0].GetDecorated()!, operands[1].GetDecorated()!);
		}


		// Source Step7: AwlGenCodePacketPlusRlo
		// Calculates The new RLO based on the bit operation depending on the preview RLO value.
		// In case if call refers NOT next bit operation or refers first logic (RLO=0) it is necessary to use different calc methods.
		private IDebugValue CalcRloByBitOperation(IAwlStatement awlStatement, IDebugValue operand)
		{
			// When IsNfl is false, the operand alone forms the new RLO. When it is true, the
			// operand is combined with the current RloDebugValue. The operand is decorated once
			// here, before either path runs.
			if (!IsNfl(awlStatement))
			{
				return CalcRloByBitOperationForFirstLogic(awlStatement, operand.GetDecorated()!);
			}
			else 
			{
				return CalcRloByBitOperationForNotFirstLogic(awlStatement, operand.GetDecorated()!);
			}
		}

		// Source Step7: AwlGenCodePacketPlusRloBit
		// User for calculating rlo when RLO = 0 or next bit operation refers NOT.
		private IDebugValue CalcRloByBitOperationForFirstLogic(IAwlStatement awlStatement, IDebugValue operand)
		{
	        // No previous RLO is merged here. A, O and X return the operand unchanged, so an
	        // operand of true gives an RLO of true. Only FP and FN still read RloDebugValue,
	        // through CalcFP and CalcFN.
	        switch(awlStatement.Operation)
	        {
	            case AwlOperator._AN:
	            case AwlOperator._ON:
	            case AwlOperator._XN:
	                // All three negated forms reduce to a plain inversion, whichever logic
	                // operator they belong to. For example, AN with an operand of true gives an
	                // RLO of false.
	                return CalcNOT(operand);
	            case AwlOperator._FP:
	                return CalcFP(operand);
	            case AwlOperator._FN:
	                return CalcFN(operand);
	            default:
	                // A, O, X and every other unlisted operator pass the operand through as the
	                // new RLO.
	                return operand;
	        }
		}

		// Source Step7: AwlGenCodePacketPlusRloBitNfl
		// User for calculating rlo when RLO != 0 or next bit operation doesn't refer NOT.
		private IDebugValue CalcRloByBitOperationForNotFirstLogic(IAwlStatement awlStatement, IDebugValue operand)
		{
			// Each operator maps to a helper that merges RloDebugValue with the operand. The N
			// variants negate only the operand, so AN with RLO true and operand true gives true
			// AND NOT true, which is false.
			switch(awlStatement.Operation)
	        {
	            case AwlOperator._A:
	                return CalcA(operand);
	            case AwlOperator._AN:
	                return CalcAN(operand);
	            case AwlOperator._O:
	                return CalcO(operand);
	            case AwlOperator._ON:
	                return CalcON(operand);
	            case AwlOperator._X:
	                return CalcX(operand);
	            case AwlOperator._XN:
	                return CalcXN(operand);
	            case AwlOperator._FP:
	                return CalcFP(operand);
	            case AwlOperator._FN:
	                return CalcFN(operand);
        default:
				// Unlisted operators leave the operand as the result, without combining it with
				// the RLO.
				return operand;
			}
		}

        private IDebugValue CalcGET_STW(IDebugValue statusWord)
        {
            // Passes the whole status word to the single-argument GetStw overload, unlike the
            // helpers below, which fill individual slots.
            return DebugInfoCreator.Get<IGetStw>().GetStw(statusWord.GetDecorated()!);
        }

        private IDebugValue CalcGET_STW_OS(IDebugValue os)
        {
            // The five-argument GetStw is positional: OS goes first, then OV, A0, A1 and BR,
            // matching the helpers below. Null marks a slot the helper does not supply.
            return DebugInfoCreator.Get<IGetStw>().GetStw(os.GetDecorated()!, null, null, null, null);
        }

        private IDebugValue CalcGET_STW_OV(IDebugValue ov)
        {
            return DebugInfoCreator.Get<IGetStw>().GetStw(null, ov.GetDecorated()!, null, null, null);
        }

        private IDebugValue CalcGET_STW_A0(IDebugValue a0)
        {
            return DebugInfoCreator.Get<IGetStw>().GetStw(null, null, a0.GetDecorated()!, null, null);
        }

        private IDebugValue CalcGET_STW_A1(IDebugValue a1)
        {
            return DebugInfoCreator.Get<IGetStw>().GetStw(null, null, null, a1.GetDecorated()!, null);
        }

        private IDebugValue CalcGET_STW_BR(IDebugValue br)
        {
            return DebugInfoCreator.Get<IGetStw>().GetStw(null, null, null, null, br.GetDecorated()!);
        }

        private IDebugValue CalcGET_STW_A0_A1(IDebugValue a0, IDebugValue a1)
        {
            // Fills both the A0 and A1 slots at once and leaves OS, OV and BR null.
            return DebugInfoCreator.Get<IGetStw>().GetStw(null, null, a0.GetDecorated()!, a1.GetDecorated()!, null);
        }

		// Source Step7: AwlGenCodePacketPlusA
		private IDebugValue CalcA(IDebugValue operand)
		{
			((IBinaryInstruction)DebugInfoCreator.Get<IAnd>()).CalculateDestAndRlo(TypeClass.BOOL, RloDebugValue.GetDecorated()!, operand.GetDecorated()!, out var dest, out var _);
			
			// dest is the AND of the previous RLO (first input) and the operand (second input).
			// The second out value is discarded, so only dest carries on as the RLO.
			return dest;
		}

		// Source Step7: AwlGenCodePacketPlusAN
		private IDebugValue CalcAN(IDebugValue operand)
		{
			((INegatableBinaryInstruction)DebugInfoCreator.Get<IAnd>()).CalculateDestAndRlo(TypeClass.BOOL, RloDebugValue.GetDecorated()!, operand.GetDecorated()!, OperandNegationFlags.Op2, out var dest, out var _);

			// OperandNegationFlags.Op2 inverts the operand, not the previous RLO. For example, RLO
			// true with operand false gives true AND true, which is true.
			return dest;
		}

		// Source Step7: AwlGenCodePacketPlusO
		private IDebugValue CalcO(IDebugValue operand)
		{
			((IBinaryInstruction)DebugInfoCreator.Get<IOr>()).CalculateDestAndRlo(TypeClass.BOOL, RloDebugValue.GetDecorated()!, operand.GetDecorated()!, out var dest, out var _);
			
			// dest is the OR of the previous RLO and the operand. For example, RLO false with
			// operand true gives true.
			return dest;
		}

		// Source Step7: AwlGenCodePacketPlusON
		private IDebugValue CalcON(IDebugValue operand)
		{
			((INegatableBinaryInstruction)DebugInfoCreator.Get<IOr>()).CalculateDestAndRlo(TypeClass.BOOL, RloDebugValue.GetDecorated()!, operand.GetDecorated()!, OperandNegationFlags.Op2, out var dest, out var _);
			
			// Only the operand is negated before the OR. For example, RLO false with operand false
			// gives true.
			return dest;
		}

		// Source Step7: AwlGenCodePacketPlusX
		private IDebugValue CalcX(IDebugValue operand)
		{
			((IBinaryInstruction)DebugInfoCreator.Get<IXor>()).CalculateDestAndRlo(TypeClass.BOOL, RloDebugValue.GetDecorated()!, operand.GetDecorated()!, out var dest, out var _);
			
			// dest is the XOR of the previous RLO and the operand. For example, true with true
			// gives false.
			return dest;
		}

		// Source Step7: AwlGenCodePacketPlusXN
		private IDebugValue CalcXN(IDebugValue operand)
		{
			((INegatableBinaryInstruction)DebugInfoCreator.Get<IXor>()).CalculateDestAndRlo(TypeClass.BOOL, RloDebugValue.GetDecorated()!, operand.GetDecorated()!, OperandNegationFlags.Op2, out var dest, out var _);
			
			// Negating the operand before the XOR gives equivalence. For example, true with true
			// gives true, and true with false gives false.
			return dest;
		}

		// Source Step7: AwlGenCodePacketPlusFN
		private IDebugValue CalcFN(IDebugValue operand)
		{
			// FN and FP pass the same two inputs, the current RloDebugValue and the operand. They
			// differ only in the calculator they fetch.
			return DebugInfoCreator.Get<IFn>().CalculateFallingEdge(RloDebugValue.GetDecorated()!, operand.GetDecorated()!);
		}

		// Source Step7: AwlGenCodePacketPlusFP
		private IDebugValue CalcFP(IDebugValue operand)
		{
			return DebugInfoCreator.Get<IFp>().CalculateRisingEdge(RloDebugValue.GetDecorated()!, operand.GetDecorated()!);
		}

		private IDebugValue CalcNOT(IDebugValue operand)
		{
			// NOT uses only the operand and ignores RloDebugValue.
			return DebugInfoCreator.Get<INot>().Calculate(operand.GetDecorated()!);
		}

		private IDebugValue CalcSET_RLO()
		{
			// SET and CLR pass the current RloDebugValue alongside the fixed bit, even though the
			// resulting bit does not depend on it.
			return DebugInfoCreator.Get<IConstant>().GetBit(true, RloDebugValue.GetDecorated()!);
		}

		private IDebugValue CalcCLR_RLO()
		{
			return DebugInfoCreator.Get<IConstant>().GetBit(false, RloDebugValue.GetDecorated()!);
		}

		private IDebugValue CalcST(IDebugValue operand)
		{
			// Store returns the operand unchanged as its result.
			return operand;
		}

		// Source Step7: AwlGenCodePacketPlusLdCmpI
		private IDebugValue CalcLD_CMP_I(IAwlStatement awlStatement, IDebugValue operand1, IDebugValue operand2)
		{
			// The condition comes from the statement and its plus operation. Only the TypeClass,
			// INT here and DINT in CalcLD_CMP_D, separates the two compare helpers.
			Condition condition = GetStatementCondition(awlStatement, GetPlusOperation(awlStatement));
			return DebugInfoCreator.Get<ICompare>().CalculateRlo(condition, TypeClass.INT, operand1.GetDecorated()!, operand2.GetDecorated()!);
		}

		// Source Step7: AwlGenCodePacketPlusLdCmpD
		private IDebugValue CalcLD_CMP_D(IAwlStatement awlStatement, IDebugValue operand1, IDebugValue operand2)
		{
			Condition condition = GetStatementCondition(awlStatement, GetPlusOperation(awlStatement));
			return DebugInfoCreator.Get<ICompare>().CalculateRlo(condition, TypeClass.DINT, operand1.GetDecorated()!, operand2.GetDecorated()!);
		}

		// Source Step7: AwlGenCodePacketPlusJmp
		private IDebugValue CalcJMP(IDebugValue ageValue)
		{
			// A jump always yields a constant true bit, built with ageValue as its second
			// argument.
			return GetBoolConstant(true, ageValue.GetDecorated()!);
		}

		private IDebugValue GetBoolConstant(bool value, IDebugValue ageValue)
		{
			return DebugInfoCreator.Get<IConstant>().GetBit(value, ageValue.GetDecorated()!);
		}

		private Sequence S1(IAwlStatement statement)
		{
			// AddBreakInstruction is called before NewPlusStatement, and only when the statement
			// has its breakpoint enabled.
			if (statement.BreakpointEnabled)
			{
				AddBreakInstruction(statement);
			}

			// Emits a NOP plus statement, and no debug value is computed for this statement.
			NewPlusStatement(statement, PlusOperator.NOP);

			// Returns a Sequence that wraps S1 itself.
			return new Sequence(S1);
		}

		private Sequence S2(IAwlStatement statement)
		{
			if (statement.BreakpointEnabled)
			{
				AddBreakInstruction(statement);
			}

			IIdent operand = statement.Operands[0].Operand;
			// Only Operands[0] is used, and it is read as BOOL regardless of its declared type.
			IDebugValue operandValue = DebugInfo.Read(operand, TypeClass.BOOL);

			IPlusStatement plusStatement = NewPlusStatement(statement);
			// Operand slot 0 gets a fresh debug-info UID derived from the statement's UId.
			plusStatement.SetOperand(0, GetNextDebugInfoUid(statement.UId), operand);

			// The right-hand side reads the old RloDebugValue, through CalcA and its siblings,
			// before this assignment replaces it. This is how the new RLO chains from the previous
			// statement's RLO.
			RloDebugValue = CalcRloByBitOperation(statement, operandValue);
			// DisplayRlo takes no value argument and runs only after RloDebugValue has been
			// updated above.
			DisplayRlo(statement, RLO_INFO);
			DisplayValue(statement, OPERAND_INFO, operandValue, TypeClass.BOOL);
			// Links operandValue to operand slot 0 of the plus statement, using
			// KeepReadOperandAlive mode.
			SetRealStatement(operandValue, plusStatement, 0, RealStatementLinkMode.KeepReadOperandAlive);

			// Returns a Sequence that wraps S2 itself.
			return new Sequence(S2);
		}
	}
}
