/*
 * Builds the debug description of one conversion step. CreateConvertDebugInfo dispatches on the
 * convert operator to a helper that produces the destination operand and the RLO (power flow)
 * after the step, then packs both with the inputs into a ConvertDebugInfo. A helper returns true
 * when it calculated the destination from the source. It returns false when it read the
 * destination through the injected reader delegate, and that read destination is then linked as
 * output to the statement's real statement. TOD pairs go through the same operator dispatch and
 * then AND the RLO with an upper range check. All helpers share the reader delegate, the
 * debug-info creator and the ident info.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal class ConvertDebugInfoCreator : IConvertDebugInfoCreator
	{
		/// <summary>
		/// Reads the debug operand of a destination ident for a given type, optionally with a
		/// minimum buffer size. Every helper that returns false gets its destination through it.
		/// </summary>
		private readonly PlcOperandReaderAction m_PlcOperandReaderAction;
		/// <summary>
		/// Source of the calculators fetched via Get&lt;T&gt; (compare, convert, string copy and
		/// others), of typed constants and of the AND used to combine RLOs.
		/// </summary>
		private readonly IDebugInfoCreator m_DebugInfoCreator;
		private readonly IIdentInfo m_IdentInfo;

		/// <summary>
		/// All three dependencies are required. They are checked in the order reader, creator,
		/// ident info, and the first null one throws ArgumentNullException with its parameter name.
		/// </summary>
		public ConvertDebugInfoCreator(IIdentInfo identInfo, PlcOperandReaderAction plcOperandReaderAction, IDebugInfoCreator debugInfoCreator)
		{
			if (plcOperandReaderAction == null)
			{
				throw new ArgumentNullException("plcOperandReaderAction");
			}
			if (debugInfoCreator == null)
			{
				throw new ArgumentNullException("debugInfoCreator");
			}
			if (identInfo == null)
			{
				throw new ArgumentNullException("identInfo");
			}
			m_IdentInfo = identInfo;
			m_PlcOperandReaderAction = plcOperandReaderAction;
			m_DebugInfoCreator = debugInfoCreator;
		}

		private IIdentInfo IdentInfo
		{
			get
			{
				return m_IdentInfo;
			}
		}

		public ConvertDebugInfo CreateConvertDebugInfo(IConvertInfo convert, IIdent convertSource,
			IIdent convertDestination, IPlusStatement convertStatement, IDebugOperand convertSourceValue)
		{
			IDebugOperand destValue;
			IDebugOperand rloValue;
			bool transferRloFromStatement;
			// TOD pairs still end in the operator dispatch, but their RLO is additionally narrowed
			// by a range check on the destination.
			if (convert is ITODPair todPair)
			{
				transferRloFromStatement = GetDestAndRloForTodConvert(todPair,
					convertDestination, convertStatement, convertSourceValue,
					out destValue, out rloValue);
			}
			else
			{
				transferRloFromStatement = GetDestAndRloByPlusOperator(convert, convertDestination,
					convertStatement, convertSourceValue, out destValue, out rloValue);
			}
			// Only read destinations are linked here; a calculated destination is left unlinked,
			// and a null statement skips linking entirely.
			if (!transferRloFromStatement && convertStatement != null)
			{
				destValue.LinkOutputOperandToRealStatement(convertStatement.ToRealStatement());
			}
			return new ConvertDebugInfo(convert, convertSource, convertDestination, convertStatement,
				convertSourceValue, destValue, rloValue, transferRloFromStatement);
		}

		/// <summary>
		/// Keeps the dispatch flag and ANDs the dispatch RLO with dest &lt;= ConstFor24Hours, where
		/// the constant carries the age of the source value. For example, with a dispatch RLO of
		/// true, a destination at or below the constant keeps the RLO true, and one above it turns
		/// the RLO false.
		/// </summary>
		private bool GetDestAndRloForTodConvert(ITODPair convert,
			IIdent convertDestination, IPlusStatement convertStatement, IDebugOperand convertSourceValue,
			out IDebugOperand dest, out IDebugOperand rlo)
		{
			bool result = GetDestAndRloByPlusOperator(convert, convertDestination, convertStatement,
				convertSourceValue, out dest, out rlo);
			IDebugValue maximumTimestamp =
				m_DebugInfoCreator.GetConstant(convert.DestType, convertSourceValue.DebugValue, convert.ConstFor24Hours);
			IDebugValue isBelowTodMax =
				m_DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.ICompare>()
					.CalculateRlo(Condition.LessThanOrEqual, convert.DestType, dest.DebugValue, maximumTimestamp);
			rlo = DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.And(rlo.DebugValue, isBelowTodMax));
			return result;
		}

		private bool GetDestAndRloByPlusOperator(IConvertInfo convert, IIdent convertDestination,
			IPlusStatement convertStatement, IDebugOperand convertSourceValue,
			out IDebugOperand dest, out IDebugOperand rlo)
		{
			// Each supported operator maps to exactly one helper. Any other operator throws
			// ArgumentException naming the source type, destination type and operator.
			switch (convert.Operator)
			{
				case PlusOperator.Convert:
					return CreateNumericConvert(convert, convertStatement, convertSourceValue, out dest, out rlo);
				case PlusOperator.ConvertTime:
					return CreateTimeConvert(convert, convertDestination, convertSourceValue, out dest, out rlo);
				case PlusOperator.RealConvert:
					return CreateRealConvert(convert, convertDestination, convertSourceValue, out dest, out rlo);
				case PlusOperator.GetCharInString:
					return CreateGetCharInString(convertDestination, convertStatement, out dest, out rlo);
				case PlusOperator.SetCharInString:
					return CreateSetCharInString(convertDestination, convertStatement, out dest, out rlo);
				case PlusOperator.StrWStrConvert:
					return CreateStringWStringConvert(convert, convertDestination, convertSourceValue, out dest, out rlo);
				case PlusOperator.Data2Bool:
					return CreateToBoolConvert(convert, convertSourceValue, out dest, out rlo);
				case PlusOperator.Bool2Data:
					return CreateFromBoolConvert(convertDestination, convertSourceValue, out dest, out rlo);
				case PlusOperator.Move:
					return CreateMoveConvert(convertDestination, convertSourceValue, out dest, out rlo);
				case PlusOperator.BlockMove:
					return CreateMoveBlockConvert(convertDestination, convertSourceValue, out dest, out rlo);
				default:
					throw new ArgumentException("Unsupported convert calculation from " + convert.SrcType +
						" to " + convert.DestType + " for convert operator " + convert.Operator);
			}
		}

		/// <summary>
		/// Always returns true, because both the destination and the RLO come from the IConvert
		/// calculator. When TryGetCharConstant yields a byte, that byte replaces the source value
		/// as the input.
		/// </summary>
		private bool CreateNumericConvert(IConvertInfo convert, IPlusStatement convertStatement,
			IDebugOperand convertSourceValue, out IDebugOperand dest, out IDebugOperand rlo)
		{
			IDebugValue sourceValue = TryGetCharConstant(convertStatement, convertSourceValue.DebugValue);
			m_DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.IConvert>()
				.CalculateDestAndRlo(convert.SrcType, sourceValue ?? convertSourceValue.DebugValue,
				convert.DestType, out IDebugValue destValue, out IDebugValue rloValue);
			dest = DebugOperand.NewCalculatedOperand(destValue);
			rlo = DebugOperand.NewCalculatedOperand(rloValue);
			return true;
		}

		/// <summary>
		/// The destination is read first, and its value goes by ref to IConvertTime together with a
		/// null RLO, which the calculator fills in. The returned dest is the operand that was read.
		/// </summary>
		private bool CreateTimeConvert(IConvertInfo convert, IIdent convertDest,
			IDebugOperand convertSourceValue, out IDebugOperand dest, out IDebugOperand rlo)
		{
			dest = m_PlcOperandReaderAction(convertDest, convert.DestType);
			IDebugValue rloValue = null;
			IDebugValue destValue = dest.DebugValue;
			m_DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.IConvertTime>()
				.CalculateDestAndRlo(convert.SrcType, convertSourceValue.DebugValue,
				convert.DestType, ref destValue, ref rloValue);
			rlo = DebugOperand.NewCalculatedOperand(rloValue);
			return false;
		}

		/// <summary>
		/// The RLO comes from IRealConvert, which compares the source value with the destination
		/// value just read.
		/// </summary>
		private bool CreateRealConvert(IConvertInfo convert, IIdent convertDest,
			IDebugOperand convertSourceValue, out IDebugOperand dest, out IDebugOperand rlo)
		{
			dest = m_PlcOperandReaderAction(convertDest, convert.DestType);
			rlo = DebugOperand.NewCalculatedOperand(
				m_DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.IRealConvert>().CalculateRlo(
				PlusOperator.RealConvert, convert.SrcType, convertSourceValue.DebugValue,
				convert.DestType, dest.DebugValue));
			return false;
		}

		/// <summary>
		/// The destination is read with its ident's declared type, and the RLO comes from the
		/// string and index operands. The statement is dereferenced here, so it must not be null.
		/// </summary>
		private bool CreateGetCharInString(IIdent convertDest, IPlusStatement convertStatement,
			out IDebugOperand dest, out IDebugOperand rlo)
		{
			dest = m_PlcOperandReaderAction(convertDest, GetType(convertDest));
			rlo = CalculateCharInString(convertStatement);
			return false;
		}

		private bool CreateSetCharInString(IIdent convertDest, IPlusStatement convertStatement,
			out IDebugOperand dest, out IDebugOperand rlo)
		{
			dest = m_PlcOperandReaderAction(convertDest, GetType(convertDest));
			rlo = CalculateCharInString(convertStatement);
			return false;
		}

		/// <summary>
		/// GetCharInString takes the string from index 1 and any other operation from index 0,
		/// while the index operand is always at index 2, so at least three types and operands are
		/// required. Example: GetCharInString with Types {X, STRING, INT} reads Operands[1] as
		/// STRING and Operands[2] as INT.
		/// </summary>
		private IDebugOperand CalculateCharInString(IPlusStatement convertStatement)
		{
			TypeClass stringType = (convertStatement.Operation == PlusOperator.GetCharInString)
				? convertStatement.Types[1] : convertStatement.Types[0];
			IIdent stringIdent = (convertStatement.Operation == PlusOperator.GetCharInString)
				 ? convertStatement.Operands[1].Operand : convertStatement.Operands[0].Operand;
			IDebugOperand strOperand = m_PlcOperandReaderAction(stringIdent, stringType);
			TypeClass intType = convertStatement.Types[2];
			IDebugOperand intOperand = m_PlcOperandReaderAction(convertStatement.Operands[2].Operand, intType);
			IDebugValue rlo24 = m_DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.ICharInStr>()
				.CalculateRlo(stringType, intType, strOperand.DebugValue,
				intOperand.DebugValue, convertStatement.Operation);
			return DebugOperand.NewCalculatedOperand(rlo24);
		}

		private bool CreateStringWStringConvert(IConvertInfo convert, IIdent convertDest,
			IDebugOperand convertSourceValue, out IDebugOperand dest, out IDebugOperand rlo)
		{
			// The minimum buffer size is 32 for TYPE_TSTRING and 16 otherwise, and it applies only
			// to the read used for the RLO calculation.
			uint minBufferSize = (convert.DestType == TypeClass.TYPE_TSTRING) ? 32u : 16u;
			dest = m_PlcOperandReaderAction(convertDest, convert.DestType, minBufferSize);
			rlo = DebugOperand.NewCalculatedOperand(
				m_DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.IStrCopy>()
				.CalculateRlo(convert.SrcType, convertSourceValue.DebugValue,
				convert.DestType, dest.DebugValue));
			// The returned destination is a second read without a minimum size; only the RLO
			// depends on the sized read above.
			dest = m_PlcOperandReaderAction(convertDest, convert.DestType);
			return false;
		}

		/// <summary>
		/// The destination is source != 0, compared in the unsigned type derived from the source
		/// type, so a source of 5 gives true and 0 gives false. The RLO is a constant true, and the
		/// method returns true because the destination is calculated.
		/// </summary>
		private bool CreateToBoolConvert(IConvertInfo convert, IDebugOperand convertSourceValue,
			out IDebugOperand dest, out IDebugOperand rlo)
		{
			TypeClass intType = IdentInfo.UnsignedTypeFromType(convert.SrcType);
			IDebugValue compareToZero = m_DebugInfoCreator.GetConstant(intType, convertSourceValue.DebugValue, 0);
			dest = DebugOperand.NewCalculatedOperand(
				m_DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.ICompare>()
				.CalculateRlo(Condition.Unequal, intType,
				convertSourceValue.DebugValue, compareToZero));
			rlo = GetRloTrue(convertSourceValue);
			return true;
		}

		private bool CreateFromBoolConvert(IIdent convertDest, IDebugOperand convertSourceValue,
			out IDebugOperand dest, out IDebugOperand rlo)
		{
			return CreateUncalculatableConvert(convertDest, convertSourceValue, out dest, out rlo);
		}

		private bool CreateMoveConvert(IIdent convertDest, IDebugOperand convertSourceValue,
			out IDebugOperand dest, out IDebugOperand rlo)
		{
			return CreateUncalculatableConvert(convertDest, convertSourceValue, out dest, out rlo);
		}

		private bool CreateMoveBlockConvert(IIdent convertDest,
			IDebugOperand convertSourceValue, out IDebugOperand dest, out IDebugOperand rlo)
		{
			return CreateUncalculatableConvert(convertDest, convertSourceValue, out dest, out rlo);
		}

		/// <summary>
		/// Shared by Bool2Data, Move and BlockMove. The destination is read with its ident's type,
		/// the RLO is constant true, and the method returns false so the caller links the read
		/// destination.
		/// </summary>
		private bool CreateUncalculatableConvert(IIdent convertDest, IDebugOperand convertSourceValue,
			out IDebugOperand dest, out IDebugOperand rlo)
		{
			dest = m_PlcOperandReaderAction(convertDest, GetType(convertDest));
			rlo = GetRloTrue(convertSourceValue);
			return false;
		}

		private TypeClass GetType(IIdent ident)
		{
			return IdentInfo.TypeFromIdent(ident);
		}

		/// <summary>
		/// Builds a BOOL constant true that carries the age of the given operand's debug value.
		/// </summary>
		private IDebugOperand GetRloTrue(IDebugOperand ageValue)
		{
			return DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.GetConstant(TypeClass.TYPE_BOOL, ageValue.DebugValue, true));
		}

		/// <summary>
		/// Returns null unless the statement is a Convert with at least two types and operands, the
		/// second type is STRING, and the second operand is a CHAR constant whose StringVal entries
		/// 0 and 1 both equal 1. In that case it returns StringVal[2] as a byte with the given age.
		/// On null, the caller falls back to the source value.
		/// </summary>
		private IDebugValue TryGetCharConstant(IPlusStatement convertStatement, IAgeProvider ageValue)
		{
			if (convertStatement == null || convertStatement.Operation != PlusOperator.Convert ||
				(convertStatement.Types?.Length ?? 0) < 2 || convertStatement.Types[1] != TypeClass.TYPE_STRING ||
				(convertStatement.Operands?.Length ?? 0) < 2)
			{
				return null;
			}
			var charConstant = convertStatement.Operands[1].Operand as IConstant;
			if (charConstant != null && charConstant.ConstantValue.DataType == TypeClass.TYPE_CHAR &&
				charConstant.ConstantValue.StringVal[0] == 1 && charConstant.ConstantValue.StringVal[1] == 1)
			{
				return m_DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.IConstant>()
					.GetByte(charConstant.ConstantValue.StringVal[2], ageValue);
			}
			return null;
		}
	}
}
