/*
 * Lowers single source statements that read bit operands, load memory operands or load constants
 * into plus statements, one handler per statement kind, each taking an IAwlStatement and returning
 * a Sequence. The memory handlers share one path: an interface parameter/static access inside an
 * FB goes to another handler; otherwise an optional break instruction is added, and the operand is
 * placed either as the global access itself or through INDIRECT_BLOCK_POINTER_DB_DI_OFFSET. Debug
 * values are read or built from that same source ident and linked back to the real statement by
 * its UId and operand index. S27, S44, S69 and S81 return a Sequence naming themselves only when
 * DIRECT_GLOBAL_SLOT32_ACCU yields an ident, and null otherwise. Many small handlers only forward
 * to another handler.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ConstValue;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLInternal.HwDescription;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.System;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.HwDescription;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        /// <summary>
        /// Builds a native indirect ident that takes its RefId from directPtr and its location,
        /// scope and number from slotOffset, tagged with ParentSpecificStatement.DB_Slot. It
        /// returns null for a null slotOffset, so callers can pass an absent slot straight through.
        /// </summary>
        private INativeIndirect INDIRECT_PTR_SLOT_OFFSET(INativeIdent directPtr, INativeIdent slotOffset)
        {
            if (slotOffset == null)
            {
                return null;
            }

            // The two false flags are passed unchanged, and slotOffset.Number is cast to int
            // before the factory call.
            INativeIndirect indirectSlotOffset = m_IdentManager.IdentFactory.CreateNativeIndirect(directPtr.RefId,
                                                                                                  slotOffset.Location,
                                                                                                  slotOffset.Scope,
                                                                                                  (int)slotOffset.Number,
                                                                                                  false,
                                                                                                  false,
                                                                                                  ParentSpecificStatement.DB_Slot);
            // Each ident this helper creates is added to IdentReleaseList before it is returned,
            // whether or not the caller keeps it.
            m_StlBlockInformation.IdentReleaseList.Add(indirectSlotOffset);
            return indirectSlotOffset;
        }

        #region Seq_0008

        /// <summary>
        /// Forwards to S4.
        /// </summary>
        private Sequence S5(IAwlStatement Statement)
        {
            return S4(Statement);
        }

        #endregion Seq_0008

        #region Seq_0069

        private Sequence S216(IAwlStatement Statement)
        {
            return S215(Statement);
        }

        #endregion Seq_0069

        #region Seq_0056

        private Sequence S192(IAwlStatement Statement)
        {
            return S191(Statement);
        }

        #endregion Seq_0056

        #region Seq_0063

        private Sequence S204(IAwlStatement Statement)
        {
            return S203(Statement);
        }

        #endregion Seq_0063

        /// <summary>
        /// Handles a bit operand whose plus statement gets no explicit operator. FB
        /// parameter/static accesses go to S2. With m_EnableTCS set, a Bool LOAD_MEM debug
        /// statement reads the same source, and its value feeds CalcRloByBitOperation.
        /// </summary>
        private Sequence S7(IAwlStatement Statement)
        {
            IInterfaceAccess iAc = Statement.Operands[0].Operand as IInterfaceAccess;
            // The redirect needs both conditions: an interface parameter/static access in a block
            // that is not an FB stays on the path below.
            if (IdentInfo.IsParaStatAccess(iAc) && m_CodeBlockIsFB)
            {
                return S2(Statement);
            }
            else
            {
                // The break instruction is added before any other plus statement for this source
                // statement, so it comes first in the emitted code.
                if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);

                IGlobalAccess globalAccess = Statement.Operands[0].Operand as IGlobalAccess;
                if (globalAccess != null)
                {
                    // Only a global operand gets this AS_DB_DI statement with the DB register, and
                    // it is emitted ahead of the statement that accesses the operand.
                    AddStmt(Statement, PlusOperator.AS_DB_DI).Add(GetDB_REG());
                }

                IPlusStatement stateTCS = null;

                if (m_EnableTCS)
                {
                    // The debug statement is created here, but its operand and its link to the
                    // real statement are set further down, once the source ident is known.
                    stateTCS = _(PlusOperator.LOAD_MEM)._(TypeClass.Bool).Statement;
                }

                IPlusStatement stmt = NewPlusStatement(Statement);
                IIdent srcIdent;

                if (globalAccess != null)
                {
                    // Operand 0 gets a debug info UID obtained through GetNextDebugInfoUid from
                    // the source statement's UId.
                    stmt.SetOperand(0, GetNextDebugInfoUid(Statement.UId), globalAccess);
                    srcIdent = globalAccess;
                }
                else
                {
                    // The helper is given operand index 0 and stmt, and its return value becomes
                    // the source ident for the debug statement.
                    srcIdent = INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(0, stmt, Statement);
                }

                if (m_EnableTCS)
                {
                    // The debug statement reads the same source ident as the real statement, with
                    // debug UID 0.
                    stateTCS.SetOperand(0, 0, srcIdent);
                    Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue opDebugVal = DebugInfo.CreateDebugValue(stateTCS);
                    DisplayValue(Statement, OPERAND_INFO, opDebugVal, TypeClass.Bool);

                    // Here the result is computed from the operand value by the statement's bit
                    // operation, while S218 uses CalcST instead.
                    RloDebugValue = CalcRloByBitOperation(Statement, opDebugVal);
                    DisplayRlo(Statement, RLO_INFO);

                    // Links the debug statement to operand 0 of stmt and keeps its own operand 0
                    // alive.
                    stateTCS.SetRealStatement(stmt.UId, 0);
                    stateTCS.SetKeepAlive(0);
                }

                return new Sequence(S7);
            }
        }

        /// <summary>
        /// Emits a conditional U_MEM statement whose operand 1 is the Bit constant 1. S189 takes FB
        /// parameter/static accesses.
        /// </summary>
        private Sequence S194(IAwlStatement Statement)
        {
            IInterfaceAccess iAc = Statement.Operands[0].Operand as IInterfaceAccess;
            if (IdentInfo.IsParaStatAccess(iAc) && m_CodeBlockIsFB)
            {
                return S189(Statement);
            }
            else
            {
                if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);

                IGlobalAccess globalAccess = Statement.Operands[0].Operand as IGlobalAccess;
                if (globalAccess != null)
                {
                    AddStmt(Statement, PlusOperator.AS_DB_DI).Add(GetDB_REG());
                }

                IPlusStatement stmt = NewPlusStatement(Statement, PlusOperator.U_MEM);
                // Cond is set to true on the U_MEM statement, as in S206.
                stmt.Cond = true;
                IIdent srcIdent;

                if (globalAccess != null)     // direct global access
                {
                    stmt.SetOperand(0, GetNextDebugInfoUid(Statement.UId), globalAccess);
                    srcIdent = globalAccess;
                }
                else
                {
                    srcIdent = INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(0, stmt, Statement);
                }

                // The U_MEM statements of S194 and S206 differ only in this constant (1 here, 0
                // there), but their debug handling differs as well.
                IConstant bitConst = GetConstant(TypeClass.Bit, 1);
                stmt.SetOperand(1, 0, bitConst);

                // The plain operand read is used as the result with no bit operation applied, and
                // that same value is linked to the real statement below.
                RloDebugValue = DebugInfo.Read(srcIdent, TypeClass.Bool);
                DisplayValue(Statement, OPERAND_INFO, RloDebugValue, TypeClass.Bool);
                DisplayRlo(Statement, RLO_INFO);

                SetRealStatement(RloDebugValue, stmt, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
                return new Sequence(S194);
            }
        }

        /// <summary>
        /// Emits an L_BIT_MEM statement for the bit operand. S213 takes FB parameter/static
        /// accesses. The shown result is CalcST of the operand read, not the read itself.
        /// </summary>
        private Sequence S218(IAwlStatement Statement)
        {
            IInterfaceAccess iAc = Statement.Operands[0].Operand as IInterfaceAccess;
            if (IdentInfo.IsParaStatAccess(iAc) && m_CodeBlockIsFB)
            {
                return S213(Statement);
            }
            else
            {
                if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);

                IGlobalAccess globalAccess = Statement.Operands[0].Operand as IGlobalAccess;
                if (globalAccess != null)     // direct global access
                {
                    AddStmt(Statement, PlusOperator.AS_DB_DI).Add(GetDB_REG());
                }

                IPlusStatement lwlStmt = NewPlusStatement(Statement, PlusOperator.L_BIT_MEM);
                IIdent srcIdent;

                if (globalAccess != null)     // direct global access
                {
                    lwlStmt.SetOperand(0, GetNextDebugInfoUid(Statement.UId), globalAccess);
                    srcIdent = globalAccess;
                }
                else
                {
                    srcIdent = INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(0, lwlStmt, Statement);
                }

                // The operand is read with DebugInfo.Read whether or not m_EnableTCS is set,
                // unlike S7, which builds a LOAD_MEM statement only when TCS is enabled.
                Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue opDebugVal = DebugInfo.Read(srcIdent, TypeClass.Bool);
                DisplayValue(Statement, OPERAND_INFO, opDebugVal, TypeClass.Bool);

                // RloDebugValue gets a value derived from the operand read, while the operand read
                // itself stays the value linked to lwlStmt below.
                RloDebugValue = CalcST(opDebugVal);
                DisplayRlo(Statement, RLO_INFO);
                SetRealStatement(opDebugVal, lwlStmt, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
                return new Sequence(S218);
            }
        }

        /// <summary>
        /// Like S194, but operand 1 is the Bit constant 0 and the result comes from
        /// CalcRloByBitOperation. S201 takes FB parameter/static accesses.
        /// </summary>
        private Sequence S206(IAwlStatement Statement)
        {
            IInterfaceAccess iAc = Statement.Operands[0].Operand as IInterfaceAccess;
            if (IdentInfo.IsParaStatAccess(iAc) && m_CodeBlockIsFB)
            {
                return S201(Statement);
            }
            else
            {
                if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);

                IGlobalAccess globalAccess = Statement.Operands[0].Operand as IGlobalAccess;
                if (globalAccess != null)     // direct global access
                {
                    AddStmt(Statement, PlusOperator.AS_DB_DI).Add(GetDB_REG());
                }

                IPlusStatement uStmt = NewPlusStatement(Statement, PlusOperator.U_MEM);
                uStmt.Cond = true;
                IIdent srcIdent;

                if (globalAccess != null)     // direct global access
                {
                    uStmt.SetOperand(0, GetNextDebugInfoUid(Statement.UId), globalAccess);
                    srcIdent = globalAccess;
                }
                else
                {
                    srcIdent = INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(0, uStmt, Statement);
                }

                IConstant bitConst = GetConstant(TypeClass.Bit, 0);
                uStmt.SetOperand(1, 0, bitConst);

                // Here the logic result is derived from the operand value by the bit operation of
                // this statement.
                Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue opDebugVal = DebugInfo.Read(srcIdent, TypeClass.Bool);
                DisplayValue(Statement, OPERAND_INFO, opDebugVal, TypeClass.Bool);

                // Example: this is the one place in S206 where the displayed result can differ
                // from the displayed operand value, because the bit operation of Statement is
                // applied to opDebugVal.
                RloDebugValue = CalcRloByBitOperation(Statement, opDebugVal);
                DisplayRlo(Statement, RLO_INFO);
                SetRealStatement(opDebugVal, uStmt, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
                return new Sequence(S206);
            }
        }

        #region Seq_0077

        /// <summary>
        /// Forwards to S9.
        /// </summary>
        private Sequence S10(IAwlStatement Statement)
        {
            return S9(Statement);
        }

        #endregion Seq_0077

        private Sequence S197(IAwlStatement Statement)
        {
            return S196(Statement);
        }

        private Sequence S209(IAwlStatement Statement)
        {
            return S208(Statement);
        }

        private Sequence S221(IAwlStatement Statement)
        {
            return S220(Statement);
        }

        /// <summary>
        /// Forwards to S2, the same handler S7 uses for FB parameter/static accesses.
        /// </summary>
        private Sequence S17(IAwlStatement Statement)
        {
            return S2(Statement);
        }

        /// <summary>
        /// Forwards to S189, the FB parameter/static path of S194.
        /// </summary>
        private Sequence S200(IAwlStatement Statement)
        {
            return S189(Statement);
        }

        /// <summary>
        /// Forwards to S201, the FB parameter/static path of S206.
        /// </summary>
        private Sequence S212(IAwlStatement Statement)
        {
            return S201(Statement);
        }

        /// <summary>
        /// Forwards to S213, the FB parameter/static path of S218.
        /// </summary>
        private Sequence S224(IAwlStatement Statement)
        {
            return S213(Statement);
        }

        #region Seq_0033

        private Sequence S25(IAwlStatement Statement)
        {
            return S24(Statement);
        }

        #endregion Seq_0033

        /// <summary>
        /// Load handler whose plus statement gets no explicit operator. Operand 0 is typed by the
        /// operand's basic type and operand 1 by DWord. S38 takes FB parameter/static accesses.
        /// Unlike the bit handlers, it emits no AS_DB_DI statement for a global operand.
        /// </summary>
        private Sequence S27(IAwlStatement Statement)
        {
            IInterfaceAccess iAc = Statement.Operands[0].Operand as IInterfaceAccess;
            if (IdentInfo.IsParaStatAccess(iAc) && m_CodeBlockIsFB)
            {
                return S38(Statement);
            }
            else
            {
                if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);
                IGlobalAccess globalAccess = Statement.Operands[0].Operand as IGlobalAccess;

                IPlusStatement lwlStmt = NewPlusStatement(Statement);
                // Types[0] follows the operand's type class through GetBasicType, while Types[1]
                // stays DWord whatever the operand type is.
                lwlStmt.Types[0] = PlusExpandUtilities.GetBasicType(Statement.Operands[0].Operand.AsIOperand().Type.TypeClass);
                lwlStmt.Types[1] = TypeClass.DWord;

                IIdent srcIdent;
                if (globalAccess != null)     // direct global access
                {
                    lwlStmt.SetOperand(0, GetNextDebugInfoUid(Statement.UId), globalAccess);
                    srcIdent = globalAccess;
                }
                else
                {
                    srcIdent = INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(0, lwlStmt, Statement);
                }

                // The source operand is placed first, then DIRECT_GLOBAL_SLOT32_ACCU is called on
                // the same statement. A null result makes the handler return null instead of a
                // Sequence.
                INativeIdent rightOperandSlot4 = DIRECT_GLOBAL_SLOT32_ACCU(1, lwlStmt, 1);
                bool isSlot4Added = rightOperandSlot4 != null;

                TypeClass tcv = Statement.Operands[0].Operand.AsIOperand().Type.TypeClass;
                TypeClass basicTCV = PlusExpandUtilities.GetBasicType(tcv);
                // The debug read uses GetBasicType of the type class, while DisplayValue receives
                // HWTypeToBaseType of the same type class.
                Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue opDebugVal = DebugInfo.Read(srcIdent, basicTCV);
                DisplayValue(Statement, OPERAND_INFO, opDebugVal, HWOperandTypeMapping.HWTypeToBaseType(tcv));
                // Unlike the bit handlers, this load handler computes no new result value before
                // DisplayRlo.
                DisplayRlo(Statement, RLO_INFO);
                SetRealStatement(opDebugVal, lwlStmt, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
                return isSlot4Added ? new Sequence(S27) : null;
            }
        }

        #region Seq_0037

        private Sequence S30(IAwlStatement Statement)
        {
            return S29(Statement);
        }

        #endregion Seq_0037

        /// <summary>
        /// Forwards to S22, where S27 sends FB parameter/static accesses.
        /// </summary>
        private Sequence S38(IAwlStatement Statement)
        {
            return S22(Statement);
        }

        private Sequence S42(IAwlStatement Statement)
        {
            return S41(Statement);
        }

        /// <summary>
        /// Same shape as S27, but with an explicit L_MEM operator and only Types[0] set. S55 takes
        /// FB parameter/static accesses.
        /// </summary>
        private Sequence S44(IAwlStatement Statement)
        {
            IInterfaceAccess iAc = Statement.Operands[0].Operand as IInterfaceAccess;
            if (IdentInfo.IsParaStatAccess(iAc) && m_CodeBlockIsFB)
            {
                return S55(Statement);
            }
            else
            {
                if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);
                IGlobalAccess globalAccess = Statement.Operands[0].Operand as IGlobalAccess;

                IPlusStatement stmt = NewPlusStatement(Statement, PlusOperator.L_MEM);
                stmt.Types[0] = PlusExpandUtilities.GetBasicType(Statement.Operands[0].Operand.AsIOperand().Type.TypeClass);
                IIdent srcIdent;

                if (globalAccess != null)     // direct global access
                {
                    stmt.SetOperand(0, GetNextDebugInfoUid(Statement.UId), globalAccess);
                    srcIdent = globalAccess;
                }
                else
                {
                    srcIdent = INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(0, stmt, Statement);
                }

                // As in S27, a null result from the slot call makes the handler return null
                // instead of itself.
                INativeIdent rightOperandSlot4 = DIRECT_GLOBAL_SLOT32_ACCU(1, stmt, 1);
                bool isSlot4Added = rightOperandSlot4 != null;

                TypeClass tcv = Statement.Operands[0].Operand.AsIOperand().Type.TypeClass;
                TypeClass basicTCV = PlusExpandUtilities.GetBasicType(tcv);
                Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue opDebugVal = DebugInfo.Read(srcIdent, basicTCV);
                DisplayValue(Statement, OPERAND_INFO, opDebugVal, HWOperandTypeMapping.HWTypeToBaseType(tcv));
                DisplayRlo(Statement, RLO_INFO);
                SetRealStatement(opDebugVal, stmt, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
                return isSlot4Added ? new Sequence(S44) : null;
            }
        }

        #region Seq_0036

        private Sequence S47(IAwlStatement Statement)
        {
            return S46(Statement);
        }

        #endregion Seq_0036

        #region Seq_0061

        /// <summary>
        /// Forwards to S39, where S44 sends FB parameter/static accesses.
        /// </summary>
        private Sequence S55(IAwlStatement Statement)
        {
            return S39(Statement);
        }

        #endregion Seq_0061

        #region Seq_0068

        private Sequence S60(IAwlStatement Statement)
        {
            return S59(Statement);
        }

        #endregion Seq_0068

        #region Seq_0088

        private Sequence S67(IAwlStatement Statement)
        {
            return S66(Statement);
        }

        #endregion Seq_0088

        /// <summary>
        /// Emits two statements. The first is an L_MEM DWord statement over ACCU 2 and ACCU 1. The
        /// second carries the memory operand at index 1, and its slot call decides the return
        /// value. S80 takes FB parameter/static accesses, and no AS_DB_DI statement is emitted
        /// here.
        /// </summary>
        private Sequence S69(IAwlStatement Statement)
        {
            IInterfaceAccess iAc = Statement.Operands[0].Operand as IInterfaceAccess;
            if (IdentInfo.IsParaStatAccess(iAc) && m_CodeBlockIsFB)
            {
                return S80(Statement);
            }
            else
            {
                if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);

                // ACCU 2 becomes operand 0 and ACCU 1 becomes operand 1 of the first statement, in
                // that order.
                INativeIdent slotR1 = GetACCU(2);
                INativeIdent slotR2 = GetACCU(1);

                IPlusStatement stmt = NewPlusStatement(Statement, PlusOperator.L_MEM);
                stmt.Types[0] = TypeClass.DWord;

                stmt.SetOperand(0, GetNextDebugInfoUid(Statement.UId), slotR1);
                stmt.SetOperand(1, GetNextDebugInfoUid(Statement.UId), slotR2);

                IGlobalAccess globalAccess = Statement.Operands[0].Operand as IGlobalAccess;
                IPlusStatement stateTCS = null;

                TypeClass tcv = Statement.Operands[0].Operand.AsIOperand().Type.TypeClass;
                TypeClass basicTCV = PlusExpandUtilities.GetBasicType(tcv);

                if (m_EnableTCS)
                {
                    // The debug statement is typed with the operand's basic type, not DWord, so
                    // the displayed value follows the operand's own type.
                    stateTCS = _(PlusOperator.LOAD_MEM)._(basicTCV).Statement;
                }

                IPlusStatement stmt_r = NewPlusStatement(Statement);
                stmt_r.Types[0] = TypeClass.DWord;
                stmt_r.Types[1] = basicTCV;

                // Here the slot call comes before the source operand is placed, the reverse of the
                // order in S27 and S44.
                INativeIdent globalSlot = DIRECT_GLOBAL_SLOT32_ACCU(0, stmt_r, 1);
                IIdent srcIdent;

                if (globalAccess != null)     // direct global access
                {
                    stmt_r.SetOperand(1, GetNextDebugInfoUid(Statement.UId), globalAccess);
                    srcIdent = globalAccess;
                }
                else
                {
                    // The indirect helper gets operand index 1, the same index the global access
                    // uses above.
                    srcIdent = INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(1, stmt_r, Statement);
                }

                bool isSlot4Added = globalSlot != null;

                if (m_EnableTCS)
                {
                    stateTCS.SetOperand(0, 0, srcIdent);
                    Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue opDebugVal = DebugInfo.CreateDebugValue(stateTCS);
                    DisplayValue(Statement, OPERAND_INFO, opDebugVal, HWOperandTypeMapping.HWTypeToBaseType(tcv));
                    DisplayRlo(Statement, RLO_INFO);

                    // The link goes to operand 1 of stmt_r, because that is where the memory
                    // operand sits.
                    stateTCS.SetRealStatement(stmt_r.UId, 1);
                    stateTCS.SetKeepAlive(0);
                }
                return isSlot4Added ? new Sequence(S69) : null;
            }
        }

        private Sequence S72(IAwlStatement Statement)
        {
            return S71(Statement);
        }

        /// <summary>
        /// Forwards to S64, where S69 sends FB parameter/static accesses.
        /// </summary>
        private Sequence S80(IAwlStatement Statement)
        {
            return S64(Statement);
        }

        /// <summary>
        /// Constant load. It emits the same ACCU 2/ACCU 1 L_MEM statement as S69, then an L_MEM
        /// DWord statement whose operand 1 is the constant. An 8- or 16-bit non-address constant is
        /// replaced by a DWord constant. It has no FB redirect.
        /// </summary>
        private Sequence S81(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled) AddBreakInstruction(Statement);

            INativeIdent slotR1 = GetACCU(2);
            INativeIdent slotR2 = GetACCU(1);

            IPlusStatement stmt = NewPlusStatement(Statement, PlusOperator.L_MEM);
            stmt.Types[0] = TypeClass.DWord;

            stmt.SetOperand(0, GetNextDebugInfoUid(Statement.UId), slotR1);
            stmt.SetOperand(1, GetNextDebugInfoUid(Statement.UId), slotR2);

            // constant and constValue start as the same object. constant may later be replaced by
            // a widened DWord constant, while constValue keeps the original for the debug type.
            IConstant constant = Statement.Operands[0].Operand as IConstant;

            IConstant constValue = constant;
            IPlusStatement stateTCS = null;
            IIdent srcIdent = null;

            TypeClass basicTCV = TypeClass.Unknown;

            if (m_EnableTCS)
            {
                // An LReal constant is treated as Real before it is mapped to its base type for
                // the debug statement, and any other type class is mapped as it is.
                TypeClass tcv = constValue.Type.TypeClass == TypeClass.LReal ? TypeClass.Real : constValue.Type.TypeClass;
                basicTCV = HWOperandTypeMapping.HWTypeToBaseType(tcv);
                srcIdent = Statement.Operands[0].Operand;
                // The debug statement takes the source operand as operand 0 when it is built, not
                // through a later SetOperand call.
                stateTCS = _(PlusOperator.LOAD_MEM)._(basicTCV)._(srcIdent, 0).Statement;
            }

            IPlusStatement stmt_r = NewPlusStatement(Statement, PlusOperator.L_MEM);
            stmt_r.Types[0] = TypeClass.DWord;

            INativeIdent globalSlot = DIRECT_GLOBAL_SLOT32_ACCU(0, stmt_r, 1);

            // Constant
            if (Statement.Operands[0].Operand is IAddress == false)
            {
                // Example: an 8-bit constant with DwordVal 0x1234 is masked to 0x34 and rebuilt as
                // a DWord constant. A 16-bit one keeps 0x1234. Any other width, such as 32, is
                // left unchanged.
                switch (constant.BitSize)
                {
                    case 8:
                    {
                        // The mask is written back into the original constant's ConstantValue
                        // before the DWord constant is built from it.
                        constant.ConstantValue.DwordVal &= 0xFF;
                        constant = GetConstant(TypeClass.DWord, constant.ConstantValue.DwordVal);
                        break;
                    }
                    case 16:
                    {
                        constant.ConstantValue.DwordVal &= 0xFFFF;
                        constant = GetConstant(TypeClass.DWord, constant.ConstantValue.DwordVal);
                        break;
                    }
                    default: break;
                }
            }

            // Operand 1 gets debug UID 0 and either the widened DWord constant or the original
            // one.
            stmt_r.SetOperand(1, 0, constant);

            // Debug Info
            if (m_EnableTCS)
            {
                // A string-typed constant is shown as an address constant. Any other constant
                // shows the debug statement's value typed with basicTCV.
                if (constant.Type.TypeClass == TypeClass.@string)
                {
                    DisplayAddressConstant(Statement, OPERAND_INFO, constant);
                }
                else
                {
                    Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue opDebugVal = DebugInfo.CreateDebugValue(stateTCS);
                    DisplayValue(Statement, OPERAND_INFO, opDebugVal, basicTCV);
                }
                DisplayRlo(Statement, RLO_INFO);

                // As in S69, the debug statement is linked to operand 1 of stmt_r, which holds the
                // constant.
                stateTCS.SetRealStatement(stmt_r.UId, 1);
                stateTCS.SetKeepAlive(0);
            }

            // The return depends only on the slot call made before the constant was placed.
            return globalSlot != null ? new Sequence(S81) : null;
        }

        /// <summary>
        /// Forwards to S84.
        /// </summary>
        private Sequence S85(IAwlStatement Statement)
        {
            return S84(Statement);
        }
    }
}
