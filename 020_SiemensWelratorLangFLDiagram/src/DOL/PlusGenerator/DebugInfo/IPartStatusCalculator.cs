/*
 * Declares a calculator contract whose members each build an IDebugOperand, or a PartStatusAndRlo,
 * from operands that the caller already holds. Most members take a TypeClass for the operand type
 * together with destination and source operands, and return the operand for the result. Logic,
 * edge and conversion members combine IDebugOperand values directly, while most arithmetic, string
 * and time members take IConvertibleOperand inputs. The helpers at the end create boolean and
 * typed constants and combine boolean operands, so their results can be passed back into the other
 * members.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal interface IPartStatusCalculator
	{
		/// <summary>
		/// Takes an IAgeProvider and returns nothing, so its only effect can be on state held by
		/// the implementing object, which later calls may then use.
		/// </summary>
		void SetAgeDebugValue(IAgeProvider ageProvider);
		/// <summary>
		/// Takes a collection of convertible operands with no TypeClass, unlike the typed
		/// arithmetic members further down.
		/// </summary>
		IDebugOperand CalculateByConverts(ICollection<IConvertibleOperand> operands);
		/// <summary>
		/// One source type covers every operand in srcOperands, and dest is passed apart from the
		/// sources.
		/// </summary>
		IDebugOperand CalculateMinMax(TypeClass srcType, ICollection<IConvertibleOperand> srcOperands, IConvertibleOperand dest);
		/// <summary>
		/// Combines the incoming rlo with one operand under the given PlusOperator and returns the
		/// combined operand.
		/// </summary>
		IDebugOperand CalculateLogic(PlusOperator @operator, IDebugOperand rlo, IDebugOperand operand);
		/// <summary>
		/// Takes the stored value as its own argument next to the operand, so the caller supplies
		/// the earlier state that the edge result is computed from.
		/// </summary>
		IDebugOperand CalculateEdge(PlusOperator @operator, IDebugOperand operand, IDebugOperand storedValue);
		IDebugOperand CalculateTimerState(IDebugOperand timer);
		IDebugOperand CalculateCounterState(IDebugOperand counter);
		/// <summary>
		/// Most string members take the destination type and dest first, then the sources, then one
		/// TypeClass shared by the position and length operands that follow it; for example,
		/// CalculateStrMid passes posLenType once for both pos and len.
		/// </summary>
		IDebugOperand CalculateStrInsert(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2, TypeClass posType, IConvertibleOperand pos);
		IDebugOperand CalculateStrMid(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src, TypeClass posLenType, IConvertibleOperand pos, IConvertibleOperand len);
		IDebugOperand CalculateStrDelete(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src, TypeClass posLenType, IConvertibleOperand pos, IConvertibleOperand len);
		IDebugOperand CalculateStrReplace(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2, TypeClass posLenType, IConvertibleOperand pos, IConvertibleOperand len);
		IDebugOperand CalculateStrLeft(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src, TypeClass lenType, IConvertibleOperand len);
		IDebugOperand CalculateStrRight(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src, TypeClass lenType, IConvertibleOperand len);
		/// <summary>
		/// Unlike the neighbouring string members it has no dest operand and takes only the string
		/// type and two sources.
		/// </summary>
		IDebugOperand CalculateStrFind(TypeClass stringType, IConvertibleOperand src1, IConvertibleOperand src2);
		IDebugOperand CalculateStrConcat(TypeClass stringType, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2);
		/// <summary>
		/// Works on IDebugOperand values with separate source and destination types rather than on
		/// convertible operands.
		/// </summary>
		IDebugOperand CalculateStrCopy(TypeClass srcType, IDebugOperand src, TypeClass destType, IDebugOperand dest);
		IDebugOperand CalculateStrLen(TypeClass stringType, IConvertibleOperand dest, IConvertibleOperand src);
		IDebugOperand CalculateCharInString(PlusOperator operation, TypeClass stringType, TypeClass posType, IDebugOperand srcString, IDebugOperand pos);
		IDebugOperand CalculateLimit(TypeClass type, IConvertibleOperand min, IConvertibleOperand val, IConvertibleOperand max);
		IDebugOperand CalculateAdd(TypeClass type, IConvertibleOperand dest, ICollection<IConvertibleOperand> inputs);
		IDebugOperand CalculateMul(TypeClass type, IConvertibleOperand dest, ICollection<IConvertibleOperand> inputs);
		IDebugOperand CalculateDiv(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2);
		IDebugOperand CalculateMod(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2);
		IDebugOperand CalculateSub(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2);
		IDebugOperand CalculateExpt(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2);
		IDebugOperand CalculateAbs(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src);
		IDebugOperand CalculateNeg(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src);
		/// <summary>
		/// The only member that returns an array; it takes kValue with the case relations and the
		/// case values as two separate lists.
		/// </summary>
		IDebugOperand[] CalculateSwitch(TypeClass compareType, IDebugOperand kValue, IList<Condition> caseRelations, IList<IConvertibleOperand> caseValues);
		IDebugOperand CalculateEnco(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src);
		IDebugOperand CalculateUnaryRealOperation(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src);
		IDebugOperand CalculateInc(TypeClass type, IDebugOperand src);
		IDebugOperand CalculateDec(TypeClass type, IDebugOperand src);
		/// <summary>
		/// CalculateMux takes one output and a collection of inputs, while CalculateDemux below
		/// takes one input and a collection of outputs; both also take an else operand.
		/// </summary>
		IDebugOperand CalculateMux(TypeClass kType, IConvertibleOperand kValue, ICollection<IConvertibleOperand> inputs, IConvertibleOperand elseValue, IConvertibleOperand outValue);
		IDebugOperand CalculateDemux(TypeClass kType, IConvertibleOperand kValue, IConvertibleOperand inValue, ICollection<IConvertibleOperand> outputValues, IConvertibleOperand elseValue);
		/// <summary>
		/// Takes the rlo before and after the pre gate, plus a CalculationFlags value passed as the
		/// logic operation.
		/// </summary>
		IDebugOperand CalculateNotCalculatablePreGate(IDebugOperand currentRlo, IDebugOperand rloAfterPreGate, CalculationFlags logicOperation);
		/// <summary>
		/// These five members return PartStatusAndRlo instead of a single operand, and their flags
		/// parameter defaults to None, so callers may leave it out.
		/// </summary>
		PartStatusAndRlo CalculateCompare(Condition relation, TypeClass type, IDebugOperand src1, IDebugOperand src2, CompareCalculationFlags flags = CompareCalculationFlags.None);
		PartStatusAndRlo CalculateOK(TypeClass type, IDebugOperand src, CalculationFlags flags = CalculationFlags.None);
		PartStatusAndRlo CalculateNOK(TypeClass type, IDebugOperand src, CalculationFlags flags = CalculationFlags.None);
		PartStatusAndRlo CalculateInRange(TypeClass srcType, IDebugOperand min, IDebugOperand inValue, IDebugOperand max, CalculationFlags flags = CalculationFlags.None);
		PartStatusAndRlo CalculateOutRange(TypeClass srcType, IDebugOperand min, IDebugOperand inValue, IDebugOperand max, CalculationFlags flags = CalculationFlags.None);
		IDebugOperand CalculateConvert(TypeClass destType, TypeClass srcType, IDebugOperand src);
		IDebugOperand CalculateRealConvert(PlusOperator operation, TypeClass destType, IDebugOperand dest, TypeClass srcType, IDebugOperand src);
		/// <summary>
		/// From CalculateT_Diff to CalculateT_Combine, in1 and in2 come first and the type classes
		/// last, which reverses the order most other members use.
		/// </summary>
		IDebugOperand CalculateT_Diff(IConvertibleOperand in1, IConvertibleOperand in2, IConvertibleOperand dest, TypeClass srcType, TypeClass destType);
		IDebugOperand CalculateT_Add(IConvertibleOperand in1, IConvertibleOperand in2, IConvertibleOperand dest, TypeClass dateType, TypeClass timeType);
		IDebugOperand CalculateT_Sub(IConvertibleOperand in1, IConvertibleOperand in2, IConvertibleOperand dest, TypeClass dateType, TypeClass timeType);
		IDebugOperand CalculateT_Comp(IConvertibleOperand in1, IConvertibleOperand in2, TypeClass dateType);
		IDebugOperand CalculateT_Combine(IConvertibleOperand in1, IConvertibleOperand in2, IConvertibleOperand dest, TypeClass timeType, TypeClass dateType);
		IDebugOperand CalculateT_Conv(TypeClass destType, IDebugOperand dest, TypeClass srcType, IDebugOperand src);
		IDebugOperand CalculateRuntime(IDebugOperand in1);
		IDebugOperand CalculateGetBlockName(IConvertibleOperand dest, TypeClass destType, IConvertibleOperand srcLen, TypeClass srcLenType);

		/// <summary>
		/// And accepts any number of boolean operands through params, while Or and Xor each combine
		/// exactly two.
		/// </summary>
		IDebugOperand And(params IDebugOperand[] booleanValues);
		IDebugOperand Or(IDebugOperand lhs, IDebugOperand rhs);
		IDebugOperand Xor(IDebugOperand lhs, IDebugOperand rhs);
		IDebugOperand Negate(IDebugOperand value);
		/// <summary>
		/// GetConstant is generic over the value type, whereas TryGetConstant takes an IInitInfo
		/// and reports through its bool result whether a constant operand could be produced.
		/// </summary>
		IDebugOperand GetConstant<T>(TypeClass constantType, T value);
		bool TryGetConstant(TypeClass constantType, IInitInfo value, out IDebugOperand constantOperand);
		/// <summary>
		/// GetTrue and GetFalse take no arguments and return operands that can be combined through
		/// And, Or, Xor and Negate.
		/// </summary>
		IDebugOperand GetTrue();
		IDebugOperand GetFalse();
		/// <summary>
		/// Takes a parent value and a position, each with its own type, on both the input and the
		/// output side, so eight arguments in all.
		/// </summary>
		IDebugOperand CalculateMoveCharInString(TypeClass inParentType, IDebugOperand inParentValue, TypeClass inPosType, IDebugOperand inPosValue, TypeClass outParentType, IDebugOperand outParentValue, TypeClass outPosType, IDebugOperand outPosValue);
	}
}
