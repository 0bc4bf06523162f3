/*
 * Translates single statements into PlusStatement code: opening a data block, either directly or
 * through its operand, opening and closing logic brackets, a nested OR, and a PCal call whose
 * target type selects one of two emit paths. Each handler takes the current IAwlStatement and
 * creates statements through NewPlusStatement and the fluent @_ chain. It returns itself on
 * success or null on failure, and CreateSequence hands that result straight back to its caller.
 * Bracket handlers share state in m_StlBlockInformation: S181 pushes a BracketStack entry holding
 * the PlusUId of the statement it created, S182 later searches the compiler's statements for that
 * UId and pops the entry, and S183 sets ORinProgress and clears NFL on the current entry.
 * LOAD_IMPLICIT mirror statements are built only under m_EnableTCS, while some handlers read and
 * display debug values unconditionally.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    using Siemens.Welrator.Lang.API.TypeSystem;
    using Siemens.Welrator.Lang.Block.CodeGenPlus;
    using Siemens.Welrator.Lang.BlockHandling.Interfaces;
    using Siemens.Welrator.Lang.BlockHandling.PLInterface;
    using Siemens.Welrator.Lang.CodeGenPlus.DOL;
    using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.Impl;
    using Siemens.Welrator.Lang.CodeGenPlus.Impl.IdentAccess.Util;
    using Siemens.Welrator.Lang.Common.Interfaces;
    using Siemens.Welrator.Lang.FLDiagram.Interfaces;
    using Siemens.Welrator.Lang.FLDiagram.Interfaces.Attributes;
    using Siemens.Welrator.Lang.Hwcn.ClientLibrary.Toolchain.Itf;
    using Siemens.Welrator.Lang.Hwcn.ClientLibrary.Toolchain.Itf.Core;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.AwlIdent;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Symbol;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.IdentAccessLink.Workflow;
    using Siemens.Welrator.Lang.MC7plus.DOLExternal;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Model.PLattributes;
    using Siemens.Welrator.Lang.Platform.Interfaces;
    using Siemens.Welrator.Lang.Stl.AT;
    using Siemens.Welrator.Lang.Toolbox.Tia.Group.Compiler;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.PlTypeSystem;
    using Siemens.Welrator.Lang.Types.Velcro;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;
    using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.PLInternal.Dol;
    using Siemens.Welrator.PlcLanguages.PLInternal.Workflow.Error;
    using System;

    using static Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location;
    using static Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
    using static Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence.PlusBitOperationHelper;
    using static Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence.PlusSequenceConstantHelper;
    using static Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence.PlusSequenceStatementHelper;
    using static Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence;
    using static Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator;

    internal partial class PlusSequence
    {
        /// <summary>
        /// Creates the code for an awl statement opening a data block.
        /// </summary>
        /// <param name="Statement">The current statement.</param>
        /// <returns>Next method to be called to create code.</returns>
        private Sequence S179(IAwlStatement Statement)
        {
            // The break instruction is added before any other code is created for the statement.
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // Stays null unless m_EnableTCS is set; every later use sits under the same flag, so
            // it is never dereferenced when the flag is off.
            IPlusStatement statement = null;

            // Built before the main statement so that its operand can be filled in once the block
            // operand has been resolved below.
            if (this.m_EnableTCS)
            {
                statement = @_(LOAD_IMPLICIT).@_(TypeClass.WORD).Statement;
            }

            // The UINT_24 statement gets four operands: the block pointer at index 0, the resolved
            // operand at index 1, the range coding at index 2 and a zero DWORD at index 3.
            IPlusStatement statement2 = NewPlusStatement(Statement, UINT_24);
            INativeIdent nativeIdent = DIRECT_BLOCK_POINTER_DB_DI(0, statement2, Statement.Range);
            IIdent ident = INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(1, statement2, Statement);

            // When the indirect form yields nothing, the statement's own first operand is used
            // instead, so ident is null below only if that operand is null too.
            if (ident == null)
            {
                ident = Statement.Operands[0].Operand;
            }

            if (this.m_EnableTCS)
            {
                statement.SetOperand(0, 0, ident);
            }

            // Range 0 leaves -1, which is written as the BYTE immediate in operand 2; any other
            // range is converted through AreaToBitCoding.
            int num = -1;
            if (Statement.Range != 0)
            {
                num = PlusExpandUtilities.AreaToBitCoding(Statement.Range);
            }

            IMMEDIATE_32(2, statement2, TypeClass.BYTE, num);
            IMMEDIATE_32(3, statement2, TypeClass.DWORD, 0);
            // The check comes after all four operands are written, so statement2 is already
            // populated when the step fails with null.
            if (nativeIdent == null || ident == null)
            {
                return null;
            }

            if (this.m_EnableTCS)
            {
                // The LOAD_IMPLICIT value is shown as WORD and linked to operand 1 of statement2,
                // with operand 0 of the mirror statement kept alive.
                IDebugValue lval = this.DebugInfo.CreateDebugValue(statement);
                this.DisplayValue(Statement, OPERAND_INFO, lval, TypeClass.WORD);
                statement.SetRealStatement(statement2.UId, 1);
                statement.SetKeepAlive(0);
            }

            return S179;
        }

        /// <summary>
        /// Creates the code for an awl statement opening a data block given by its operand.
        /// </summary>
        /// <param name="Statement">The current statement.</param>
        /// <returns>Next method to be called to create code.</returns>
        private Sequence S180(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // Unlike S179, the operand's debug value is read unconditionally here, and before the
            // UINT_24 statement is created.
            IDebugValue operand = this.DebugInfo.Read(Statement.Operands[0].Operand, TypeClass.WORD);

            IPlusStatement statement = NewPlusStatement(Statement, UINT_24);
            INativeIdent blocknum = DIRECT_BLOCK_POINTER_DB_DI(0, statement, Statement.Range);
            // Operand 1 is the statement's operand itself; there is no indirect resolution and no
            // fallback as in S179.
            statement.SetOperand(1, GetNextDebugInfoUid(Statement.UId), Statement.Operands[0].Operand);
            // Same coding as S179: Range 0 gives -1, and any other range goes through
            // AreaToBitCoding.
            int bitCode = -1;
            if (Statement.Range != 0)
            {
                bitCode = PlusExpandUtilities.AreaToBitCoding(Statement.Range);
            }

            IMMEDIATE_32(2, statement, TypeClass.BYTE, bitCode);
            IMMEDIATE_32(3, statement, TypeClass.DWORD, 0);
            // Only the block pointer is checked; the operand in slot 1 is taken as given.
            if (blocknum == null)
            {
                return null;
            }

            this.DisplayValue(Statement, OPERAND_INFO, operand, TypeClass.WORD);

            // Uses the KeepReadOperandAlive link mode on operand 1, whereas S179 links its
            // LOAD_IMPLICIT statement and calls SetKeepAlive(0).
            this.SetRealStatement(operand, statement, 1, RealStatementLinkMode.KeepReadOperandAlive);

            return S180;
        }

        /// <summary>
        /// Creates the code for an awl open bracket statement.
        /// </summary>
        /// <param name="Statement">current awl statement</param>
        /// <returns>next method to process the statement</returns>
        private Sequence S181(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            IPlusStatement statement;

            // Each open bracket gets its own PlusBit local slot. It is later stored as the entry's
            // RLO and becomes the operand of the closing statement in S182.
            INativeIdent nativeIdent = GetLocalSlot(PlusBit);

            if (nativeIdent == null)
            {
                return null;
            }

            bool nfl;

            // nfl follows the NFL flag unless an OR is in progress in the current bracket while
            // NFL is false. In that case A( and O( give false and the other four bracket kinds
            // give true. Example: X( inside a bracket with ORinProgress true and NFL false yields
            // nfl true.
            if (!(this.m_StlBlockInformation.CurrentBracketStack.ORinProgress && !this.m_StlBlockInformation.NFL))
            {
                nfl = this.m_StlBlockInformation.NFL;
            }
            else
            {
                if (Statement.Operation == AND_BRACKET_OPEN || Statement.Operation == OR_BRACKET_OPEN)
                {
                    nfl = false;
                }
                else
                {
                    nfl = true;
                }
            }

            BracketStack bracketStack;

            // With nfl false, A( and O( emit NOP10OB and the other bracket kinds emit NOPOS; with
            // nfl true every kind emits NOP10ST.
            if (!nfl)
            {
                PlusOperator plusOperator = NOPOS;

                if (Statement.Operation == AND_BRACKET_OPEN || Statement.Operation == OR_BRACKET_OPEN)
                {
                    plusOperator = NOP10OB;
                }

                statement = NewPlusStatement(Statement, plusOperator);
            }
            else
            {
                statement = NewPlusStatement(Statement, NOP10ST);
            }

            statement.SetOperand(0, GetNextDebugInfoUid(Statement.UId), nativeIdent);
            bracketStack = new BracketStack();
            // The operator code on the entry decides the closing statement in S182. An operation
            // outside the six bracket kinds returns null after the opening statement has been
            // created but before any entry is pushed.
            switch (Statement.Operation)
            {
                case AND_BRACKET_OPEN:
                    bracketStack.Operator = UINT_04;
                    break;
                case OR_BRACKET_OPEN:
                    bracketStack.Operator = UINT_05;
                    break;
                case EXCLUSIVE_OR_BRACKET_OPEN:
                    bracketStack.Operator = UINT_06;
                    break;
                case EXCLUSIVE_OR_NOT_BRACKET_OPEN:
                    bracketStack.Operator = UINT_07;
                    break;
                case AND_NOT_BRACKET_OPEN:
                    bracketStack.Operator = UINT_08;
                    break;
                case OR_NOT_BRACKET_OPEN:
                    bracketStack.Operator = UINT_09;
                    break;
                default:
                    return null;
            }

            bracketStack.UId = Statement.UId;
            // S182 finds the opening statement by this PlusUId, searching the compiler's
            // statements from the newest backwards.
            bracketStack.PlusUId = statement.UId;
            bracketStack.RLO = nativeIdent;
            // A new bracket starts with no OR slot and no OR in progress; S183 allocates the slot
            // on its first use in this bracket.
            bracketStack.OR = null;
            bracketStack.ORinProgress = false;

            // The push and the counter increment belong together; S182 pops the list and
            // decrements the counter.
            this.m_StlBlockInformation.BracketStackList.Add(bracketStack);
            this.m_StlBlockInformation.OpenBrackets++;

            // The UId is recorded whenever the counter is positive after the increment.
            if (this.m_StlBlockInformation.OpenBrackets > 0)
            {
                this.m_StlBlockInformation.ClosingBracketBeforeOpenBracketStatementUId = Statement.UId;
            }

            // RLO display here is not gated by m_EnableTCS.
            this.DisplayRlo(Statement, RLO_INFO);

            return S181;
        }

        /// <summary>
        /// Creates the code for an awl close bracket statement.
        /// </summary>
        /// <param name="Statement">current awl statement</param>
        /// <returns>next method to process the statement</returns>
        private Sequence S182(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // The counter is decremented before any check, so it goes negative for a closing
            // bracket that has no matching open bracket.
            this.m_StlBlockInformation.OpenBrackets--;

            // With exactly one entry in BracketStackList nothing is closed. If the counter is
            // negative, the flag and this statement's UId are recorded, and the step fails with
            // null either way.
            if (this.m_StlBlockInformation.BracketStackList.Count == 1)
            {
                if (this.m_StlBlockInformation.OpenBrackets < 0)
                {
                    this.m_StlBlockInformation.ClosingBracketBeforeOpenBracket = true;
                    this.m_StlBlockInformation.ClosingBracketBeforeOpenBracketStatementUId = Statement.UId;
                }

                return null;
            }
            else
            {
                // Searches from the newest statement backwards for the one that S181 created for
                // the current entry. If none matches, the loop ends and the method returns null
                // without popping.
                for (int i = this.m_PlusStatementCompiler.StatementCount - 1; i >= 0; i--)
                {
                    if (this.m_PlusStatementCompiler.GetStatement(i).UId == this.m_StlBlockInformation.CurrentBracketStack.PlusUId)
                    {
                        PlusOperator plusOperator = UINT_00;
                        bool newStatement = false;

                        // The codes pair up on one closing operator: 04 and 05 close with UINT_04,
                        // 06 and 07 with UINT_06, and 08 and 09 with UINT_08. The second code of
                        // each pair (05, 07, 09) first emits a MODIFY_OR statement, and any other
                        // code leaves UINT_00.
                        switch (this.m_StlBlockInformation.CurrentBracketStack.Operator)
                        {
                            case UINT_04:
                                plusOperator = UINT_04;
                                break;
                            case UINT_05:
                                plusOperator = UINT_04;
                                newStatement = true;
                                break;
                            case UINT_06:
                                plusOperator = UINT_06;
                                break;
                            case UINT_07:
                                plusOperator = UINT_06;
                                newStatement = true;
                                break;
                            case UINT_08:
                                plusOperator = UINT_08;
                                break;
                            case UINT_09:
                                plusOperator = UINT_08;
                                newStatement = true;
                                break;
                            default:
                                break;
                        }

                        if (newStatement)
                        {
                            NewPlusStatement(Statement, PlusOperator.MODIFY_OR);
                        }

                        // The closing statement takes the RLO slot that was saved when the bracket
                        // was opened.
                        IPlusStatement statement = NewPlusStatement(Statement, plusOperator);
                        statement.SetOperand(0, GetNextDebugInfoUid(Statement.UId), this.m_StlBlockInformation.CurrentBracketStack.RLO);
                        ClearCurrentOrBit();

                        // Computed before RemoveAt so that it reflects the entry being closed:
                        // true for 06 to 09 and false for 04 and 05. Example: a bracket opened
                        // with O( (UINT_05) emits MODIFY_OR and then UINT_04, and
                        // removeBracketStack is false.
                        bool removeBracketStack = this.m_StlBlockInformation.CurrentBracketStack.Operator != UINT_04
                            && this.m_StlBlockInformation.CurrentBracketStack.Operator != UINT_05;

                        this.m_StlBlockInformation.BracketStackList.RemoveAt(this.m_StlBlockInformation.BracketStackList.Count - 1);

                        // After the pop, CurrentBracketStack is read again. For codes 06 to 09,
                        // ClearCurrentOrBit runs a second time; for 04 and 05, an ORinProgress on
                        // that entry becomes ORinUse.
                        if (removeBracketStack)
                        {
                            ClearCurrentOrBit();
                        }
                        else if (this.m_StlBlockInformation.CurrentBracketStack.ORinProgress)
                        {
                            this.m_StlBlockInformation.CurrentBracketStack.ORinUse = true;
                        }

                        // The RLO debug value is refreshed through ReadRlo after the closing
                        // statement, without checking m_EnableTCS.
                        this.RloDebugValue = this.DebugInfo.ReadRlo();
                        this.DisplayRlo(Statement, RLO_INFO);

                        return S182;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the code for an awl nested or statement.
        /// </summary>
        /// <param name="Statement">current awl statement</param>
        /// <returns>next method to process the statement</returns>
        private Sequence S183(IAwlStatement Statement)
        {
            IPlusStatement orStatement = null;
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // Captured before this method creates any statement, so index prevStmtCount - 2 below
            // names a statement that existed before the call. With 10 statements it reads index 8.
            int prevStmtCount = this.m_PlusStatementCompiler.StatementCount;

            INativeIdent orAddress = null;
            bool createFreshOr = false;
            bool emitDbgInfo = false;
            // All code and state changes happen only while NFL is set; otherwise nothing is
            // emitted and the method still returns S183.
            if (this.m_StlBlockInformation.NFL)
            {
                emitDbgInfo = true;
                orAddress = this.m_StlBlockInformation.CurrentBracketStack.OR;

                // The first nested OR in a bracket allocates a PlusBit slot and stores it on the
                // entry, and later ones reuse it; createFreshOr records which case applied.
                if (orAddress is null)
                {
                    createFreshOr = true;
                    orAddress = GetLocalSlot(PlusBit);
                    this.m_StlBlockInformation.CurrentBracketStack.OR = orAddress;
                }

                if (this.m_StlBlockInformation.NFL)
                {
                    orStatement = NewPlusStatement(Statement, NOP10ST);
                    orStatement.SetOperand(0, GetNextDebugInfoUid(Statement.UId), orAddress);
                }

                // ORinProgress changes how S181 and IsNfl treat later operations in this bracket.
                // Clearing NFL makes a following S183 call emit nothing until NFL is set again.
                this.m_StlBlockInformation.CurrentBracketStack.ORinProgress = true;
                this.m_StlBlockInformation.NFL = false;
            }

            // Debug output needs both m_EnableTCS and the NOP10ST statement from the branch above,
            // which always exists when emitDbgInfo is true.
            if (this.m_EnableTCS & emitDbgInfo)
            {
                // Die RLO-Debuginfo wird aus dem zuvor generierten Statement geholt.
                IPlusStatement relatedStmt;
                // A freshly allocated slot has no earlier statement to use, so a LOAD_IMPLICIT
                // BOOL on the new slot is built; a reused slot takes an existing statement by
                // index.
                if (createFreshOr)
                {
                    relatedStmt = @_(LOAD_IMPLICIT).@_(TypeClass.BOOL).@_(orAddress, 0).Statement;
                }
                else
                {
                    relatedStmt = (IPlusStatement)this.m_PlusStatementCompiler.GetStatement(prevStmtCount - 2);
                }

                // Display and linking happen only when the chosen statement is a LOAD_IMPLICIT;
                // any other operation skips them silently.
                if (relatedStmt.Operation == LOAD_IMPLICIT)
                {
                    IDebugValue testValue = this.DebugInfo.CreateDebugValue(relatedStmt);
                    this.RloDebugValue = testValue;
                    this.DisplayRlo(Statement, RLO_INFO);

                    IDebugValue pbitval;
                    // A fresh OR slot is displayed as the constant false derived from testValue,
                    // while a reused slot shows the same value as the RLO.
                    if (createFreshOr)
                    {
                        pbitval = this.GetBoolConstant(false, testValue);
                    }
                    else
                    {
                        pbitval = testValue;
                    }

                    this.DisplayOrBit(Statement, EXTRA_INFO, pbitval);

                    // The displayed OR-bit value is linked to operand 0 of the NOP10ST statement.
                    this.SetRealStatement(pbitval, orStatement, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
                }
            }

            return S183;
        }

        /// <summary>
        /// Returns null for idents that are not an IAddress. Otherwise it returns the ident
        /// registered under the address's storage reference id if that ident is an
        /// IInterfaceAccess, and null if it is not.
        /// </summary>
        private IInterfaceAccess GetInterfaceAccessFromAddress(IIdent ident)
        {
            if (!(ident is IAddress address))
            {
                return null;
            }

            IIdent iiDent = this.m_IdentManager.Get(address.WelratorStorageRefID);
            return iiDent as IInterfaceAccess;
        }

        /// <summary>
        /// Resolves the operand to its interface access, asks a new ParameterManager for the actual
        /// access info and returns the block pointer for its native location. An operand without an
        /// interface access yields null.
        /// </summary>
        private INativeIdent GetActualBlockPtr(IIdent operand)
        {
            IInterfaceAccess ifaAddress = this.GetInterfaceAccessFromAddress(operand);
            if (ifaAddress == null)
            {
                return null;
            }

            ParameterManager parameterManager = new ParameterManager();
            ActualAccessInfo actualInfos = parameterManager.GetActualInfos(ifaAddress, true);
            return GetBlockPtr(actualInfos.NativeLocation);
        }

        /// <summary>
        /// Represents the logic of translating a PCal instruction into native instructions.
        /// </summary>
        /// <param name="Statement">The awl statement.</param>
        /// <returns>Returns the next method to handle the statement. Null if unknown.</returns>
        private Sequence S188(IAwlStatement Statement)
        {
            // The interface access is looked up here for its TopType, and the sub-handler looks it
            // up again inside GetActualBlockPtr.
            IInterfaceAccess ifaAddress = this.GetInterfaceAccessFromAddress(Statement.Operands[0].Operand);

            if (ifaAddress == null)
            {
                return null;
            }

            // Pointer-like types take S188_any and the listed composite types take S188_struct.
            // Every other TopType logs PCAL_TARGET_NOT_SUPPORTED and fails; sub-handler results
            // are only tested for null, and success returns S188.
            switch (ifaAddress.TopType)
            {
                // pointer, any, variant
                case TypeClass.POINTER:
                case TypeClass.ANY:
                case TypeClass.VARIANT:
                    if (S188_any(Statement) == null)
                    {
                        return null;
                    }

                    break;

                // date_and_time, array, struct, string, udt, timer, long_date_and_time, wstring, dtl
                case TypeClass.DATE_AND_TIME:
                case TypeClass.ARRAY:
                case TypeClass.STRUCT:
                case TypeClass.STRING:
                case TypeClass.UDT:
                case TypeClass.TIMER:
                case TypeClass.LONG_DATE_AND_TIME:
                case TypeClass.WSTRING:
                case TypeClass.DTL:
                    if (S188_struct(Statement) == null)
                    {
                        return null;
                    }

                    break;

                default:
                    LogBlockLogicError(Statement.UId, BlockLogicError.PCAL_TARGET_NOT_SUPPORTED);
                    return null;
            }

            return S188;
        }

        private Sequence S188_struct(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // GetACCU(2) and GetACCU(1) are held as retAddrLo and retAddrHi. They are the operands
            // of both UINT_44 statements below.
            INativeIdent retAddrLo = GetACCU(2);
            INativeIdent retAddrHi = GetACCU(1);

            INativeIdent actAddress = GetActualBlockPtr(Statement.Operands[0].Operand);
            if (actAddress == null)
            {
                return null;
            }

            // A POINTER-typed local stack slot of BIT48 width at offset 0 receives actAddress
            // through the UINT_94 statement.
            IIdentManager identManager = (IIdentManager)this.m_IdentManager;
            ISplSwType dtl20Type = SplTypes.GetCompatibilityWrapperFactory().CreateType(
                TypeClass.POINTER,
                (uint)PlusExpandUtilities.SimpleTypeToRid(TypeClass.POINTER, false),
                TypeClass.POINTER.ToString());

            IInterfaceAccess dtl20 = identManager.IdentFactory.CreateLStackAccess(dtl20Type, OperandWidth.BIT48.WidthToBitsize(), (uint)0, LocalStackStorageType.SymbolicBytesRestOfBitAddressed);
            // The constant adds the slot's AbsOffset to a fixed base, so its value follows
            // wherever the slot is placed.
            IConstant ix4Offset = GetConstant(TypeClass.P_POINTER, (uint)0x86000000 + dtl20.AbsOffset);

            // Three statements in fixed order: UINT_44 with retAddrLo and retAddrHi as operands 0
            // and 1, UINT_94 with the slot and actAddress, and UINT_44 with retAddrHi and the
            // offset constant.
            IPlusStatement ladrStatement = NewPlusStatement(Statement, UINT_44);
            ladrStatement.Types[0] = TypeClass.DWORD;
            ladrStatement.SetOperand(0, GetNextDebugInfoUid(Statement.UId), retAddrLo);
            ladrStatement.SetOperand(1, GetNextDebugInfoUid(Statement.UId), retAddrHi);

            IPlusStatement storeStatement = NewPlusStatement(Statement, UINT_94);
            storeStatement.SetOperand(0, GetNextDebugInfoUid(Statement.UId), dtl20);
            storeStatement.SetOperand(1, GetNextDebugInfoUid(Statement.UId), actAddress);

            IPlusStatement storeImpStatement = null;
            // Built before ld4Statement exists but linked to it only afterwards. It stays null
            // when m_EnableTCS is off, and its only later use sits under the same flag.
            if (m_EnableTCS)
            {
                storeImpStatement = @_(LOAD_IMPLICIT)
                    .@_(TypeClass.UDINT)
                    .@_(ix4Offset, 0)
                    .Statement;
            }

            IPlusStatement ld4Statement = NewPlusStatement(Statement, UINT_44);
            ld4Statement.Types[0] = TypeClass.DWORD;

            ld4Statement.SetOperand(0, GetNextDebugInfoUid(Statement.UId), retAddrHi);
            ld4Statement.SetOperand(1, GetNextDebugInfoUid(Statement.UId), ix4Offset);

            if (m_EnableTCS)
            {
                this.DisplayRlo(Statement, RLO_INFO);

                // The UDINT load of the offset constant is displayed as DWORD and linked to
                // operand 1 of ld4Statement.
                IDebugValue storeImpLVal = this.DebugInfo.CreateDebugValue(storeImpStatement);
                this.DisplayValue(Statement, OPERAND_INFO, storeImpLVal, TypeClass.DWORD);
                storeImpStatement.SetRealStatement(ld4Statement.UId, 1);
                storeImpStatement.SetKeepAlive(0);
            }

            return S188_struct;
        }

        private Sequence S188_any(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }

            // Same three-statement shape as S188_struct, but the local slot is DWORD-typed with
            // BIT32 width and is filled by UINT_95. The slot itself, not an offset constant,
            // becomes operand 1 of the last UINT_44.
            IIdentManager identManager = (IIdentManager)this.m_IdentManager;

            ISplSwType uintType = SplTypes.GetCompatibilityWrapperFactory().CreateType(
                TypeClass.DWORD,
                (uint)PlusExpandUtilities.SimpleTypeToRid(TypeClass.DWORD, false),
                TypeClass.DWORD.ToString());
            // The slot is created before actAddress is checked, so it is allocated even when the
            // method returns null.
            IInterfaceAccess t = identManager.IdentFactory.CreateLStackAccess(uintType, OperandWidth.BIT32.WidthToBitsize(), (uint)0, LocalStackStorageType.SymbolicBytesRestOfBitAddressed);

            INativeIdent retAddrLo = GetACCU(2);
            INativeIdent retAddrHi = GetACCU(1);

            INativeIdent actAddress = GetActualBlockPtr(Statement.Operands[0].Operand);
            if (actAddress == null)
            {
                return null;
            }

            IPlusStatement lstatement1 = NewPlusStatement(Statement, UINT_44);
            lstatement1.Types[0] = TypeClass.DWORD;
            lstatement1.SetOperand(0, GetNextDebugInfoUid(Statement.UId), retAddrLo);
            lstatement1.SetOperand(1, GetNextDebugInfoUid(Statement.UId), retAddrHi);

            IPlusStatement lstatement2 = NewPlusStatement(Statement, UINT_95);
            lstatement2.SetOperand(0, GetNextDebugInfoUid(Statement.UId), t);
            lstatement2.SetOperand(1, GetNextDebugInfoUid(Statement.UId), actAddress);

            IPlusStatement lstatement3 = NewPlusStatement(Statement, UINT_44);
            lstatement3.Types[0] = TypeClass.DWORD;
            lstatement3.SetOperand(0, GetNextDebugInfoUid(Statement.UId), retAddrHi);
            lstatement3.SetOperand(1, GetNextDebugInfoUid(Statement.UId), t);

            // retAddrHi is read as P_POINTER but displayed as DWORD; reading, display and linking
            // here do not depend on m_EnableTCS.
            IDebugValue itemToMakeRloFrom = this.DebugInfo.Read(retAddrHi, TypeClass.P_POINTER);

            this.DisplayValue(Statement, OPERAND_INFO, itemToMakeRloFrom, TypeClass.DWORD);
            this.DisplayRlo(Statement, RLO_INFO);

            this.SetRealStatement(itemToMakeRloFrom, lstatement3, 1, RealStatementLinkMode.KeepRealStatementOperandAlive);
            return S188_any;
        }

        /// <summary>
        /// Invokes the given step for the current statement.
        /// </summary>
        /// <param name="Statement">The current statement.</param>
        /// <param name="Sequence">The next step.</param>
        /// <returns>The next step.</returns>
        private Sequence CreateSequence(IAwlStatement Statement, Sequence Sequence)
        {
            // A null step passes through without being invoked, so feeding a failed handler's
            // result back in keeps yielding null.
            if (Sequence != null)
            {
                Sequence = Sequence.Invoke(Statement);
            }

            return Sequence;
        }

        /// <summary>
        /// True when NFL is already set, or when IsChangeOrBit accepts the operation while the
        /// current bracket has an OR in progress as set by S183.
        /// </summary>
        private bool IsNfl(IAwlStatement Statement)
        {
            return this.m_StlBlockInformation.NFL
                || (IsChangeOrBit(Statement.Operation) && this.m_StlBlockInformation.CurrentBracketStack.ORinProgress);
        }
    }
}
