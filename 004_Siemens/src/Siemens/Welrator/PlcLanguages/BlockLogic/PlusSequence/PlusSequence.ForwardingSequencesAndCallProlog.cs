/*
 * Translation handlers of the PlusSequence class, one per STL statement form. Each handler emits
 * Plus statements for an IAwlStatement and returns a Sequence pointing back at itself on success,
 * or null on failure. Many handlers only forward to another handler, chosen by the statement's
 * Operation or Range. The handlers share the class's accumulator and slot helpers, the debug-info
 * source and RloDebugValue. S169 and S163 also share m_JUList: S169 records the JU statements that
 * make up a jump list, and S163 later takes each recorded JU out of that list without emitting
 * code for it.
 */
#region Using directives
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.CodeGen;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        /// <summary>
        /// Stores the statement's first operand through a load statement built on operator 44. The
        /// typed load gets its destination from DIRECT_GLOBAL_SLOT32_ACCU and its source from
        /// either a global access or an indirect DB/DI pointer. When TCS is enabled, a debug store
        /// statement mirrors the load operand.
        /// </summary>
        private Sequence S87(IAwlStatement Statement)
        {
            // Both conditions must hold. A parameter or static access outside an FB still takes
            // the normal path below.
            if (IdentInfo.IsParaStatAccess(((IBaseStatement)Statement).Operands[0].Operand as IInterfaceAccess) && m_CodeBlockIsFB)
            {
                return S98(Statement);
            }
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // Operand 0 of the move gets ACCU 2 and operand 1 gets ACCU 1. The move is created
            // before the load, so it comes ahead of it in the output.
            INativeIdent accuOp1Spec = GetACCU(2);
            INativeIdent accu1 = GetACCU(1);

            var accuMoveStatement = NewPlusStatement(Statement, (PlusOperator)44);
            accuMoveStatement.Types[0] = (TypeClass)6;
            ((IBaseStatement)accuMoveStatement).SetOperand(0, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)(object)accuOp1Spec);
            ((IBaseStatement)accuMoveStatement).SetOperand(1, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)(object)accu1);

            // The as-cast gives null when the operand is not a global access. In that case the
            // indirect DB/DI path below supplies the load operand instead.
            IGlobalAccess operandToStore = ((IBaseStatement)Statement).Operands[0].Operand as IGlobalAccess;
            IPlusStatement plusStoreStatement = null;

            // The fluent-built statement is only finished after plusLoadOperand is known. It stays
            // null when TCS is off, and both of its uses sit behind the same flag.
            if (m_EnableTCS)
            {
                plusStoreStatement = ((TypeOperand)_((PlusOperator)288)).
                    _((TypeClass)6).Statement;
            }
            IPlusStatement plusLoadStatement;
            IIdent plusLoadOperand;

            plusLoadStatement = NewPlusStatement(Statement, (PlusOperator)44);

            // This hardware type class is used twice: as the load type through GetBasicType, and
            // as the base type of the displayed debug value.
            TypeClass hwTypeOfInfeedOperand = ((IOperand)(object)((IBaseStatement)Statement).Operands[0].Operand).Type.TypeClass;

            plusLoadStatement.Types[0] = PlusExpandUtilities.GetBasicType(hwTypeOfInfeedOperand); ;

            // The destination is filled before operand 1 is set. Its non-null result is the only
            // thing that decides whether the handler succeeds.
            bool loadDIRECT_GLOBAL = DIRECT_GLOBAL_SLOT32_ACCU(0, plusLoadStatement, 1) != null;

            if (operandToStore != null)
            {
                ((IBaseStatement)plusLoadStatement).SetOperand(1, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), operandToStore);
                plusLoadOperand = operandToStore;
            }
            else
            {
                plusLoadOperand =
                    INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(1, plusLoadStatement, Statement);
            }
            // Success ignores what the indirect branch returned. A null plusLoadOperand from that
            // branch does not make the handler fail by itself.
            bool result = loadDIRECT_GLOBAL; 

            if (m_EnableTCS)
            {
                ((IBaseStatement)plusStoreStatement).SetOperand(0, 0, plusLoadOperand);
                IDebugValue debugValue = DebugInfo.CreateDebugValue(plusStoreStatement);
                DisplayValue(Statement, OPERAND_INFO, debugValue, HWOperandTypeMapping.HWTypeToBaseType(hwTypeOfInfeedOperand));
                DisplayRlo(Statement, RLO_INFO);
                // Links the debug store to the load's UId through operand 1, so the displayed
                // value follows the real load.
                plusStoreStatement.SetRealStatement(((IBaseStatement)plusLoadStatement).UId, 1);
                plusStoreStatement.SetKeepAlive(0);
            }
            // Null tells the caller the translation failed. Returning a Sequence to itself is the
            // success signal that every handler in this class uses.
            if (!result)
            {
                return null;
            }
            return new Sequence(S87);
        }

        private Sequence S90(IAwlStatement Statement)
        {
            return S89(Statement);
        }

        /// <summary>
        /// S87 also reaches this handler for parameter/static accesses inside an FB, so changing
        /// the target here changes that path too.
        /// </summary>
        private Sequence S98(IAwlStatement Statement)
        {
            return S82(Statement);
        }

        private Sequence S99(IAwlStatement Statement)
        {
            return S81(Statement);
        }

        /// <summary>
        /// The (3,4) move runs before the (2,3) move, so slot 3 is dealt with before it takes part
        /// in the second move. Only the second move's result decides success; a failure of the
        /// first is ignored.
        /// </summary>
        private Sequence S106(IAwlStatement Statement)
        {
            MOVE_ACCU(Statement, 3, 4);
            bool moved = MOVE_ACCU(Statement, 2, 3);
            if (!moved)
            {
                return null;
            }
            return new Sequence(S106);
        }

        /// <summary>
        /// Mirror of S106: (3,2) runs before (4,3), and again only the last move's result counts.
        /// </summary>
        private Sequence S107(IAwlStatement Statement)
        {
            MOVE_ACCU(Statement, 3, 2);
            bool moved = MOVE_ACCU(Statement, 4, 3);
            if (!moved)
            {
                return null;
            }
            return new Sequence(S107);
        }

        /// <summary>
        /// The DB forms and the DI forms go to separate generators. Any other operation returns
        /// null, which the caller sees as failure.
        /// </summary>
        private Sequence S110(IAwlStatement Statement)
        {
            switch (((IStatement)Statement).Operation)
            {
                case AwlOperator.L_DBLG:
                case AwlOperator.L_DBNO:
                    return S110_DB(Statement);
                case AwlOperator.L_DILG:
                case AwlOperator.L_DINO:
                    return S110_DI(Statement);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Operation 7 together with Range 9 goes to the S118 generator. Range 8 selects the _t
        /// variant. Everything else goes to S113_gen_c, including Range 9 with a different
        /// operation.
        /// </summary>
        private Sequence S113(IAwlStatement Statement)
        {
            if ((int)((IStatement)Statement).Operation == 7 && (int)((IStatement)Statement).Range == 9)
            {
                return S118_gen_c(Statement);
            }
            if ((int)((IStatement)Statement).Range == 8)
            {
                return S113_gen_t(Statement);
            }
            return S113_gen_c(Statement);
        }

        /// <summary>
        /// S114, S116 and S117 all share S115's routing.
        /// </summary>
        private Sequence S114(IAwlStatement Statement)
        {
            return S115(Statement);
        }

        /// <summary>
        /// Same Operation 7 / Range 9 test as S113, but the match goes to S120 instead.
        /// </summary>
        private Sequence S115(IAwlStatement Statement)
        {
            if ((int)((IStatement)Statement).Operation == 7 && (int)((IStatement)Statement).Range == 9)
            {
                return S120(Statement);
            }
            return S115_gen(Statement);
        }

        private Sequence S116(IAwlStatement Statement)
        {
            return S115(Statement);
        }

        private Sequence S117(IAwlStatement Statement)
        {
            return S115(Statement);
        }

        /// <summary>
        /// Only Range 9 picks the _c variant. Every other range, not just 8, falls through to the
        /// _t variant.
        /// </summary>
        private Sequence S118(IAwlStatement Statement)
        {
            if ((int)((IStatement)Statement).Range == 9)
            {
                return S118_gen_c(Statement);
            }
            return S118_gen_t(Statement);
        }

        /// <summary>
        /// S119, S121 and S122 all share S120.
        /// </summary>
        private Sequence S119(IAwlStatement Statement)
        {
            return S120(Statement);
        }

        private Sequence S121(IAwlStatement Statement)
        {
            return S120(Statement);
        }

        private Sequence S122(IAwlStatement Statement)
        {
            return S120(Statement);
        }

        /// <summary>
        /// Same routing rule as S118: Range 9 picks _c, anything else picks _t.
        /// </summary>
        private Sequence S123(IAwlStatement Statement)
        {
            if ((int)((IStatement)Statement).Range == 9)
            {
                return S123_gen_c(Statement);
            }
            return S123_gen_t(Statement);
        }

        /// <summary>
        /// S124, S126 and S127 all share S125.
        /// </summary>
        private Sequence S124(IAwlStatement Statement)
        {
            return S125(Statement);
        }

        private Sequence S126(IAwlStatement Statement)
        {
            return S125(Statement);
        }

        private Sequence S127(IAwlStatement Statement)
        {
            return S125(Statement);
        }

        /// <summary>
        /// Only operation 213 takes the division path. Every other operation reaching here is
        /// handled as subtraction/addition.
        /// </summary>
        private Sequence S131(IAwlStatement Statement)
        {
            if ((int)((IStatement)Statement).Operation == 213)
            {
                return S131_div(Statement);
            }
            return S131_sub_add(Statement);
        }

        /// <summary>
        /// Only the integer and double-integer negations are handled. Anything else returns null.
        /// </summary>
        private Sequence S134(IAwlStatement Statement)
        {
            switch (((IStatement)Statement).Operation)
            {
                case AwlOperator.NEG_I:
                    return S134_NEGI(Statement);
                case AwlOperator.NEG_D:
                    return S134_NEGD(Statement);
                default:
                    return null;
            }
        }

        /// <summary>
        /// SRSW maps to the _SSI generator. Unknown shifts return null.
        /// </summary>
        private Sequence S154(IAwlStatement Statement)
        {
            switch (((IStatement)Statement).Operation)
            {
                case AwlOperator.SLW:
                    return S154_SLW(Statement);
                case AwlOperator.SRW:
                    return S154_SRW(Statement);
                case AwlOperator.SRSW:
                    return S154_SSI(Statement);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same word-shift dispatch as S154, routed to the S155 generators.
        /// </summary>
        private Sequence S155(IAwlStatement Statement)
        {
            switch (((IStatement)Statement).Operation)
            {
                case AwlOperator.SLW:
                    return S155_SLW(Statement);
                case AwlOperator.SRW:
                    return S155_SRW(Statement);
                case AwlOperator.SRSW:
                    return S155_SSI(Statement);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Double-word form of the shift dispatch. SRSD maps to the _SSD generator.
        /// </summary>
        private Sequence S156(IAwlStatement Statement)
        {
            switch (((IStatement)Statement).Operation)
            {
                case AwlOperator.SLD:
                    return S156_SLD(Statement);
                case AwlOperator.SRD:
                    return S156_SRD(Statement);
                case AwlOperator.SRSD:
                    return S156_SSD(Statement);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same double-word dispatch as S156, routed to the S157 generators.
        /// </summary>
        private Sequence S157(IAwlStatement Statement)
        {
            switch (((IStatement)Statement).Operation)
            {
                case AwlOperator.SLD:
                    return S157_SLD(Statement);
                case AwlOperator.SRD:
                    return S157_SRD(Statement);
                case AwlOperator.SRSD:
                    return S157_SSD(Statement);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Recomputes the RLO debug value from the status-word condition in the statement. It reads
        /// the global slots that each condition needs, combines the result with the earlier RLO for
        /// a non-first logic statement, then displays the RLO and emits the Plus statement.
        /// </summary>
        private Sequence S160(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // Saved before any branch below overwrites RloDebugValue. The not-first-logic step
            // needs the RLO as it was before this statement.
            IDebugValue rloValueBeforeNfl = RloDebugValue;

            Condition statCondition =
                GetStatementCondition(Statement, GetPlusOperation(Statement));
            
            // Slots 4 to 8 of location 2 feed the conditions. OS reads slot 4 and OV reads slot 5.
            // GT, LT, UO, NE and EQ read slots 6 and 7. GE reads only slot 6, LE only slot 7, and
            // BR reads slot 8.
            INativeIdent accu1Low = GetGlobalSlot((Location)(2), 4);
            INativeIdent accu1High = GetGlobalSlot((Location)(2), 5);
            INativeIdent accu2Low = GetGlobalSlot((Location)(2), 6);
            INativeIdent accu2High = GetGlobalSlot((Location)(2), 7);
            INativeIdent statusWordBitRegister = GetGlobalSlot((Location)(2), 8);

            if (((IBaseStatement)Statement).StatementCondition == Condition.OS)
            {
                IDebugValue status = DebugInfo.Read(accu1Low, (TypeClass)1);
                RloDebugValue = CalcLdStwOS(statCondition, new IDebugValue[1] { status });
            }
            else if (((IBaseStatement)Statement).StatementCondition == Condition.OV)
            {
                IDebugValue status2 = DebugInfo.Read(accu1High, (TypeClass)1);
                RloDebugValue = CalcLdStwOV(statCondition, new IDebugValue[1] { status2 });
            }
            else if (((IBaseStatement)Statement).StatementCondition == Condition.GT)
            {
                IDebugValue status3 = DebugInfo.Read(accu2Low, (TypeClass)1);
                IDebugValue status4 = DebugInfo.Read(accu2High, (TypeClass)1);
                RloDebugValue = CalcLdStwGT(statCondition, new IDebugValue[2] { status3, status4 });
            }
            else if (((IBaseStatement)Statement).StatementCondition == Condition.LT)
            {
                IDebugValue status5 = DebugInfo.Read(accu2Low, (TypeClass)1);
                IDebugValue status6 = DebugInfo.Read(accu2High, (TypeClass)1);
                RloDebugValue = CalcLdStwLT(statCondition, new IDebugValue[2] { status5, status6 });
            }
            else if (((IBaseStatement)Statement).StatementCondition == Condition.UO)
            {
                IDebugValue status7 = DebugInfo.Read(accu2Low, (TypeClass)1);
                IDebugValue status8 = DebugInfo.Read(accu2High, (TypeClass)1);
                RloDebugValue = CalcLdStwUO(statCondition, new IDebugValue[2] { status7, status8 });
            }
            else if (((IBaseStatement)Statement).StatementCondition == Condition.NE)
            {
                IDebugValue status9 = DebugInfo.Read(accu2Low, (TypeClass)1);
                IDebugValue status10 = DebugInfo.Read(accu2High, (TypeClass)1);
                RloDebugValue = CalcLdStwNE(statCondition, new IDebugValue[2] { status9, status10 });
            }
            else if (((IBaseStatement)Statement).StatementCondition == Condition.EQ)
            {
                IDebugValue status11 = DebugInfo.Read(accu2Low, (TypeClass)1);
                IDebugValue status12 = DebugInfo.Read(accu2High, (TypeClass)1);
                RloDebugValue = CalcLdStwEQ(statCondition, new IDebugValue[2] { status11, status12 });
            }
            else if (((IBaseStatement)Statement).StatementCondition == Condition.GE)
            {
                IDebugValue status13 = DebugInfo.Read(accu2Low, (TypeClass)1);
                RloDebugValue = CalcLdStwGE(statCondition, new IDebugValue[1] { status13 });
            }
            else if (((IBaseStatement)Statement).StatementCondition == Condition.LE)
            {
                IDebugValue status14 = DebugInfo.Read(accu2High, (TypeClass)1);
                RloDebugValue = CalcLdStwLE(statCondition, new IDebugValue[1] { status14 });
            }
            else if (((IBaseStatement)Statement).StatementCondition == Condition.BR)
            {
                IDebugValue status15 = DebugInfo.Read(statusWordBitRegister, (TypeClass)1);
                RloDebugValue = CalcLdStwBR(statCondition, new IDebugValue[1] { status15 });
            }
            // A condition not matched above leaves RloDebugValue unchanged. In that case this step
            // combines the saved value with that unchanged value.
            if (IsNfl(Statement))
            {
                RloDebugValue = CalcRloByBitOperationForNotFirstLogic(Statement, rloValueBeforeNfl);
            }

            DisplayRlo(Statement, RLO_INFO);
            // The Plus statement is created only after the debug RLO has been displayed.
            NewPlusStatement(Statement);

            return new Sequence(S160);
        }

        /// <summary>
        /// A JU that S169 put into a jump list emits nothing here, because S169 already wrote its
        /// target into the jump-list statement. Every other statement goes to S163_gen. The match
        /// is by reference.
        /// </summary>
        private Sequence S163(IAwlStatement Statement)
        {
            foreach (IAwlStatement jUStatement in m_JUList)
            {
                if (jUStatement == Statement)
                {
                    // The method returns right after Remove, so enumeration never continues over
                    // the changed list.
                    m_JUList.Remove((IBaseStatement)jUStatement);
                    return new Sequence(S163);
                }
            }
            return S163_gen(Statement);
        }

        private Sequence S168(IAwlStatement Statement)
        {
            switch (((IStatement)Statement).Operation)
            {
                case AwlOperator.JO:
                    return S168_JO(Statement);
                case AwlOperator.JUN:
                    return S168_JUO(Statement);
                case AwlOperator.JZ:
                    return S168_JZ(Statement);
                case AwlOperator.JP:
                    return S168_JP(Statement);
                case AwlOperator.JN:
                    return S168_JN(Statement);
                case AwlOperator.JM:
                    return S168_JM(Statement);
                case AwlOperator.JPZ:
                    return S168_JPZ(Statement);
                case AwlOperator.JMZ:
                    return S168_JMZ(Statement);
                default:
                    throw new PlusSequenceException("Sequence 168: Wrong operation in the input STL statement");
            }
        }

        /// <summary>
        /// Builds a jump-list statement. ACCU 1 is loaded into an index slot. The following JU
        /// statements become the targets, held in operands 2 onward, and their count goes into
        /// operand 1. Problems are logged as they are found rather than stopping at the first one.
        /// </summary>
        private Sequence S169(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // Local slot 3 holds the jump index. The load uses operator 52 with type 2 for the
            // slot and type 6 for ACCU 1.
            INativeIdent index = GetLocalSlot((Location)3);

            INativeIdent accu1 = GetACCU(1);

            bool valid = true;

            var indexLoadStatement = NewPlusStatement(Statement, (PlusOperator)52);
            indexLoadStatement.Types[0] = (TypeClass)2;
            ((IBaseStatement)indexLoadStatement).SetOperand(0, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)(object)index);
            indexLoadStatement.Types[1] = (TypeClass)6;
            ((IBaseStatement)indexLoadStatement).SetOperand(1, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)(object)accu1);
            if (index == null || accu1 == null)
            {
                return null;
            }

            // Operand 0 is the index and operand 1 is the count, which is set after the scan. That
            // is why targets start at 2.
            int operandIndex = 2;
            bool statementFound = false;
            bool listTerminated = false;
            IAwlStatement awlStatement = null;
            int uId = -1;
            IDebugValueSource debugInfo = DebugInfo;
            IDebugValue debugValue = debugInfo.Read(index, (TypeClass)52);
            var jumpListStatement = NewPlusStatement(Statement);
            jumpListStatement.Types[0] = (TypeClass)52;
            ((IBaseStatement)jumpListStatement).SetOperand(0, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)(object)index);
            // Statements before this one, matched by UId, are skipped. If its own label equals its
            // jump operand, the list is reported as invalid and the scan stops.
            foreach (IAwlStatement item in m_Statements)
            {
                if (!statementFound)
                {
                    if (((IBaseStatement)item).UId != ((IBaseStatement)Statement).UId)
                    {
                        continue;
                    }
                    statementFound = true;
                    awlStatement = item;
                    if (((IStatement)awlStatement).Label != null && ((IStatement)awlStatement).Label.Operand.RefId == ((IBaseStatement)item).Operands[0].Operand.RefId)
                    {
                        LogBlockLogicError(((IBaseStatement)item).UId, BlockLogicError.BL_JUMPLIST, Array.Empty<object>());
                        listTerminated = true;
                        valid = false;
                        break;
                    }
                    continue;
                }
                // A labeled line ends the list. If the label is the list's target operand, it is
                // the proper end, but it still counts as an error when m_JUList is empty. Any
                // other label is an error.
                if (((IStatement)item).Label != null)
                {
                    if (((IStatement)item).Label.Operand.RefId == ((IBaseStatement)awlStatement).Operands[0].Operand.RefId)
                    {
                        if (m_JUList.Count <= 0)
                        {
                            LogBlockLogicError(((IBaseStatement)item).UId, BlockLogicError.BL_JUMPLIST, Array.Empty<object>());
                            valid = false;
                        }
                    }
                    else
                    {
                        LogBlockLogicError(((IBaseStatement)item).UId, BlockLogicError.BL_JUMPLIST, Array.Empty<object>());
                        valid = false;
                    }
                    listTerminated = true;
                    break;
                }
                // Records the last statement seen after the list statement, for the not-terminated
                // error. It stays -1 if nothing follows.
                uId = ((IBaseStatement)item).UId;
                if (((IStatement)item).Operation == AwlOperator.JU)
                {
                    // Exceeding the maximum only logs MSGJLLEN. The target is still added and
                    // still recorded in m_JUList.
                    if (m_JUList.Count >= m_GetMaxOperandsForJumps())
                    {
                        LogBlockLogicError(((IBaseStatement)item).UId, BlockLogicError.MSGJLLEN, Array.Empty<object>());
                        valid = false;
                    }
                    ((IBaseStatement)jumpListStatement).SetOperand(operandIndex, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), ((IBaseStatement)item).Operands[0].Operand);
                    m_JUList.Add((IBaseStatement)item);
                    operandIndex++;
                }
                else if (((IStatement)item).Operation != AwlOperator.COMMENT && ((IStatement)item).Operation != AwlOperator.EMPTY_LINE)
                {
                    LogBlockLogicError(((IBaseStatement)item).UId, BlockLogicError.BL_JUMPLIST, Array.Empty<object>());
                    valid = false;
                }
            }
            if (!listTerminated)
            {
                LogBlockLogicError(uId, BlockLogicError.BL_JUMPLIST, Array.Empty<object>());
                valid = false;
            }
            // For example, three JU entries leave operandIndex at 5, so total is 3 and the count
            // uses type 52. With 256 entries the count uses type 53.
            int total = operandIndex - 2;
            TypeClass type = ((total > 255) ? ((TypeClass)53) : ((TypeClass)52));
            IConstant connstant = GetConstant(type, total);
            if (connstant == null)
            {
                return null;
            }
            ((IBaseStatement)jumpListStatement).SetOperand(1, 0, (IIdent)(object)connstant);
            // JU statements added to m_JUList stay there even when the list is invalid and null is
            // returned.
            if (!valid)
            {
                return null;
            }
            DisplayValue(Statement, OPERAND_INFO, debugValue, (TypeClass)52);
            SetRloFromNewTcs();
            SetRealStatement(debugValue, jumpListStatement, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
            return new Sequence(S169);
        }

        /// <summary>
        /// Only a CC statement gets a prolog: it allocates local slot 2 and emits an operator 17
        /// statement with that slot as operand 0. For any other operation nothing is emitted and
        /// null is returned.
        /// </summary>
        private INativeIdent CreateCallProlog(IAwlStatement Statement)
        {
            INativeIdent result = null;
            if (((IStatement)Statement).Operation == AwlOperator.CC)
            {
                result = GetLocalSlot((Location)2);
                var prologStatement = NewPlusStatement(Statement, (PlusOperator)17);
                ((IBaseStatement)prologStatement).SetOperand(0, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)(object)result);
            }
            return result;
        }
    }
}
