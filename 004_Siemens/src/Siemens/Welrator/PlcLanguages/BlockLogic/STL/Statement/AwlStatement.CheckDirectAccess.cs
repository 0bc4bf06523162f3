/*
 * Validates the first operand of an STL statement that uses direct access. CheckDirectAccess first
 * resolves the operand's range and width, either from the referenced variable or from the Range
 * and Width already set on the statement. It then runs general checks for interface timers and
 * counters, text constants, constants outside the allowed operand set and pointers into local
 * data. After that, a switch over the operand's base type class matches it against the
 * ParserOperandClass flags the instruction allows. A failed check logs a BlockLogicError through
 * LogError and clears the result; some checks also mark Valid as bad, and several block-call
 * checks return at once. Only when every check passes does CheckConstantForClassicCPU run, and its
 * outcome becomes the return value.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using HWOperandTypeMapping = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
    using TypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    public partial class AwlStatement : IAwlStatement, IStatement, IBaseStatement, VelvoTroMigrationStlStatement, IEOMSTLStatement, IAwlStatementInternal, IDebugInfoSTLStatement
    {
        /// <summary>
        /// Returns true when the first operand suits the instruction. operandSet holds the
        /// ParserOperandClass flags the instruction accepts and is tested bit by bit throughout,
        /// and mnemonic only selects how identifiers are spelled in messages. The out values are
        /// the resolved range and width. Many checks keep going after a failure, so one operand can
        /// log several errors.
        /// </summary>
        private bool CheckDirectAccess(IIdentManager identManager, IErrorLogger errorObject, out OperandRange operandRange, out OperandWidth operandWidth, ParserOperandClass operandSet, Automation.DomainModel.Mnemonic mnemonic)
        {
            bool result = true;
            // Only the first operand is examined. ident is cast to several interfaces below, and
            // each check applies only when its cast matches.
            IIdent ident = (Operands[0].Operand);
            bool isPlusPlc = (this.IsPlusPlc());
            // These defaults give the out parameters defined values before either branch assigns
            // them.
            operandRange = OperandRange.UNKNOWN;
            operandWidth = OperandWidth.VOID;
            // An UNKNOWN range means the operand has not been resolved yet, so range and width
            // come from the variable. On success they are stored both in the absolute fields and
            // in Range and Width, so a later call with direct access takes the else branch.
            if (Range == OperandRange.UNKNOWN)
            {
                result = FillStatementByVariable(out operandRange, out operandWidth);
                if (result)
                {
                    m_AbsoluteRange = operandRange;
                    m_AbsoluteWidth = operandWidth;
                    Range = operandRange;
                    Width = operandWidth;
                }
            }
            else
            {
                // A range that is already known is only valid together with direct access. Any
                // other access mode is treated as an internal inconsistency and throws instead of
                // logging an error.
                if (OperandAccess != AwlAccess.Direkt)
                {
                    throw new AwlException("OperandAccess not set correctly");
                }
                operandRange = Range;
                operandWidth = Width;
            }
            // typeClass stays none when the operand is not an IOperand. It drives both the general
            // checks below and the type switch.
            TypeSystem.TypeClass typeClass = TypeSystem.TypeClass.none;
            if ((Operands[0] != null) && (Operands[0].Operand is IOperand))
            {
                typeClass = (ident as IOperand).Type.TypeClass;
            }
            IInterfaceAccess interfaceAccess = null;
            // Interface timers and counters are only checked inside FB and FC blocks. In any other
            // block type interfaceAccess stays null and the check is skipped.
            if ((ident is IInterfaceAccess) &&
                ((ParentBlock.Blocktype == TypeSystem.BlockClass.FB) || (ParentBlock.Blocktype == TypeSystem.BlockClass.FC)))
            {
                interfaceAccess = ident as IInterfaceAccess;
            }
            if (interfaceAccess != null)
            {
                // An interface parameter of timer or counter instruction type may only be the
                // operand of CALL. With any other operation it is reported as wrongly declared,
                // using the mnemonic-specific spelling of the identifier.
                if ((typeClass == TypeSystem.TypeClass.Instruction_Timer) || (typeClass == TypeSystem.TypeClass.Instruction_Counter))
                {
                    if (Operation != AwlOperator.CALL)
                    {
                        LogError(Operands[0].UId, BlockLogicError.SYMBOL_NOT_OR_WRONGLY_DECLARED, errorObject, new string[] { StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(ident) });
                        result = false;
                    }
                }
            }
            if (ident is ISimpleAccess)
            {
                ISimpleAccess simpleAccess = ident as ISimpleAccess;
                // Text constants are bound to a direction. L rejects a constant address with the
                // AlText modifier or an MSTRING range, and T rejects a non-constant address with
                // AlText or an MSTRING_C range. The error names the opposite operation, so for L
                // the message says the text constant only works with T, and the reverse for T.
                if (((Operation == AwlOperator.L) && (((simpleAccess.Range == OperandRange.ADR_CON) && (simpleAccess.SimAccModifier == SimpleAccessModifier.AlText)) || (simpleAccess.Range == OperandRange.MSTRING))) || ((Operation == AwlOperator.T) && (((simpleAccess.Range == OperandRange.ADR_NCON) && (simpleAccess.SimAccModifier == SimpleAccessModifier.AlText)) || (simpleAccess.Range == OperandRange.MSTRING_C))))
                {
                    LogError(Operands[0].UId, (Operation == AwlOperator.L) ? BlockLogicError.TEXT_CONSTANT_ONLY_WITH_T : BlockLogicError.TEXT_CONSTANT_ONLY_WITH_L, errorObject, Array.Empty<object>());
                    result = false;
                }
                // C and CD reject all four text forms from the previous check, whichever direction
                // they have.
                if (((Operation == AwlOperator.C) || (Operation == AwlOperator.CD)) && (((simpleAccess.Range == OperandRange.ADR_CON) && (simpleAccess.SimAccModifier == SimpleAccessModifier.AlText)) || (simpleAccess.Range == OperandRange.MSTRING) || (((simpleAccess.Range == OperandRange.ADR_NCON) && (simpleAccess.SimAccModifier == SimpleAccessModifier.AlText)) || (simpleAccess.Range == OperandRange.MSTRING_C))))
                {
                    LogError(Operands[0].UId, BlockLogicError.TEXT_CONSTANT_NOT_ALLOWED_WITH_CALL, errorObject, Array.Empty<object>());
                    result = false;
                }
            }
            // A number-typed global access with a DB number above zero is reported, but result is
            // left unchanged, so this message alone does not fail the check.
            if (((ident is IGlobalAccess) && ((ident as IGlobalAccess).DBNumber > 0)) && IsNumberType(typeClass))
            {
                LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString().ToUpperInvariant() });
            }
            // A constant is rejected when operandSet contains none of the constant classes listed.
            // With any one of them set, the type switch below decides whether that class suits the
            // constant's type.
            if ((ident is IConstant) && ((operandSet & (ParserOperandClass.CONST_BYTE | ParserOperandClass.CONST_INT | ParserOperandClass.CONST_DINT | ParserOperandClass.CONST_HEXA_W | ParserOperandClass.CONST_HEXA_D | ParserOperandClass.CONST_AR | ParserOperandClass.CONST_BIT | ParserOperandClass.CONST_ADD | ParserOperandClass.CONST_01 | ParserOperandClass.CONST_LOAD)) == 0))
            {
                LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, new object[] { typeClass.ToString().ToUpperInvariant() });
                result = false;
            }
            // This check can only clear result, never set it back to true.
            if (!CheckRangeInstructionsWithByteConst(ident, errorObject))
            {
                result = false;
            }
            // Addresses that point into local data get a pointer check here instead of the type
            // switch. Because of the else-if, the switch below is skipped for them even when the
            // pointer is accepted.
            if ((ident is IAddress) && (((ident as IAddress).GetScopeOfPointerDestination() == OperandScope.LOCAL_REAL) || ((ident as IAddress).GetScopeOfPointerDestination() == OperandScope.LOCAL_REAL)))
            {
                bool isInvalidPointer = false;
                // The storage behind the pointer is fetched from the ident manager by its
                // reference id. It is then used as an IInterfaceAccess to test whether it is an FC
                // parameter.
                ISimaticStorage storage = identManager.Get((ident as IAddress).SimaticStorageRefID) as ISimaticStorage;
                // LAR1 and LAR2 may load such a pointer unless it points to an FC parameter.
                if ((Operation == AwlOperator.LAR1) || (Operation == AwlOperator.LAR2))
                {
                    if ((storage as IInterfaceAccess).IsFCParaAccess())
                    {
                        isInvalidPointer = true;
                    }
                }
                // Any other operation needs CONST_LOAD in operandSet; without that flag the
                // pointer is marked invalid.
                if (((operandSet & ParserOperandClass.CONST_LOAD) != ParserOperandClass.CONST_LOAD) && (Operation != AwlOperator.LAR1) && (Operation != AwlOperator.LAR2))
                {
                    isInvalidPointer = true;
                }
                if (isInvalidPointer)
                {
                    LogError(Operands[0].UId, BlockLogicError.INVALID_POINTER_OPERAND, errorObject, new object[] { StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(ident) });
                    result = false;
                    // Besides logging the error, this marks the token TOP_DETAIL_BAD, while the
                    // type checks below use TOP_BAD where they set Valid at all.
                    Valid = TokenProperty.TOP_DETAIL_BAD;
                }
            }
            else if (result)
            {
                // The type switch runs only when no earlier check failed, so result is always true
                // on entry and each case only needs to clear it. Instructions are treated as FC
                // blocks and instance data blocks get their own class, so both reach the block
                // cases below.
                if (ident is IInstruction)
                {
                    typeClass = TypeSystem.TypeClass.FC_BLOCK_ANY;
                }
                if ((ident is IDBBlock) && ((ident as IDBBlock).BlockType == TypeSystem.BlockClass.DI))
                {
                    typeClass = TypeSystem.TypeClass.DI_BLOCK_ANY;
                }
                // For OPN and CDB on a DB-like type the class is kept as it is, so that the DB
                // case of the switch sees it. Every other class is first mapped from its hardware
                // type to its base type before the switch.
                if (!(((Operation == AwlOperator.OPN) || (Operation == AwlOperator.CDB)) && PlusExpandUtilities.IsDBAny(typeClass)))
                {
                    typeClass = HWOperandTypeMapping.HWTypeToBaseType(typeClass);
                }
                switch (typeClass)
                {
                    // VOID needs no further check and passes.
                    case TypeSystem.TypeClass.VOID:
                        break;

                    // A BOOL operand can never be a constant, and a BOOL variable needs the BIT
                    // class in operandSet.
                    case TypeSystem.TypeClass.BOOL:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT_FOR_TYPE, errorObject, new object[] { typeClass.ToString().ToUpperInvariant() });
                            // Only the BOOL and byte-sized cases mark the token TOP_BAD besides
                            // logging an error; the wider types below only clear result.
                            Valid = TokenProperty.TOP_BAD;
                            result = false;
                        }
                        else if ((operandSet & ParserOperandClass.BIT) != ParserOperandClass.BIT)
                        {
                            LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { "BIT" });
                            Valid = TokenProperty.TOP_BAD;
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.USINT:
                    case TypeSystem.TypeClass.SINT:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            // SINT and USINT constants need CONST_BYTE, CONST_ADD or CONST_LOAD.
                            if ((operandSet & (ParserOperandClass.CONST_BYTE | ParserOperandClass.CONST_ADD | ParserOperandClass.CONST_LOAD)) == 0)
                            {
                                LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT_FOR_TYPE, errorObject, new object[] { typeClass.ToString().ToUpperInvariant() });
                                Valid = TokenProperty.TOP_BAD;
                                result = false;
                            }
                            else if (isPlusPlc && (Operation == AwlOperator.ADD) && (operandWidth == OperandWidth.BYTE) && (((ident as IConstant).ConstantValue.ByteValue & 0x80) != 0))
                            {
                                // When IsPlusPlc holds, an ADD with a byte-wide constant is
                                // rejected if the byte's high bit is set. So 0x7F passes, while
                                // 0x80 to 0xFF fail.
                                LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, Array.Empty<object>());
                                Valid = TokenProperty.TOP_BAD;
                                result = false;
                            }
                        }
                        else if ((operandSet & ParserOperandClass.DIG) != ParserOperandClass.DIG)
                        {
                            // A non-constant operand of this type needs the DIG class, and the
                            // error names the type in upper case.
                            LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString().ToUpperInvariant() });
                            Valid = TokenProperty.TOP_BAD;
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.BYTE:
                    case TypeSystem.TypeClass.CHAR:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            // BYTE and CHAR follow the SINT pattern, except that CONST_BYTE alone
                            // is not enough for a constant: CONST_ADD or CONST_LOAD must be
                            // present.
                            if ((operandSet & (ParserOperandClass.CONST_ADD | ParserOperandClass.CONST_LOAD)) == 0)
                            {
                                LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT_FOR_TYPE, errorObject, new object[] { typeClass.ToString().ToUpperInvariant() });
                                Valid = TokenProperty.TOP_BAD;
                                result = false;
                            }
                            else if (isPlusPlc && (Operation == AwlOperator.ADD) && (operandWidth == OperandWidth.BYTE) && (((ident as IConstant).ConstantValue.ByteValue & 0x80) != 0))
                            {
                                LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, Array.Empty<object>());
                                Valid = TokenProperty.TOP_BAD;
                                result = false;
                            }
                        }
                        else if ((operandSet & ParserOperandClass.DIG) != ParserOperandClass.DIG)
                        {
                            LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString().ToUpperInvariant() });
                            Valid = TokenProperty.TOP_BAD;
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.WORD:
                    case TypeSystem.TypeClass.DWORD:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            // A CONSTANT range is expected to come with an IConstant. If it does
                            // not, this is an internal error and throws.
                            IConstant constOperand = ident as IConstant;
                            if (constOperand == null)
                            {
                                throw new InvalidOperationException("constOperand is null");
                            }
                            // Which constant class is needed depends on the notation the constant
                            // was written in.
                            switch (constOperand.ConstantFormat)
                            {
                                case Format.HEX:
                                    // A hex constant needs the hex class of matching width, or
                                    // CONST_LOAD. A WORD needs CONST_HEXA_W and a DWORD needs
                                    // CONST_HEXA_D, so a DWORD hex constant fails when operandSet
                                    // holds only CONST_HEXA_W.
                                    if (((typeClass == TypeSystem.TypeClass.WORD) && ((operandSet & (ParserOperandClass.CONST_HEXA_W | ParserOperandClass.CONST_LOAD)) == 0)) || ((typeClass == TypeSystem.TypeClass.DWORD) && ((operandSet & (ParserOperandClass.CONST_HEXA_D | ParserOperandClass.CONST_LOAD)) == 0)))
                                    {
                                        LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT_FOR_TYPE, errorObject, new object[] { typeClass.ToString() });
                                        result = false;
                                    }
                                    break;

                                case Format.BINARY:
                                case Format.OCTAL:
                                case Format.DECIMAL:
                                case Format.CHARACTER:
                                case Format.UNSIGNED:
                                    // Binary, octal, decimal, character and unsigned notations are
                                    // accepted for WORD and DWORD only through CONST_LOAD.
                                    if ((operandSet & ParserOperandClass.CONST_LOAD) != ParserOperandClass.CONST_LOAD)
                                    {
                                        LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT_FOR_TYPE, errorObject, new object[] { typeClass.ToString() });
                                        result = false;
                                    }
                                    break;

                                case Format.COUNTER:
                                    // The counter notation is accepted only for a WORD, whatever
                                    // operandSet holds.
                                    if (typeClass != TypeSystem.TypeClass.WORD)
                                    {
                                        LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT_FOR_TYPE, errorObject, new object[] { typeClass.ToString() });
                                        result = false;
                                    }
                                    break;

                                // Any other notation is rejected.
                                default:
                                    LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT_FOR_TYPE, errorObject, new object[] { typeClass.ToString() });
                                    result = false;
                                    break;
                            }
                        }
                        else if ((operandSet & ParserOperandClass.DIG) != ParserOperandClass.DIG)
                        {
                            // Without DIG, address register loads and transfers are handed to
                            // CheckLarTarOperation, whose result replaces result directly. Every
                            // other operation fails.
                            if ((Operation == AwlOperator.LAR1) || (Operation == AwlOperator.LAR2) || (Operation == AwlOperator.TAR1) || (Operation == AwlOperator.TAR2))
                            {
                                result = this.CheckLarTarOperation(operandRange, ident, typeClass, errorObject);
                            }
                            else
                            {
                                LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString().ToUpper(CultureInfo.InvariantCulture) });
                                result = false;
                            }
                        }
                        break;

                    case TypeSystem.TypeClass.INT:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            // Values outside 0 to 255 need CONST_INT or CONST_LOAD, while values
                            // inside that range may also use CONST_BYTE. For example, 300 fails
                            // when operandSet holds only CONST_BYTE, but 12 passes.
                            if (((ident as IConstant).ConstantValue.DintVal > 0xff) || ((ident as IConstant).ConstantValue.DintVal < 0))
                            {
                                if ((operandSet & (ParserOperandClass.CONST_INT | ParserOperandClass.CONST_LOAD)) == 0)
                                {
                                    this.LogError(this.Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, Array.Empty<object>());
                                    result = false;
                                }
                            }
                            else if ((operandSet & (ParserOperandClass.CONST_BYTE | ParserOperandClass.CONST_INT | ParserOperandClass.CONST_LOAD)) == 0)
                            {
                                this.LogError(this.Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, Array.Empty<object>());
                                result = false;
                            }
                        }
                        else if ((operandSet & ParserOperandClass.DIG) != ParserOperandClass.DIG)
                        {
                            this.LogError(this.Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString().ToUpper(CultureInfo.InvariantCulture) });
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.DINT:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            // DINT constants need CONST_DINT or CONST_LOAD.
                            if ((operandSet & (ParserOperandClass.CONST_DINT | ParserOperandClass.CONST_LOAD)) == 0)
                            {
                                this.LogError(this.Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, Array.Empty<object>());
                                result = false;
                            }
                        }
                        else if ((Operation == AwlOperator.LAR1) || (Operation == AwlOperator.LAR2) || (Operation == AwlOperator.TAR1) || (Operation == AwlOperator.TAR2))
                        {
                            // Unlike WORD, DINT sends LAR and TAR operations to
                            // CheckLarTarOperation before DIG is tested, so these operations are
                            // judged there even when DIG is set.
                            result = this.CheckLarTarOperation(operandRange, ident, typeClass, errorObject);
                        }
                        else if ((operandSet & ParserOperandClass.DIG) != ParserOperandClass.DIG)
                        {
                            this.LogError(this.Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString() });
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.UINT:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            // UINT uses the same byte-range split as INT, but reads the value as
                            // UDintVal.
                            if (((ident as IConstant).ConstantValue.UDintVal > 0xff) || ((ident as IConstant).ConstantValue.UDintVal < 0))
                            {
                                if ((operandSet & (ParserOperandClass.CONST_INT | ParserOperandClass.CONST_LOAD)) == 0)
                                {
                                    this.LogError(this.Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, Array.Empty<object>());
                                    result = false;
                                }
                            }
                            else if ((operandSet & (ParserOperandClass.CONST_BYTE | ParserOperandClass.CONST_INT | ParserOperandClass.CONST_LOAD)) == 0)
                            {
                                this.LogError(this.Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, Array.Empty<object>());
                                result = false;
                            }
                        }
                        else if ((operandSet & ParserOperandClass.DIG) != ParserOperandClass.DIG)
                        {
                            this.LogError(this.Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString().ToUpperInvariant() });
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.UDINT:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            // UDINT constants follow the DINT rule.
                            if ((operandSet & (ParserOperandClass.CONST_DINT | ParserOperandClass.CONST_LOAD)) == 0)
                            {
                                this.LogError(this.Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, Array.Empty<object>());
                                result = false;
                            }
                        }
                        else if ((Operation == AwlOperator.LAR1) || (Operation == AwlOperator.LAR2) || (Operation == AwlOperator.TAR1) || (Operation == AwlOperator.TAR2))
                        {
                            // For LAR and TAR, a UDINT operand is accepted only when
                            // IdentInfo.IsTempAccess holds for it as an interface access.
                            if (!IdentInfo.IsTempAccess(ident as IInterfaceAccess))
                            {
                                LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString() });
                                result = false;
                            }
                        }
                        else if ((operandSet & ParserOperandClass.DIG) != ParserOperandClass.DIG)
                        {
                            this.LogError(this.Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString() });
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.TIMER:
                        // TIMER needs the TIM class. The error is logged against the statement's
                        // own UId rather than the operand's.
                        if ((operandSet & ParserOperandClass.TIM) != ParserOperandClass.TIM)
                        {
                            this.LogError(this.UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString().ToUpper(CultureInfo.InvariantCulture) });
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.COUNTER:
                        // COUNTER needs the COUNT class, and a counter constant also needs
                        // CONST_LOAD. Both errors name COUNTER and are logged against the
                        // statement's UId.
                        if ((operandSet & ParserOperandClass.COUNT) != ParserOperandClass.COUNT)
                        {
                            this.LogError(this.UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { TypeSystem.TypeClass.COUNTER.ToString().ToUpper(CultureInfo.InvariantCulture) });
                            result = false;
                        }
                        else
                        {
                            if ((operandRange == OperandRange.CONSTANT) && ((operandSet & ParserOperandClass.CONST_LOAD) != ParserOperandClass.CONST_LOAD))
                            {
                                this.LogError(this.UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { TypeSystem.TypeClass.COUNTER.ToString().ToUpper(CultureInfo.InvariantCulture) });
                                result = false;
                            }
                        }
                        break;

                    case TypeSystem.TypeClass.Instruction_Timer:
                    case TypeSystem.TypeClass.FC_BLOCK_ANY:
                    case TypeSystem.TypeClass.FB_BLOCK_ANY:
                    case TypeSystem.TypeClass.Instruction_Counter:
                    case TypeSystem.TypeClass.SFB_BLOCK:
                    case TypeSystem.TypeClass.SFC_BLOCK:
                        {
                            // rootIdent starts as the operand itself and is replaced by the block
                            // interface's type operand when call information is attached. It only
                            // feeds the register-passing check.
                            IIdent rootIdent = ident;
                            if ((m_CallInfo != null) && (m_CallInfo.BlockInterfaceInfo != null))
                            {
                                rootIdent = identManager.Get(m_CallInfo.BlockInterfaceInfo.TypeOperandRefId);
                            }
                            bool isSymbolic = false;
                            // The operand counts as symbolic when the ident found under its RefId
                            // is an interface access.
                            IIdent comparand = identManager.Get(ident.RefId);
                            if ((comparand != null) && (comparand is IInterfaceAccess))
                            {
                                isSymbolic = true;
                            }
                            bool registerPassing = false;
                            if (rootIdent != null)
                            {
                                registerPassing = PlusExpand.NeedsImplicitRegisterPassing(rootIdent);
                            }
                            // Messages name an instruction by its quoted identifier and any other
                            // block by its upper-case type class.
                            string blockName = typeClass.ToString().ToUpper(CultureInfo.InvariantCulture);
                            if (ident is IInstruction)
                            {
                                blockName = "\"" + ident.Name + "\"";
                            }
                            // Block operands need CBLOCK in operandSet. From here on most failures
                            // return false at once, so the later block checks and
                            // CheckConstantForClassicCPU are skipped.
                            if ((operandSet & ParserOperandClass.CBLOCK) == 0)
                            {
                                result = false;
                                this.LogError(this.Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new string[] { blockName });
                                return false;
                            }
                            // Only the first matching branch of this chain is evaluated. A CALL on
                            // an ISimaticStorage operand of FC, FB, SFB or SFC type is rejected,
                            // and so is any global access.
                            if ((Operation == AwlOperator.CALL) && (ident is ISimaticStorage) && ((typeClass == TypeSystem.TypeClass.FC_BLOCK_ANY) || (typeClass == TypeSystem.TypeClass.FB_BLOCK_ANY) || (typeClass == TypeSystem.TypeClass.SFB_BLOCK) || (typeClass == TypeSystem.TypeClass.SFC_BLOCK)))
                            {
                                this.LogError(this.Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { blockName });
                                return false;
                            }
                            else if (ident is IGlobalAccess)
                            {
                                this.LogError(this.Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { blockName });
                                return false;
                            }
                            else if (typeClass == TypeSystem.TypeClass.SFC_BLOCK)
                            {
                                // For an SFC numbered below 0xfde8, the PLC library is queried
                                // through CopyToPlc with an SFC lookup by number, and the block
                                // interface is checked for call parameters. Without a CompileUnit,
                                // library element or concrete part, hasCallParameters stays false.
                                IFCBlock fcBlock = ident as IFCBlock;
                                if (fcBlock.Number < 0xfde8)
                                {
                                    bool hasCallParameters = false;
                                    if (CompileUnit != null)
                                    {
                                        VelvoTroLibTargetAccess plcLibrary = ((ITargetInfoProvider)CompileUnit.Parent).PLC.PlcLibrary;
                                        VelvoTroLibElement libraryElement = plcLibrary.CopyToPlc(new LookupByAddress(TypeSystem.BlockClass.SFC, fcBlock.Number), (LookupContext)null);
                                        IIECPLObject concretePart = (libraryElement != null) ? libraryElement.ConcretePart : null;
                                        if (concretePart != null)
                                        {
                                            IMemberStructuralView structuralView = concretePart.BlockInterface.CreateStructuralView(ViewElements.All);
                                            hasCallParameters = structuralView.HasCallParameters();
                                        }
                                    }
                                    // CC on such an SFC always fails, while UC fails only when the
                                    // SFC has call parameters. SFCs numbered 0xfde8 or higher skip
                                    // this check.
                                    if (((this.Operation == AwlOperator.UC) && hasCallParameters) || (this.Operation == AwlOperator.CC))
                                    {
                                        this.LogError(this.Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { "SFC" });
                                        return false;
                                    }
                                }
                            }
                            else if ((isPlusPlc && (Operation == AwlOperator.CALL)) && (registerPassing))
                            {
                                // When IsPlusPlc holds, CALL is rejected for blocks that
                                // PlusExpand.NeedsImplicitRegisterPassing reports for rootIdent. A
                                // null rootIdent counts as not needing register passing.
                                LogError(Operands[0].UId, BlockLogicError.ONLY_IN_REGISTER_PASSING, errorObject, new object[] { });
                                return false;
                            }
                            else if (isPlusPlc && !isSymbolic)
                            {
                                // When IsPlusPlc holds, a non-symbolic UC or CC is accepted only
                                // when register passing is needed. Without it,
                                // UC_AND_CC_ARE_OPTIMIZED_ACCESS_ONLY is logged.
                                if ((Operation == AwlOperator.CC) || (Operation == AwlOperator.UC))
                                {
                                    if (!registerPassing)
                                    {
                                        LogError(Operands[0].UId, BlockLogicError.UC_AND_CC_ARE_OPTIMIZED_ACCESS_ONLY, errorObject, Array.Empty<object>
                                        ());
                                        return false;
                                    }
                                }
                            }
                            else if ((!isPlusPlc && isSymbolic) && (Operation == AwlOperator.CC))
                            {
                                // When IsPlusPlc is false, a symbolic CC of an FC, FB, SFB or SFC
                                // is rejected only when the compile unit's parent block is an OB.
                                if ((typeClass == TypeSystem.TypeClass.FC_BLOCK_ANY) || (typeClass == TypeSystem.TypeClass.FB_BLOCK_ANY) || (typeClass == TypeSystem.TypeClass.SFB_BLOCK) || (typeClass == TypeSystem.TypeClass.SFC_BLOCK))
                                {
                                    if (CompileUnit.Parent.Blocktype == TypeSystem.BlockClass.OB)
                                    {
                                        LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { blockName });
                                        return false;
                                    }
                                }
                            }
                            else if ((Operation == AwlOperator.CALL) && isSymbolic && (typeClass == TypeSystem.TypeClass.Instruction_Timer))
                            {
                                // A symbolic CALL of a timer instruction is rejected when its
                                // interface member is a parameter instance. The member is looked
                                // up by id through the parent block's IMemberStructuralView
                                // service, and the call passes when the service or the member is
                                // missing.
                                var objectonServices = CompileUnit.Parent.BlockInterface.GetService<IMemberStructuralView>();
                                var iinterfceaccess = (IInterfaceAccess)comparand;
                                if (objectonServices != null)
                                {
                                    var member = objectonServices.Find(((ISimaticStorage)iinterfceaccess).GetMember().MemberID);
                                    if (member != null && member.TypeData.Kind == TypeDataKind.ParameterInstance)
                                    {
                                        LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { member.TypeData.DisplayName });
                                        return false;
                                    }
                                }
                            }
                            // This last block check runs only while result is still true. It
                            // rejects CC on an SFC, SFB or instruction and UC on an instruction,
                            // naming SFB, SFC or the quoted instruction name.
                            if (result && (((Operation == AwlOperator.CC) && ((typeClass == TypeSystem.TypeClass.SFC_BLOCK) || (typeClass == TypeSystem.TypeClass.SFB_BLOCK) || (ident is IInstruction))) || ((Operation == AwlOperator.UC) && (ident is IInstruction))))
                            {
                                string blockText;
                                if (typeClass == TypeSystem.TypeClass.SFB_BLOCK)
                                {
                                    blockText = "SFB";
                                }
                                else if (typeClass == TypeSystem.TypeClass.SFC_BLOCK)
                                {
                                    blockText = "SFC";
                                }
                                else
                                {
                                    blockText = "\"" + ident.Name + "\"";
                                }
                                LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new string[] { blockText });
                                result = false;
                            }
                            break;
                        }
                    // A label as a direct operand always fails with COULD_NOT_FIND_LABEL.
                    case TypeSystem.TypeClass.LABEL:
                        result = false;
                        LogError(Operands[0].UId, BlockLogicError.COULD_NOT_FIND_LABEL, errorObject, Array.Empty<object>());
                        break;

                    case TypeSystem.TypeClass.AREA_POINTER:
                        // Area pointers need CONST_AR, CONST_BIT or CONST_LOAD. The message shows
                        // P# followed by the range string for the statement's Range.
                        if ((operandSet & (ParserOperandClass.CONST_AR | ParserOperandClass.CONST_BIT | ParserOperandClass.CONST_LOAD)) == 0)
                        {
                            LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT_FOR_TYPE, errorObject, new object[] { "P#" + AwlTables.GetInstance(mnemonic).RangeString(Range) });
                            result = false;
                        }
                        else if (((Operation == AwlOperator.ADD_AR1) || (Operation == AwlOperator.ADD_AR2)) && ((ident as IConstant).ConstantValue.DwordVal > 32767))
                        {
                            // ADD_AR1 and ADD_AR2 accept offsets only up to 32767, so a pointer
                            // constant with DwordVal 32768 fails.
                            result = false;
                            LogError(Operands[0].UId, BlockLogicError.INVALID_POINTER_OFFSET, errorObject, Array.Empty<object>());
                        }
                        break;

                    case TypeSystem.TypeClass.POINTER:
                        // POINTER operands are never accepted here.
                        result = false;
                        LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { "Pointer" });
                        break;

                    case TypeSystem.TypeClass.Real:
                    case TypeSystem.TypeClass.LREAL:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            IConstant constant = ident as IConstant;
                            if (typeClass == TypeSystem.TypeClass.LREAL)
                            {
                                // An LREAL constant is rejected when the 0x20 bit is set in
                                // FormatFlags or a TagRef is attached. The error shows the
                                // constant's display text.
                                if ((((((int)constant.FormatFlags) & 0x20) != 0) || (constant.TagRef != null)))
                                {
                                    LogError(Operands[0].UId, BlockLogicError.SYMBOL_NOT_OR_WRONGLY_DECLARED, errorObject, new string[] { constant.Display() });
                                    result = false;
                                }
                            }
                            // Every Real or LREAL constant also needs CONST_LOAD.
                            if ((operandSet & ParserOperandClass.CONST_LOAD) != ParserOperandClass.CONST_LOAD)
                            {
                                LogError(Operands[0].UId, BlockLogicError.INVALID_CONSTANT, errorObject, Array.Empty<object>());
                                result = false;
                            }
                            // A value written in real notation must be zero or have a magnitude
                            // between the two bounds shown in the message. For example, 1.0E-40
                            // and 1.0E+39 fail, while 0.0 and 2.5 pass. These three checks do not
                            // stop each other, so an LREAL constant can log up to three errors.
                            if (((typeClass == TypeSystem.TypeClass.Real) || (typeClass == TypeSystem.TypeClass.LREAL)) && ((constant.ConstantFormat & Format.REAL) == Format.REAL) && ((Math.Abs(constant.ConstantValue.LRealVal) < 1.1754943508222875E-38) || (Math.Abs(constant.ConstantValue.LRealVal) > 3.4028234663852886E+38)) && (constant.ConstantValue.LRealVal != 0.0))
                            {
                                LogError(Operands[0].UId, BlockLogicError.INVALID_FLOAT_VALUE, errorObject, new string[] { "ｱ" + 1.1754944E-38f.ToString(), "ｱ" + float.MaxValue.ToString() });
                                result = false;
                            }
                        }
                        else if ((((operandSet & ParserOperandClass.DIG) == 0) && ((operandSet & ParserOperandClass.AR) == 0)) || (typeClass == TypeSystem.TypeClass.LREAL))
                        {
                            // Non-constant Real operands need DIG or AR, and LREAL variables are
                            // always rejected.
                            LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString() });
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.DATE:
                    case TypeSystem.TypeClass.TIME_OF_DAY:
                    case TypeSystem.TypeClass.TIME:
                    case TypeSystem.TypeClass.S5Time:
                    case TypeSystem.TypeClass.STRING:
                    case TypeSystem.TypeClass.WSTRING:
                        if (operandRange == OperandRange.CONSTANT)
                        {
                            // Constants of these types need CONST_LOAD. STRING constants may then
                            // have at most 6 characters and WSTRING constants at most 8, so a
                            // 7-character STRING fails while a 7-character WSTRING passes.
                            if ((operandSet & ParserOperandClass.CONST_LOAD) == 0)
                            {
                                LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString() });
                                result = false;
                            }
                            else if (typeClass == TypeSystem.TypeClass.STRING)
                            {
                                int length = (ident as IConstant).ConstantValue.StringVal.Length;
                                if (length > 6)
                                {
                                    LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString() });
                                    result = false;
                                }
                            }
                            else if (typeClass == TypeSystem.TypeClass.WSTRING)
                            {
                                int length = (ident as IConstant).ConstantValue.StringVal.Length;
                                if (length > 8)
                                {
                                    LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString() });
                                    result = false;
                                }
                            }
                        }
                        else if (!((((Operation == AwlOperator.LAR1) || (Operation == AwlOperator.LAR2) || (Operation == AwlOperator.TAR1) || (Operation == AwlOperator.TAR2)) && ((operandRange == OperandRange.LOCAL) || (operandRange == OperandRange.DI) || (operandRange == OperandRange.DB)) && ((typeClass == TypeSystem.TypeClass.TIME) || (typeClass == TypeSystem.TypeClass.TIME_OF_DAY))) || (((operandSet & ParserOperandClass.DIG) != 0) && (typeClass != TypeSystem.TypeClass.STRING) && (typeClass != TypeSystem.TypeClass.WSTRING))))
                        {
                            // A variable of these types passes in two cases. One is a TIME or
                            // TIME_OF_DAY operand in LOCAL, DI or DB range used with LAR1, LAR2,
                            // TAR1 or TAR2. The other is any type except STRING and WSTRING with
                            // DIG in operandSet. Anything else fails.
                            LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString() });
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.DATE_AND_TIME:
                    case TypeSystem.TypeClass.ARRAY:
                    case TypeSystem.TypeClass.STRUCT:
                    case TypeSystem.TypeClass.UDT:
                    case TypeSystem.TypeClass.ANY:
                    case TypeSystem.TypeClass.DTL:
                    case TypeSystem.TypeClass.VARIANT:
                        // Structured and composite types are allowed only when the operation is
                        // NOTUSED.
                        if (Operation != AwlOperator.NOTUSED)
                        {
                            LogError(Operands[0].UId, BlockLogicError.STRUCTURED_OPERAND_NOT_ALLOWED, errorObject, Array.Empty<object>());
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.Block_FB:
                    case TypeSystem.TypeClass.Block_FC:
                    case TypeSystem.TypeClass.OB_ANY:
                    case TypeSystem.TypeClass.OB_DELAY:
                    case TypeSystem.TypeClass.OB_TOD:
                    case TypeSystem.TypeClass.OB_CYCLIC:
                    case TypeSystem.TypeClass.OB_ATT:
                    case TypeSystem.TypeClass.OB_PCYCLE:
                    case TypeSystem.TypeClass.OB_HWINT:
                    case TypeSystem.TypeClass.OB_DIAG:
                        // Block and OB types pass with NOTUSED. They also pass when IsPlusPlc
                        // holds and the operation is CALL, provided the operand's declared type
                        // name differs from the type class name, compared case-insensitively. For
                        // example, an operand with type class OB_CYCLIC and type name OB_CYCLIC
                        // fails.
                        if (!((Operation == AwlOperator.NOTUSED) || ((Operation == AwlOperator.CALL) && IsPlusPlc() && (typeClass.ToString().ToUpperInvariant() != (ident as IOperand).Type.Name.ToUpperInvariant()))))
                        {
                            LogError(Operands[0].UId, BlockLogicError.STRUCTURED_OPERAND_NOT_ALLOWED, errorObject, Array.Empty<object>());
                            result = false;
                        }
                        break;

                    case TypeSystem.TypeClass.DI_BLOCK_ANY:
                    case TypeSystem.TypeClass.DB_ANY:
                    case TypeSystem.TypeClass.DB_WWW:
                    case TypeSystem.TypeClass.DB_DYN:
                        // DB-like operands need DBLOCK. The checks that follow still run after
                        // this failure, so more errors can be added.
                        if ((operandSet & ParserOperandClass.DBLOCK) != ParserOperandClass.DBLOCK)
                        {
                            result = false;
                            LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { "DB" });
                        }
                        if (ident is IDBBlock)
                        {
                            IDBBlock block = ident as IDBBlock;
                            // DB number 0 is always rejected.
                            if (block.Number == 0)
                            {
                                result = false;
                                LogError(Operands[0].UId, BlockLogicError.INVALID_DB_NUMBER, errorObject, Array.Empty<object>());
                            }
                            else if (isPlusPlc)
                            {
                                if ((Operation == AwlOperator.OPN) || (Operation == AwlOperator.CDB))
                                {
                                    // When IsPlusPlc holds, OPN or CDB of a block that allows only
                                    // symbolic access fails unless the 2 bit of IdentState is set.
                                    // A null result from GetBlockBL lets it pass.
                                    if ((((long)ident.IdentState) & 2L) == 0L && (block.GetBlockBL() is { OnlySymbolicAccess: true }))
                                    {
                                        result = false;
                                        this.LogError(this.Operands[0].UId, BlockLogicError.LEGACY_ACCESS_NOT_ALLOWED, errorObject, Array.Empty<object>());
                                    }
                                }
                            }
                        }
                        // When the 2 bit of IdentState is set, OPN and CDB log
                        // NOT_ALLOWED_IN_LIB_OR_BIB with the identifier name and the compile unit
                        // title, but result is left unchanged.
                        if (((Operation == AwlOperator.OPN) || (Operation == AwlOperator.CDB)) && ((((long)ident.IdentState) & 2L) != 0L))
                        {
                            string title = this.CompileUnit.Title;
                            this.LogError(this.Operands[0].UId, BlockLogicError.NOT_ALLOWED_IN_LIB_OR_BIB, errorObject, new object[] { 0, ident.Name, title });
                        }
                        break;

                    default:
                        // Any type class not listed above is rejected, with its name in the
                        // message.
                        LogError(Operands[0].UId, BlockLogicError.OPERAND_IGNORED, errorObject, new object[] { typeClass.ToString() });
                        result = false;
                        break;
                }
            }
            if (result)
            {
                // CheckConstantForClassicCPU runs last and only after every other check passed,
                // and its result becomes the return value.
                result = CheckConstantForClassicCPU(errorObject);
            }
            return result;
        }
    }
}
