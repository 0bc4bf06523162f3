/*
 * Part of PlusSequence that builds plus statement sequences for individual source statements and
 * registers their debug information. Each sequence method follows the same steps. It optionally
 * adds a break instruction, gathers operand idents, and emits plus statements in a fixed order. It
 * then reads debug values, sets the RLO debug value and fills the RLO, operand and extra display
 * columns. A sequence method returns a Sequence delegate. PlusStmt is a fluent helper that fills
 * operands positionally. The DebugValueExtensions class at the end unwraps DebugValueWithTcs
 * decorators.
 */
using Siemens.Welrator.Lang.MC7plus.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    using System;
    using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Impl;
    
    using Siemens.Automation.XRefBackendProxyIec.Interfaces.IO;
    using Siemens.Welrator.Components;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.BlockLogic.Sweepdata.Compiler;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenerationData.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.PlugIns.Api;
    using Siemens.Welrator.Lang.PlugIns.Api.StatementInfo;
    using Siemens.Welrator.Lang.PlugIns.Types;
    using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.HWAccess;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;

    /// <summary>
    /// Instruction layout.
    /// </summary>
    internal partial class PlusSequence
    {
        /// <summary>
        /// DebugValueWithTcs.LinkToRealStatement uses this enum. KeepReadOperandAlive keeps operand
        /// 0 of the pseudo statement alive; the other mode keeps the given operand of the real
        /// statement alive.
        /// </summary>
        internal enum RealStatementLinkMode
        {
            /// <summary>
            /// Works only if the real statement is the successor statement.
            /// </summary>
            KeepReadOperandAlive,

            /// <summary>
            /// Works also if the real statement is not the successor statement.
            /// </summary>
            KeepRealStatementOperandAlive
        }

        public enum DebugInfoColumn
        {
            RLO_INFO,
            OPERAND_INFO,
            EXTRA_INFO
        }

        #region Members

        /// <summary>
        /// Number of all operators
        /// </summary>
        private static UInt32   OperatorsSize             = 260;

        /// <summary>
        /// Number of all ranges
        /// </summary>
        private static UInt32   RangesSize                = 57;

        /// <summary>
        /// Number of all accesses
        /// </summary>
        private static UInt32	AccessesSize              = 16;

        /// <summary>
        /// Number of all scopes
        /// </summary>
        private static UInt32	ScopesSize                = 11;

        /// <summary>
        /// Number of all memory access widths
        /// </summary>
        private static UInt32	WidthsSize                = 9;

        /// <summary>
        /// Number of all conditions
        /// </summary>
        private static UInt32	ConditionsSize            = 25;

        #endregion
        
        #region Plus statement sequence
        
        /// <summary>
        /// Wrapper class for building individual plus statements which is returned
        /// by the given utility methods to allow for fluent interface.
        /// </summary>
        private sealed class PlusStmt
        {
            #region Constructors

            /// <summary>
            /// The operand position starts at 0 and advances with each Add.
            /// </summary>
            public PlusStmt(IPlusStatement stmt, Func<int> uidProvider)
            {
                if (stmt == null)
                {
                    throw new ArgumentNullException("stmt");
                }
                if (uidProvider == null)
                {
                    throw new ArgumentNullException("uidProvider");
                }

                m_Stmt = stmt;
                m_UidProvider = uidProvider;
                m_OpndPos = 0;
            }

            #endregion
        
            #region Methods

            /// <summary>
            /// Returns this so calls can be chained.
            /// </summary>
            public PlusStmt Write(bool value = true)
            {
                m_Stmt.Write = value;

                return this;
            }

            /// <summary>
            /// Each call fills the next operand position with a fresh uid from the provider. For
            /// example, three Add calls fill positions 0, 1 and 2 and call the provider three
            /// times.
            /// </summary>
            public PlusStmt Add(IIdent opnd)
            {
                m_Stmt.SetOperand(m_OpndPos, m_UidProvider(), opnd);
                m_OpndPos++;

                return this;
            }

            #endregion

            #region Fields

            private readonly IPlusStatement m_Stmt;
            private readonly Func<int> m_UidProvider;
            /// <summary>
            /// Never reset, so one PlusStmt instance builds the operands of one statement only.
            /// </summary>
            private int m_OpndPos;

            #endregion
        }

        #endregion
        
        #region Sequences

        /// <summary>
        /// The delegate returns its own type, so a sequence method can hand back the handler for
        /// the next statement; both methods shown return themselves.
        /// </summary>
        public delegate PlusSequence.Sequence Sequence(IAwlStatement Statement);

        private PlusSequence.Sequence S222(IAwlStatement Statement)
        {
            // The break instruction is emitted before any plus statement of this source statement.
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            IPlusStatement stmt;

            // label 23: steady state optimized statement
            INativeIdent acc_rlo = this.GetLocalSlot(Location.FX_STACK); // _XL5;
            INativeIdent offset = LOCAL_SLOT32_AR_OFFSET(Statement); // _Q3;
            // Yields null if operand 0 is not a constant, and that null is then set as operand 2
            // below.
            IConstant c_dl_rst = Statement.Operands[0].Operand as IConstant;
            
            // label 24: default statements
            INativeIndirect pt = INDIRECT_PTR_SLOT_OFFSET(GetDB_DI_Reg(Statement.Range), acc_rlo); // (P#DBm).DBX[(SL5):(_Q3):dl_rst]
            
            INativeIdent range = LOCAL_SLOT8_AR_RANGE(Statement); // () RANGE=(AR2+1:8):rtg

            // Pop: POP_RLO_OFFSET_CONST y
            stmt = this.NewPlusStatement(Statement, PlusOperator.POP_RLO_OFFSET_CONST); // POP_RLO_OFFSET_CONST y
            stmt.Types[0] = TypeClass.S7_UINT32; // dd
            // These operands get uid 0; only the READ_RLO operand below receives a debug info uid.
            stmt.SetOperand(0, 0, acc_rlo); // (SL5):(SL5):dp
            stmt.SetOperand(1, 0, offset); // (_Q3):(SL5):dl
            stmt.SetOperand(2, 0, c_dl_rst);
            
            stmt = this.NewPlusStatement(Statement, PlusOperator.READ_RLO);
            // The debug uid is taken from the source statement's UId, tying the read to that
            // statement's debug info.
            stmt.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), pt);
            // The three reads run after READ_RLO has been created, in the order status as BOOL,
            // acc_rlo as DWORD, and range as BYTE.
            var stDebugInfo = this.DebugInfo.Read(pt,TypeClass.BOOL);
            
            var acc1DebugInfo = this.DebugInfo.Read(acc_rlo, TypeClass.DWORD);
            
            var rangeDebugInfo = this.DebugInfo.Read(range, TypeClass.BYTE);
            
            // The RLO value is set before DisplayRlo, which shows it in the RLO column.
            this.RloDebugValue = CalcST(stDebugInfo);
            this.DisplayRlo(Statement, this.RLO_INFO);
            this.DisplayValue(Statement, this.OPERAND_INFO, stDebugInfo, TypeClass.BOOL);
            // The extra column shows the address, built from the range read and the acc_rlo read
            // together.
            this.DisplayAddress(Statement, this.EXTRA_INFO, rangeDebugInfo, acc1DebugInfo);
            
            return new PlusSequence.Sequence(this.S222);
        }

        /// <summary>
        /// Same as S222, except that it first emits PPLUS_SINGLE_SHOT_DETECT_IN_ML and bases the
        /// indirect pointer on the local pointer rather than on the register chosen from
        /// Statement.Range.
        /// </summary>
        private PlusSequence.Sequence S223(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                this.AddBreakInstruction(Statement);
            }

            IPlusStatement stmt;

            // label 23: steady state optimized statement
            INativeIdent dword1 = this.GetLocalPtr(); // (AR<n>+0).PTR
            INativeIdent range = LOCAL_SLOT8_AR_RANGE(Statement); // RTG=(AR2+1:8):rtg
            IConstant rtg_blk = this.GetConstant(TypeClass.WCHAR, 0); // constant rtg=0
            INativeIdent pid2_reg = this.GetDB_REG(); // -> AR_DB_REGISTER [id] p2id=<db_reg>
            INativeIdent pid_reg = this.GetDI_REG(); // -> DB_REGISTER [id] pid=<di_reg>
            
            // label 24: default statements
            INativeIdent acc_rlo = this.GetLocalSlot(Location.FX_STACK); // _XL5;
            INativeIdent offset = LOCAL_SLOT32_AR_OFFSET(Statement); // _Q3;
            IConstant c_dl_rst = Statement.Operands[0].Operand as IConstant;
            // The pointer is built from dword1, the same ident that the first statement receives
            // as operand 0.
            INativeIndirect pt = INDIRECT_PTR_SLOT_OFFSET(dword1, acc_rlo); // (P#DBm).DBX[(SL5):(_Q3):dl_rst]

            // Pop: PPLUS_SINGLE_SHOT_DETECT_IN_ML r2, r1, rtg, p2id, pid
            stmt = this.NewPlusStatement(Statement, PlusOperator.PPLUS_SINGLE_SHOT_DETECT_IN_ML); // PPLUS_SINGLE_SHOT_DETECT_IN_ML r2, r1, rtg, p2id, pid
            // Five operands at fixed positions 0 to 4, in the order the statement's comment lists
            // them.
            stmt.SetOperand(0, 0, dword1); // (PT):(SL5):ptr
            stmt.SetOperand(1, 0, range); // RTG=(AR2+1:8):rtg
            stmt.SetOperand(2, 0, rtg_blk); // constant rtg=0
            stmt.SetOperand(3, 0, pid2_reg); // -> AR_DB_REGISTER [id] p2id=<db_reg>
            stmt.SetOperand(4, 0, pid_reg); // -> DB_REGISTER [id] pid=<di_reg>

            // Pop: POP_RLO_OFFSET_CONST y
            stmt = this.NewPlusStatement(Statement, PlusOperator.POP_RLO_OFFSET_CONST); // POP_RLO_OFFSET_CONST y
            stmt.Types[0] = TypeClass.S7_UINT32; // dd
            stmt.SetOperand(0, 0, acc_rlo); // (SL5):(SL5):dp
            stmt.SetOperand(1, 0, offset); // (_Q3):(SL5):dl
            stmt.SetOperand(2, 0, c_dl_rst);

            stmt = this.NewPlusStatement(Statement, PlusOperator.READ_RLO);
            // As in S222, only the READ_RLO operand gets a debug info uid; the operands of the two
            // statements before it use 0.
            stmt.SetOperand(0, this.GetNextDebugInfoUid(Statement.UId), pt);
            var stDebugInfo = this.DebugInfo.Read(pt,TypeClass.BOOL);
            
            var acc1DebugInfo = this.DebugInfo.Read(acc_rlo, TypeClass.DWORD);
            
            var rangeDebugInfo = this.DebugInfo.Read(range, TypeClass.BYTE);
            
            this.RloDebugValue = CalcST(stDebugInfo);
            this.DisplayRlo(Statement, this.RLO_INFO);
            this.DisplayValue(Statement, this.OPERAND_INFO, stDebugInfo, TypeClass.BOOL);
            this.DisplayAddress(Statement, this.EXTRA_INFO, rangeDebugInfo, acc1DebugInfo);

            return new PlusSequence.Sequence(this.S223);
        }

        #endregion
    }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo
{
    using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

    internal static class DebugValueExtensions
    {
        /// <summary>
        /// Unwraps one decorator level. A value that is not a DebugValueWithTcs, including null, is
        /// returned unchanged.
        /// </summary>
        public static IDebugValue GetDecorated(this IDebugValue debugValue)
        {
            var decorated = debugValue as DebugValueWithTcs;
            return decorated == null ? debugValue : decorated.Decorated;
        }
    }
}
