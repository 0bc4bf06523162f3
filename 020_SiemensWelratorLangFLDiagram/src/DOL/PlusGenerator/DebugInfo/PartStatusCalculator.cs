/*
 * Computes the debug-time status and RLO values for each kind of instruction part as debug-value
 * expressions, without running them itself. Each public method gets a calculator from the debug
 * info creator through Get<T>(), passes it the operands' DebugValue objects, and wraps the result
 * with DebugOperand.NewCalculatedOperand. For operands that carry an RloAfterConvert, most methods
 * AND that value in, either through AndConverts or through the nested RloBuilder. Both of these
 * end in OptimizingAnd seeded with the lazily cached True constant. Every constant is created with
 * the current age provider, so SetAgeDebugValue should run before the first constant or the first
 * True/False is needed.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Parts.Support;
using Siemens.Welrator.Lang.Identifier;
using Siemens.Welrator.Lang.MasterCopies.Support.Udt;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Tags;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using RealCheckOptions = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.RealCheckOptions;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    /// <summary>
    /// Turns instruction parts into boolean debug expressions. Arithmetic, string, time and compare
    /// parts are reduced to a single status value, built from the checks each calculator reports
    /// and the conversion RLOs of the operands.
    /// </summary>
    class PartStatusCalculator : IPartStatusCalculator
    {
        /// <summary>
        /// 24 * 60 * 60 * 1000. T_Diff scales a day difference by it to get TIME, and the TIME/TOD
        /// branch of T_Add/T_Sub uses it as the exclusive upper bound for a time of day.
        /// </summary>
        private const int MillisecondsPerDay = 86400000;
        /// <summary>
        /// MillisecondsPerDay * 1,000,000. It is the exclusive upper bound for LTOD values in the
        /// LTOD branches of T_Add/T_Sub.
        /// </summary>
        private const long NanosecondsPerDay = 86400000000000L;

        /// <summary>
        /// Supplies every calculator through Get&lt;T&gt;(), along with constants and
        /// OptimizingAnd. No method of this class keeps its own calculator instances.
        /// </summary>
        private readonly IDebugInfoCreator m_DebugInfoCreator;

        /// <summary>
        /// Filled on first access through the True and False properties, then reused. The age
        /// provider in effect at that first access stays baked into the cached constant.
        /// </summary>
        private IDebugOperand m_ConstantTrue;
        private IDebugOperand m_ConstantFalse;

        /// <summary>
        /// Passed to every constant lookup. It stays null until SetAgeDebugValue assigns it,
        /// because the constructor does not set it.
        /// </summary>
        private IAgeProvider m_AgeProvider;

        /// <summary>
        /// Only stores the creator. The age provider must be supplied separately through
        /// SetAgeDebugValue.
        /// </summary>
        public PartStatusCalculator(IDebugInfoCreator debugInfoCreator)
        {
            m_DebugInfoCreator = debugInfoCreator;
        }

        /// <summary>
        /// Replaces the age provider used by all later constant lookups. True and False are not
        /// rebuilt if they were already cached under an earlier provider.
        /// </summary>
        public void SetAgeDebugValue(IAgeProvider ageProvider)
        {
            // A null provider is rejected here, so once it has been set, m_AgeProvider never goes
            // back to null.
            if (ageProvider == null)
                throw new ArgumentNullException("ageProvider");

            this.m_AgeProvider = ageProvider;
        }

        /// <summary>
        /// Only the operands that carry an RloAfterConvert add a term: the operand overload of And
        /// drops the nulls produced by the Select. An empty collection, or one where no operand was
        /// converted, gives the True constant.
        /// </summary>
        public IDebugOperand CalculateByConverts(ICollection<IConvertibleOperand> operands)
        {
            if (operands.Any(op => op.RloAfterConvert != null))
                return And(operands.Select(i => i.RloAfterConvert));

            return True;
        }

        public IDebugOperand CalculateLogic(PlusOperator @operator, IDebugOperand rlo, IDebugOperand operand)
        {
            // Every AND-type case goes through the public And overload, so a null operand is
            // dropped rather than ANDed. The Or and Xor cases pass both values on to their
            // calculators unfiltered.
            switch (@operator)
            {
                case PlusOperator.LD: // Load
                case PlusOperator.LDI:
                case PlusOperator.LDA:
                    return operand;

                case PlusOperator.LDN: // Load Not
                case PlusOperator.LDNI:
                case PlusOperator.LDNA:
                    return Negate(operand);

                case PlusOperator.A: // And
                case PlusOperator.AI:
                case PlusOperator.AA:
                    return And(rlo, operand);

                case PlusOperator.AN: // And Not
                case PlusOperator.ANI:
                case PlusOperator.ANA:
                    return And(rlo, Negate(operand));

                case PlusOperator.O: // Or
                case PlusOperator.OI:
                case PlusOperator.OA:
                    return Or(rlo, operand);

                case PlusOperator.ON: // Or Not
                case PlusOperator.ONI:
                case PlusOperator.ONA:
                    return Or(rlo, Negate(operand));

                case PlusOperator.X: // Exclusive Or
                case PlusOperator.XI:
                case PlusOperator.XA:
                    return Xor(rlo, operand);

                case PlusOperator.XN: // Exclusive Or Not
                case PlusOperator.XNI:
                case PlusOperator.XNA:
                    return Xor(rlo, Negate(operand));

                // An operator outside these families, for example an edge operator, is rejected
                // instead of being treated as a no-op.
                default:
                    throw new ArgumentException(string.Format("Unhandled PlusOperator {0}.", @operator));
            }
        }

        /// <summary>
        /// Chooses the rising or falling edge calculator by operator family, using the operand and
        /// its stored value. The variants with the N suffix wrap that edge result in a NOT. FP
        /// itself is not negated: only FPPN, FPAN, FPAPN and FPAAN are.
        /// </summary>
        public IDebugOperand CalculateEdge(PlusOperator @operator, IDebugOperand operand, IDebugOperand storedValue)
        {
            switch (@operator)
            {
                // positive
                case PlusOperator.FP:
                case PlusOperator.FPP:
                case PlusOperator.FPA:
                case PlusOperator.FPAP:
                case PlusOperator.FPAA:
                    return CalculateRisingEdge(operand, storedValue);

                // positive Not
                case PlusOperator.FPPN:
                case PlusOperator.FPAN:
                case PlusOperator.FPAPN:
                case PlusOperator.FPAAN:
                    return Negate(CalculateRisingEdge(operand, storedValue));

                // negative
                case PlusOperator.FN:
                case PlusOperator.FNP:
                case PlusOperator.FNA:
                case PlusOperator.FNAP:
                case PlusOperator.FNAA:
                    return CalculateFallingEdge(operand, storedValue);

                // negative Not
                case PlusOperator.FNPN:
                case PlusOperator.FNAN:
                case PlusOperator.FNAPN:
                case PlusOperator.FNAAN:
                    return Negate(CalculateFallingEdge(operand, storedValue));

                // Logic operators such as A or O land here, because only edge operators are
                // accepted.
                default:
                    throw new ArgumentException(string.Format("Unhandled PlusOperator {0}.", @operator));
            }
        }

        /// <summary>
        /// Asks the timer/counter calculator for the timer's state and wraps it. No conversion RLOs
        /// take part.
        /// </summary>
        public IDebugOperand CalculateTimerState(IDebugOperand timer)
        {
            return DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.Get<ITimerCounter>().CalculateTimerState(timer.DebugValue));
        }

        /// <summary>
        /// Returns one status per case plus a final slot for the else output. The loop reads
        /// exactly caseCount + 1 entries from the calculator's result.
        /// </summary>
        public IDebugOperand[] CalculateSwitch(TypeClass kType, IDebugOperand kValue, IList<Condition> caseRelations, IList<IConvertibleOperand> caseValues)
        {
            var caseCount = caseValues.Count;
            // The check happens before any calculator is called, so a mismatch leaves nothing
            // half-built.
            if (caseRelations.Count != caseCount)
                throw new ArgumentException("The number of case values and case relations is not equal");

            // switch's out parameters are 'CaseCount + 1', because there is one more parameter for "Else" (if the case doesn't match).
            var result = new IDebugOperand[caseCount + 1];

            // Case values use DestOperand, their value after any input conversion. kValue is used
            // as given.
            var rlos = m_DebugInfoCreator.Get<ISwitch>()
                .CalculateOuts(kType, kValue.DebugValue, caseRelations, caseValues
                    .Select(value => value.DestOperand.DebugValue)
                    .ToArray());

            // Each raw debug value is wrapped into its own calculated operand, index for index.
            for (int i = 0; i < result.Length; i++)
                result[i] = DebugOperand.NewCalculatedOperand(rlos[i]);

            return result;
        }

        /// <summary>
        /// Same pattern as CalculateTimerState, applied to the counter state.
        /// </summary>
        public IDebugOperand CalculateCounterState(IDebugOperand counter)
        {
            return DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.Get<ITimerCounter>().CalculateCounterState(counter.DebugValue));
        }

        /// <summary>
        /// The destination contributes its SrcOperand value, while the inputs contribute their
        /// DestOperand values. The string methods that take a convertible destination all follow
        /// this split. The calculator's RLO is then ANDed with the conversion RLOs of all four
        /// operands.
        /// </summary>
        public IDebugOperand CalculateStrInsert(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2, TypeClass posType, IConvertibleOperand pos)
        {
            // The destination and position types are passed on, so the calculator can judge
            // lengths and position ranges against the declared types.
            var partStatus = m_DebugInfoCreator.Get<IStrInsert>()
                .CalculateRlo(destType, dest.SrcOperand.DebugValue, src1.DestOperand.DebugValue, src2.DestOperand.DebugValue, posType, pos.DestOperand.DebugValue);

            // Only operands with a non-null RloAfterConvert add a term. The partStatus value is
            // always included.
            return AndConverts(
                partStatus, dest, src1, src2, pos);
        }

        /// <summary>
        /// Mid extraction. One position/length type covers both pos and len, and all four operands'
        /// conversion RLOs are ANDed in.
        /// </summary>
        public IDebugOperand CalculateStrMid(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src, TypeClass posLenType, IConvertibleOperand pos, IConvertibleOperand len)
        {
            var partStatus = m_DebugInfoCreator.Get<IStrMid>().CalculateRlo(destType, dest.SrcOperand.DebugValue, src.DestOperand.DebugValue, posLenType, pos.DestOperand.DebugValue, len.DestOperand.DebugValue);

            return AndConverts(
                partStatus, dest, src, pos, len);
        }

        /// <summary>
        /// Same shape as CalculateStrMid, but the IStrDelete calculator judges the position and
        /// length.
        /// </summary>
        public IDebugOperand CalculateStrDelete(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src, TypeClass posLenType, IConvertibleOperand pos, IConvertibleOperand len)
        {
            var partStatus = m_DebugInfoCreator.Get<IStrDelete>().CalculateRlo(destType, dest.SrcOperand.DebugValue, src.DestOperand.DebugValue, posLenType, pos.DestOperand.DebugValue, len.DestOperand.DebugValue);

            return AndConverts(
                partStatus, dest, src, pos, len);
        }

        /// <summary>
        /// Combines both sources with one position/length type. The destination and all five inputs
        /// feed conversion RLOs into the result.
        /// </summary>
        public IDebugOperand CalculateStrReplace(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2, TypeClass posLenType, IConvertibleOperand pos, IConvertibleOperand len)
        {
            var partStatus = m_DebugInfoCreator.Get<IStrReplace>()
                .CalculateRlo(destType, dest.SrcOperand.DebugValue, src1.DestOperand.DebugValue, src2.DestOperand.DebugValue, posLenType, pos.DestOperand.DebugValue, len.DestOperand.DebugValue);

            return AndConverts(
                partStatus, dest, src1, src2, pos, len);
        }

        /// <summary>
        /// Left-substring status. Only len needs a type, because no position is involved.
        /// </summary>
        public IDebugOperand CalculateStrLeft(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src, TypeClass lenType, IConvertibleOperand len)
        {
            var partStatus = m_DebugInfoCreator.Get<IStrLeft>().CalculateRlo(destType, dest.SrcOperand.DebugValue, src.DestOperand.DebugValue, lenType, len.DestOperand.DebugValue);

            return AndConverts(partStatus, dest, src, len);
        }

        /// <summary>
        /// Mirror of CalculateStrLeft using the IStrRight calculator.
        /// </summary>
        public IDebugOperand CalculateStrRight(TypeClass destType, IConvertibleOperand dest, IConvertibleOperand src, TypeClass lenType, IConvertibleOperand len)
        {
            var partStatus = m_DebugInfoCreator.Get<IStrRight>().CalculateRlo(destType, dest.SrcOperand.DebugValue, src.DestOperand.DebugValue, lenType, len.DestOperand.DebugValue);

            return AndConverts(partStatus, dest, src, len);
        }

        /// <summary>
        /// Find has no calculator of its own. Both strings are validated with IStrCheck against the
        /// same string type, and their checks are ANDed before the conversion RLOs are added. There
        /// is no destination operand here.
        /// </summary>
        public IDebugOperand CalculateStrFind(TypeClass stringType, IConvertibleOperand src1, IConvertibleOperand src2)
        {
            var strCheck = And(CheckString(stringType, src1.DestOperand), CheckString(stringType, src2.DestOperand));

            return AndConverts(strCheck.DebugValue, src1, src2);
        }

        /// <summary>
        /// Concatenation uses one string type for the destination and both sources.
        /// </summary>
        public IDebugOperand CalculateStrConcat(TypeClass stringType, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2)
        {
            var partStatus = m_DebugInfoCreator.Get<IStrConcat>()
                .CalculateRlo(stringType, dest.SrcOperand.DebugValue, src1.DestOperand.DebugValue, src2.DestOperand.DebugValue);

            return AndConverts(partStatus, dest, src1, src2);
        }

        /// <summary>
        /// Takes plain operands, so no conversion RLOs are combined. The copy calculator's RLO is
        /// the whole status.
        /// </summary>
        public IDebugOperand CalculateStrCopy(TypeClass srcType, IDebugOperand src, TypeClass destType, IDebugOperand dest)
        {
            var partStatus = m_DebugInfoCreator.Get<IStrCopy>().CalculateRlo(srcType, src.DebugValue, destType, dest.DebugValue);

            return DebugOperand.NewCalculatedOperand(partStatus);
        }

        /// <summary>
        /// Only the source string is checked. The destination adds nothing except its conversion
        /// RLO.
        /// </summary>
        public IDebugOperand CalculateStrLen(TypeClass stringType, IConvertibleOperand dest, IConvertibleOperand src)
        {
            var strCheck = CheckString(stringType, src.DestOperand);

            return AndConverts(strCheck.DebugValue, src, dest);
        }

        /// <summary>
        /// The operator is forwarded unchanged to the calculator. CalculateMoveCharInString calls
        /// this with SRBW for the read side and SRBR for the write side.
        /// </summary>
        public IDebugOperand CalculateCharInString(PlusOperator operation, TypeClass stringType, TypeClass posType, IDebugOperand srcString, IDebugOperand pos)
        {
            var partStatus = m_DebugInfoCreator.Get<ICharInStr>().CalculateRlo(stringType, posType, srcString.DebugValue,
                pos.DebugValue, operation);

            return DebugOperand.NewCalculatedOperand(partStatus);
        }

        /// <summary>
        /// For DTL and DT, each of min, val and max is first converted to LDT, producing a LINT
        /// value, so the comparison works on plain integers. For other types the values are
        /// compared in their own type. Both paths compare min against max with LE and AND in the
        /// conversion RLOs of the three operands.
        /// </summary>
        public IDebugOperand CalculateLimit(TypeClass type, IConvertibleOperand min, IConvertibleOperand val, IConvertibleOperand max)
        {
            if (type == TypeClass.DTL || type == TypeClass.DT)
            {
                // These start as null because they are passed by ref, and C# requires ref
                // arguments to be definitely assigned.
                IDebugValue rlo1 = null, rlo2 = null, rlo3 = null;

                // The LINT zero only seeds the ref slot. The conversion writes the converted LDT
                // value into it.
                var minLiRlo = GetConstantValue(TypeClass.LINT, (long)0);
                m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(type, min.DestOperand.DebugValue,
                   TypeClass.LDT, ref minLiRlo, ref rlo1);
                var valLiRlo = GetConstantValue(TypeClass.LINT, (long)0);
                m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(type, val.DestOperand.DebugValue,
                    TypeClass.LDT, ref valLiRlo, ref rlo2);
                var maxLiRlo = GetConstantValue(TypeClass.LINT, (long)0);
                m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(type, max.DestOperand.DebugValue,
                  TypeClass.LDT, ref maxLiRlo, ref rlo3);

                // LINT is not a real type, so CalculateRloForLimitAndNorm adds no real checks here
                // and the result is just the min-versus-max LE comparison.
                var partStatus = CalculateRloForLimitAndNorm(Condition.LE, TypeClass.LINT, DebugOperand.NewCalculatedOperand(minLiRlo),
                     DebugOperand.NewCalculatedOperand(valLiRlo), DebugOperand.NewCalculatedOperand(maxLiRlo), RealCheckOptions.CheckBothArguments).DebugValue;

                // Gathers the three conversion RLOs, the compare result and the operands' own
                // conversion RLOs into one AND.
                var builder = new RloBuilder(this)
                    .And(rlo1).And(rlo2).And(rlo3).And(partStatus)
                    .AndConvertRlos(new[] { min, val, max });

                return DebugOperand.NewCalculatedOperand(builder.Rlo);
            }

            // For REAL and LREAL, CalculateRloForLimitAndNorm also ANDs real checks for all three
            // values with CheckBothArguments.
            return AndConverts(
                CalculateRloForLimitAndNorm(Condition.LE, type, min.DestOperand, val.DestOperand, max.DestOperand, RealCheckOptions.CheckBothArguments).DebugValue, min, val, max);
        }

        /// <summary>
        /// Addition with any number of inputs. CalculateExtensibleIn folds the inputs pairwise with
        /// the IAdd calculator.
        /// </summary>
        public IDebugOperand CalculateAdd(TypeClass type, IConvertibleOperand dest, ICollection<IConvertibleOperand> inputs)
        {
            return CalculateExtensibleIn(m_DebugInfoCreator.Get<IAdd>(), type, dest, inputs);
        }

        /// <summary>
        /// Multiplication with any number of inputs, folded pairwise like CalculateAdd.
        /// </summary>
        public IDebugOperand CalculateMul(TypeClass type, IConvertibleOperand dest, ICollection<IConvertibleOperand> inputs)
        {
            return CalculateExtensibleIn(m_DebugInfoCreator.Get<IMul>(), type, dest, inputs);
        }
        /// <summary>
        /// Division has exactly two inputs and is routed through the same fold as a two-element
        /// list.
        /// </summary>
        public IDebugOperand CalculateDiv(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2)
        {
            return CalculateBinaryInstruction(m_DebugInfoCreator.Get<IDiv>(), type, dest, src1, src2);
        }

        /// <summary>
        /// Modulo, routed like CalculateDiv.
        /// </summary>
        public IDebugOperand CalculateMod(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2)
        {
            return CalculateBinaryInstruction(m_DebugInfoCreator.Get<IMod>(), type, dest, src1, src2);
        }

        /// <summary>
        /// Subtraction, routed like CalculateDiv, so its result is src1 - src2 in that order.
        /// </summary>
        public IDebugOperand CalculateSub(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2)
        {
            return CalculateBinaryInstruction(
                m_DebugInfoCreator.Get<ISub>(),
                type, dest, src1, src2);
        }

        /// <summary>
        /// There is no type branch: the destination's value is always given a real check with
        /// CheckOUT1AndIN. The conversion RLOs of the destination and both sources are then ANDed
        /// in.
        /// </summary>
        public IDebugOperand CalculateExpt(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2)
        {
            return AndConverts(CheckReal(type, dest.SrcOperand, RealCheckOptions.CheckOUT1AndIN).DebugValue, dest, src1, src2);
        }

        /// <summary>
        /// For REAL and LREAL, CalculateUnaryInstruction replaces the lambda with a real check on
        /// the destination. Otherwise the IAbs calculator is asked for the RLO of the source's
        /// absolute value.
        /// </summary>
        public IDebugOperand CalculateAbs(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src)
        {
            return CalculateUnaryInstruction(() =>
            {
                // The absolute value itself is not needed here, only its RLO.
                IDebugValue ignored;
                IDebugValue rlo;
                m_DebugInfoCreator.Get<IAbs>().CalculateDestAndRlo(type, src.DestOperand.DebugValue, out ignored, out rlo);
                return DebugOperand.NewCalculatedOperand(rlo);
            }, type, dest, src);
        }

        /// <summary>
        /// Works like CalculateAbs but with the INeg calculator, which returns the RLO directly.
        /// </summary>
        public IDebugOperand CalculateNeg(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src)
        {
            return CalculateUnaryInstruction(() => DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.Get<INeg>().CalculateRlo(type, src.DestOperand.DebugValue)),
                type, dest, src);
        }

        /// <summary>
        /// The status is true when the source differs from zero in its own type. For example, a
        /// WORD source of 0 gives false, and 16#0010 gives true.
        /// </summary>
        public IDebugOperand CalculateEnco(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src)
        {
            var partStatus = Compare(Condition.NE, type, src.DestOperand, GetConstant(type, 0));

            return AndConverts(partStatus.DebugValue, dest, src);
        }

        /// <summary>
        /// Only the destination's real value is checked, with CheckOUT1AndIN. The conversion RLOs
        /// of source and destination are added afterwards.
        /// </summary>
        public IDebugOperand CalculateUnaryRealOperation(TypeClass type, IConvertibleOperand dest, IConvertibleOperand src)
        {
            IDebugOperand checkedValue = CheckReal(type, dest.SrcOperand, RealCheckOptions.CheckOUT1AndIN);

            return AndConverts(checkedValue.DebugValue, src, dest);
        }

        /// <summary>
        /// Simulates src + 1 in the given type with the IAdd calculator and returns only that
        /// addition's RLO. The sum is discarded, and no conversion RLOs are involved.
        /// </summary>
        public IDebugOperand CalculateInc(TypeClass type, IDebugOperand src)
        {
            IDebugValue ignored;
            IDebugValue rlo;
            // The constant 1 is built in the operand's own type, so the addition runs without any
            // type change.
            m_DebugInfoCreator.Get<IAdd>().CalculateDestAndRlo(type, src.DebugValue, GetConstant(type, 1).DebugValue, out ignored, out rlo);

            return DebugOperand.NewCalculatedOperand(rlo);
        }

        /// <summary>
        /// Mirror of CalculateInc: src - 1 through ISub, returning only the RLO.
        /// </summary>
        public IDebugOperand CalculateDec(TypeClass type, IDebugOperand src)
        {
            IDebugValue ignored;
            IDebugValue rlo;
            m_DebugInfoCreator.Get<ISub>().CalculateDestAndRlo(type, src.DebugValue, GetConstant(type, 1).DebugValue, out ignored, out rlo);

            return DebugOperand.NewCalculatedOperand(rlo);
        }

        /// <summary>
        /// The variable side is the inputs, and the single fixed operand is the output.
        /// </summary>
        public IDebugOperand CalculateMux(TypeClass kType, IConvertibleOperand kValue, ICollection<IConvertibleOperand> inputs, IConvertibleOperand elseValue, IConvertibleOperand outValue)
        {
            return CalculateMuxDemux(kType, kValue, inputs, elseValue, outValue);
        }

        /// <summary>
        /// The variable side is the outputs, and the fixed operand is the input. The arguments are
        /// reordered to fit CalculateMuxDemux's parameter order.
        /// </summary>
        public IDebugOperand CalculateDemux(TypeClass kType, IConvertibleOperand kValue, IConvertibleOperand inValue, ICollection<IConvertibleOperand> outputValues, IConvertibleOperand elseValue)
        {
            return CalculateMuxDemux(kType, kValue, outputValues, elseValue, inValue);
        }

        /// <summary>
        /// The flags are tested in the order And, Or, Xor, so when several are set the first match
        /// wins. For example, And|Or is treated as And. With none of the three set, the method
        /// throws.
        /// </summary>
        public IDebugOperand CalculateNotCalculatablePreGate(IDebugOperand currentRlo, IDebugOperand rloAfterPreGate, CalculationFlags logicOperation)
        {
            LogicType type;

            if (logicOperation.HasFlag(CalculationFlags.And))
                type = LogicType.And;
            else if (logicOperation.HasFlag(CalculationFlags.Or))
                type = LogicType.Or;
            else if (logicOperation.HasFlag(CalculationFlags.Xor))
                type = LogicType.Xor;
            else
                throw new ArgumentException("Unsupported logic operation", nameof(logicOperation));

            // The conditional-logic calculator combines the RLO so far with the RLO after the
            // pre-gate, under the chosen logic type.
            var partStatus = m_DebugInfoCreator.Get<ICondLogicRlo>().CalculateRlo(currentRlo.DebugValue, rloAfterPreGate.DebugValue, type);

            return DebugOperand.NewCalculatedOperand(partStatus);
        }

        /// <summary>
        /// One comparison feeds two independent results. RelationNegated flips only the part
        /// status, and OutNegated flips only the output. For example, with only OutNegated set, the
        /// status stays the raw comparison and the output is its negation.
        /// </summary>
        public PartStatusAndRlo CalculateCompare(Condition relation, TypeClass type, IDebugOperand src1, IDebugOperand src2, CompareCalculationFlags flags)
        {
            IDebugOperand compareResult = Compare(relation, type, src1, src2);
            // Keeps the un-negated comparison for the output, so the two negation flags never
            // affect each other.
            var outValue = compareResult;

            if (flags.HasFlag(CompareCalculationFlags.RelationNegated))
            {
                compareResult = Negate(compareResult);
            }

            if (flags.HasFlag(CompareCalculationFlags.OutNegated))
            {
                outValue = Negate(outValue);
            }

            return new PartStatusAndRlo(compareResult, outValue);
        }

        /// <summary>
        /// The status is the real check on src with AllArgumentsAndResult. The Negated flag inverts
        /// only the output value, never the status.
        /// </summary>
        public PartStatusAndRlo CalculateOK(TypeClass type, IDebugOperand src, CalculationFlags flags)
        {
            var rlo = CheckReal(type, src, RealCheckOptions.AllArgumentsAndResult);
            var outValue = flags.HasFlag(CalculationFlags.Negated) ? Negate(rlo) : rlo;

            return new PartStatusAndRlo(rlo, outValue);
        }

        /// <summary>
        /// The status is the inverse of the real check. A set Negated flag inverts it back for the
        /// output, so that output matches CalculateOK's status.
        /// </summary>
        public PartStatusAndRlo CalculateNOK(TypeClass type, IDebugOperand src, CalculationFlags flags)
        {
            var rlo = Negate(CheckReal(type, src, RealCheckOptions.AllArgumentsAndResult));
            var outValue = flags.HasFlag(CalculationFlags.Negated) ? Negate(rlo) : rlo;

            return new PartStatusAndRlo(rlo, outValue);
        }

        /// <summary>
        /// Both results come from one IIn calculation. Only the output is negated, and only when
        /// the Negated flag is set.
        /// </summary>
        public PartStatusAndRlo CalculateInRange(TypeClass srcType, IDebugOperand min, IDebugOperand inValue, IDebugOperand max, CalculationFlags flags)
        {
            var rlo = m_DebugInfoCreator.Get<IIn>().CalculateRlo(srcType, min.DebugValue, inValue.DebugValue, max.DebugValue);
            var outValue = flags.HasFlag(CalculationFlags.Negated) ? Negate(rlo) : rlo;

            // Here the calculator result is a raw debug value, so both parts are wrapped before
            // they are returned.
            return new PartStatusAndRlo(DebugOperand.NewCalculatedOperand(rlo), DebugOperand.NewCalculatedOperand(outValue));
        }

        /// <summary>
        /// The status is the negated in-range result. When Negated is set, the output takes the
        /// un-negated inState directly rather than negating twice.
        /// </summary>
        public PartStatusAndRlo CalculateOutRange(TypeClass srcType, IDebugOperand min, IDebugOperand inValue, IDebugOperand max, CalculationFlags flags)
        {
            var inState = m_DebugInfoCreator.Get<IIn>().CalculateRlo(srcType, min.DebugValue, inValue.DebugValue, max.DebugValue);
            var rlo = Negate(inState);
            var outValue = flags.HasFlag(CalculationFlags.Negated) ? inState : rlo;

            return new PartStatusAndRlo(DebugOperand.NewCalculatedOperand(rlo), DebugOperand.NewCalculatedOperand(outValue));
        }

        /// <summary>
        /// Only the conversion's RLO is returned. The converted value in result is not used.
        /// </summary>
        public IDebugOperand CalculateConvert(TypeClass destType, TypeClass srcType, IDebugOperand src)
        {
            IDebugValue result;
            IDebugValue rlo;
            m_DebugInfoCreator.Get<IConvert>().CalculateDestAndRlo(srcType, src.DebugValue, destType, out result, out rlo);
            return DebugOperand.NewCalculatedOperand(rlo);
        }

        /// <summary>
        /// The real-conversion calculator sees the operator, both types and both the source and
        /// destination values.
        /// </summary>
        public IDebugOperand CalculateRealConvert(PlusOperator operation, TypeClass destType, IDebugOperand dest, TypeClass srcType, IDebugOperand src)
        {
            var rlo = m_DebugInfoCreator.Get<IRealConvert>().CalculateRlo(operation, srcType, src.DebugValue, destType, dest.DebugValue);
            return DebugOperand.NewCalculatedOperand(rlo);
        }

        /// <summary>
        /// Starts from the conversion RLOs of dest, in1 and in2. A source-type-specific check chain
        /// is then ANDed in. Unsupported source types throw.
        /// </summary>
        public IDebugOperand CalculateT_Diff(IConvertibleOperand in1, IConvertibleOperand in2, IConvertibleOperand dest, TypeClass srcType, TypeClass destType)
        {
            var in1Value = in1.DestOperand.DebugValue;
            var in2Value = in2.DestOperand.DebugValue;

            var builder = new RloBuilder(this).AndConvertRlo(dest)
                .AndConvertRlo(in1)
                .AndConvertRlo(in2);

            switch (srcType)
            {
                // DATE inputs are subtracted as day counts. The inner switch has no default, so a
                // destination type other than INT, TIME or LTIME adds nothing beyond the
                // conversion RLOs.
                case TypeClass.DATE:

                    switch (destType)
                    {
                        // Both dates are widened from UINT to DINT, subtracted in DINT, and the
                        // difference is narrowed back to INT.
                        case TypeClass.INT:
                        {
                            IDebugValue dateRlo;
                            IDebugValue in1Dint;
                            IDebugValue in2Dint;
                            IDebugValue diffDint;
                            IDebugValue diffInt;

                            m_DebugInfoCreator.Get<IConvert>().CalculateDestAndRlo(TypeClass.UINT, in1Value, TypeClass.DINT, out in1Dint, out dateRlo);
                            m_DebugInfoCreator.Get<IConvert>().CalculateDestAndRlo(TypeClass.UINT, in2Value, TypeClass.DINT, out in2Dint, out dateRlo);
                            m_DebugInfoCreator.Get<ISub>().CalculateDestAndRlo(TypeClass.DINT, in1Dint, in2Dint, out diffDint, out dateRlo);
                            m_DebugInfoCreator.Get<IConvert>().CalculateDestAndRlo(TypeClass.DINT, diffDint, TypeClass.INT, out diffInt, out dateRlo);
                            builder.And(dateRlo);
                            break;
                        }
                        // The DINT day difference is multiplied by MillisecondsPerDay. For
                        // example, in1 = 10 and in2 = 7 give 3 days, which become 3 * 86400000 =
                        // 259200000 ms.
                        case TypeClass.TIME:
                        {
                            var msPerDay = GetConstantValue(TypeClass.DINT, MillisecondsPerDay);
                            IDebugValue timeRlo;
                            IDebugValue in1Dint;
                            IDebugValue in2Dint;
                            IDebugValue diffDint;
                            IDebugValue diffMs;

                            m_DebugInfoCreator.Get<IConvert>().CalculateDestAndRlo(TypeClass.UINT, in1Value, TypeClass.DINT, out in1Dint, out timeRlo);
                            m_DebugInfoCreator.Get<IConvert>().CalculateDestAndRlo(TypeClass.UINT, in2Value, TypeClass.DINT, out in2Dint, out timeRlo);
                            m_DebugInfoCreator.Get<ISub>().CalculateDestAndRlo(TypeClass.DINT, in1Dint, in2Dint, out diffDint, out timeRlo);
                            m_DebugInfoCreator.Get<IMul>().CalculateDestAndRlo(TypeClass.DINT, diffDint, msPerDay, out diffMs, out timeRlo);
                            builder.And(timeRlo);
                            break;
                        }
                        // Both dates are converted to LDT values in LINT form, then subtracted in
                        // LINT.
                        case TypeClass.LTIME:
                        {
                            var in1Ldt = GetConstantValue(TypeClass.LINT, 0);
                            var in2Ldt = in1Ldt;
                            IDebugValue diffRlo = null;
                            IDebugValue diff;

                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.DATE, in1Value, TypeClass.LDT, ref in1Ldt, ref diffRlo);
                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.DATE, in2Value, TypeClass.LDT, ref in2Ldt, ref diffRlo);
                            m_DebugInfoCreator.Get<ISub>().CalculateDestAndRlo(TypeClass.LINT, in1Ldt, in2Ldt, out diff, out diffRlo);
                            builder.And(diffRlo);
                            break;
                        }
                    }

                    break;

                // Each time of day is converted to TIME, held as a DINT, then subtracted. Both
                // conversion RLOs and the subtraction RLO are ANDed in.
                case TypeClass.TOD:
                {
                    var in1Time = GetConstantValue(TypeClass.DINT, 0);
                    var in2Time = in1Time;
                    IDebugValue in1Rlo = null;
                    IDebugValue in2Rlo = null;
                    IDebugValue diff;
                    IDebugValue diffRlo;

                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.TOD, in1Value, TypeClass.TIME, ref in1Time, ref in1Rlo);
                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.TOD, in2Value, TypeClass.TIME, ref in2Time, ref in2Rlo);
                    m_DebugInfoCreator.Get<ISub>().CalculateDestAndRlo(TypeClass.DINT, in1Time, in2Time, out diff, out diffRlo);

                    builder.And(in1Rlo)
                            .And(in2Rlo)
                            .And(diffRlo);
                    break;
                }

                // Both DT inputs go through LDT, are subtracted as LINT, and the LTIME difference
                // is converted to destType. result is seeded with a zero of destType because the
                // conversion writes through ref.
                case TypeClass.DT:
                {
                    var result = GetConstantValue(destType, 0);
                    var in1Ldt = GetConstantValue(TypeClass.LINT, 0);
                    var in2Ldt = in1Ldt;
                    IDebugValue in1Rlo = null;
                    IDebugValue in2Rlo = null;
                    IDebugValue resultRlo = null;
                    IDebugValue diff;
                    IDebugValue diffRlo;

                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(srcType, in1Value, TypeClass.LDT, ref in1Ldt, ref in1Rlo);
                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(srcType, in2Value, TypeClass.LDT, ref in2Ldt, ref in2Rlo);
                    m_DebugInfoCreator.Get<ISub>().CalculateDestAndRlo(TypeClass.LINT, in1Ldt, in2Ldt, out diff, out diffRlo);
                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.LTIME, diff, destType, ref result, ref resultRlo);

                    // The statuses of the input conversions and of the final conversion into
                    // destType are what this branch adds.
                    builder.And(in1Rlo)
                            .And(in2Rlo)
                            .And(resultRlo);
                    break;
                }

                // DTL inputs are converted to LDT and subtracted as LINT. Both conversion RLOs and
                // the subtraction RLO are ANDed in.
                case TypeClass.DTL:
                {
                    var in1Ldt = GetConstantValue(TypeClass.LINT, 0);
                    var in2Ldt = in1Ldt;
                    IDebugValue in1Rlo = null;
                    IDebugValue in2Rlo = null;
                    IDebugValue diff;
                    IDebugValue diffRlo;

                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.DTL, in1Value, TypeClass.LDT, ref in1Ldt, ref in1Rlo);
                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.DTL, in2Value, TypeClass.LDT, ref in2Ldt, ref in2Rlo);
                    m_DebugInfoCreator.Get<ISub>().CalculateDestAndRlo(TypeClass.LINT, in1Ldt, in2Ldt, out diff, out diffRlo);

                    builder.And(in1Rlo)
                            .And(in2Rlo)
                            .And(diffRlo);
                    break;
                }

                // LTOD inputs are converted to LTIME and subtracted as LINT, with the same three
                // RLOs as the DTL case.
                case TypeClass.LTOD:
                {
                    var in1Ltime = GetConstantValue(TypeClass.LINT, 0);
                    var in2Ltime = in1Ltime;
                    IDebugValue in1Rlo = null;
                    IDebugValue in2Rlo = null;
                    IDebugValue diff;
                    IDebugValue diffRlo;

                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.LTOD, in1Value, TypeClass.LTIME, ref in1Ltime, ref in1Rlo);
                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.LTOD, in2Value, TypeClass.LTIME, ref in2Ltime, ref in2Rlo);
                    m_DebugInfoCreator.Get<ISub>().CalculateDestAndRlo(TypeClass.LINT, in1Ltime, in2Ltime, out diff, out diffRlo);

                    builder.And(in1Rlo)
                            .And(in2Rlo)
                            .And(diffRlo);
                    break;
                }

                // LDT needs no arithmetic check here. Each input only has to be at least zero when
                // read as a LINT.
                case TypeClass.LDT:
                {
                    var zero = GetConstantValue(TypeClass.LINT, 0);
                    var in1State = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.GE, TypeClass.LINT, in1Value, zero);
                    var in2State = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.GE, TypeClass.LINT, in2Value, zero);

                    builder.And(in1State)
                            .And(in2State);
                    break;
                }

                // The message names both types, although only srcType selects the branch.
                default:
                    throw new ArgumentException(
                        string.Format("The calculation of '{0}' to '{1}' for T_Diff is not supported", srcType, destType));
            }

            return DebugOperand.NewCalculatedOperand(builder.Rlo);
        }

        /// <summary>
        /// Thin wrapper that picks the add operation for the shared T_Add/T_Sub logic.
        /// </summary>
        public IDebugOperand CalculateT_Add(IConvertibleOperand in1, IConvertibleOperand in2, IConvertibleOperand dest, TypeClass dateType, TypeClass timeType)
        {
            return CalculateT_AddSub(in1, in2, dest, dateType, timeType, PlusOperator.T_ADD);
        }

        /// <summary>
        /// Thin wrapper that picks the subtract operation for the shared T_Add/T_Sub logic.
        /// </summary>
        public IDebugOperand CalculateT_Sub(IConvertibleOperand in1, IConvertibleOperand in2, IConvertibleOperand dest, TypeClass dateType, TypeClass timeType)
        {
            return CalculateT_AddSub(in1, in2, dest, dateType, timeType, PlusOperator.T_SUB);
        }

        /// <summary>
        /// The outer switch is on timeType (TIME or LTIME) and the inner one on dateType. Each pair
        /// converts values into a common integer form, applies the add or subtract, and ANDs the
        /// relevant checks. Every unsupported pair throws. The starting terms are the conversion
        /// RLOs of dest, in1 and in2.
        /// </summary>
        private IDebugOperand CalculateT_AddSub(IConvertibleOperand in1, IConvertibleOperand in2, IConvertibleOperand dest, TypeClass dateType, TypeClass timeType, PlusOperator op)
        {
            var in1Value = in1.DestOperand.DebugValue;
            var in2Value = in2.DestOperand.DebugValue;

            var builder = new RloBuilder(this).AndConvertRlo(dest)
                .AndConvertRlo(in1)
                .AndConvertRlo(in2);

            switch (timeType)
            {
                case TypeClass.TIME:

                    switch (dateType)
                    {
                        // TIME plus or minus TIME is plain DINT arithmetic, and its RLO is the
                        // added check.
                        case TypeClass.TIME:
                        {
                            var rlo = CalculateT_AddSub(op, TypeClass.DINT, in1Value, in2Value, out var calc);
                            builder.And(rlo);
                            break;
                        }
                        // The TOD result is computed in DINT, then the input and the result must
                        // both stay below one day when read as UDINT. For example, in1 =
                        // 86,000,000 plus 1,000,000 gives 87,000,000, which is not below
                        // 86,400,000, so the result check is false.
                        case TypeClass.TOD:
                        {
                            CalculateT_AddSub(op, TypeClass.DINT, in1Value, in2Value, out var calc);
                            var msPerDay = GetConstantValue(TypeClass.UDINT, MillisecondsPerDay);
                            var gateResult = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.LT, TypeClass.UDINT, in1Value, msPerDay);
                            var actionResult = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.LT, TypeClass.UDINT, calc, msPerDay);
                            builder.And(gateResult).And(actionResult);
                            break;
                        }
                        // The date is converted to LDT and the time to LTIME, both as LINT. The
                        // add or subtract runs in LINT, and the result is converted back to
                        // dateType.
                        case TypeClass.DT:
                        {
                            var zero = GetConstantValue(TypeClass.LINT, 0);
                            var date = zero;
                            var time = zero;
                            var timeResult = zero;
                            IDebugValue dateRlo = null;
                            IDebugValue timeRlo = null;
                            IDebugValue timeResultRlo = null;

                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(dateType, in1Value, TypeClass.LDT, ref date, ref dateRlo);
                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(timeType, in2Value, TypeClass.LTIME, ref time, ref timeRlo);
                            CalculateT_AddSub(op, TypeClass.LINT, date, time, out var t_Add_T_Sub_Result);
                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.LDT, t_Add_T_Sub_Result, dateType, ref timeResult, ref timeResultRlo);

                            builder.And(dateRlo)
                                    .And(timeResultRlo);
                            break;
                        }
                        // The TIME operand is first brought to the LTIME date type, then combined
                        // with in1 in LINT. The builder receives the RLO of the arithmetic.
                        case TypeClass.LTIME:
                        {
                            var in2Ltime = GetConstantValue(TypeClass.LINT, 0);
                            IDebugValue rlo = null;
                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(timeType, in2Value, dateType, ref in2Ltime, ref rlo);
                            rlo = CalculateT_AddSub(op, TypeClass.LINT, in1Value, in2Ltime, out var calc);

                            builder.And(rlo);
                            break;
                        }
                        // The TIME operand is widened to LTIME, combined with the LTOD in LINT,
                        // and both in1 and the result must be below NanosecondsPerDay when read as
                        // ULINT.
                        case TypeClass.LTOD:
                        {
                            var in2Ltime = GetConstantValue(TypeClass.LINT, 0);
                            IDebugValue in2LtimeRlo = null;
                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(timeType, in2Value, TypeClass.LTIME, ref in2Ltime, ref in2LtimeRlo);

                            CalculateT_AddSub(op, TypeClass.LINT, in1Value, in2Ltime, out var calc);

                            var nsPerDay = GetConstantValue(TypeClass.ULINT, NanosecondsPerDay);
                            var in1State = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.LT, TypeClass.ULINT, in1Value, nsPerDay);
                            var calcState = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.LT, TypeClass.ULINT, calc, nsPerDay);

                            builder.And(in1State)
                                .And(calcState);
                            break;
                        }
                        // The arithmetic runs in ULINT. Validity is then judged by reading in1 and
                        // the result as LINT and requiring each to be at least zero.
                        case TypeClass.LDT:
                        {
                            var in2Ltime = GetConstantValue(TypeClass.LINT, 0);
                            IDebugValue in2LtimeRlo = null;
                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(timeType, in2Value, TypeClass.LTIME, ref in2Ltime, ref in2LtimeRlo);

                            CalculateT_AddSub(op, TypeClass.ULINT, in1Value, in2Ltime, out var calc);

                            var zero = GetConstantValue(TypeClass.LINT, 0);
                            var in1State = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.GE, TypeClass.LINT, in1Value, zero);
                            var calcState = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.GE, TypeClass.LINT, calc, zero);

                            builder.And(in1State)
                                .And(calcState);
                            break;
                        }
                        default:
                            throw new ArgumentException(string.Format(
                                "The operandtype: '{0}' is not supported as date type for T_Add/T_Sub when time type is '{1}'",
                                dateType, timeType));
                    }

                    break;

                case TypeClass.LTIME:

                    switch (dateType)
                    {
                        // LTIME plus or minus LTIME is LINT arithmetic, and its RLO is the check.
                        case TypeClass.LTIME:
                        {
                            var rlo = CalculateT_AddSub(op, TypeClass.LINT, in1Value, in2Value, out var calc);
                            builder.And(rlo);
                            break;
                        }
                        // Same day-bound rule as the TIME/LTOD case, but in2 is already LTIME so
                        // no conversion is needed.
                        case TypeClass.LTOD:
                        {
                            CalculateT_AddSub(op, TypeClass.LINT, in1Value, in2Value, out var calc);
                            var nsPerDay = GetConstantValue(TypeClass.ULINT, NanosecondsPerDay);
                            var gateResult = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.LT, TypeClass.ULINT, in1Value, nsPerDay);
                            var actionResult = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.LT, TypeClass.ULINT, calc, nsPerDay);
                            builder.And(gateResult).And(actionResult);
                            break;
                        }
                        // Same non-negative LINT rule as the TIME/LDT case, without converting
                        // in2.
                        case TypeClass.LDT:
                        {
                            CalculateT_AddSub(op, TypeClass.ULINT, in1Value, in2Value, out var calc);
                            var zero = GetConstantValue(TypeClass.LINT, 0);
                            var in1State = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.GE, TypeClass.LINT, in1Value, zero);
                            var calcState = m_DebugInfoCreator.Get<ICompare>().CalculateRlo(Condition.GE, TypeClass.LINT, calc, zero);

                            builder.And(in1State)
                                .And(calcState);
                            break;
                        }
                        // The DTL date is converted to LDT, the LTIME is added or subtracted in
                        // LINT, and the result is converted back to DTL. A 12-byte buffer seeds
                        // the DTL ref slot, and the conversion fills it.
                        case TypeClass.DTL:
                        {
                            var date = GetConstantValue(TypeClass.LINT, 0);
                            var dateTime = GetConstantValue(TypeClass.DTL, new byte[12]);
                            IDebugValue dateRlo = null;
                            IDebugValue dateTimeRlo = null;

                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(dateType, in1Value, TypeClass.LDT, ref date, ref dateRlo);
                            var calcRlo = CalculateT_AddSub(op, TypeClass.LINT, date, in2Value, out var calc);
                            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.LDT, calc, dateType, ref dateTime, ref dateTimeRlo);

                            // The conversion into LDT, the arithmetic and the conversion back to
                            // DTL each contribute one RLO.
                            builder.And(dateRlo)
                                .And(calcRlo)
                                .And(dateTimeRlo);
                            break;
                        }
                        default:
                            throw new ArgumentException(string.Format(
                                "The operandtype: '{0}' is not supported as date type for T_Add/T_Sub when time type is '{1}'",
                                dateType, timeType));
                    }

                    break;

                // Only TIME and LTIME are accepted as the time type.
                default:

                    throw new ArgumentException(string.Format("The operandtype: '{0}' is not supported as time type for T_Add/T_Sub", timeType));
            }


            return DebugOperand.NewCalculatedOperand(builder.Rlo);
        }

        /// <summary>
        /// Chooses IAdd or ISub by operator and hands back the computed value through result.
        /// Callers use result as the input for range checks or further conversion, and use the
        /// returned RLO where they need the arithmetic status.
        /// </summary>
        private IDebugValue CalculateT_AddSub(PlusOperator op, TypeClass type, IDebugValue in1Value, IDebugValue in2Value, out IDebugValue result)
        {
            IDebugValue rlo;
            switch (op)
            {
                case PlusOperator.T_ADD:
                    m_DebugInfoCreator.Get<IAdd>().CalculateDestAndRlo(type, in1Value, in2Value, out result, out rlo);
                    break;

                case PlusOperator.T_SUB:
                    m_DebugInfoCreator.Get<ISub>().CalculateDestAndRlo(type, in1Value, in2Value, out result, out rlo);
                    break;

                default:
                    throw new ArgumentException(string.Format("Can't calculate operation {0} for T_Add/T_Sub", op));
            }

            return rlo;
        }

        /// <summary>
        /// Only DTL needs extra checks: both values are converted to TOD and the two conversion
        /// RLOs are ANDed in. The other listed date and time types are compared with just the
        /// inputs' conversion RLOs. Any unlisted type throws.
        /// </summary>
        public IDebugOperand CalculateT_Comp(IConvertibleOperand in1, IConvertibleOperand in2, TypeClass dateType)
        {
            var in1Value = in1.DestOperand.DebugValue;
            var in2Value = in2.DestOperand.DebugValue;

            var builder = new RloBuilder(this).AndConvertRlo(in1)
                .AndConvertRlo(in2);

            switch (dateType)
            {
                case TypeClass.DTL:
                    var tmp = GetConstantValue(TypeClass.ULINT, 0);
                    var tmp2 = tmp;
                    IDebugValue tmprlo = null;
                    IDebugValue tmp2rlo = null;

                    // The TOD value itself is not used afterwards. The conversion is made only for
                    // its RLO, which shows whether each DTL value is usable.
                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.DTL, in1Value, TypeClass.TOD, ref tmp, ref tmprlo);
                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(TypeClass.DTL, in2Value, TypeClass.TOD, ref tmp2, ref tmp2rlo);
                    builder.And(tmprlo)
                            .And(tmp2rlo);
                    break;

                case TypeClass.DATE:
                case TypeClass.TOD:
                case TypeClass.TIME:
                case TypeClass.S5TIME:
                case TypeClass.DT:
                case TypeClass.LTIME:
                case TypeClass.LTOD:
                case TypeClass.LDT:
                    break;

                default:
                    throw new ArgumentException(string.Format("Can't calculate T_COMP for operandtype: {0}", dateType));
            }

            return DebugOperand.NewCalculatedOperand(builder.Rlo);
        }

        /// <summary>
        /// in1 is the date and in2 the time part. The output format is chosen by dateType inside
        /// each time-type branch, and unsupported pairs throw.
        /// </summary>
        public IDebugOperand CalculateT_Combine(IConvertibleOperand in1, IConvertibleOperand in2, IConvertibleOperand dest, TypeClass timeType, TypeClass dateType)
        {
            var in1Value = in1.DestOperand.DebugValue;
            var in2Value = in2.DestOperand.DebugValue;

            var builder = new RloBuilder(this).AndConvertRlo(dest)
                .AndConvertRlo(in1)
                .AndConvertRlo(in2);

            switch (timeType)
            {
                case TypeClass.TOD:
                    switch (dateType)
                    {
                        // The date goes to LDT and the TOD to LTOD, both in LINT. They are added,
                        // and the sum is converted to DT. The destination's current value seeds
                        // the ref result slot.
                        case TypeClass.DT:
                        {
                            var date = GetConstantValue(TypeClass.LINT, 0);
                            var time = date;
                            var result = dest.SrcOperand.DebugValue;
                            IDebugValue dateRlo = null;
                            IDebugValue timeRlo = null;
                            IDebugValue resultRlo = null;
                            IDebugValue sum;

                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(TypeClass.DATE, in1Value, TypeClass.LDT, ref date, ref dateRlo);
                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(timeType, in2Value, TypeClass.LTOD, ref time, ref timeRlo);
                            m_DebugInfoCreator.Get<IAdd>()
                                .CalculateDestAndRlo(TypeClass.LINT, date, time, out sum, out dateRlo);
                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(TypeClass.LDT, sum, dateType, ref result, ref resultRlo);

                            builder.And(timeRlo)
                                .And(resultRlo);
                            break;
                        }
                        // Date and time are converted to DTL separately, with no addition. Their
                        // two conversion RLOs are the added checks.
                        case TypeClass.DTL:
                        {
                            var date = GetConstantValue(TypeClass.DTL, new byte[12]);
                            var time = date;
                            IDebugValue dateRlo = null;
                            IDebugValue timeRlo = null;

                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(TypeClass.DATE, in1Value, TypeClass.DTL, ref date, ref dateRlo);
                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(timeType, in2Value, TypeClass.DTL, ref time, ref timeRlo);

                            builder.And(dateRlo)
                                .And(timeRlo);
                            break;
                        }
                        // Only the TOD-to-LTOD conversion is checked. No date conversion or sum is
                        // needed for this target.
                        case TypeClass.LDT:
                        {
                            var time = GetConstantValue(TypeClass.LINT, 0);
                            IDebugValue timeRlo = null;

                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(timeType, in2Value, TypeClass.LTOD, ref time, ref timeRlo);

                            builder.And(timeRlo);
                            break;
                        }
                        default:
                            throw new ArgumentException(string.Format(
                                "The operandtype: '{0}' is not supported as date type for T_Combine when time type is '{1}'",
                                dateType, timeType));
                    }

                    break;

                // With LTOD as the time part, only LDT and DTL targets are accepted.
                case TypeClass.LTOD:

                    switch (dateType)
                    {
                        // Only the LTOD-to-LTIME conversion of in2 is checked.
                        case TypeClass.LDT:
                        {
                            var time = GetConstantValue(TypeClass.LINT, 0);
                            IDebugValue timeRlo = null;

                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(timeType, in2Value, TypeClass.LTIME, ref time, ref timeRlo);

                            builder.And(timeRlo);
                            break;
                        }
                        // The date goes to LDT and the LTOD to LTIME, both in LINT. They are
                        // added, and the sum is converted to DTL, starting from the destination's
                        // current value.
                        case TypeClass.DTL:
                        {
                            var date = GetConstantValue(TypeClass.LINT, 0);
                            var time = date;
                            var result = dest.SrcOperand.DebugValue;
                            IDebugValue dateRlo = null;
                            IDebugValue timeRlo = null;
                            IDebugValue resultRlo = null;
                            IDebugValue sum;

                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(TypeClass.DATE, in1Value, TypeClass.LDT, ref date, ref dateRlo);
                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(timeType, in2Value, TypeClass.LTIME, ref time, ref timeRlo);
                            m_DebugInfoCreator.Get<IAdd>()
                                .CalculateDestAndRlo(TypeClass.LINT, date, time, out sum, out dateRlo);
                            m_DebugInfoCreator.Get<IConvertTime>()
                                .CalculateDestAndRlo(TypeClass.LDT, sum, dateType, ref result, ref resultRlo);

                            builder.And(timeRlo)
                                .And(resultRlo);
                            break;
                        }
                        default:
                            throw new ArgumentException(string.Format(
                                "The operandtype: '{0}' is not supported as date type for T_Combine when time type is '{1}'",
                                dateType, timeType));
                    }

                    break;
                default:
                    throw new ArgumentException(string.Format(
                        "The operandtype: '{0}' is not supported as time type for T_Combine", timeType));
            }

            return DebugOperand.NewCalculatedOperand(builder.Rlo);
        }

        /// <summary>
        /// The destination's current value seeds the ref slot the conversion writes into. Only the
        /// conversion RLO is returned.
        /// </summary>
        public IDebugOperand CalculateT_Conv(TypeClass destType, IDebugOperand dest, TypeClass srcType, IDebugOperand src)
        {
            IDebugValue rlo = null;
            var result = dest.DebugValue;
            m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(srcType, src.DebugValue, destType, ref result, ref rlo);

            return DebugOperand.NewCalculatedOperand(rlo);
        }

        /// <summary>
        /// The status is true when in1 differs from 0.0 compared as LREAL.
        /// </summary>
        public IDebugOperand CalculateRuntime(IDebugOperand in1)
        {
            var zero = GetConstantValue(TypeClass.LREAL, 0.0);
            return DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.Get<ICompare>()
                .CalculateRlo(Condition.NE, TypeClass.LREAL, in1.DebugValue, zero));
        }

        /// <summary>
        /// ANDs the conversion RLOs of all sources and the destination. For DTL, each source must
        /// also convert to LDT, and the RLO of each conversion is added.
        /// </summary>
        public IDebugOperand CalculateMinMax(TypeClass srcType, ICollection<IConvertibleOperand> srcOperands, IConvertibleOperand dest)
        {
            var builder = new RloBuilder(this)
                .AndConvertRlos(srcOperands);

            builder.AndConvertRlo(dest);

            IDebugValue rlo = null;
            if (srcType == TypeClass.DTL)
            {
                foreach (var source in srcOperands)
                {
                    // A fresh seed is made for each source because the ref conversion overwrites
                    // it.
                    var zero = GetConstantValue(TypeClass.LINT, 0);
                    m_DebugInfoCreator.Get<IConvertTime>().CalculateDestAndRlo(srcType, source.DestOperand.DebugValue,
                        TypeClass.LDT, ref zero, ref rlo);

                    builder.And(rlo);
                }
            }

            return DebugOperand.NewCalculatedOperand(builder.Rlo);
        }

        /// <summary>
        /// The source length is made absolute first, so a length of -5 is checked as 5. The
        /// max-length check on the destination uses that absolute value, and the abs RLO and the
        /// length check are ANDed.
        /// </summary>
        public IDebugOperand CalculateGetBlockName(IConvertibleOperand dest, TypeClass destType, IConvertibleOperand srcLen, TypeClass srcLenType)
        {
            IDebugValue tmpAbsValue;
            IDebugValue absRlo;

            m_DebugInfoCreator.Get<IAbs>().CalculateDestAndRlo(srcLenType, srcLen.DestOperand.DebugValue, out tmpAbsValue, out absRlo);

            IDebugValue rlo = m_DebugInfoCreator.Get<IStrCheckMaxLen>()
                .CalculateRlo(destType, dest.SrcOperand.DebugValue, srcLenType, tmpAbsValue);

            return DebugOperand.NewCalculatedOperand(And(new[] { absRlo, rlo }));
        }

        /// <summary>
        /// The params array is passed to the enumerable overload, which drops null operands before
        /// ANDing.
        /// </summary>
        public IDebugOperand And(params IDebugOperand[] booleanValues)
        {
            return And((IEnumerable<IDebugOperand>)booleanValues);
        }

        /// <summary>
        /// Interface types compare by reference with ==, so the shortcut applies only when both
        /// sides hold the same debug-value object. In that case no OR calculation is created at
        /// all.
        /// </summary>
        public IDebugOperand Or(IDebugOperand lhs, IDebugOperand rhs)
        {
            if (lhs.DebugValue == rhs.DebugValue)
            {
                // a | a == a
                return lhs;
            }

            IDebugValue result;
            IDebugValue rlo;
            // Like Xor, this returns the calculated OR value, not the calculator's RLO.
            m_DebugInfoCreator.Get<IOr>().CalculateDestAndRlo(TypeClass.BOOL, lhs.DebugValue, rhs.DebugValue, out result, out rlo);
            return DebugOperand.NewCalculatedOperand(result);
        }

        /// <summary>
        /// Unlike Or there is no same-value shortcut, so XOR of a value with itself still builds a
        /// calculation.
        /// </summary>
        public IDebugOperand Xor(IDebugOperand lhs, IDebugOperand rhs)
        {
            IDebugValue result;
            IDebugValue rlo;
            m_DebugInfoCreator.Get<IXor>().CalculateDestAndRlo(TypeClass.BOOL, lhs.DebugValue, rhs.DebugValue, out result, out rlo);
            return DebugOperand.NewCalculatedOperand(result);
        }

        /// <summary>
        /// Wraps the value-level Negate, which asks the INot calculator.
        /// </summary>
        public IDebugOperand Negate(IDebugOperand value)
        {
            return DebugOperand.NewCalculatedOperand(Negate(value.DebugValue));
        }

        /// <summary>
        /// Builds the constant with the current age provider and wraps it as a calculated operand.
        /// </summary>
        public IDebugOperand GetConstant<T>(TypeClass constantType, T value)
        {
            return DebugOperand.NewCalculatedOperand(GetConstantValue(constantType, value));
        }

        /// <summary>
        /// Reads the IInitInfo field that matches the type. Types that share storage are grouped,
        /// for example WORD and UINT both use WordVal. Every listed type returns true. Any other
        /// type returns false with a null operand.
        /// </summary>
        public bool TryGetConstant(TypeClass constantType, IInitInfo constValue, out IDebugOperand constantOperand)
        {
            IDebugValue constant;
            switch (constantType)
            {
                case TypeClass.BOOL:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.BoolValue, out constant);
                    break;

                case TypeClass.BYTE:
                case TypeClass.USINT:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.ByteValue, out constant);
                    break;

                case TypeClass.SINT:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.SIntValue, out constant);
                    break;

                case TypeClass.WORD:
                case TypeClass.UINT:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.WordVal, out constant);
                    break;

                case TypeClass.INT:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.S7IntVal, out constant);
                    break;

                case TypeClass.DWORD:
                case TypeClass.UDINT:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.DwordVal, out constant);
                    break;

                case TypeClass.DINT:
                case TypeClass.TIME:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.DintVal, out constant);
                    break;

                case TypeClass.ULINT:
                case TypeClass.LWORD:
                case TypeClass.LTIME:
                case TypeClass.LDT:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.LWordVal, out constant);
                    break;

                case TypeClass.LINT:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.LIntVal, out constant);
                    break;

                case TypeClass.LREAL:
                    m_DebugInfoCreator.TryGetConstant(constantType, m_AgeProvider, constValue.LRealVal, out constant);
                    break;

                // REAL, strings and the date types that are not listed above fall into this branch
                // and are reported as not available.
                default:
                    constantOperand = null;
                    return false;
            }
            constantOperand = DebugOperand.NewCalculatedOperand(constant);
            return true;
        }

        /// <summary>
        /// Returns the cached true constant, creating it on first use.
        /// </summary>
        public IDebugOperand GetTrue()
        {
            return True;
        }

        /// <summary>
        /// Returns the cached false constant, creating it on first use.
        /// </summary>
        public IDebugOperand GetFalse()
        {
            return False;
        }

        /// <summary>
        /// The source character is read with SRBW and the target character with SRBR. Both statuses
        /// must hold, so they are ANDed.
        /// </summary>
        public IDebugOperand CalculateMoveCharInString(TypeClass inParentType, IDebugOperand inParentValue, TypeClass inPosType, IDebugOperand inPosValue, TypeClass outParentType, IDebugOperand outParentValue, TypeClass outPosType, IDebugOperand outPosValue)
        {
            var inOperand = CalculateCharInString(PlusOperator.SRBW, inParentType, inPosType, inParentValue, inPosValue);
            var outOperand = CalculateCharInString(PlusOperator.SRBR, outParentType, outPosType, outParentValue, outPosValue);

            return And(inOperand, outOperand);
        }

        /// <summary>
        /// Every constant in this class goes through this one lookup, which passes the current age
        /// provider along.
        /// </summary>
        private IDebugValue GetConstantValue<T>(TypeClass constantType, T value)
        {
            return m_DebugInfoCreator.GetConstant(constantType, m_AgeProvider, value);
        }

        /// <summary>
        /// Nulls are removed here, which is why callers may pass optional operands to the operand
        /// overloads of And.
        /// </summary>
        private IDebugOperand And(IEnumerable<IDebugOperand> booleanValues)
        {
            return DebugOperand.NewCalculatedOperand(And(booleanValues.Where(v => v != null).Select(v => v.DebugValue)));
        }

        /// <summary>
        /// OptimizingAnd gets True as its neutral start value plus the collected terms as an array.
        /// </summary>
        private IDebugValue And(IEnumerable<IDebugValue> booleanValues)
        {
            return m_DebugInfoCreator.OptimizingAnd(True, booleanValues.ToArray());
        }

        /// <summary>
        /// Value-level negation through the INot calculator. The IDebugOperand overload and the
        /// range checks rely on it.
        /// </summary>
        private IDebugValue Negate(IDebugValue value)
        {
            return m_DebugInfoCreator.Get<INot>().Calculate(value);
        }

        /// <summary>
        /// Passes the current value and the stored edge memory to the rising-edge calculator.
        /// </summary>
        private IDebugOperand CalculateRisingEdge(IDebugOperand operand, IDebugOperand savedState)
        {
            return DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.Get<IFp>().CalculateRisingEdge(operand.DebugValue, savedState.DebugValue));
        }

        /// <summary>
        /// Passes the current value and the stored edge memory to the falling-edge calculator.
        /// </summary>
        private IDebugOperand CalculateFallingEdge(IDebugOperand operand, IDebugOperand savedState)
        {
            return DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.Get<IFn>().CalculateFallingEdge(operand.DebugValue, savedState.DebugValue));
        }

        /// <summary>
        /// The options select which arguments and results the real calculator validates. Callers
        /// use CheckOUT1AndIN, CheckBothArguments or AllArgumentsAndResult.
        /// </summary>
        private IDebugOperand CheckReal(TypeClass type, IDebugOperand value, RealCheckOptions options)
        {
            return DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.Get<IRealArithmetic>().CheckRealValue(type, value.DebugValue, options));
        }

        /// <summary>
        /// Validates one string value against the given string type using the IStrCheck calculator.
        /// </summary>
        private IDebugOperand CheckString(TypeClass stringType, IDebugOperand @string)
        {
            return DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.Get<IStrCheck>().Check(stringType, @string.DebugValue));
        }

        /// <summary>
        /// The relation is applied as lhs relation rhs. CalculateMuxDemux relies on this order when
        /// it puts the input count on the left.
        /// </summary>
        private IDebugOperand Compare(Condition relation, TypeClass type, IDebugOperand lhs, IDebugOperand rhs)
        {
            return DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.Get<ICompare>()
                .CalculateRlo(relation, type, lhs.DebugValue, rhs.DebugValue));
        }

        /// <summary>
        /// recalcAction runs only for non-real types, so for REAL and LREAL the specific calculator
        /// is never asked. The status is then ANDed with the conversion RLOs of dest and src.
        /// </summary>
        private IDebugOperand CalculateUnaryInstruction(Func<IDebugOperand> recalcAction, TypeClass type, IConvertibleOperand dest,
            IConvertibleOperand src)
        {
            IDebugOperand status;

            if (IsAnyReal(type))
            {
                status = CheckReal(type, dest.SrcOperand, RealCheckOptions.CheckOUT1AndIN);
            }
            else
            {
                status = recalcAction();
            }

            return AndConverts(status.DebugValue, dest, src);
        }

        /// <summary>
        /// Two inputs are treated as a two-element list, which makes one fold step: src1 op src2.
        /// </summary>
        private IDebugOperand CalculateBinaryInstruction(IBinaryInstruction instruction, TypeClass type, IConvertibleOperand dest, IConvertibleOperand src1, IConvertibleOperand src2)
        {
            return CalculateExtensibleIn(instruction, type, dest, new[] { src1, src2 });
        }

        /// <summary>
        /// For real types only the destination's real value is checked. Otherwise the inputs are
        /// folded left to right, and each intermediate result feeds the next step. For example, a,
        /// b, c gives t = a op b (RLO 1), then t op c (RLO 2). Conversion RLOs of the inputs and
        /// the destination are added last.
        /// </summary>
        private IDebugOperand CalculateExtensibleIn(IBinaryInstruction instruction, TypeClass type, IConvertibleOperand dest, ICollection<IConvertibleOperand> inputs)
        {
            var builder = new RloBuilder(this);

            if (IsAnyReal(type))
            {
                var dst = CheckReal(type, dest.SrcOperand, RealCheckOptions.CheckOUT1AndIN);
                builder.And(dst);
            }
            else
            {
                // LINQ's Aggregate throws on an empty sequence and returns a single element
                // without calling the lambda. So one input adds no arithmetic RLO at all.
                inputs.Select(i => i.DestOperand).Aggregate((lhs, rhs) =>
                {
                    IDebugValue dstValue;
                    IDebugValue rlo;
                    instruction.CalculateDestAndRlo(type, lhs.DebugValue, rhs.DebugValue, out dstValue, out rlo);

                    builder.And(rlo);

                    // The intermediate value becomes the left operand of the next fold step. The
                    // final value is not used.
                    return DebugOperand.NewCalculatedOperand(dstValue);
                });
            }

            builder.AndConvertRlos(inputs);
            builder.AndConvertRlo(dest);

            return DebugOperand.NewCalculatedOperand(builder.Rlo);
        }

        /// <summary>
        /// Compares min against max with the given relation. For REAL and LREAL, each of min, val
        /// and max must also pass the real check.
        /// </summary>
        private IDebugOperand CalculateRloForLimitAndNorm(Condition minMaxCompareRelation, TypeClass type, IDebugOperand min, IDebugOperand val, IDebugOperand max, RealCheckOptions options)
        {
            var partRlo = Compare(minMaxCompareRelation, type, min, max);
            if (IsAnyReal(type))
            {
                partRlo = And(partRlo, CheckReal(type, min, options), CheckReal(type, val, options), CheckReal(type, max, options));
            }

            return partRlo;
        }

        /// <summary>
        /// The selector is valid when the number of variable operands is greater than kValue. For
        /// example, with 3 inputs k = 2 passes and k = 3 fails. The conversion RLOs of the variable
        /// operands, the fixed operand and the optional else operand are ANDed in.
        /// </summary>
        private IDebugOperand CalculateMuxDemux(TypeClass kType, IConvertibleOperand kValue, ICollection<IConvertibleOperand> varValues, IConvertibleOperand elseValue,
            IConvertibleOperand fixValue)
        {
            var builder = new RloBuilder(this)
                .AndConvertRlos(varValues);

            // The count is built as a constant of kType, so the comparison runs in the selector's
            // own type.
            var ctrlInRlo = Compare(Condition.GT, kType, GetConstant(kType, varValues.Count), kValue.DestOperand);
            builder.And(ctrlInRlo)
                .AndConvertRlo(fixValue);

            // elseValue is optional. Without it, no else conversion RLO is added.
            if (elseValue != null)
            {
                builder.AndConvertRlo(elseValue);
            }

            return DebugOperand.NewCalculatedOperand(builder.Rlo);
        }

        /// <summary>
        /// The params form lets callers list the operands inline.
        /// </summary>
        private IDebugOperand AndConverts(IDebugValue partRlo, params IConvertibleOperand[] convertibleOperands)
        {
            return AndConverts(partRlo, (IEnumerable<IConvertibleOperand>)convertibleOperands);
        }

        /// <summary>
        /// Operands without a conversion add nothing. partRlo is appended last and, unlike the
        /// conversion RLOs, is added without a null check.
        /// </summary>
        private IDebugOperand AndConverts(IDebugValue partRlo, IEnumerable<IConvertibleOperand> convertibleOperands)
        {
            var rlos = convertibleOperands
                .Where(o => o.RloAfterConvert != null)
                .Select(o => o.RloAfterConvert.DebugValue)
                .ToList();
            rlos.Add(partRlo);

            return DebugOperand.NewCalculatedOperand(And(rlos));
        }

        /// <summary>
        /// Lazily cached true constant. Its first creation uses whatever age provider is set at
        /// that moment.
        /// </summary>
        private IDebugOperand True
        {
            get
            {
                if (m_ConstantTrue == null)
                {
                    m_ConstantTrue = GetConstant(TypeClass.BOOL, true);
                }

                return m_ConstantTrue;
            }
        }

        /// <summary>
        /// Lazily cached false constant, with the same first-use rule as True.
        /// </summary>
        private IDebugOperand False
        {
            get
            {
                if (m_ConstantFalse == null)
                {
                    m_ConstantFalse = GetConstant(TypeClass.BOOL, false);
                }

                return m_ConstantFalse;
            }
        }

        /// <summary>
        /// Only REAL and LREAL count as real. The arithmetic helpers switch to real checks in place
        /// of calculator RLOs based on this test.
        /// </summary>
        public static bool IsAnyReal(TypeClass type)
        {
            return type == TypeClass.REAL || type == TypeClass.LREAL;
        }

        /// <summary>
        /// Collects RLO terms in the order they are added and ANDs them on demand. It reaches into
        /// the owning calculator for True and for the value-level And.
        /// </summary>
        private sealed class RloBuilder
        {
            private readonly PartStatusCalculator m_PartStatusCalculator;

            /// <summary>
            /// Holds every term added so far, in insertion order. The list only grows and is never
            /// cleared.
            /// </summary>
            private readonly List<IDebugValue> m_RloValues = new List<IDebugValue>();

            public RloBuilder(PartStatusCalculator partStatusCalculator)
            {
                this.m_PartStatusCalculator = partStatusCalculator;
            }

            /// <summary>
            /// Recomputed on each read rather than cached. With no terms it is the True constant,
            /// otherwise the AND of all collected terms.
            /// </summary>
            public IDebugValue Rlo
            {
                get
                {
                    if (m_RloValues.Count == 0)
                        return m_PartStatusCalculator.True.DebugValue;

                    return m_PartStatusCalculator.And(m_RloValues);
                }
            }

            /// <summary>
            /// Adds the value exactly as given, with no null filtering.
            /// </summary>
            public RloBuilder And(IDebugValue rloValue)
            {
                m_RloValues.Add(rloValue);

                return this;
            }

            /// <summary>
            /// Takes the operand's DebugValue. The operand itself must not be null.
            /// </summary>
            public RloBuilder And(IDebugOperand rloValue)
            {
                m_RloValues.Add(rloValue.DebugValue);

                return this;
            }

            /// <summary>
            /// Operands without a conversion are skipped, so calling this unconditionally is fine.
            /// </summary>
            public RloBuilder AndConvertRlo(IConvertibleOperand rloValue)
            {
                if (rloValue.RloAfterConvert != null)
                {
                    m_RloValues.Add(rloValue.RloAfterConvert.DebugValue);
                }

                return this;
            }

            /// <summary>
            /// Adds the conversion RLO of each operand that has one, in the sequence's order.
            /// </summary>
            public RloBuilder AndConvertRlos(IEnumerable<IConvertibleOperand> rloValues)
            {
                m_RloValues.AddRange(rloValues.Where(v => v.RloAfterConvert != null).Select(v => v.RloAfterConvert.DebugValue));

                return this;
            }
        }
    }
}
