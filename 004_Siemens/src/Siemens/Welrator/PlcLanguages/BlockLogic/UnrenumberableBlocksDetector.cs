/*
 * Hands idents found in specific kinds of use to a caller-supplied callback. As a Forwarder it
 * passes each instruction's BeginInstruction and operand calls on to the base while counting
 * operands, so the DB number operand of a CallUC, CallFB or CallFC can be matched against the DB
 * blocks the ident manager returns with that number; a type or long constant in that position
 * throws UnrenumberableBlocksDetectorException. BeginInstruction resets this per-instruction
 * state, so it must precede each instruction's operand calls. Analyse and PostAnalyse instead
 * inspect whole statements, covering call parameters, DB and global access operands of other
 * statements, jump targets and call DB operands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Statements;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// search for blocks which usage would lead to unrenumberable blocks, when used im BRIVOBEX
    /// e.g. block doesn't have a BlockNr as parameter
    /// </summary>
    internal class UnrenumberableBlocksDetector : Forwarder
    {
        /// <summary>
        /// Receives every ident that is reported; when it is null, Analyse returns 0 and neither
        /// PostAnalyse nor AnalyseDbNumber reports anything.
        /// </summary>
        private readonly Action<IIdent> m_Action;
        /// <summary>
        /// Used to resolve operands by id and to list DB blocks by type; Analyse skips its lookup
        /// when it is null.
        /// </summary>
        private readonly IIdentManager m_identManager;
        /// <summary>
        /// Set by BeginInstruction to AnalyseDbNumber for call instructions and to DoNothing for
        /// all others, and invoked with the operand found at the DB position.
        /// </summary>
        private Action<int> AnalyseAction;
        /// <summary>
        /// Zero-based position of the most recently added operand within the current instruction;
        /// BeginInstruction sets it to -1, so the first Add call makes it 0.
        /// </summary>
        private int m_OperandCounter;
        /// <summary>
        /// Position of the operand that carries the DB number: 1 for CallUC, 2 for CallFB and
        /// CallFC, and -1 otherwise, so that no counter value matches.
        /// </summary>
        private int m_DbAtIndex;

        public UnrenumberableBlocksDetector(Action<IIdent> logNumberChangeBlockingIdent, IIdentManager identManager, IMC7plusExchange2 output)
            : base(output)
        {
            // Only the output is required; a null callback or ident manager is accepted.
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }
            m_Action = logNumberChangeBlockingIdent;
            m_identManager = identManager;
            AnalyseAction = DoNothing;
        }

        #region Find Block Calls

        public override void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
            base.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
            // Reset per instruction so that operand positions count from the start of this
            // instruction.
            m_OperandCounter = -1;
            // Example: for CallFB the operands arrive at positions 0, 1 and 2, and the third one
            // goes to AnalyseDbNumber if it is an immediate or a direct DB.
            switch (plusOperator)
            {
                case PlusOperator.CallUC:
                    m_DbAtIndex = 1;
                    AnalyseAction = AnalyseDbNumber;
                    break;
                case PlusOperator.CallFB:
                case PlusOperator.CallFC:
                    m_DbAtIndex = 2;
                    AnalyseAction = AnalyseDbNumber;
                    break;
                default:
                    m_DbAtIndex = -1;
                    AnalyseAction = DoNothing;
                    break;
            }
        }

        public override void AddImmediate(int uid, PlusType type, ulong constant)
        {
            base.AddImmediate(uid, type, constant);
            // Every Add override advances the counter, including those that never compare it, so
            // that positions stay aligned with the order of the operands.
            ++m_OperandCounter;
            if (m_OperandCounter == m_DbAtIndex)
            {
                // The constant is narrowed to int and looked up as a DB number.
                AnalyseAction((int)constant); // can handle constant as blocknr
            }
        }

        public override void AddDirectDB(int uid, Area area, int dbNr, uint offset)
        {
            base.AddDirectDB(uid, area, dbNr, offset);
            ++m_OperandCounter;
            if (m_OperandCounter == m_DbAtIndex)
            {
                // At the DB position a direct DB access supplies its DB number directly.
                AnalyseAction(dbNr);
            }
        }

        public override void AddType(PlusType type)
        {
            base.AddType(type);
            ++m_OperandCounter;
            if (m_OperandCounter == m_DbAtIndex)
            {
                // A type operand at the DB position has no DB number to look up, so this throws
                // instead of reporting.
                throw new UnrenumberableBlocksDetectorException("Type");
            }
        }

        public override void AddDirectNative(int uid, Scope scope, Location location, uint nr)
        {
            base.AddDirectNative(uid, scope, location, nr);
            // Native, area and indirect operands only advance the counter; at the DB position they
            // neither report nor throw.
            ++m_OperandCounter;
        }

        public override void AddDirectArea(int uid, Area area, uint offset)
        {
            base.AddDirectArea(uid, area, offset);
            ++m_OperandCounter;
        }

        public override void AddImmediateLong(int uid, PlusType type, byte[] bytes)
        {
            base.AddImmediateLong(uid, type, bytes);
            ++m_OperandCounter;
            if (m_OperandCounter == m_DbAtIndex)
            {
                // A long constant at the DB position is rejected in the same way as a type
                // operand.
                throw new UnrenumberableBlocksDetectorException("Long Constant");
            }
        }

        public override void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
        {
            base.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
            ++m_OperandCounter;
        }

        public override void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
        {
            base.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
            ++m_OperandCounter;
        }

        #endregion

        #region Find Gobal DB References

        /// <summary>
        /// Analyze one statement.
        /// Detect whether the call statement uses a parameter that would change block number when compiling or uses global db (e.g. move 1 DB1.DBX3.4).
        /// </summary>
        /// <param name="stmt">The Statement to detect parameters as target of a call and a flag which called block has to been called</param>
        public int Analyse(IPlusStatement stmt)
        {
            // This is checked before the null test on stmt, so without a callback even a null
            // statement returns 0.
            if (m_Action == null)
            {
                return 0;
            }
            if (stmt == null)
            {
                throw new ArgumentNullException("stmt");
            }
            // Counts the callback invocations and becomes the return value.
            int countOfAnalyzedIdents = 0;
            if (stmt.Operation == PlusOperator.CCALL)
            {
                IIdent destinatationBlock = null;
                TypeClass blockType = TypeClass.Unknown;

                IBlockInterfaceInfo blockInterfaceInfo = stmt.CallInfo.BlockInterfaceInfo;
                var blockParameters = blockInterfaceInfo.BlockParameterInfos;

                // Without an ident manager blockType stays Unknown, so the struct check below
                // never matches, because it requires a BlockFB callee.
                if (m_identManager != null)
                {
                    IOperand operand = (IOperand)((IBaseIdentManager)m_identManager).Get(blockInterfaceInfo.TypeOperandRefId);
                    blockType = operand.Type.TypeClass;
                }
                for (int i = 0; i < stmt.CallInfo.ParaNum; ++i)
                {
                    // Actual parameters are fetched one-based while the callee's parameter infos
                    // are indexed zero-based, so parameter i+1 is paired with blockParameters[i].
                    var param = stmt.CallInfo.GetActPara(i + 1);

                    if (param == null)
                    {
                        // means this parameter was not set. this happens when Function-Calls are not decompiled, yet.
                        continue;
                    }
                    destinatationBlock = param.Operand;

                    if (destinatationBlock != null)
                    {
                        var calleeParam = blockParameters[i];

                        // Pointer-like and DB-any parameter types report only global or DB actuals
                        // whose target index is negative, and FB and FC parameters always report.
                        // Any other type falls through to the struct check after the switch.
                        switch (calleeParam.Type.TypeClass)
                        {
                            //anytype variants we have to skip when the passed parameter is a number
                            case TypeClass.AnyType:
                            case TypeClass.AnyPointer:
                            case TypeClass.DBAny:
                            case TypeClass.DBWww:
                            case TypeClass.DBDyn:
                            {
                                //if actual parameter is a global access or a DB and does not use DB number or st --> blocks are not relocatable
                                if (((destinatationBlock is IGlobalAccess) || (destinatationBlock is IDBBlock)) && (GetTargetDBIndex(destinatationBlock) < 0))
                                {
                                    m_Action(destinatationBlock);
                                    ++countOfAnalyzedIdents;
                                    continue;
                                }
                                continue;
                            }

                            //blocks passed as block parameters are always reported
                            case TypeClass.BlockFB:
                            case TypeClass.BlockFC:
                                m_Action(destinatationBlock);
                                ++countOfAnalyzedIdents;
                                continue;
                        }

                        // Reports a global access or DB passed to an IN_OUT struct parameter in
                        // the DB area of an FB callee, again only when GetTargetDBIndex returns a
                        // negative index.
                        if (IsStructGlobalAccessIOClassicFB(calleeParam.Type.TypeClass, blockType, calleeParam.Area, calleeParam.Section, destinatationBlock) && GetTargetDBIndex(destinatationBlock) < 0)
                        {
                            m_Action(destinatationBlock);
                            ++countOfAnalyzedIdents;
                        }
                    }
                }
            }
            else if (stmt.Operands != null &&
                     stmt.Operands.Length > 0 &&
                     stmt.Operands[0] != null &&
                     stmt.Operands[0].Operand != null)
            {
                // Operand 0 is the one checked by type class and passed to the helper as dest; the
                // DB and global access branches report operand 1.
                IIdent instr0Ident = stmt.Operands[0].Operand;
                IIdent instr1Ident = null;
                if (stmt.Operands.Length > 1 && stmt.Operands[1] != null && stmt.Operands[1].Operand != null)
                {
                    instr1Ident = stmt.Operands[1].Operand;
                }
                // Example: a DB moved into a STAT interface access of a non-pointer type is not
                // reported, while the same DB moved into an AnyPointer operand is.
                if (instr1Ident != null && instr1Ident is IDBBlock)
                {
                    //filter the double uses
                    if (!IsDBAnyorDerivedMoveOrLDCMP(stmt, instr0Ident))
                    {
                        switch (stmt.Operation)
                        {
                            case PlusOperator.MOVE: //var db := db3;
                            case PlusOperator.CMP: //if dbref = db3 then
                            case PlusOperator.STRUCT_CMP:
                            case PlusOperator.STRUCT_MOVE:
                                if (instr0Ident is IOperand && (((IOperand)instr0Ident).Type.TypeClass == TypeClass.AnyPointer || ((IOperand)instr0Ident).Type.TypeClass == TypeClass.AnyType))
                                {
                                    m_Action(instr1Ident);
                                    ++countOfAnalyzedIdents;
                                }
                                else
                                {
                                    if (!(instr0Ident is IInterfaceAccess && ((IInterfaceAccess)instr0Ident).Section == Section.STAT))
                                    {
                                        m_Action(instr1Ident);
                                        ++countOfAnalyzedIdents;
                                    }
                                }
                                break;

                            default:
                                // Any other operation with a DB as its second operand reports that
                                // DB, except IEC timer and counter operations.
                                if (!(PlusExpandUtilities.IsIECTImerOperation(stmt.Operation) || PlusExpandUtilities.IsIECCounterOperation(stmt.Operation)))
                                {
                                    m_Action(instr1Ident);
                                    ++countOfAnalyzedIdents;
                                }
                                break;
                        }
                    }
                }
                else if (instr1Ident != null && instr1Ident is IGlobalAccess)
                {
                    // A global access as the second operand is reported only for the four move and
                    // compare operations, and only when the first operand is an AnyPointer or
                    // AnyType operand.
                    switch (stmt.Operation)
                    {
                        case PlusOperator.MOVE: //var db := db3;
                        case PlusOperator.CMP: //if dbref = db3 then
                        case PlusOperator.STRUCT_CMP:
                        case PlusOperator.STRUCT_MOVE:
                            if (instr0Ident is IOperand && (((IOperand)instr0Ident).Type.TypeClass == TypeClass.AnyPointer || ((IOperand)instr0Ident).Type.TypeClass == TypeClass.AnyType))
                            {
                                m_Action(instr1Ident);
                                ++countOfAnalyzedIdents;
                            }
                            break;
                    }
                }
                else
                {
                    // Reached when the second operand is absent or is neither a DB nor a global
                    // access; only jump targets that are code block operands are reported, the
                    // first operand for JMP and the second for JMPCN.
                    switch (stmt.Operation)
                    {
                        case PlusOperator.JMP: //for Statements GOTO and ...
                            if (instr0Ident is ICodeBlockOperand)
                            {
                                // case of: L001:...;GOTO L001;
                                m_Action(instr0Ident);
                                ++countOfAnalyzedIdents;
                            }
                            break;

                        case PlusOperator.JMPCN: //... JUMP
                            if (instr1Ident is ICodeBlockOperand)
                            {
                                // case of: L001:...;IF... THEN JUMP L001; END_IF;
                                m_Action(instr1Ident);
                                ++countOfAnalyzedIdents;
                            }
                            break;
                    }
                }
            }

            return countOfAnalyzedIdents;
        }

        /// <summary>
        /// True only for a MOVE or Move statement whose destination is an operand of type DBAny,
        /// DBWww or DBDyn. A destination that is not an operand gives false, so the DB is still
        /// reported.
        /// </summary>
        private static bool IsDBAnyorDerivedMoveOrLDCMP(IPlusStatement stmt, IIdent dest)
        {
            bool isMove = ((stmt.Operation == PlusOperator.MOVE) || (stmt.Operation == PlusOperator.Move)); //var thisFb1 := PLC_0_1.FB1_Ext;
            var operand = dest as IOperand;
            if (operand == null)
            {
                return false; //var thisFb1 := "PLC_0_1";
            }
            bool isAnyxDes = operand.Type.TypeClass == TypeClass.DBAny ||
                             operand.Type.TypeClass == TypeClass.DBWww ||
                             operand.Type.TypeClass == TypeClass.DBDyn;
            return isMove && isAnyxDes;
        }

        /// <summary>
        /// Statement-level counterpart of the streamed DB number check. For CallUC, CallFB and
        /// CallFC it reads the DB operand at the positions BeginInstruction uses, 1 or 2, and
        /// reports each DB block with that number; unlike Analyse it returns no count.
        /// </summary>
        public void PostAnalyse(IPlusStatement stmt)
        {
            if (stmt == null)
                throw new ArgumentNullException("stmt");
            if (stmt.Operation != PlusOperator.CallUC && stmt.Operation != PlusOperator.CallFB && stmt.Operation != PlusOperator.CallFC)
            {
                return;
            }
            IReference dbReference;
            if (stmt.Operation == PlusOperator.CallUC)
            {
                dbReference = stmt.Operands[1];
            }
            else
            {
                dbReference = stmt.Operands[2];
            }
            if (dbReference == null || dbReference.Operand == null)
            {
                return;
            }
            // Stays -1 when the operand is neither a constant nor a global access, which ends the
            // method without reporting.
            int dbNumber = -1;
            if (dbReference.Operand is IConstant)
            {
                IConstant constant = dbReference.Operand as IConstant;
                if (constant == null)
                {
                    return;
                }
                // Example: a constant whose S7IntVal is 5 reports each DB block, hard-linked ones
                // included, whose Number is 5.
                dbNumber = constant.ConstantValue.S7IntVal;
            }
            else if (dbReference.Operand is IGlobalAccess)
            {
                IGlobalAccess globalAccess = dbReference.Operand as IGlobalAccess;
                if (globalAccess == null)
                {
                    return;
                }
                dbNumber = globalAccess.DBNumber;
            }
            if (dbNumber < 0 || m_Action == null)
            {
                return;
            }
            // Several DB blocks may share a number; each match is reported.
            foreach (IDBBlock dbBlock in ((IIdentManagerExternal)m_identManager).GetIdentsByType(typeof(IDBBlock), true, IdentSearchMode.SearchAlsoInHardLinked))
            {
                if (dbBlock.Number == dbNumber)
                {
                    m_Action(dbBlock);
                }
            }
        }

        #endregion

        #region Aux methods

        private void DoNothing(int doNothingWith)
        {
            // do nothing, or do not care about an FC which we will not modify anyway
        }

        /// <summary>
        /// Called from AddImmediate or AddDirectDB with the operand at the DB position. The lazy
        /// query lists DB blocks, hard-linked ones included, keeps those whose Number matches, and
        /// runs only when the foreach enumerates it.
        /// </summary>
        private void AnalyseDbNumber(int dbNumber)
        {
            IEnumerable<IDBBlock> instanceDbBlocks = ((IIdentManagerExternal)m_identManager).GetIdentsByType(typeof(IDBBlock), true, IdentSearchMode.SearchAlsoInHardLinked)
                                                                                            .Cast<IDBBlock>()
                                                                                            .Where(dbBlock => dbBlock.Number == dbNumber);

            foreach (IDBBlock dbBlock in instanceDbBlocks)
            {
                if (m_Action != null)
                {
                    m_Action(dbBlock);
                }
            }
        }

        /// <summary>
        /// True only when the callee parameter is a struct in the IN_OUT section and the DB area,
        /// the callee block type is BlockFB, and the actual operand is a global access or a DB
        /// block.
        /// </summary>
        private bool IsStructGlobalAccessIOClassicFB(TypeClass type, TypeClass calleeType, ParameterArea area, Section section, IIdent actOperand)
        {
            if (PlusExpandUtilities.IsStruct(type))
            {
                if ((actOperand is IGlobalAccess) || (actOperand is IDBBlock)) // if instance db is selected symbolically
                {
                    if (section == Section.IN_OUT)
                    {
                        if (area == ParameterArea.DB && calleeType == TypeClass.BlockFB)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Retrieve the target DB index (read: DB "reference") from the given actOperand
        /// </summary>
        private int GetTargetDBIndex(IIdent ident)
        {
            // Stays -1 for null, for a missing ident manager, for idents of other kinds, for a DB with
            // an empty name, and for a global access whose DBRefID does not resolve to a DB.
            int index = -1; //-1 ~ no target index set therefore this DB can be renumbered.
            // Analyse reports a pointer-like or struct actual only when this returns a negative
            // value.
            if (ident != null && m_identManager != null)
            {
                if (ident is IGlobalAccess)
                {
                    IGlobalAccess gAcess = (IGlobalAccess)ident;
                    IDBBlock tarIdent = ((IBaseIdentManager)m_identManager).Get(gAcess.DBRefID) as IDBBlock; //In it is only possible to have 1 "structure"/access per "operand" therefore the target ident is the DB
                    if (tarIdent != null)
                    {
                        // For a global access, the signature index of the DB its DBRefID resolves
                        // to is returned.
                        index = ((ICompileIdentManagerInternalBase)m_identManager).GetSignatureIndex(tarIdent);
                    }
                }
                else if (ident is IDBBlock && ident.Name.Length > 0)
                {
                    // A DB block passed directly is looked up by its own signature index.
                    index = ((ICompileIdentManagerInternalBase)m_identManager).GetSignatureIndex(ident);
                }
            }
            return index;
        }

        #endregion
    }
}
