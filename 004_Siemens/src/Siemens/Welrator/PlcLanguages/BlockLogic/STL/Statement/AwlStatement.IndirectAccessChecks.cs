/*
 * Validates the operand of a statement that addresses memory indirectly, either through a pointer
 * variable or through an address-register offset constant, and checks constant operands of
 * counting and shift instructions against a per-instruction upper bound. Each check logs every
 * violation it finds through LogError on the supplied IErrorLogger and returns false if any was
 * logged, so several errors can come from one statement. The statement's own Range and Width give
 * the addressed area and access size, while the operand's range and width describe the pointer
 * variable itself. Both indirect checks finish with CheckIndirectLocalTSL, which runs only when
 * every earlier check passed.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;

public partial class AwlStatement : IAwlStatement, IStatement, IBaseStatement, VelvoTroMigrationStlStatement, IEOMSTLStatement, IAwlStatementInternal, IDebugInfoSTLStatement
{
    /// <summary>
    /// Checks a memory-indirect operand in three steps: it classifies Operands[0] to find the
    /// pointer variable's range and width, checks that operandSet allows the statement's Width and
    /// Range, then checks that the pointer variable has the size that range needs. On success it
    /// also sets OperandAccess. A failed step does not stop the later steps, so their errors are
    /// still logged.
    /// </summary>
    private bool CheckMemoryIndirectAccess(IErrorLogger errorObject, ParserOperandClass operandSet, ICodeBlock block, Siemens.Automation.DomainModel.Mnemonic mnemonic)
    {
        bool isValid = true;
        bool isPointerOperand = false;
        OperandRange operandRange = default;
        OperandWidth operandWidth = default;
        bool isPlusPlc = IsPlusPlc();
        // These two operations are rejected with ADDRESS_ERROR, but checking goes on, so more
        // errors may follow for the same operand.
        if (Operation == AwlOperator.OPN_GLOBALDB || Operation == AwlOperator.LAR1_LONG)
        {
            LogError(Operands[0].UId, BlockLogicError.ADDRESS_ERROR, errorObject, GetLeftOfOperand(mnemonic) + StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand) + RightOfOperand);
            isValid = false;
        }
        // A function parameter is never accepted as a pointer here. isPointerOperand stays false,
        // so the final else also logs BAD_OPERAND.
        if ((Operands[0].Operand as IInterfaceAccess).IsFCParaAccess())
        {
            LogError(Operands[0].UId, BlockLogicError.PAR_ACCESS_ERROR, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
            isValid = false;
        }
        else if ((Operands[0].Operand as IInterfaceAccess).IsFBParaStatAccess())
        {
            IInterfaceAccess parameterAccess = Operands[0].Operand as IInterfaceAccess;
            // A block parameter or static can serve as a pointer only if the block has RMAOn set
            // or the target is the plus PLC. Otherwise it is rejected and, as above, also gets
            // BAD_OPERAND.
            if (!block.GetBlockAttribute(BlockAttribute.RMAOn) && !isPlusPlc)
            {
                LogError(Operands[0].UId, BlockLogicError.PAR_ACCESS_ERROR, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
                isValid = false;
            }
            else
            {
                isPointerOperand = true;
            }
            // Range and width are set even when the access was rejected; they are used only if
            // isPointerOperand is true.
            operandRange = OperandRange.INSTANCE;
            operandWidth = AwlTables.OperandWidthOf(parameterAccess.Type.TypeClass);
        }
        else if (IdentInfo.IsTempAccess(Operands[0].Operand as IInterfaceAccess))
        {
            IInterfaceAccess tempAccess = Operands[0].Operand as IInterfaceAccess;
            operandRange = OperandRange.LOCAL;
            operandWidth = AwlTables.OperandWidthOf(tempAccess.Type.TypeClass);
            isPointerOperand = true;
        }
        else if (Operands[0].Operand is ISimpleAccess simpleAccess)
        {
            operandWidth = simpleAccess.Width;
            operandRange = simpleAccess.Range;
            isPointerOperand = operandRange == OperandRange.BIT_MEMORY || operandRange == OperandRange.GLOBAL || operandRange == OperandRange.INSTANCE || operandRange == OperandRange.LOCAL;
        }
        // From here the statement's Width and Range, not the pointer's, decide what operandSet
        // must contain.
        if (isPointerOperand)
        {
            OperandWidth statementWidth = Width;
            switch (statementWidth)
            {
            case OperandWidth.BIT:
                if ((operandSet & ParserOperandClass.BIT) != ParserOperandClass.BIT)
                {
                    isValid = false;
                    LogError(Operands[0].UId, BlockLogicError.INDIRECT_TYPE_ERROR, errorObject, Width.ToString());
                }
                break;
            case OperandWidth.BYTE:
            case OperandWidth.WORD:
            case OperandWidth.DOUBLEWORD:
                if ((operandSet & ParserOperandClass.DIG) != ParserOperandClass.DIG)
                {
                    isValid = false;
                    LogError(Operands[0].UId, BlockLogicError.INDIRECT_TYPE_ERROR, errorObject, "BYTE/CHAR/WORD/INT/DWORD/DINT/REAL");
                }
                break;
            // A pointer-width statement addresses a block: FB or FC ranges need CBLOCK in
            // operandSet, global or instance ranges need DBLOCK. Any other range adds no
            // requirement here.
            case OperandWidth.POINTER:
                if (Range == OperandRange.FUNCTIONBLOCK || Range == OperandRange.FUNCTION)
                {
                    if ((operandSet & ParserOperandClass.CBLOCK) != ParserOperandClass.CBLOCK)
                    {
                        isValid = false;
                        LogError(Operands[0].UId, BlockLogicError.INDIRECT_TYPE_ERROR, errorObject, "CALL");
                    }
                }
                else if ((Range == OperandRange.GLOBAL || Range == OperandRange.INSTANCE) && (operandSet & ParserOperandClass.DBLOCK) != ParserOperandClass.DBLOCK)
                {
                    isValid = false;
                    LogError(Operands[0].UId, BlockLogicError.INDIRECT_TYPE_ERROR, errorObject, "DB");
                }
                break;
            }
            // The second switch checks the pointer variable's own size. A timer, counter or block
            // number needs a WORD pointer, and so does a DB number. Any other area address needs a
            // DOUBLEWORD pointer.
            switch (Range)
            {
            case OperandRange.TIMER:
            case OperandRange.COUNTER:
            case OperandRange.FUNCTION:
            case OperandRange.FUNCTIONBLOCK:
            case OperandRange.SYSTEMFUNCTION:
            case OperandRange.SYSTEMFUNCTIONBLOCK:
                if (operandWidth != OperandWidth.WORD)
                {
                    LogError(Operands[0].UId, BlockLogicError.INDIRECT_POINTER_ERROR, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
                    isValid = false;
                }
                // Timer and counter ranges must also be allowed in operandSet. Function and block
                // ranges get only the WORD check above.
                if (Range == OperandRange.TIMER)
                {
                    if ((operandSet & ParserOperandClass.TIM) != ParserOperandClass.TIM)
                    {
                        isValid = false;
                        LogError(Operands[0].UId, BlockLogicError.INDIRECT_TYPE_ERROR, errorObject, "Timer");
                    }
                }
                else if (Range == OperandRange.COUNTER && (operandSet & ParserOperandClass.COUNT) != ParserOperandClass.COUNT)
                {
                    isValid = false;
                    LogError(Operands[0].UId, BlockLogicError.INDIRECT_TYPE_ERROR, errorObject, "Counter");
                }
                break;
            case OperandRange.GLOBAL:
            case OperandRange.INSTANCE:
                // Width POINTER on a global or instance range means a DB number is loaded, so a
                // WORD holds it. Data access inside the DB needs a DOUBLEWORD area pointer.
                if (Width == OperandWidth.POINTER)
                {
                    if (operandWidth != OperandWidth.WORD)
                    {
                        isValid = false;
                        LogError(Operands[0].UId, BlockLogicError.INDIRECT_POINTER_ERROR, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
                    }
                }
                else if (operandWidth != OperandWidth.DOUBLEWORD)
                {
                    isValid = false;
                    LogError(Operands[0].UId, BlockLogicError.INDIRECT_POINTER_ERROR, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
                }
                break;
            default:
                if (operandWidth != OperandWidth.DOUBLEWORD)
                {
                    isValid = false;
                    LogError(Operands[0].UId, BlockLogicError.INDIRECT_POINTER_ERROR, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
                }
                break;
            }
            if (isValid)
            {
                // The access kind is derived by arithmetic from the enum values: 8 + range - 4 +
                // (4 - width) * 4. For example, range value 2 and width value 3 give 8 + 2 - 4 + 4
                // = 10.
                OperandAccess = (AwlAccess)(8 + (int)operandRange - 4 + (1 - (int)operandWidth + 3) * 4);
            }
        }
        else
        {
            // No branch marked the operand as usable as a pointer.
            isValid = false;
            LogError(Operands[0].UId, BlockLogicError.BAD_OPERAND, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
        }
        // The local-access check runs only if everything above passed, so it never adds to earlier
        // errors.
        if (isValid)
        {
            isValid = CheckIndirectLocalTSL(errorObject);
        }
        return isValid;
    }

    /// <summary>
    /// Rejects indirect access to the local area when the target is the plus PLC and the parent
    /// block allows only symbolic access. Any other combination passes.
    /// </summary>
    private bool CheckIndirectLocalTSL(IErrorLogger errorObject)
    {
        bool result = true;
        if (Range == OperandRange.LOCAL && IsPlusPlc() && ParentBlock.OnlySymbolicAccess)
        {
            LogError(Operands[0].UId, BlockLogicError.INDIRECT_LOCAL_TSL_NOT_SUPPORTED, errorObject);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Checks a register-indirect operand. The statement width must fit operandSet, and Operands[0]
    /// must be a DWORD constant offset within the allowed limits. Width errors are logged against
    /// the statement's UId, while operand errors are logged against the operand's UId.
    /// </summary>
    private bool CheckRegisterIndirectAccess(IErrorLogger errorObject, ParserOperandClass operandSet, Siemens.Automation.DomainModel.Mnemonic mnemonic)
    {
        bool result = true;
        switch (Width)
        {
        case OperandWidth.BIT:
            if ((operandSet & ParserOperandClass.BIT) != ParserOperandClass.BIT)
            {
                LogError(UId, BlockLogicError.INDIRECT_TYPE_ERROR, errorObject, "BIT");
                result = false;
            }
            break;
        case OperandWidth.BYTE:
        case OperandWidth.WORD:
        case OperandWidth.DOUBLEWORD:
            if ((operandSet & ParserOperandClass.DIG) != ParserOperandClass.DIG)
            {
                LogError(UId, BlockLogicError.INDIRECT_TYPE_ERROR, errorObject, Width.ToString());
                result = false;
            }
            break;
        // Widths other than BIT, BYTE, WORD and DOUBLEWORD, such as POINTER, are always rejected
        // for register-indirect access.
        default:
            LogError(UId, BlockLogicError.INDIRECT_TYPE_ERROR, errorObject, Width.ToString());
            result = false;
            break;
        }
        // The offset must be a literal constant. Any operand that is not a constant, or that is
        // also an address, is rejected.
        if (Operands[0].Operand is not IConstant || (Operands[0].Operand is IAddress))
        {
            LogError(Operands[0].UId, BlockLogicError.BADADDRESS, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
            result = false;
        }
        else
        {
            IConstant constant = Operands[0].Operand as IConstant;
            if (constant!.Type.TypeClass != TypeClass.DWORD)
            {
                LogError(Operands[0].UId, BlockLogicError.BADADDRESS, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
                result = false;
            }
            else
            {
                uint dwordVal = constant.ConstantValue.DwordVal;
                // An offset with bit 31 set is rejected as a bad address.
                if (dwordVal >> 31 == 1)
                {
                    LogError(Operands[0].UId, BlockLogicError.BADADDRESS, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
                    result = false;
                }
                else if ((dwordVal & 0x7FFFF) > 65535)
                {
                    LogError(Operands[0].UId, BlockLogicError.INDIRECT_MEMORY_LIMIT, errorObject);
                    result = false;
                }
            }
        }
        if (result)
        {
            result = CheckIndirectLocalTSL(errorObject);
        }
        return result;
    }

    /// <summary>
    /// Checks a constant count operand of INC, DEC and the word and double-word shift and rotate
    /// instructions against 0 through the bound for that instruction. Non-constants, other
    /// operations and non-integer constant types pass unchecked.
    /// </summary>
    private bool CheckRangeInstructionsWithByteConst(IIdent operand, IErrorLogger errorObject)
    {
        if (!(operand is IConstant))
        {
            return true;
        }
        bool result = true;
        IInitInfo constantValue = ((IConstant)operand).ConstantValue;
        uint maxValue = 0u;
        // The bound depends on the operation: 255 for INC and DEC, 15 for word shifts, 32 for
        // double-word shifts and rotates. For example, SLW with constant 16 fails, while SLD with
        // 32 passes.
        switch (Operation)
        {
        case AwlOperator.INC:
        case AwlOperator.DEC:
            maxValue = 255u;
            break;
        case AwlOperator.SLW:
        case AwlOperator.SRW:
        case AwlOperator.SSI:
            maxValue = 15u;
            break;
        case AwlOperator.SLD:
        case AwlOperator.SRD:
        case AwlOperator.SSD:
        case AwlOperator.RLD:
        case AwlOperator.RRD:
            maxValue = 32u;
            break;
        default:
            return true;
        }
        // Each integer type class reads its value from its own property of ConstantValue before
        // the range test.
        switch (((IConstant)operand).Type.TypeClass)
        {
        case TypeClass.USInt:
            if (!constantValue.USIntValue.IsBetween(0L, maxValue))
            {
                result = false;
            }
            break;
        case TypeClass.SInt:
            if (!constantValue.SIntValue.IsBetween(0L, maxValue))
            {
                result = false;
            }
            break;
        case TypeClass.Int:
            if (!constantValue.S7IntVal.IsBetween(0L, maxValue))
            {
                result = false;
            }
            break;
        case TypeClass.UInt:
            if (!constantValue.UIntVal.IsBetween(0L, maxValue))
            {
                result = false;
            }
            break;
        case TypeClass.DInt:
            if (!constantValue.DintVal.IsBetween(0L, maxValue))
            {
                result = false;
            }
            break;
        case TypeClass.UDInt:
            if (!constantValue.UDintVal.IsBetween(0L, maxValue))
            {
                result = false;
            }
            break;
        case TypeClass.LInt:
            if (!constantValue.LIntVal.IsBetween(0L, maxValue))
            {
                result = false;
            }
            break;
        case TypeClass.ULInt:
            if (!constantValue.ULIntVal.IsBetween(0uL, maxValue))
            {
                result = false;
            }
            break;
        // Constant types not listed here, such as BYTE or WORD literals, are not range-checked and
        // return true.
        default:
            return true;
        }
        if (!result)
        {
            // The error is logged on Operands[0], not on the operand argument itself.
            LogError(Operands[0].UId, BlockLogicError.BADSHIFT, errorObject);
        }
        return result;
    }
}
