/*
 * Expands special move statements (timer reads, Any address moves, DB_ANY moves and instance
 * moves) into lower-level statements appended at the end of ExpandedLinkList. The top-level
 * expansions follow one pattern: they open the statement's lifetimes, resolve each operand through
 * ParamManager.GetActualInfos, emit the replacement statements, close the lifetimes and release
 * expansion-local identifiers. Keep-alive operands are handled by setting the shared
 * UseExtentedLifetime flag and the current keep-alive operand, keyed by statement UId and operand
 * index, just around the call that creates the pointer, then clearing the flag. DB_ANY moves can
 * also reuse temporary identifiers stored in ReplacementIdents under the same (UId, operand index)
 * key.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand.Dependency;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Resolves operand 0, expands its access with IgnoreIEC_Timer set, and emits an RD_DBLG
        /// statement that reads through the resulting operand; it either returns true or throws.
        /// </summary>
        private bool ExpandIECTimerTCS(IPlusStatement plusStatement)
        {
            var src = plusStatement.Operands[0].Operand;

            // The second argument is named useCache in ExpandGeneralDBAnyAsDest; it is false here,
            // while the other lookups in this file pass true.
            var srcinfo = ParamManager.GetActualInfos(src, false);

            IIdent newOperand = null;

            PlusExpandUtilities.HandleStartLifetimes(plusStatement.LifetimeStarts);
            // The flag is stored on the info object, so it is set only for the ExpandAccess call
            // and cleared again once the read statement has been emitted.
            srcinfo.IgnoreIEC_Timer = true;
            // ExpandAccess emits any needed access code at the end of the list and returns the
            // operand to read from; a null result is treated as an expansion error.
            newOperand = ExpandAccess(srcinfo, InsertPos.End, false, false, true, true, false);

            if (newOperand == null)
            {
                throw new PlusExpandException("newOperand can not be null.");
            }

            // The new statement takes the original statement's types and, on the next line, its
            // UId, so it replaces the original statement in the expanded list.
            var newStatement = ExpandedLinkList.AddPStmntEnd(NewPlusStatement(PlusOperator.RD_DBLG, plusStatement.Types, newOperand));
            newStatement.Value.UId = plusStatement.UId;
            srcinfo.IgnoreIEC_Timer = false;
            PlusExpandUtilities.HandleEndLifetimes(plusStatement.LifetimeEnds);

            ReleaseExpandLocalIdents();

            return true;
        }

        /// <summary>
        /// Moves operand 1 (source) into operand 0 (destination Any) by running one numbered
        /// expansion sequence, which is chosen from the source's matrix type and the caller's block
        /// type.
        /// </summary>
        private bool ExpandAnyAddressMove(IPlusStatement plusStatement)
        {
            PlusExpandUtilities.HandleStartLifetimes(plusStatement.LifetimeStarts);

            var dest = plusStatement.Operands[0].Operand;
            var src = plusStatement.Operands[1].Operand;

            var srcInfo = ParamManager.GetActualInfos(src, true);
            var destInfo = ParamManager.GetActualInfos(dest, true);
            // localSrcInfo starts as srcInfo and is replaced by the output of DoSliceAnyConversion
            // only when slicing is needed; the sequence number below is still taken from the
            // unconverted srcInfo.
            var localSrcInfo = srcInfo;
            if (PlusExpandUtilities.IsSliceSequenceNeeded(srcInfo.Operand))
            {
                DoSliceAnyConversion(localSrcInfo, out localSrcInfo);
            }

            var sequenceNo = 0;
            var t = Caller.Blocktype;
            // Callers of block type FC, FB, FRG1 or FRG2 use the FC/FB sequence table; every other
            // block type uses the FB/FB table.
            if (t == BlockClass.FC || t == BlockClass.FB || t == BlockClass.FRG1 || t == BlockClass.FRG2)
            {
                sequenceNo = PlusExpandSequences.GetSequenceFC_FB(srcInfo.ActualMatrixType, FormalParameterType.AnyIn_InOut_Out);
            }
            else
            {
                sequenceNo = PlusExpandSequences.GetSequenceFB_FB(srcInfo.ActualMatrixType, FormalParameterType.AnyIn_InOut_Out);
            }

            // Only sequences 15, 33 and 44 are expanded; 42 fails with its own message and any
            // other number fails as a missing sequence.
            switch (sequenceNo)
            {
                case 15:
                    ExpSequence15(destInfo, localSrcInfo, InsertPos.End);
                    break;
                case 33:
                    ExpSequence33(destInfo, localSrcInfo, InsertPos.End);
                    break;
                case 42:
                    throw new PlusExpandException("Simple input parameter assignment to Any Pointer not allowed in FC for special Any address move.");
                case 44:
                    ExpSequence44(destInfo, localSrcInfo, InsertPos.End);
                    break;
                default:
                    throw new PlusExpandException("Missing sequence for special Any address move.");
            }

            PlusExpandUtilities.HandleEndLifetimes(plusStatement.LifetimeEnds);

            ReleaseExpandLocalIdents();

            return true;
        }

        /// <summary>
        /// READADDR becomes a MOVE_NADDR from the source's local pointer. MOVE, MOD and CMP_ANY are
        /// expanded by one of two branches chosen from the operands' sections and types, and every
        /// other operation goes to ExpandGeneralDBAnyAsDest. The resulting statement gets the
        /// original UId.
        /// </summary>
        private bool ExpandDBAnyMove(IPlusStatement plusStatement)
        {
            PlusExpandUtilities.HandleStartLifetimes(plusStatement.LifetimeStarts);
            IPlusStatement expandStatement = null;
            switch (plusStatement.Operation)
            {
                case PlusOperator.READADDR:
                    var src = ParamManager.GetActualInfos(plusStatement.Operands[1].Operand, true);
                    // Operand 0 is cast to INativeIdent and becomes the target; the source is
                    // addressed by a local pointer to its native location.
                    expandStatement = CreateMOVE_NADDR(plusStatement.Operands[0].Operand as INativeIdent,
                        NewLocalPointer(src.NativeLocation));
                    ExpandedLinkList.AddPStmntEnd(expandStatement);
                    break;
                case PlusOperator.MOVE:
                case PlusOperator.MOD:
                case PlusOperator.CMP_ANY:
                    var destOperand = plusStatement.Operands[0].Operand as IOperand;
                    var srcOperand = plusStatement.Operands[1].Operand as IOperand;

                    // handling byteswap here, otherwise it is difficult to decide whether a move_naddr or system fc byteswap should be expanded
                    if (plusStatement.Operation == PlusOperator.MOD)
                    {
                        // For MOD, the source is first copied with an endian swap into a DWord
                        // local slot, and that slot is used as the source for the rest of this
                        // case.
                        var helper = NewLocalSlot(TypeClass.DWord);
                        ExpandedLinkList.AddPStmntEnd(CreateMOVE_ENDIAN(plusStatement.Types[0], helper, plusStatement.Types[1], srcOperand));
                        srcOperand = helper as IOperand;
                    }

                    var dInfo = ParamManager.GetActualInfos(destOperand, true);
                    var sInfo = ParamManager.GetActualInfos(srcOperand, true);

                    // Keep-alive is honoured only when the operand asks for it and its actual info
                    // supports an extended lifetime.
                    var destKeepAlive = plusStatement.Operands[0].KeepAlive && PlusExpandUtilities.SupportsExtentedLifetime(dInfo);
                    var srcKeepAlive = plusStatement.Operands[1].KeepAlive && PlusExpandUtilities.SupportsExtentedLifetime(sInfo);

                    // Created as SLICE as a placeholder; each branch below rewrites its operation
                    // and operands before adding it.
                    expandStatement = NewPlusStatement(PlusOperator.SLICE);
                    // When debugging is enabled and either operand is kept alive, DIManager is
                    // reset and set to create the index TCS.
                    if ((destKeepAlive || srcKeepAlive) && DIManager.IsDebuggingEnabled)
                    {
                        DIManager.Reset();
                        DIManager.CreateIndexTCS = true;
                    }

                    // check if we already have an appropriate temporary identifier for both operands
                    IIdent destPointer = null;
                    IIdent srcPointer = null;
                    IdentContainer ic = null;
                    var destReleased = false;
                    var srcReleased = false;
                    // ReplacementIdents is keyed by (statement UId, operand index), where 0 is the
                    // destination and 1 the source. On a hit, the stored identifier is reused, the
                    // entry is removed, and the operand is marked for ReleaseExtentedIdent after
                    // the statement is emitted.
                    if (ReplacementIdents.Count > 0)
                    {
                        // Does there exist already an temporary dest pointer?
                        var kvpDest = new KeyValuePair<int, int>(plusStatement.UId, 0);
                        if (ReplacementIdents.TryGetValue(kvpDest, out ic))
                        {
                            destPointer = ic.ReplacedIdent;
                            destReleased = true;
                            ReplacementIdents.Remove(kvpDest);
                        }

                        // Does there exist already an temporary src pointer?
                        var kvpSrc = new KeyValuePair<int, int>(plusStatement.UId, 1);
                        if (ReplacementIdents.TryGetValue(kvpSrc, out ic))
                        {
                            srcPointer = ic.ReplacedIdent;
                            srcReleased = true;
                            ReplacementIdents.Remove(kvpSrc);
                        }
                    }

                    // if the operands are an accessing Temp at DB_ANY in a struct of a temp instance or a static variable
                    // we have to make a different expansion...
                    if (dInfo.Section == Section.Temp && destOperand.Type.TypeClass == TypeClass.Struct &&
                        sInfo.Section == Section.Temp && srcOperand.Type.TypeClass == TypeClass.Struct && !PlusExpandUtilities.IsAccessDeref(sInfo.Operand))
                    {
                        // Both operands are Temp structs and the source is not dereferenced, so a
                        // READADDR is emitted from the destination's parameter pointer and the
                        // source's local pointer; field accesses into such structs are rejected.
                        if (PlusExpandUtilities.IsFieldAccess(destOperand) || PlusExpandUtilities.IsFieldAccess(srcOperand))
                        {
                            throw new PlusExpandException("DB_ANY in Struct in Temp is not allowed here");
                        }

                        expandStatement.Operation = PlusOperator.READADDR;
                        // A pointer is created only when none was reused. UseExtentedLifetime is
                        // set just for the creating call, SetCurrentKeepAliveOperand records which
                        // operand it belongs to, and the flag is cleared straight after.
                        if (destPointer == null)
                        {
                            if (destKeepAlive)
                            {
                                UseExtentedLifetime = true;
                                SetCurrentKeepAliveOperand(plusStatement.UId, 0);
                            }
                            destPointer = ExpandParameter(dInfo, false, isWrite: false, false, InsertPos.End, false, false, false, doTransformIndirectAccess: true);
                            UseExtentedLifetime = false;
                        }
                        if (srcPointer == null)
                        {
                            if (srcKeepAlive)
                            {
                                UseExtentedLifetime = true;
                                SetCurrentKeepAliveOperand(plusStatement.UId, 1);
                            }
                            srcPointer = NewLocalPointer(sInfo.NativeLocation);
                            UseExtentedLifetime = false;
                        }

                        expandStatement.SetOperand(0, 0, destPointer);
                        expandStatement.SetOperand(1, 0, srcPointer);

                        ExpandedLinkList.AddPStmntEnd(expandStatement);

                        // release temporary identifiers
                        if (destReleased)
                            ReleaseExtentedIdent(plusStatement.UId, 0);
                        if (srcReleased)
                            ReleaseExtentedIdent(plusStatement.UId, 1);
                    }
                    else if (dInfo.Section == Section.Temp || (srcOperand is IDBBlock) || PlusExpandUtilities.IsAccessDeref(sInfo.Operand))
                    {
                        if (srcPointer == null)
                        {
                            // Expand local pointer fo source
                            if (srcKeepAlive)
                            {
                                UseExtentedLifetime = true;
                                SetCurrentKeepAliveOperand(plusStatement.UId, 1);
                            }
                            if (srcOperand is IDBBlock)
                            {
                                // A DB block source is passed as a DWord constant holding the
                                // block's number.
                                IDBBlock db = srcOperand as IDBBlock;
                                srcPointer = NewNativeConstant(TypeClass.DWord, OperandWidth.DoubleWord, db.Number); // native DB numbers are DWORD
                            }
                            else
                            {
                                srcPointer = ExpandAccess(sInfo, InsertPos.End, false, false, false, true, false);
                            }
                            // If ExpandAccess returns null, the operand itself is used unchanged;
                            // the destination below gets the same fallback.
                            if (srcPointer == null)
                            {
                                srcPointer = srcOperand;
                            }
                            UseExtentedLifetime = false;
                        }
                        if (destPointer == null)
                        {
                            // Expand local pointer for destination
                            if (destKeepAlive)
                            {
                                UseExtentedLifetime = true;
                                SetCurrentKeepAliveOperand(plusStatement.UId, 0);
                            }
                            destPointer = ExpandAccess(dInfo, InsertPos.End, false, true, false, false, false);
                            if (destPointer == null)
                            {
                                destPointer = destOperand;
                            }

                            UseExtentedLifetime = false;
                        }

                        // This is the last fallback to the source info's operand, for example when
                        // a reused replacement identifier held null.
                        if (srcPointer == null)
                        {
                            srcPointer = sInfo.Operand;
                        }
                        if (plusStatement.Operation == PlusOperator.CMP_ANY)
                        {
                            // For CMP_ANY, the comparison is emitted first into a DWord helper
                            // with the original types, flags and condition, and the helper then
                            // becomes the source of the move below.
                            var helper = NewLocalSlot(TypeClass.DWord);
                            var newStatement = NewPlusStatement(plusStatement.Operation);
                            newStatement.Types = plusStatement.Types;
                            PlusExpandUtilities.CopyFlagsAndCondition(newStatement, plusStatement);
                            newStatement.SetOperand(0, 0, helper);
                            newStatement.SetOperand(1, 0, srcPointer);
                            ExpandedLinkList.AddPStmntEnd(newStatement);
                            srcPointer = helper;
                        }

                        // Sliced Move needed
                        if (dInfo.Section == Section.Temp && !PlusExpandUtilities.IsFieldAccess(destOperand))
                        {
                            // insert a SET_RLO when Cond not set
                            if (plusStatement.Eno == true && plusStatement.Cond == false
                                && plusStatement.Operation == PlusOperator.MOVE)
                            {
                                ExpandedLinkList.AddPStmntEnd(CreateSET_RLO());
                            }

                            // A Temp destination without field access gets a MOVEP that writes
                            // through the destination pointer into the DB area, with a BOOL
                            // constant 0 as the last operand and the original condition.
                            expandStatement.Operation = PlusOperator.MOVEP;
                            expandStatement.SetOperand(0, 0, destPointer);
                            expandStatement.SetOperand(1, 0, srcPointer);
                            expandStatement.SetOperand(2, 0, NewAreaAccess(Area.DB));
                            expandStatement.SetOperand(3, 0, NewNativeConstant(TypeClass.BOOL, OperandWidth.Byte, 0));
                            expandStatement.Cond = plusStatement.Cond;
                        }
                        else
                        {
                            // Simple Move without slicing
                            expandStatement.Operation = PlusOperator.MOVE;
                            expandStatement.SetOperand(0, 0, destPointer);
                            expandStatement.SetOperand(1, 0, srcPointer);
                            expandStatement.Types[0] = plusStatement.Types[0];
                            PlusExpandUtilities.CopyFlagsAndCondition(expandStatement, plusStatement);
                        }

                        ExpandedLinkList.AddPStmntEnd(expandStatement);

                        // release temporary identifiers
                        if (destReleased)
                            ReleaseExtentedIdent(plusStatement.UId, 0);
                        if (srcReleased)
                            ReleaseExtentedIdent(plusStatement.UId, 1);
                    }
                    else if (sInfo.Section == Section.Temp)
                    {
                        // A Temp source that none of the earlier conditions matched is rejected;
                        // any remaining case adds no statement in this switch.
                        throw new PlusExpandException("DB_Any case not handled.");
                    }

                    break;
                default:
                    expandStatement = ExpandGeneralDBAnyAsDest(plusStatement);
                    break;

            }

            // The UId is copied onto the statement that takes the original's place; for the
            // default case this is the statement returned by ExpandGeneralDBAnyAsDest.
            expandStatement.UId = plusStatement.UId;
            PlusExpandUtilities.HandleEndLifetimes(plusStatement.LifetimeEnds);

            ReleaseExpandLocalIdents();

            return true;
        }

        /// <summary>
        /// Expand a General DB_Any as destination in a statement
        /// Remark: In the non expanded part it is expected that the
        /// original statement is doing the write to the DB_Any
        /// </summary>
        /// <param name="plusStatement"></param>
        /// <returns></returns>
        private IPlusStatement ExpandGeneralDBAnyAsDest(IPlusStatement plusStatement)
        {
            // Each out-mode operand that is an interface access to a local DB_ANY pointer is
            // swapped in place for a new DWord slot, and a parameter pointer to the real DB_ANY is
            // expanded. The changed statement is then expanded normally, so it writes into the
            // slots. Finally, each slot is copied to its pointer by a MOVEP. For example, such
            // outputs at indices 1 and 3 give slots s1 and s3 and pointers p1 and p3, followed by
            // MOVEP p1←s1 and then MOVEP p3←s3.
            IPlusStatement realStatement = null;
            var destLocalPointers = new List<IIdent>();
            var destBaseIdents = new List<INativeIdent>();

            // Check if we have any src DB_Any
            for (int i = 0; i < plusStatement.Operands.Length; i++)
            {
                var operand = plusStatement.Operands[i];
                if (operand.Operand is IInterfaceAccess &&
                    PlusExpandUtilities.IsDBAnyLocalPointer(operand.Operand as IInterfaceAccess) &&
                    plusStatement.StatementInfo.GetOperandInfo(i).ParamMode == Mode.Out)
                {
                    // Only LOCAL DB_Any are of interest here
                    var localDBAny = plusStatement.Operands[i];
                    var actualInfo = ParamManager.GetActualInfos(localDBAny.Operand, useCache: true);
                    var destBase = NewLocalSlot(TypeClass.DWord);
                    destBaseIdents.Add(destBase);
                    // The operand is overwritten in the caller's statement object, so the
                    // statement is changed before it is expanded.
                    plusStatement.Operands[i].Operand = destBase;

                    if (localDBAny.KeepAlive && PlusExpandUtilities.SupportsExtentedLifetime(actualInfo))
                    {
                        UseExtentedLifetime = true;
                        SetCurrentKeepAliveOperand(plusStatement.UId, i);
                    }
                    // Pointers and slots are appended in the same order, which lets the write-back
                    // loop pair them by statementIndex.
                    destLocalPointers.Add(ExpandParameter(actualInfo, false, isWrite: false, false, InsertPos.End, false, false, false, doTransformIndirectAccess: true));
                    UseExtentedLifetime = false;
                }
            }
            // Expand original statement. In this case it is expected that
            // the statement generally writes to the new local address
            ExpandSingleStatement(plusStatement);
            // LastAddedStatement must be the expanded statement itself; a different operation
            // means something else was appended after it, and the caller's UId would then land on
            // the wrong statement.
            realStatement = LastAddedStatement;
            if (realStatement.Operation != plusStatement.Operation)
            {
                throw new PlusExpandException("Another statement followed the realstatement. Issue with UID handling might occur.");
            }

            var statementIndex = 0;
            foreach (var destBase in destBaseIdents)
            {
                var movep = NewPlusStatement(PlusOperator.MOVEP);
                movep.SetOperand(0, 0, destLocalPointers[statementIndex]);
                movep.SetOperand(1, 0, destBase);
                movep.SetOperand(2, 0, NewAreaAccess(Area.DB));
                movep.SetOperand(3, 0, NewNativeConstant(TypeClass.BOOL, OperandWidth.Byte, 0));
                // Each write-back keeps the original condition, so it runs under the same
                // condition as the statement that filled the slot.
                movep.Cond = plusStatement.Cond;
                ExpandedLinkList.AddPStmntEnd(movep);
                ++statementIndex;
            }

            return realStatement;
        }

        /// <summary>
        /// Resolves both operands as instance access infos. If the source and destination members
        /// both refer to FB types, as judged by IsSourceAndDestRefToFBT, the reference move is
        /// used; otherwise the full instance move is used. Both are appended at the end.
        /// </summary>
        private bool ExpandInstanceMove(IBaseStatement plusStatement, InsertPos insertPos)
        {
            var dest = plusStatement.Operands[0].Operand as IOperand;
            var src = plusStatement.Operands[1].Operand as IOperand;
            var dInfo = ParamManager.GetActualInfos(dest, true) as ActualInstanceOfAccessInfo;
            var sInfo = ParamManager.GetActualInfos(src, true) as ActualInstanceOfAccessInfo;

            bool res = false;
            if (PlusExpandUtilities.IsSourceAndDestRefToFBT((src as ISimaticStorage).GetMember(), (dest as ISimaticStorage).GetMember()))
            {
                res = ExpandReferenceInstanceMove(dInfo, sInfo, InsertPos.End);
            }
            else
            {
                res = ExpandInstanceMove(dInfo, sInfo, InsertPos.End);
            }
            ReleaseExpandLocalIdents();

            return res;
        }

        /// <summary>
        /// Copies an instance as three MOVE_NADDRs in a fixed order: the instance data, the TS
        /// reference part and the TS extended part. Temp operands are addressed by local pointers;
        /// otherwise the destination uses a call pointer and the source a block pointer. Releasing
        /// identifiers is left to the caller.
        /// </summary>
        private bool ExpandInstanceMove(IInstanceInfo destInfo, IInstanceInfo srcInfo, InsertPos insertPos)
        {
            bool destIsLocal = destInfo.Section == Section.Temp;
            bool srcIsLocal = srcInfo.Section == Section.Temp;

            // 1. instance data part
            this.AddPStmnt(CreateMOVE_NADDR(
                                destIsLocal ? NewLocalPointer(destInfo.NativeLocation) :
                                                NewCallPointer(destInfo.NativeLocation),
                                srcIsLocal ? NewLocalPointer(srcInfo.NativeLocation) :
                                               NewBlockPointer(srcInfo.NativeLocation)),
                            insertPos);

            // 2. TS reference part
            this.AddPStmnt(CreateMOVE_NADDR(
                                destIsLocal ? NewLocalPointer(destInfo.NativeLocaionTsR) :
                                                NewCallPointer(destInfo.NativeLocaionTsR),
                                srcIsLocal ? NewLocalPointer(srcInfo.NativeLocaionTsR) :
                                               NewBlockPointer(srcInfo.NativeLocaionTsR)),
                            insertPos);

            // 3. TS extended part
            this.AddPStmnt(CreateMOVE_NADDR(
                                destIsLocal ? NewLocalPointer(destInfo.NativeLocationTsV) :
                                                NewCallPointer(destInfo.NativeLocationTsV),
                                srcIsLocal ? NewLocalPointer(srcInfo.NativeLocationTsV) :
                                               NewBlockPointer(srcInfo.NativeLocationTsV)),
                            insertPos);

            return true;
        }

        /// <summary>
        /// Emits the same three MOVE_NADDRs as the full instance move, except that a non-Temp
        /// destination is addressed by a block pointer instead of a call pointer.
        /// </summary>
        private bool ExpandReferenceInstanceMove(IInstanceInfo destInfo, IInstanceInfo srcInfo, InsertPos insertPos)
        {
            bool destIsLocal = destInfo.Section == Section.Temp;
            bool srcIsLocal = srcInfo.Section == Section.Temp;

            // The move must be a simple reference move without besing or entering areas
            // 1. Instance Info part
            this.AddPStmnt(CreateMOVE_NADDR(
                                destIsLocal ? NewLocalPointer(destInfo.NativeLocation) :
                                            NewBlockPointer(destInfo.NativeLocation),
                                srcIsLocal ? NewLocalPointer(srcInfo.NativeLocation) :
                                                 NewBlockPointer(srcInfo.NativeLocation)),
                            insertPos);

            // 2. TS referecne part
            this.AddPStmnt(CreateMOVE_NADDR(
                                destIsLocal ? NewLocalPointer(destInfo.NativeLocaionTsR) :
                                            NewBlockPointer(destInfo.NativeLocaionTsR),
                                srcIsLocal ? NewLocalPointer(srcInfo.NativeLocaionTsR) :
                                                NewBlockPointer(srcInfo.NativeLocaionTsR)),
                            insertPos);

            // 3. TS extended part
            this.AddPStmnt(CreateMOVE_NADDR(
                                destIsLocal ? NewLocalPointer(destInfo.NativeLocationTsV) :
                                            NewBlockPointer(destInfo.NativeLocationTsV),
                                srcIsLocal ? NewLocalPointer(srcInfo.NativeLocationTsV) :
                                                NewBlockPointer(srcInfo.NativeLocationTsV)),
                            insertPos);

            return true;
        }

    }
}
