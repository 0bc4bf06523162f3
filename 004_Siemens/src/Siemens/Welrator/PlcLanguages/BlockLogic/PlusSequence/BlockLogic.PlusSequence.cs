/*
 * Translates several AWL statement forms into plus statements: conditional, unconditional and
 * DB-indirect calls, the LAR/RB and SB/CLR pairs, and the open and load forms that set the DB/DI
 * register. Each S method may add a break instruction and then emits statements through
 * NewPlusStatement, AddStmt or the fluent builder. It returns a Sequence made from a handler
 * method on success, or null on failure. The call handlers run CreateCallProlog,
 * CreateCallStatement and CreateCallEpilog in that order, because the negated RLO ident from the
 * prolog is needed by the epilog. When m_EnableTCS is set, several handlers build a SINITMD marker
 * first and then link it to the real statement by UId and operand index.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.UserDefinedTypes;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Functors;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;

using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;

using Siemens.Welrator.Lang.Platform.DOLExternal.IPlatform;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.CrossDLL;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.CrossDLL.Block;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.CrossDLL.Expand;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence;

using Siemens.Welrator.Lang.MC7plus.DOLExternal;
using Siemens.Welrator.Lang.MC7plus.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Util;
using PlusOperator = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        #region privat

        /// <summary>
        /// generic call epilog with boolean call; There are two paths that need to merge;
        /// </summary>
        /// <param name="Statement">The Statement.</param>
        /// <param name="negRLO">The cached negated RLO.</param>
        /// <returns>Statement.</returns>
        private IPlusStatement CreateCallEpilog(IAwlStatement Statement, INativeIdent negRLO)
        {
            // Both global slots must exist; if either lookup returns null, the method returns null
            // and every caller turns that into a failed Sequence.
            INativeIdent RLO = GetGlobalSlot(Location.GLOBAL_V, 4);
            INativeIdent STATUS = GetGlobalSlot(Location.GLOBAL_V, 8);
            // This check comes before any statement is created, so a missing slot adds no epilog
            // statements.
            if (RLO == null || STATUS == null)
            {
                return null;
            }

            // One SAV is created for both paths, and only its destination differs. For CALL_A it
            // goes to a temporary, and otherwise straight into STATUS.
            IPlusStatement SAVE = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SAV);
            IPlusStatement SETRLOv;
            // CALL_A emits a conditional call, so the status has to be merged from the path where
            // the call ran and the path where it did not.
            if (Statement.Operation == AwlOperator.CALL_A)
            {
                // The temporary local slot holds the saved status until the conditional ORs below
                // have combined it into STATUS and negRLO.
                INativeIdent TMP = GetLocalSlot(Location.GLOBAL_V);

                // STORE STATUS TEMP
                ((IBaseStatement)SAVE).SetOperand(0, 0, (IIdent)TMP);

                // EQ on negRLO, the ident cached by CreateCallProlog, comes before the two
                // conditional ORs. Its operand gets the next debug UId of the AWL statement.
                IPlusStatement EQRLO = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.EQ);
                ((IBaseStatement)EQRLO).SetOperand(0, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)negRLO);

                // This first conditional OW writes into STATUS together with the saved temporary,
                // and it is flagged Cond like the CALL_A call itself.
                IPlusStatement LOADRLO = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.OW);
                LOADRLO.Cond = true;
                ((IBaseStatement)LOADRLO).SetOperand(0, 0, (IIdent)STATUS);
                ((IBaseStatement)LOADRLO).SetOperand(1, 0, (IIdent)TMP);

                IPlusStatement ORRLO = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.OW);
                ORRLO.Cond = true;
                ((IBaseStatement)ORRLO).SetOperand(0, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)negRLO);
                ((IBaseStatement)ORRLO).SetOperand(1, 0, (IIdent)TMP);

                // A final EQ on negRLO closes the merge. The locals EQRLO, LOADRLO, ORRLO and
                // RESTORE are only used here to set operands, in the order they are created.
                IPlusStatement RESTORE = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.EQ);
                ((IBaseStatement)RESTORE).SetOperand(0, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)negRLO);
            }
            else
            {
                ((IBaseStatement)SAVE).SetOperand(0, 0, (IIdent)STATUS);
            }

            // On both paths the epilog ends by setting the RLO from the RLO slot. This SETRLO
            // statement is the value returned to the caller.
            SETRLOv = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SETRLO);
            ((IBaseStatement)SETRLOv).SetOperand(0, 0, (IIdent)RLO);

            // Runs after SETRLO so that it acts once the last epilog statement exists.
            SetRloFromNewTcs();

            // Callers only compare the result with null, so any non-null statement means the
            // epilog was built.
            return SETRLOv;
        }

        /// <summary>
        /// creates the epilog that is generically needed for call statements: save the status and restore the rlo value;
        /// </summary>
        /// <param name="Statement">current statement.</param>
        private void CreateCallEpilog(IAwlStatement Statement)
        {
            // The same slot lookups as the two-argument overload, but a missing slot ends the
            // method silently because there is no return value.
            INativeIdent RLO = GetGlobalSlot(Location.GLOBAL_V, 4);
            INativeIdent STATUS = GetGlobalSlot(Location.GLOBAL_V, 8);
            if (RLO == null || STATUS == null)
            {
                return;
            }

            // The unconditional form saves the status directly into STATUS with no temporary and
            // no merge, matching the non-CALL_A branch of the other overload.
            IPlusStatement lsave = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SAV);
            ((IBaseStatement)lsave).SetOperand(0, 0, (IIdent)STATUS);

            IPlusStatement lsetrlo = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SETRLO);
            ((IBaseStatement)lsetrlo).SetOperand(0, 0, (IIdent)RLO);

            SetRloFromNewTcs();
        }

        /// <summary>
        /// Creates the call statement.
        /// </summary>
        /// <param name="Statement">The call statement.</param>
        /// <returns>IPlusStatement.</returns>
        private IPlusStatement CreateCallStatement(IAwlStatement Statement, bool isDBIndirect, IPlusStatement tcsStatement)
        {
            IPlusStatement s;
            // The operator is taken from the AWL statement itself, and the checks below compare
            // s.Operation with DCAL.
            s = NewPlusStatement(Statement);

            // operandindex only marks whether a supported call form was found. It stays -1 for any
            // operation other than CALL_A, CALL_AX or CALL_U.
            int operandindex = -1;
            // opStatDelta is the plus operand index that receives the call target, and it is also
            // passed as the link index for the TCS marker. For example, CALL_AX with a non-DCAL
            // operator gives 0, DCAL gives 1, and CALL_U gives 2.
            int opStatDelta = 0;
            // add the operands
            if (Statement.Operation == AwlOperator.CALL_A 
                || Statement.Operation == AwlOperator.CALL_AX)
            {
                // For DCAL the target moves one operand to the right, so operand 0 is left for
                // whatever DCAL puts there.
                if (s.Operation == Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.DCAL)
                {
                    opStatDelta = 1;
                }
                // the call is conditional for call_a.
                if (Statement.Operation == AwlOperator.CALL_A)
                {
                    s.Cond = true;
                }

                // add the target operand (FB|FC|SFB|SFC)
                if (isDBIndirect == true)
                {
                    // In the DB-indirect form, the target operand at opStatDelta is filled by
                    // INDIRECT_BLOCK_POINTER_DB_DI_OFFSET rather than copied from the AWL operand.
                    INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(opStatDelta, s, Statement);
                }
                else
                {
                    // The direct target is copied from AWL operand 0 with a fresh debug UId
                    // derived from that operand's UId.
                    var blockOperand = Statement.Operands[0];
                    ((IBaseStatement)s).SetOperand(opStatDelta, GetNextDebugInfoUid(blockOperand.UId), blockOperand.Operand);
                }

                // From here on, AWL operand 1 is read as the optional DB number.
                operandindex = 1;
            }
            else if (Statement.Operation == AwlOperator.CALL_U)
            {
                // For CALL_U, AWL operand 0 goes to plus operand 1, and the TCS link index becomes
                // 2.
                var opDi = Statement.Operands[0];
                ((IBaseStatement)s).SetOperand(1, GetNextDebugInfoUid(opDi.UId), opDi.Operand);
                opStatDelta = 2;
                operandindex = 2;
            }

            // Unsupported operations return null after s has already been created by
            // NewPlusStatement.
            if (operandindex == -1)
                return null;

            // add the dbnumber operand (only when dbnumber is defined)
            if (Statement.Operands[1] != null)
            {
                // Operands must have at least two entries, with an absent DB number given as null.
                // When present, it always goes to plus operand 2 whatever the call form.
                var operandRef = Statement.Operands[1];
                ((IBaseStatement)s).SetOperand(2, GetNextDebugInfoUid(operandRef.UId), operandRef.Operand);
            }

            // The marker is only linked when TCS is enabled and the caller built one. S171 and
            // S172 build it only for interface, simple or native-indirect targets, and S173 also
            // drops it when the indirect pointer fails.
            if (m_EnableTCS && tcsStatement != null)
            {
                IDebugValue debugValue = this.DebugInfo.CreateDebugValue(tcsStatement);
                DisplayValue(Statement, OPERAND_INFO, debugValue, GetOperandTypeFromDebugValue(debugValue));

                // Links the marker to the call by UId at operand opStatDelta, so for DCAL the
                // marker reads the target at operand 1.
                tcsStatement.SetRealStatement(((IBaseStatement)s).UId, opStatDelta);
                tcsStatement.SetKeepAlive(0);
            }
            return s;
        }
        #endregion

        #region S171

        /// <summary>
        /// Handles a direct call. The prolog, the call and the epilog are emitted in that order,
        /// and failure is reported only from the epilog.
        /// </summary>
        private Sequence S171(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled == true)
            {
                AddBreakInstruction(Statement);
            }

            // negRLO must be obtained before the call is emitted, because the CALL_A merge in the
            // epilog uses it.
            INativeIdent negRLO = CreateCallProlog(Statement);

            // tcs marker statements: add to what we create
            IPlusStatement tcsStatement = null;

            // add tcs statement for call_a or call_ax
            if (m_EnableTCS && (AwlOperator.CALL_A == Statement.Operation || AwlOperator.CALL_AX == Statement.Operation))
            {
                // Only these three ident kinds get a TCS marker; for any other target operand the
                // call is emitted without one.
                if ((Statement.Operands[0].Operand is IInterfaceAccess)
                    || (Statement.Operands[0].Operand is ISimpleAccess)
                    || (Statement.Operands[0].Operand is INativeIndirect))
                {
                    // The marker is a SINITMD of type POINTER whose operand 0 is the call target,
                    // built before the call so that CreateCallStatement can link it.
                    tcsStatement = ((TypeOperand)Fluent(PlusOperator.SINITMD)).TYP(TypeClass.POINTER).OPT(Statement.Operands[0].Operand, 0).Statement;
                }
            }

            // create the statement
            IPlusStatement IPlusStatement = CreateCallStatement(Statement, false, tcsStatement);

            // Create Epilog:
            IPlusStatement SETRLO_v = CreateCallEpilog(Statement, negRLO);
            // The result of CreateCallStatement is not checked here, so only a missing RLO or
            // STATUS slot makes this handler return null.
            if (SETRLO_v == null)
                return null;

            // The returned Sequence is built from this handler.
            return new Sequence(S171);
        }
        #endregion

        #region S172

        /// <summary>
        /// Like S171, but after the call is built the type of plus operand 0 is narrowed according
        /// to the statement's operand range.
        /// </summary>
        private Sequence S172(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            INativeIdent negRLO = CreateCallProlog(Statement);

            // tcs marker statements: add to what we create
            IPlusStatement tcsStatement = null;
            // The marker rules match S171: only CALL_A or CALL_AX with an interface, simple or
            // native-indirect target.
            if (m_EnableTCS && (AwlOperator.CALL_A == Statement.Operation || AwlOperator.CALL_AX == Statement.Operation))
            {
                if ((Statement.Operands[0].Operand is IInterfaceAccess)
                    || (Statement.Operands[0].Operand is ISimpleAccess)
                    || (Statement.Operands[0].Operand is INativeIndirect))
                {
                    tcsStatement = ((TypeOperand)Fluent(PlusOperator.SINITMD)).TYP(TypeClass.POINTER).OPT(Statement.Operands[0].Operand, 0).Statement;
                }
            }

            // Types is read from the result without a null check, so this handler relies on
            // CreateCallStatement returning a statement.
            IPlusStatement IPlusStatement = CreateCallStatement(Statement, false, tcsStatement);

            // The retyping only happens when the statement carries a Types array; without one, any
            // range passes.
            if (IPlusStatement.Types != null)
            {
                //change the type of the first operand to int, dint, real, word, dword:
                if (Statement.Range == OperandRange.V23L)
                {
                    IPlusStatement.Types[0] = TypeClass.INT;
                }
                else if (Statement.Range == OperandRange.V32L)
                {
                    IPlusStatement.Types[0] = TypeClass.DINT;
                }
                else if (Statement.Range == OperandRange.V23R)
                {
                    IPlusStatement.Types[0] = TypeClass.WORD;
                }
                else if (Statement.Range == OperandRange.V33R)
                {
                    IPlusStatement.Types[0] = TypeClass.DWORD;
                }
                else if (Statement.Range == OperandRange.V50)
                {
                    IPlusStatement.Types[0] = TypeClass.REAL;
                }
                else
                {
                    // A range outside the five listed makes the handler fail before the epilog is
                    // emitted, although the prolog and call statements have already been created.
                    return null;
                }
            }

            // Only the null check of the epilog result matters here, and the SETRLO statement it
            // returns is discarded.
            if (CreateCallEpilog(Statement, negRLO) == null)
                return null;

            return new Sequence(S172);

        }
        #endregion

        #region S173

        /// <summary>
        /// The DB-indirect variant of S172: the call target comes from
        /// INDIRECT_BLOCK_POINTER_DB_DI_OFFSET, and the marker is built the same indirect way.
        /// </summary>
        private Sequence S173(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled == true)
            {
                AddBreakInstruction(Statement);
            }

            INativeIdent negRLO = CreateCallProlog(Statement);

            // tcs marker statements: add to what we create
            IPlusStatement tcsStatement = null;
            if (m_EnableTCS && (AwlOperator.CALL_A == Statement.Operation || AwlOperator.CALL_AX == Statement.Operation))
            {
                if ((Statement.Operands[0].Operand is IInterfaceAccess)
                    || (Statement.Operands[0].Operand is ISimpleAccess)
                    || (Statement.Operands[0].Operand is INativeIndirect))
                {
                    // Unlike S171 and S172, no operand is added through OPT. Operand 0 of the
                    // marker is filled by the indirect helper on the next line.
                    tcsStatement = ((TypeOperand)Fluent(PlusOperator.SINITMD)).TYP(TypeClass.POINTER).Statement;
                    // If the helper returns null, the marker is dropped and the call is emitted
                    // without TCS rather than failing the whole statement.
                    INativeIndirect block = INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(0, tcsStatement, Statement);
                    if (block == null)
                    {
                        tcsStatement = null;
                    }
                }
            }

            // Passing true makes CreateCallStatement fill the target through the same indirect
            // helper instead of copying AWL operand 0.
            IPlusStatement IPlusStatement = CreateCallStatement(Statement, true, tcsStatement);

            if (IPlusStatement.Types != null)
            {
                //change the type of the first operand to int, dint, real, word, dword:
                if (Statement.Range == OperandRange.V23L)
                {
                    IPlusStatement.Types[0] = TypeClass.INT;
                }
                else if (Statement.Range == OperandRange.V32L)
                {
                    IPlusStatement.Types[0] = TypeClass.DINT;
                }
                else if (Statement.Range == OperandRange.V23R)
                {
                    IPlusStatement.Types[0] = TypeClass.WORD;
                }
                else if (Statement.Range == OperandRange.V33R)
                {
                    IPlusStatement.Types[0] = TypeClass.DWORD;
                }
                else if (Statement.Range == OperandRange.V50)
                {
                    IPlusStatement.Types[0] = TypeClass.REAL;
                }
                else
                {
                    return null;
                }
            }

            if (CreateCallEpilog(Statement, negRLO) == null)
                return null;

            // As in S172, an unknown range with a Types array returns null before the epilog, and
            // a missing slot returns null after it.
            return new Sequence(S173);
        }
        #endregion

        #region S174

        private Sequence S174(IAwlStatement Statement)
        {
            // Delegates entirely, so the returned Sequence is built from S172 and not from S174.
            return S172(Statement);
        }
        #endregion

        #region S175

        /// <summary>
        /// Emits a LAR reading the global slot requested with 8, followed by RBE in a global code
        /// block or RB otherwise, with no operands on either.
        /// </summary>
        private Sequence S175(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // There is no null check on this slot, so a missing slot is passed straight into the
            // LAR operand.
            INativeIdent RLO = GetGlobalSlot(Location.GLOBAL_V, 8);

            // The operand gets the next debug UId of the AWL statement itself, because there is no
            // separate AWL operand here.
            IPlusStatement IPlusStatement = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LAR);
            ((IBaseStatement)IPlusStatement).SetOperand(0, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)RLO);

            // RB
            if (m_CodeBlockIsGlobal)
            {
                // The statement returned for RBE or RB is not kept, because neither takes
                // operands.
                NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.RBE);
            }
            else
            {
                NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.RB);
            }

            // Called after the last statement, matching the order used in the call epilogs.
            SetRloFromNewTcs();

            return new Sequence(S175);
        }
        #endregion

        #region S176

        /// <summary>
        /// Emits a conditional SB or SBE on the slot requested with 8, followed by an unconditional
        /// CLR.
        /// </summary>
        private Sequence S176(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            INativeIdent RLO = GetGlobalSlot(Location.GLOBAL_V, 8);

            // SB (conditional)
            IPlusStatement SBJump;
            // Only the global variant sets a type, marking operand 0 of SBE as DBN; the SB
            // statement keeps whatever types NewPlusStatement gives it.
            if (m_CodeBlockIsGlobal)
            {
                ((SBJump = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SBE))).Types[0] = TypeClass.DBN;
            }
            else
            {
                SBJump = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SB);
            }

            // Both variants are flagged conditional before the slot operand is set, so the same
            // lines serve either branch.
            SBJump.Cond = true;
            ((IBaseStatement)SBJump).SetOperand(0, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), (IIdent)RLO);

            // CLR comes after the jump and has no operands.
            NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.CLR);

            SetRloFromNewTcs();

            return new Sequence(S176);
        }
        #endregion

        #region S177

        /// <summary>
        /// Handles the open and load forms that write the DB/DI register. Depending on the operand
        /// kind, it emits one of SAUBDB, S, a lone OD, or a POI optionally preceded by OD.
        /// </summary>
        private Sequence S177(IAwlStatement awlStatement)
        {
            // This rewrites the statement's own Range, so for B_DW every later use, including
            // GetDB_DI_Reg and the bit coding for POI, works with SBLOCK.
            if (awlStatement.Operation == AwlOperator.B_DW)
                awlStatement.Range = OperandRange.SBLOCK;

            IIdent operand = awlStatement.Operands[0].Operand;

            // interface access of FC and FB -> S178
            if (IdentInfo.IsParaStatAccess(operand as IInterfaceAccess) ||
                IdentFactoryExtensions.IsFCParaAccess(operand as IInterfaceAccess))
            {
                // Parameter accesses are dispatched before the breakpoint check because S178 adds
                // its own break instruction, and checking here first would add it twice.
                return S178(awlStatement);
            }

            // add the breakpoint command.
            if (awlStatement.BreakpointEnabled)
            {
                AddBreakInstruction(awlStatement);
            }

            IIdent dbIdent;

            // Only a named IAufDBBlock takes this path; an unnamed one falls through to the
            // IDBBlock and IGlobalAccess checks below.
            if (operand is IAufDBBlock && operand.Name.Length != 0)
            {
                // While the ident is still in process, being resolved or unresolved, its layout
                // cannot be read yet, so SAUBDB is emitted with the register and the ident itself.
                if ((operand.IdentState & (IdentStates.InProcess | IdentStates.InTryToResolve | IdentStates.Unresolved)) != 0)
                {
                    AddStmt(awlStatement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SAUBDB)
                        .Add(GetDB_DI_Reg(awlStatement.Range))
                        .Add(operand);
                }
                else
                {
                    // A resolved block emits an S statement that writes its classic area size in
                    // bytes as a UDINT constant, then the register, then a byte-wide InOut global
                    // access at offset 0 of the block's number.
                    var DBident = (IAufDBBlock)operand;
                    IBlockLayout layout = ((IMemberRoot)DBident.GetMemberDataView()).BlockMemoryLayout.Block;
                    // The size comes from the member data view's block memory layout and is
                    // converted to bytes by CalcSizeInBytes.
                    int siz = PlusExpandUtilities.CalcSizeInBytes(layout.ClassicAreaSize);

                    IConstant cst = GetConstant(TypeClass.UDINT, siz);
                    AddStmt(awlStatement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.S)
                        .Write(true)
                        .Add(cst)
                        .Add(GetDB_DI_Reg(awlStatement.Range))
                        .Add(((IBaseIdentFactory)m_IdentManager.IdentFactory).CreateGlobalAccess(DBident.Number, 0, OperandWidth.BYTE, ParameterArea.InOut));
                }

                // Both branches for a named IAufDBBlock end here without emitting POI.
                return new Sequence(S177);
            }
                
            if (operand is IDBBlock)
            {
                var DBident = operand as IDBBlock;
                // A plain DB block is given as a POINTER constant holding its number.
                dbIdent = GetConstant(TypeClass.POINTER, DBident.Number);
            }

            else if (operand is IGlobalAccess) // pointer to DB or parameter of typ pointer to DB
            {
                var DBgbOp = operand as IGlobalAccess;

                // A global access whose type is not BLOCK_DB emits only an OD with the P-range
                // register and ends, with no POI.
                if (DBgbOp.Type.TypeClass != TypeClass.BLOCK_DB)
                {
                    AddStmt(awlStatement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.OD)
                        .Add(GetDB_DI_Reg(OperandRange.P));

                    return new Sequence(S177);
                }

                // For B_DW the OD is emitted before the POI. The range was already changed to
                // SBLOCK, but this OD always uses the P register.
                if (awlStatement.Operation == AwlOperator.B_DW)
                {
                    AddStmt(awlStatement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.OD)
                        .Add(GetDB_DI_Reg(OperandRange.P));
                }

                // A BLOCK_DB global access is used as the POI source operand unchanged.
                dbIdent = operand;
            }
            else
            {
                // Any other operand kind cannot be handled and makes the handler fail.
                return null;
            }

            // -1 stands for NONE and is written unchanged as the CONST operand; any other range is
            // turned into its bit coding by AreaToBitCoding.
            int range1 = -1;
            if (awlStatement.Range != OperandRange.NONE)
            {
                range1 = PlusExpandUtilities.AreaToBitCoding(awlStatement.Range);
            }
            // POI operands are, in order: the register for the statement's range, the DB ident,
            // the range coding and a UINT 0.
            AddStmt(awlStatement, PlusOperator.POI)
                .Add(GetDB_DI_Reg(awlStatement.Range))
                .Add(dbIdent)
                .Add(GetConstant(TypeClass.CONST, range1))
                .Add(GetConstant(TypeClass.UINT, 0L));

            return new Sequence(S177);
        }
        #endregion

        #region S178

        /// <summary>
        /// direct block adressing load command
        /// </summary>
        /// <param name="Statement">the current statement.</param>
        private Sequence S178(IAwlStatement Statement)
        {
            // This breakpoint check also covers statements that S177 forwards here, since S177
            // skips its own check for them.
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // receive debug info
            IDebugValue debugValue = this.DebugInfo.Read(Statement.Operands[0].Operand, TypeClass.POINTER);

            IPlusStatement s = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.POI);

            // SBLOCK is set only while the register node is built, and then Range is set to P
            // instead of being restored.
            if (Statement.Operation == AwlOperator.B_DW)
            {
                Statement.Range = OperandRange.SBLOCK;
            }
            // The register operand goes into plus operand 0. A null result is only checked after
            // all operands have been set.
            INativeIdent node = DIRECT_BLOCK_POINTER_DB_DI((int)0, s, Statement.Range);
            if (Statement.Operation == AwlOperator.B_DW)
            {
                // From here on a B_DW statement keeps Range P, so the bit coding below is that of
                // P and not of the original range.
                Statement.Range = OperandRange.P;
            }

            ((IBaseStatement)s).SetOperand(1, GetNextDebugInfoUid(((IBaseStatement)Statement).UId), Statement.Operands[0].Operand);

            // Uses the same -1-for-NONE rule as S177, applied to the range left by the lines
            // above.
            int range = -1;
            if (Statement.Range != OperandRange.NONE)
            {
                range = PlusExpandUtilities.AreaToBitCoding(Statement.Range);
            }

            // Operands 2 and 3 mirror S177's POI: the range coding as CONST and a UINT 0.
            IMMEDIATE_32((int)2, s, TypeClass.CONST, range);
            IMMEDIATE_32((int)3, s, TypeClass.UINT, 0);

            // A missing register node fails the handler after the POI and its operands already
            // exist.
            if (node == null)
            {
                return null;
            }

            // write debug info
            DisplayValue(Statement, OPERAND_INFO, debugValue, TypeClass.UDINT);
            // The debug value read before the POI is linked to operand 1 with
            // KeepReadOperandAlive, so the displayed value follows the POI's source operand.
            SetRealStatement(debugValue, s, 1, RealStatementLinkMode.KeepReadOperandAlive);

            return new Sequence(S178);
        }
        #endregion

        #region S178_1

        /// <summary>
        /// Loads a block pointer into the DB/DI register with POI, or with LAR1 when the operand is
        /// neither a simple nor a field access. Statement.Range is kept intact for the caller.
        /// </summary>
        private Sequence S1781(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }


            IPlusStatement tcsStatement = null;
            // Unlike the call handlers, the marker is built for every operand kind whenever TCS is
            // enabled.
            if (m_EnableTCS)
            {
                tcsStatement = ((TypeOperand)Fluent(PlusOperator.SINITMD)).TYP(TypeClass.POINTER).OPT(Statement.Operands[0].Operand, 0).Statement;
            }

            IPlusStatement s;
            IOperand dboper = Statement.Operands[0].Operand as IOperand;
            // dboper is an as-cast, so an operand that is not an IOperand is passed as null to
            // both checks and, unless IsFieldAccess accepts null, gets LAR1.
            if ((dboper is ISimpleAccess) || PlusExpandUtilities.IsFieldAccess(dboper))
            {
                s = NewPlusStatement(Statement, PlusOperator.POI);
            }
            else
            {
                s = NewPlusStatement(Statement, PlusOperator.LAR1);
            }

            // The original range is saved because only the register selection needs SBLOCK or P;
            // unlike S178, it is restored right after.
            OperandRange prevRange = Statement.Range;
            if (Statement.Operation == AwlOperator.B_DW)
            {
                Statement.Range = OperandRange.SBLOCK;
            }
            else
            {
                Statement.Range = OperandRange.P;
            }
            // For example, B_DW builds the register node with SBLOCK, and every other operation
            // with P.
            INativeIdent node = DIRECT_BLOCK_POINTER_DB_DI((int)0, s, Statement.Range);
            // Restored before anything else reads the range, so the caller sees the statement
            // unchanged.
            Statement.Range = prevRange;

            ((IBaseStatement)s).SetOperand(1, 0, Statement.Operands[0].Operand);

            // Only POI takes the two extra operands, and the range coding is always that of P,
            // whatever the statement's range was.
            if (s.Operation == PlusOperator.POI)
            {
                ((IBaseStatement)s).SetOperand(2, 0, (IIdent)GetConstant(TypeClass.CONST, PlusExpandUtilities.AreaToBitCoding(OperandRange.P)));
                ((IBaseStatement)s).SetOperand(3, 0, (IIdent)GetConstant(TypeClass.UINT, 0L));
            }


            // As in S178, a missing register node is detected only after the statement and its
            // operands are built.
            if (node == null)
            {
                return null;
            }

            // The null check above ensures that the marker is linked only to a complete statement.
            if (m_EnableTCS)
            {
                IDebugValue debugValue = this.DebugInfo.CreateDebugValue(tcsStatement);
                DisplayValue(Statement, OPERAND_INFO, debugValue, TypeClass.UDINT);

                // The marker is tied to operand 1, the loaded pointer, for both POI and LAR1.
                tcsStatement.SetRealStatement(((IBaseStatement)s).UId, 1);
                tcsStatement.SetKeepAlive(0);
            }

            return new Sequence(S1781);
        }
        #endregion
    }
}
