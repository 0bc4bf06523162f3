using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.Interface.Implementation;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.External;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Creator;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using s7calc = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
#pragma warning restore IDE0130 // Namespace does not match folder structure

{
    /// <summary>
    /// PlusSequence
    /// </summary>
    internal partial class PlusSequence
    {
        /// <summary>
        /// Defines a rule for direct bit memory operations: S, R, A, O, X.
        /// </summary>
        /// <returns>S/R/A/O/X instruction generation rule.</returns>
        /// <param name="Statement">AWL statement which operation shall be mapped to Plus instructions.</param>
        /// <returns>Resulting AWL/Plus statement sequence.</returns>
        private Sequence DxMLIndirectBitOp(IAwlStatement Statement)
        {
            // S, R and Assign each have their own rule; every other operation, including A, O and
            // X, falls to the shared default rule.
            switch (Statement.Operation)
            {
                case AwlOperator.S:
                    return S196(Statement);
                case AwlOperator.R:
                    return S208(Statement);
                case AwlOperator.Assign:
                    return S220(Statement);
                default:
                    return S9(Statement);
            }
        }

        /// <summary>
        /// Defines a rule for direct bit memory operations: S, R, A, O, X.
        /// </summary>
        /// <returns>S/R/A/O/X instruction generation rule.</returns>
        /// <param name="Statement">AWL statement which operation shall be mapped to Plus instructions.</param>
        /// <returns>Resulting AWL/Plus statement sequence.</returns>
        private Sequence DxParamIndirectBitOp(IAwlStatement Statement)
        {
            switch (Statement.Operation)
            {
                case AwlOperator.S:
                    return S197(Statement);
                case AwlOperator.R:
                    return S209(Statement);
                case AwlOperator.Assign:
                    return S221(Statement);
                default:
                    return S10(Statement);
            }
        }

        /// <summary>
        /// Defines a rule for direct bit memory operations: S, R, A, O, X.
        /// </summary>
        /// <returns>S/R/A/O/X instruction generation rule.</returns>
        /// <param name="Statement">AWL statement which operation shall be mapped to Plus instructions.</param>
        /// <returns>Resulting AWL/Plus statement sequence.</returns>
        private Sequence DxARIndirectBitOp(IAwlStatement Statement)
        {
            switch (Statement.Operation)
            {
                case AwlOperator.S:
                    return S198(Statement);
                case AwlOperator.R:
                    return S210(Statement);
                case AwlOperator.Assign:
                    return S222(Statement);
                default:
                    return S11(Statement);
            }
        }

        /// <summary>
        /// Defines a rule for direct bit memory operations: S, R, A, O, X.
        /// </summary>
        /// <returns>S/R/A/O/X instruction generation rule.</returns>
        /// <param name="Statement">AWL statement which operation shall be mapped to Plus instructions.</param>
        /// <returns>Resulting AWL/Plus statement sequence.</returns>
        private Sequence GlobalARIndirectBitOp(IAwlStatement Statement)
        {
            switch (Statement.Operation)
            {
                case AwlOperator.S:
                    return S199(Statement);
                case AwlOperator.R:
                    return S211(Statement);
                case AwlOperator.Assign:
                    return S223(Statement);
                default:
                    return S16(Statement);
            }
        }

        /// <summary>
        /// Defines a rule for direct bit memory operations: S, R, A, O, X.
        /// </summary>
        /// <returns>S/R/A/O/X instruction generation rule.</returns>
        /// <param name="Statement">AWL statement which operation shall be mapped to Plus instructions.</param>
        /// <returns>Resulting AWL/Plus statement sequence.</returns>
        private Sequence ParamDirectBitOp(IAwlStatement Statement)
        {
            switch (Statement.Operation)
            {
                case AwlOperator.S:
                    return S200(Statement);
                case AwlOperator.R:
                    return S212(Statement);
                case AwlOperator.Assign:
                    return S224(Statement);
                default:
                    return S17(Statement);
            }
        }
        /// <summary>
        /// Gets the source statement id dictionary
        /// </summary>
        /// <returns>Source statement id dictionary</returns>
        public IDictionary<IPlusStatement, uint> GetSourceStatementIDDict()
        {
            // Returns the live dictionary, not a copy, so changes made by the caller are seen
            // here.
            return this.m_SourceStatementIDDict;
        }

        /// <summary>
        /// Gets the debug info creator
        /// </summary>
        private IDebugInfoCreator DebugInfoCreator { get; }

        /// <summary>
        /// Gets or sets the debug value source
        /// </summary>
        private IDebugValueSource DebugInfo { get; set; }

        /// <summary>
        /// Gets or sets the debug value of the RLO.
        /// </summary>
        private IDebugValue RloDebugValue { get; set; }

        /// <summary>
        /// Sets the rlo from new TCS.
        /// </summary>
        private void SetRloFromNewTcs()
        {
            // Caches the RLO read from the current debug value source; DisplayRlo and
            // DisplayAddressConstant use this cached value, not a fresh read, so it must be
            // refreshed whenever a new TCS starts.
            this.RloDebugValue = DebugInfo.ReadRlo();
        }

        /// <summary>
        /// Gets the operand type from a debug value.
        /// </summary>
        /// <param name="debugValue">The debug value.</param>
        /// <returns>Operand type.</returns>
        private TypeClass GetOperandTypeFromDebugValue(IDebugValue debugValue)
        {
            // Debug values that are not DebugValueWithTcs have no suggested type and fall back to
            // TypeClassInvalid rather than throwing.
            var value = debugValue as DebugValueWithTcs;
            return value?.SuggestOperandType() ?? TypeClass.TypeClassInvalid;
        }

        /// <summary>
        /// Gets the technology-specific debug ID (UID).
        /// </summary>
        /// <param name="elementId">The element ID.</param>
        private int GetNextDebugInfoUid(int elementId)
        {
            // The UID is scoped to this compile unit's RefID together with the element id.
            return this.DebugInfoCreator.CreateMc7PlusUid(this.m_CompileUnit.RefID, elementId);
        }

        /// <summary>
        /// Sets the real statement that corresponds to a virtual debug value.
        /// </summary>
        /// <param name="debugValue">Debug value.</param>
        /// <param name="realStatement">Real statement.</param>
        /// <param name="operandIndex">Index of result in list; currently is 0 for ALL ops.</param>
        /// <param name="linkMode">Link mode.</param>
        private void SetRealStatement(IDebugValue debugValue, IPlusStatement realStatement, int operandIndex, RealStatementLinkMode linkMode)
        {
            // Only DebugValueWithTcs can be linked to a real statement; any other debug value, or
            // null, is left unchanged without error.
            var value = debugValue as DebugValueWithTcs;
            value?.LinkToRealStatement(realStatement, operandIndex, linkMode);
        }

        /// <summary>
        ///  Creates a type-strict relational flag operand.
        /// </summary>
        /// <param name="operation">Mnemonic to build instruction.</param>
        private RelFlagTypeOperand _(PlusOperator operation)
        {
            // Appending has a side effect: the new statement goes at the end of the compiler's
            // current sequence, so call order decides instruction order.
            IPlusStatement statement = m_PlusStatementCompiler.AppendNewStatement();
            statement.Operation = operation;

            return new RelFlagTypeOperand(m_IdentManager.IdentFactory, statement);
        }

        /// <summary>
        /// Updates the debug info.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="key">Element ID.</param>
        /// <param name="debugValue">Debug value.</param>
        /// <param name="operandType">Operand type.</param>
        private void DisplayValue(IAwlStatement awlStatement, string key, IDebugValue debugValue, TypeClass operandType)
        {
            // Debug values are keyed by compile unit, statement UId and column key; the column key
            // strings built below take the form "column:OR" or "column:STW(...)".
            debugValue.Attach(this.m_CompileUnit.RefID, awlStatement.UId, key, operandType);
        }

        /// <summary>
        /// Updates the debug info for STW flags.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="stwValue">Debug value (pseudo state memory).</param>
        /// <param name="flags">STW flags, which are MC7 special flags.</param>
        private void DisplayStw(IAwlStatement awlStatement, string column, IDebugValue stwValue, params string[] flags)
        {
            StringBuilder stwColumn = new StringBuilder(column);
            // Flags are upper-cased and comma-joined, so ("cc0", "ov") under column "X" becomes
            // the key "X:STW(CC0,OV)". The order of the flags decides the key, and with no flags
            // the key is "X:STW()".
            stwColumn.Append(":STW(").Append(string.Join(",", flags.Select(f => f.ToUpperInvariant()))).Append(")");
            this.DisplayValue(awlStatement, stwColumn.ToString(), stwValue, TypeClass.StatusWord);
        }

        /// <summary>
        /// Updates the debug info for the RLO.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        private void DisplayRlo(IAwlStatement awlStatement, string column)
        {
            this.RloDebugValue.Attach(this.m_CompileUnit.RefID, awlStatement.UId, column, TypeClass.TypeBool);
        }

        /// <summary>
        /// Updates the debug info for the OR memory.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="orBitValue">Debug value (pseudo OR memory).</param>
        private void DisplayOrBit(IAwlStatement awlStatement, string column, IDebugValue orBitValue)
        {
            var key = column + ":OR";
            this.DisplayValue(awlStatement, key, orBitValue, TypeClass.TypeBool);
        }

        /// <summary>
        /// Updates the debug info for a timer/counter constant.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="value">Debug value.</param>
        private void DisplayTimerCounter(IAwlStatement awlStatement, string column, IDebugValue value)
        {
            // Only timer and counter ranges are valid here; any other operand range is treated as
            // a compiler error and throws.
            switch (awlStatement.Range)
            {
                case OperandRange.RangeTimer:
                    this.DisplayValue(awlStatement, column, value, TypeClass.TypeTimerPlc);
                    break;

                case OperandRange.RangeCounter:
                    this.DisplayValue(awlStatement, column, value, TypeClass.TypeCounterPlc);
                    break;

                default:
                    throw new PlusSequenceException(String.Format("Unexpected operand range {0}", awlStatement.Range));
            }
        }

        /// <summary>
        /// Updates the debug info for a timer/counter state.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="value">Debug value.</param>
        private void DisplayTimerCounterState(IAwlStatement awlStatement, string column, IDebugValue value)
        {
            // As for constants, only timer and counter ranges are accepted; the state is computed
            // by the matching calculator and shown as a Bool.
            switch (awlStatement.Range)
            {
                case OperandRange.RangeTimer:
                    this.DisplayTimerState(awlStatement, column, value);
                    break;

                case OperandRange.RangeCounter:
                    this.DisplayCounterState(awlStatement, column, value);
                    break;

                default:
                    throw new PlusSequenceException(String.Format("Unexpected operand range {0}", awlStatement.Range));
            }
        }

        /// <summary>
        /// Updates the debug info for a timer state.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="timerStruct">Timer struct.</param>
        private void DisplayTimerState(IAwlStatement awlStatement, string column, IDebugValue timerStruct)
        {
            var calculator = this.DebugInfoCreator.Get<s7calc.ITimerCounter>();
            // The timer state is derived from the decorated timer struct, not read directly, so
            // the shown Bool comes from the calculator.
            var stateValue = calculator.CalculateTimerState(timerStruct.GetDecorated());

            this.DisplayValue(awlStatement, column, stateValue, TypeClass.TypeBool);
        }

        /// <summary>
        /// Updates the debug info for a counter state.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="counterStruct">Counter struct.</param>
        private void DisplayCounterState(IAwlStatement awlStatement, string column, IDebugValue counterStruct)
        {
            var calculator = this.DebugInfoCreator.Get<s7calc.ITimerCounter>();
            // The counter state, like the timer state, is computed from the decorated struct.
            var stateValue = calculator.CalculateCounterState(counterStruct.GetDecorated());

            this.DisplayValue(awlStatement, column, stateValue, TypeClass.TypeBool);
        }

        /// <summary>
        /// Updates the debug info for a timer value.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="value">Debug value.</param>
        private void DisplayTimerValue(IAwlStatement awlStatement, string column, IDebugValue value)
        {
            this.DisplayValue(awlStatement, column, value, TypeClass.TypeTimeTimerBcd);
        }

        /// <summary>
        /// Updates the debug info for a counter value.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="value">Debug value.</param>
        private void DisplayCounterValue(IAwlStatement awlStatement, string column, IDebugValue value)
        {
            this.DisplayValue(awlStatement, column, value, TypeClass.TypeCounterBcd);
        }

        /// <summary>
        /// Updates the debug info for an address constant.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="address">The constant address and its area ID.</param>
        private void DisplayAddressConstant(IAwlStatement awlStatement, string column, IConstant address)
        {
            // Splits the 32-bit constant into a top area byte and a 24-bit offset. Example:
            // 0x84000010 gives area 0x84 and offset 0x000010. This method writes no separate range
            // check, so every bit pattern splits this way.
            uint unwrappedAddress = address.ConstantValue.DwordVal;

            // decompose address into area and offset
            byte area = (byte)((unwrappedAddress & 0xFF_00_00_00u) >> 24);
            // An area byte of zero yields no area value at all, so the four-argument
            // DisplayAddress receives null for the area, the same as the AR1 overload that never
            // passes an area.
            var areaValue = area == 0 ? null : this.DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.IConstant>().GetByte(area, this.RloDebugValue.GetDecorated());

            // The mask keeps only the low three bytes, so the offset never exceeds 0x00FFFFFF,
            // although it is handed on as a double word.
            uint offset = unwrappedAddress & 0x00_FF_FF_FFu;
            var offsetValue = this.DebugInfoCreator.Get<Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc.IConstant>().GetDWord(offset, this.RloDebugValue.GetDecorated());

            this.DisplayAddress(awlStatement, column, areaValue, offsetValue);
        }

        /// <summary>
        /// Updates the debug info for an AR1-sourced address.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="offsetValue">The address offset.</param>
        private void DisplayAddress(IAwlStatement awlStatement, string column, IDebugValue offsetValue)
        {
            this.DisplayAddress(awlStatement, column, null, offsetValue);
        }

        /// <summary>
        /// Updates the debug info for an AR2-sourced address.
        /// </summary>
        /// <param name="awlStatement">Statement.</param>
        /// <param name="column">Column name.</param>
        /// <param name="areaValue">The address area (pointer or constant).</param>
        /// <param name="offsetValue">The address offset.</param>
        private void DisplayAddress(IAwlStatement awlStatement, string column, IDebugValue areaValue, IDebugValue offsetValue)
        {
            var calculator = this.DebugInfoCreator.Get<s7calc.IAddress>();
            // areaValue may be null here: the AR1 overload always passes null, and
            // DisplayAddressConstant passes null for area zero. The call on it must be able to
            // handle a null receiver, so an ordinary instance method put in its place would throw.
            var addressValue = calculator.CalculateARef(areaValue.GetDecorated(), offsetValue.GetDecorated());

            this.DisplayValue(awlStatement, column, addressValue, TypeClass.TypeAddress);
        }

        /// <summary>
        /// This method calculates debug info for STW flags like CC0/CC1/OV/OS/OR.
        /// </summary>
        /// <param name="awlStatement">The statement.</param>
        /// <param name="operands">Output column operands.</param>
        private IDebugValue CalcStw(IAwlStatement awlStatement, params IDebugValue[] operands)
        {
            // Each operand array must contain every value its calculator indexes: integer and
            // double-integer forms read operands[0] and operands[1], and real forms read only
            // operands[0]. Operators not listed throw InvalidEnumArgumentException.
            switch (awlStatement.Operation)
            {
                case AwlOperator.ADD_I: //value widths: 16 (unsupported), 16
                    return this.CalcADD_I(operands);

                case AwlOperator.ADD_D: //32, 32
                    return this.CalcADD_D(operands);

                case AwlOperator.ADD_R: //32, 32
                    return this.CalcADD_R(operands);

                case AwlOperator.SUB_I:
                    return this.CalcSUB_I(operands);

                case AwlOperator.SUB_D:
                    return this.CalcSUB_D(operands);

                case AwlOperator.SUB_R:
                    return this.CalcSUB_R(operands);

                case AwlOperator.MUL_I:
                    return this.CalcMUL_I(operands);

                case AwlOperator.MUL_D:
                    return this.CalcMUL_D(operands);

                case AwlOperator.MUL_R:
                    return this.CalcMUL_R(operands);

                case AwlOperator.DIV_I:
                    return this.CalcDIV_I(operands);

                case AwlOperator.DIV_D:
                    return this.CalcDIV_D(operands);

                case AwlOperator.DIV_R:
                    return this.CalcDIV_R(operands);

                case AwlOperator.MOD_D:
                    return this.CalcMOD_D(operands); //MOD ignores OS and OV

                case AwlOperator.NEG_I:
                    return this.CalcNEG_I(operands);

                case AwlOperator.NEG_D:
                    return this.CalcNEG_D(operands);

                case AwlOperator.SQRT:
                    return this.CalcSQRT(operands);

                case AwlOperator.SQR:
                    return this.CalcSQR(operands);

                case AwlOperator.LN:
                    return this.CalcLN(operands);

                case AwlOperator.EXP:
                    return this.CalcEXP(operands);

                case AwlOperator.SIN:
                    return this.CalcSIN(operands);

                case AwlOperator.ASIN:
                    return this.CalcASIN(operands);

                case AwlOperator.COS:
                    return this.CalcCOS(operands);

                case AwlOperator.ACOS:
                    return this.CalcACOS(operands);

                case AwlOperator.TAN:
                    return this.CalcTAN(operands);

                case AwlOperator.ATAN:
                    return this.CalcATAN(operands);

                case AwlOperator.RND:
                    return this.CalcRND(operands);

                case AwlOperator.RND_P:
                    return this.CalcRND_P(operands);

                case AwlOperator.RND_M:
                    return this.CalcRND_M(operands);

                case AwlOperator.TRUNC:
                    return this.CalcTRUNC(operands);

                case AwlOperator.SI:
                    return this.CalcSI(operands);

                // SV and SE share a single flag calculation.
                case AwlOperator.SV:
                case AwlOperator.SE:
                    return this.CalcSV_SE(operands);

                case AwlOperator.SS:
                    return this.CalcSS(operands);

                case AwlOperator.SA:
                    return this.CalcSA(operands);

                case AwlOperator.S:
                    return this.CalcS(operands);

                case AwlOperator.AW:
                    return this.CalcAW(operands);

                case AwlOperator.OW:
                    return this.CalcOW(operands);

                case AwlOperator.XW:
                    return this.CalcXW(operands);

                case AwlOperator.AD:
                    return this.CalcAD(operands);

                case AwlOperator.OD:
                    return this.CalcOD(operands);

                case AwlOperator.XD:
                    return this.CalcXD(operands);

                case AwlOperator.SSD:
                    return this.CalcSSD(operands);

                case AwlOperator.SSI:
                    return this.CalcSSI(operands);

                case AwlOperator.SRW:
                    return this.CalcSRW(operands);

                case AwlOperator.SLW:
                    return this.CalcSLW(operands);

                case AwlOperator.SRD:
                    return this.CalcSRD(operands);

                case AwlOperator.SLD:
                    return this.CalcSLD(operands);

                // The word and double-word rotate variants share a single calculation per
                // direction.
                case AwlOperator.RRD:
                case AwlOperator.RRDW:
                    return this.CalcRRD(operands);

                case AwlOperator.RLD:
                case AwlOperator.RLDW:
                    return this.CalcRLD(operands);

                case AwlOperator.ITB:
                    return this.CalcITB(operands);

                case AwlOperator.DTB:
                    return this.CalcDTB(operands);

                case AwlOperator.BTI:
                    return this.CalcBTI(operands);

                case AwlOperator.BTD:
                    return this.CalcBTD(operands);

                default:
                    throw (new InvalidEnumArgumentException(String.Format("Unsupported STL operator {0} for calculation.", awlStatement.Operation)));
            }
        }

        /// <summary>
        /// Calculates ADD_I flag values
        /// </summary>
        private IDebugValue CalcADD_I(params IDebugValue[] operands)
        {
            // TypeInt selects the 16-bit flag rules; the same calculator with TypeDInt applies the
            // 32-bit rules.
            return this.DebugInfoCreator.Get<s7calc.IAdd>().CalculateStw(TypeClass.TypeInt, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        /// <summary>
        /// Calculates ADD_D flag values
        /// </summary>
        private IDebugValue CalcADD_D(params IDebugValue[] operands)
        {
            return this.DebugInfoCreator.Get<s7calc.IAdd>().CalculateStw(TypeClass.TypeDInt, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        /// <summary>
        /// Calculates ADD_R flag values
        /// </summary>
        private IDebugValue CalcADD_R(params IDebugValue[] operands)
        {
            // Real-valued arithmetic computes flags from operands[0] alone, so callers pass it the
            // operand that the flags are derived from rather than both inputs.
            return this.CalcStwForRealValue(operands[0].GetDecorated());
        }

        /// <summary>
        /// Calculates SUB_I flag values
        /// </summary>
        private IDebugValue CalcSUB_I(params IDebugValue[] operands)
        {
            return this.DebugInfoCreator.Get<s7calc.ISub>().CalculateStw(TypeClass.TypeInt, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        /// <summary>
        /// Calculates SUB_D flag values
        /// </summary>
        private IDebugValue CalcSUB_D(params IDebugValue[] operands)
        {
            return this.DebugInfoCreator.Get<s7calc.ISub>().CalculateStw(TypeClass.TypeDInt, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        /// <summary>
        /// Calculates SUB_R flag values
        /// </summary>
        private IDebugValue CalcSUB_R(params IDebugValue[] operands)
        {
            return this.CalcStwForRealValue(operands[0].GetDecorated());
        }

        /// <summary>
        /// Calculates MUL_I flag values
        /// </summary>
        private IDebugValue CalcMUL_I(params IDebugValue[] operands)
        {
            return this.DebugInfoCreator.Get<s7calc.IMul>().CalculateStw(TypeClass.TypeInt, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        /// <summary>
        /// Calculates MUL_D flag values
        /// </summary>
        private IDebugValue CalcMUL_D(params IDebugValue[] operands)
        {
            return this.DebugInfoCreator.Get<s7calc.IMul>().CalculateStw(TypeClass.TypeDInt, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        /// <summary>
        /// Calculates MUL_R flag values
        /// </summary>
        private IDebugValue CalcMUL_R(params IDebugValue[] operands)
        {
            return this.CalcStwForRealValue(operands[0].GetDecorated());
        }

        /// <summary>
        /// Calculates DIV_I flag values
        /// </summary>
        private IDebugValue CalcDIV_I(params IDebugValue[] operands)
        {
            return this.DebugInfoCreator.Get<s7calc.IDiv>().CalculateStw(TypeClass.TypeInt, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        /// <summary>
        /// Calculates DIV_D flag values
        /// </summary>
        private IDebugValue CalcDIV_D(params IDebugValue[] operands)
        {
            return this.DebugInfoCreator.Get<s7calc.IDiv>().CalculateStw(TypeClass.TypeDInt, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        /// <summary>
        /// Calculates DIV_R flag values
        /// </summary>
        private IDebugValue CalcDIV_R(params IDebugValue[] operands)
        {
            return this.CalcStwForRealValue(operands[0].GetDecorated());
        }

        /// <summary>
        /// Calculates MOD_D flag values
        /// </summary>
        private IDebugValue CalcMOD_D(params IDebugValue[] operands)
        {
            // MOD_D passes both operands but, as noted at the dispatch, its flag result ignores OS
            // and OV.
            return this.DebugInfoCreator.Get<s7calc.IMod>().CalculateStw(TypeClass.TypeDInt, operands[0].GetDecorated(), operands[1].GetDecorated());
        }
    }
}
