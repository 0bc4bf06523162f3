/*
 * Lowers a function-block call into statements appended to ExpandedLinkList, and lowers each
 * formal/actual parameter pair into copy-in and copy-out transfers. For an instance call, it first
 * builds instance pointers for the classic, retain and volatile areas, then records the copy-in
 * anchor, emits the call and closes it with an ENDCALL node that becomes the copy-out anchor. A
 * global call emits FUNC after two LAR_INDEX loads, and a local call emits FBCALL. The ExpSequence
 * methods each pick an actual-side ident and a formal-side ident and pass both to TransferValue
 * with InsertPos.CopyIn or InsertPos.CopyOut. The state they share is ExpandedLinkList with its
 * CopyIn and CopyOut nodes, LanguageLevel and ParamManager.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
    using System.Collections.Generic;

    /// <summary>
    /// Partial class PlusExpand.
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        #region Privates

        /// <summary>
        /// Returns false without emitting anything only when LanguageLevel is 3 or higher and the
        /// callee interface for this area has length 0. Otherwise it builds the pointer and returns
        /// the callee's result. Example: LanguageLevel 3 with length 0 gives false, but
        /// LanguageLevel 2 with length 0 still builds a pointer that carries length 0.
        /// </summary>
        private bool CreateLocalInstancePointer(MemoryArea realm, IInterfaceAccess multiInstAccess)
        {
            // The length is looked up separately for each area, so the three calls made for one
            // instance can differ, and some of them can be skipped.
            var calleeInterfaceLen = ParamManager.GetCalleeInterfaceLen(PlusExpandUtilities.MemoryAreaToParamArea(realm));

            if (this.LanguageLevel >= 3 && calleeInterfaceLen == 0)
            {
                return false;
            }

            // Only a variable index takes the runtime path. A constant index or no index at all
            // uses precomputed offsets and needs the interface length.
            if (multiInstAccess.HasIndex == HasIndex.VarIndexed)
            {
                return this.CreateVarIndexInstancePointer(realm, multiInstAccess);
            }

            return this.CreateNonVarIndexInstancePointer(PlusExpandUtilities.MemoryAreaToParamArea(realm), multiInstAccess, calleeInterfaceLen);
        }

        /// <summary>
        /// Emits statements that point the caller's own-instance pointer (dest) and the
        /// callee-instance pointer (dest2) at the instance data for one area. It first picks a base
        /// pointer (archive) and a byte offset, and then emits either one NADDR_INSTANCE statement
        /// or a three-statement sequence, depending on LanguageLevel. It always returns true.
        /// </summary>
        private bool CreateNonVarIndexInstancePointer(ParameterArea realm, IInterfaceAccess idb, int len)
        {
            var dest = this.NewCallPtrOwnInst(realm);
            var dest2 = this.NewLocalPtrCalleeInst(realm, false);

            INativeIdent archive = null;

            var actualInfos = this.ParamManager.GetActualInfos(idb, true);
            uint offset = 0;
            // For an environment instance whose actual is not native, the base is the own-instance
            // block pointer. The offset is the multi-instance's absolute offset for the matching
            // area. Any area other than Input, Retain and Temporary leaves the offset at 0.
            if (idb.Section == Section.INSTANCE_FOR_ENVIRONMENT && !actualInfos.IsInNative)
            {
                var multInstAccess = idb as IMultInstAccess;
                archive = this.NewBlockPtrOwnInst(realm);
                switch (realm)
                {
                    case ParameterArea.Input:
                        offset = multInstAccess.ClassicAbsOffset;
                        break;
                    case ParameterArea.Retain:
                        offset = multInstAccess.RetainAbsOffset;
                        break;
                    case ParameterArea.Temporary:
                        offset = multInstAccess.VolatileAbsOffset;
                        break;
                }
            }
            else
            {
                // In every other case the offset is the sum that GetOffsetSumForMultiFB returns
                // for this area. The base is the actual's native location for the same area: a
                // local pointer when the actual lives in internal statics, a block pointer
                // otherwise. An area outside the three cases leaves archive null.
                var sset = idb as ISimaticStorageExtended;
                offset = PlusExpandUtilities.GetOffsetSumForMultiFB(PlusExpandUtilities.ParamAreaToMemoryArea(realm), sset);
                var actualInfos2 = actualInfos as ActualInstanceOfAccessInfo;
                switch (realm)
                {
                    case ParameterArea.Input:
                        if (actualInfos2.Section == Section.INSTANCE_FOR_INTERNAL_STATICS)
                        {
                            archive = this.NewLocalPointer(actualInfos2.NativeLocation);
                        }
                        else
                        {
                            archive = this.NewBlockPointer(actualInfos2.NativeLocation);
                        }

                        break;
                    case ParameterArea.Retain:
                        if (actualInfos2.Section == Section.INSTANCE_FOR_INTERNAL_STATICS)
                        {
                            archive = this.NewLocalPointer(actualInfos2.NativeLocaionTsR);
                        }
                        else
                        {
                            archive = this.NewBlockPointer(actualInfos2.NativeLocaionTsR);
                        }

                        break;
                    case ParameterArea.Temporary:
                        if (actualInfos2.Section == Section.INSTANCE_FOR_INTERNAL_STATICS)
                        {
                            archive = this.NewLocalPointer(actualInfos2.NativeLocationTsV);
                        }
                        else
                        {
                            archive = this.NewBlockPointer(actualInfos2.NativeLocationTsV);
                        }

                        break;
                }
            }

            // Level 3 and above fold length, offset, both pointers and the base into one
            // statement. Lower levels build the same result in three steps: add the offset, store
            // the length, then copy the pointer.
            if (this.LanguageLevel >= 3)
            {
                this.ExpandedLinkList.AddPStmntEnd(this.CreateNADDR_INSTANCE(len, offset, dest, dest2, archive));
            }
            else
            {
                // The offset is cast to int here, so an unsigned value above Int32.MaxValue wraps
                // to a negative number. The NADDR_INSTANCE branch receives it as uint.
                this.ExpandedLinkList.AddPStmntEnd(this.CreateADDOFF(dest2, archive, (int)offset));
                // Writes the interface length as a DInt constant into a further callee-instance
                // pointer ident for the same area.
                this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.MOVE, OperationFlag.Write, null,
                    new IIdent[]
                    {
                        this.NewNativeConstant(TypeClass.TypeDInt, OperandWidth.WDW, len),
                        this.NewLocalPtrCalleeInst(realm, false)
                    }));
                // The own-instance call pointer receives the finished callee-instance pointer, so
                // the ADDOFF and the length MOVE must come before this copy.
                this.ExpandedLinkList.AddPStmntEnd(this.CreateMOVE_NADDR(dest, this.NewLocalPtrCalleeInst(realm, false)));
            }

            return true;
        }

        /// <summary>
        /// Used when the multi-instance index is known only at run time.
        /// CreateMultiInstanceVarIndexAccess appends code that computes the callee-instance
        /// pointer, and that pointer is then copied into the own-instance call pointer. It always
        /// returns true.
        /// </summary>
        private bool CreateVarIndexInstancePointer(MemoryArea realm, IInterfaceAccess multiinstAccess)
        {
            var palloc = this.NewCallPtrOwnInst(PlusExpandUtilities.MemoryAreaToParamArea(realm));
            var nativePointer = this.NewLocalPtrCalleeInst(PlusExpandUtilities.MemoryAreaToParamArea(realm), false);
            this.CreateMultiInstanceVarIndexAccess(nativePointer, multiinstAccess, InsertPos.End, realm, true, this.ParamManager.GetActualInfos(multiinstAccess, true));
            this.ExpandedLinkList.AddPStmntEnd(this.CreateMOVE_NADDR(palloc, nativePointer));

            // Only the volatile area gets the extra PNTINC, BOR and MOVE_Soft statements. The
            // MOVE_Soft writes through the callee-instance pointer at constant offset 0. The
            // classic and retain areas end after the pointer copy.
            if (realm == MemoryArea.Nena_Volatile)
            {
                this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.PNTINC, null, new IIdent[] { nativePointer }));
                this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.BOR));
                this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.MOVE_Soft, OperationFlag.Undef, null,
                    new IIdent[] {
                        this.NewNativeConstant(TypeClass.TypeDWord, OperandWidth.WDW, 9507),
                        this.NewNativeConstant(TypeClass.TypeWord, OperandWidth.WW, 1),
                        this.NewNativeConstant(TypeClass.TypeWord, OperandWidth.WW, 10),
                        this.NewLocalPtrIndirectConstOffset(nativePointer, 0, false, false, false)
                    }));
            }

            return true;
        }

        /// <summary>
        /// Returns false and emits nothing when neither CallInfo.IDB nor the callee is an
        /// IInterfaceAccess. The cast on IDB is a direct cast, so a non-null IDB of another type
        /// throws InvalidCastException instead of falling back to the callee. On success it returns
        /// true, whatever the three pointer calls return.
        /// </summary>
        private bool ExpandInitFBFBMulti(
            IPlusStatement plusStatement,
            IIdent callee,
            bool isCallGlobal)
        {
            IInterfaceAccess idb = (IInterfaceAccess)plusStatement.CallInfo.IDB;
            if (idb == null)
            {
                idb = plusStatement.CallInfo.Callee as IInterfaceAccess;
            }

            if (idb == null)
            {
                return false;
            }
            // Erzeugen der Pointer für die Multiinstanz
            this.CreateLocalInstancePointer(MemoryArea.Classic, idb);
            this.CreateLocalInstancePointer(MemoryArea.Nena_Retain, idb);
            this.CreateLocalInstancePointer(MemoryArea.Nena_Volatile, idb);
            // CopyIn is set to whatever node is last after the pointer setup. If all three pointer
            // calls emitted nothing, this is the node that was last before the call expansion
            // began.
            this.ExpandedLinkList.CopyIn = this.ExpandedLinkList.Last;

            // A global call loads both DB registers from the block's DB1 and DB2 and moves CopyIn
            // to the second LAR_INDEX node, so copy-in code is anchored after both loads.
            if (isCallGlobal)
            {
                this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.LAR_INDEX, null, new IIdent[] { this.NewCallDB1(), this.NewBlockDB1() }));
                this.ExpandedLinkList.CopyIn = this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.LAR_INDEX, null, new IIdent[] { this.NewCallDB2(), this.NewBlockDB2() }));
                this.ExpandedLinkList.CopyOut = this.ExpandedLinkList.AddPStmntEnd(this.GenerateCallExecute(PlusOperator.FUNC, plusStatement, callee, idb));
            }
            else
            {
                this.ExpandedLinkList.CopyOut = this.ExpandedLinkList.AddPStmntEnd(this.GenerateCallExecute(PlusOperator.FBCALL, plusStatement, callee, idb));
            }

            // CopyOut is overwritten with the ENDCALL node, so the call node stored into CopyOut
            // just before this is not the final anchor.
            this.ExpandedLinkList.CopyOut = this.AppendBreakStatementForCallPath();

            return true;
        }

        /// <summary>
        /// Local-IDB variant: only the input area gets an instance pointer, opened through AUF at
        /// the actual's native location and offset. The retain and temporary own-instance pointers
        /// are set to NIL. Unlike ExpandInitFBFBMulti, it does not check IDB for null, and it
        /// always returns true.
        /// </summary>
        private bool ExpandInitFBFBLocalIDB(IPlusStatement plusStatement, IIdent callee, bool isCallGlobal)
        {
            var idb = plusStatement.CallInfo.IDB;
            var actualInfos = this.ParamManager.GetActualInfos(idb, true);
            // The current boolean value is stored into a fresh bool local slot before the pointer
            // setup and is loaded back from it once the setup is done, so the setup statements sit
            // between the store and the load.
            var archive = this.NewLocalSlot(TypeClass.TypeBool);
            this.ExpandedLinkList.AddPStmntEnd(this.CreateST(archive));
            // AUF takes the input interface length, the callee-instance pointer, an indirect block
            // pointer at the actual's offset (type-safe when the actual's area is type-safe), the
            // DB area, and 0.
            this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.AUF, OperationFlag.Write, null,
                new IIdent[] {
                    this.NewNativeConstant(TypeClass.TypeDInt, OperandWidth.WDW, this.ParamManager.GetCalleeInterfaceLen(ParameterArea.Input)),
                    this.NewLocalPtrCalleeInst(ParameterArea.Input, false),
                    this.NewBlockPtrIndirectConstOffset(actualInfos.NativeLocation, actualInfos.GetOffset(), true, PlusExpandUtilities.IsTypeSafe(actualInfos.ParameterArea), false),
                    this.NewAreaAccess(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area.DB),
                    this.NewNativeConstant(TypeClass.TypeInt, OperandWidth.WDW, 0)
                }));
            this.ExpandedLinkList.AddPStmntEnd(
                this.CreateMOVE_NADDR(this.NewCallPtrOwnInst(ParameterArea.Input),
                    this.NewLocalPtrCalleeInst(ParameterArea.Input, false)));
            // Both NIL assignments use the own-instance call pointers, so a callee reached this
            // way has no retain or temporary instance pointer.
            this.ExpandedLinkList.AddPStmntEnd(this.CreateNADDR_NIL(false, this.NewCallPtrOwnInst(ParameterArea.Retain)));
            this.ExpandedLinkList.AddPStmntEnd(this.CreateNADDR_NIL(false, this.NewCallPtrOwnInst(ParameterArea.Temporary)));
            // The same PNTINC, BOR and MOVE_Soft pattern as in the volatile case of
            // CreateVarIndexInstancePointer, applied here to the input callee-instance pointer,
            // with its own first constant.
            this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.PNTINC, null, new IIdent[] { this.NewLocalPtrCalleeInst(ParameterArea.Input, false) }));
            this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.BOR));
            this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.MOVE_Soft, OperationFlag.Undef, null,
                new IIdent[] {
                    this.NewNativeConstant(TypeClass.TypeDWord, OperandWidth.WDW, 9523),
                    this.NewNativeConstant(TypeClass.TypeWord, OperandWidth.WW, 1),
                    this.NewNativeConstant(TypeClass.TypeWord, OperandWidth.WW, 10),
                    this.NewLocalPtrIndirectConstOffset(this.NewLocalPtrCalleeInst(ParameterArea.Input, false), 0, false, false, false)
                }));
            this.ExpandedLinkList.AddPStmntEnd(this.CreateLD_BOOL(archive));
            // CopyIn is anchored at the reload of the saved boolean, so copy-in code lands after
            // the whole pointer setup.
            this.ExpandedLinkList.CopyIn = this.ExpandedLinkList.Last;

            if (isCallGlobal)
            {
                // Unlike the multi-instance path, DB1 is loaded from the block's DB2, and DB2 is
                // loaded from the own-instance input pointer just set up.
                this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.LAR_INDEX, null, new IIdent[] { this.NewCallDB1(), this.NewBlockDB2() }));
                this.ExpandedLinkList.CopyIn = this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.LAR_INDEX, null, new IIdent[] { this.NewCallDB2(), this.NewCallPtrOwnInst(ParameterArea.Input) }));
                // The LAR_INDEX node that becomes CopyIn and the call node both receive fresh
                // statement UIDs from GetNextStatementUID.
                this.ExpandedLinkList.CopyIn.Value.UId = this.GetNextStatementUID();
                this.ExpandedLinkList.CopyOut = this.ExpandedLinkList.AddPStmntEnd(this.GenerateCallExecute(PlusOperator.FUNC, plusStatement, callee, idb));
            }
            else
            {
                this.ExpandedLinkList.CopyOut = this.ExpandedLinkList.AddPStmntEnd(this.GenerateCallExecute(PlusOperator.FBCALL, plusStatement, callee, idb));
            }

            this.ExpandedLinkList.CopyOut.Value.UId = this.GetNextStatementUID();

            // As in the multi-instance path, the final CopyOut anchor is the ENDCALL node.
            this.ExpandedLinkList.CopyOut = this.AppendBreakStatementForCallPath();

            return true;
        }

        /// <summary>
        /// Appends an ENDCALL statement to close the call path and returns its node. Both call
        /// expansions store the returned node as CopyOut.
        /// </summary>
        private LinkedListNode<IBaseStatement> AppendBreakStatementForCallPath()
        {
            LinkedListNode<IBaseStatement> stBreakCallPath = this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.ENDCALL));
            return stBreakCallPath;
        }

        #endregion Privates

        #region Formal Sequences

        #region Sequence 1

        /// <summary>
        /// Copies the actual operand unchanged, with no access expansion, into the call slot given
        /// by the formal's native range and location, at the copy-in position. Both idents are
        /// passed by ref, so TransferValue may replace them.
        /// </summary>
        private void ExpSequence1(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent callSlot = this.NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);
            IIdent source = actualParameter.Operand;
            this.TransferValue(actualParameter, formalParameter, ref source, ref callSlot, impliciter, InsertPos.CopyIn);
        }

        #endregion Sequence 1

        #region Sequence 2

        /// <summary>
        /// The formal side is an indirect access through the call-instance pointer, using the
        /// formal's parameter area and offset. As in ExpSequence1, the actual operand goes in the
        /// third argument of TransferValue and the formal side in the fourth, despite the local
        /// names.
        /// </summary>
        private void ExpSequence2(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent source = this.NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);
            IIdent dest = actualParameter.Operand;
            this.TransferValue(actualParameter, formalParameter, ref dest, ref source, impliciter, InsertPos.CopyIn);
        }

        #endregion Sequence 2

        #region Sequence 3

        /// <summary>
        /// Copy-in runs before copy-out. A copy-in of an array or reference access stores its
        /// expanded ident in AccessIdent, and the copy-out that follows reuses it. If neither flag
        /// is set, nothing is emitted.
        /// </summary>
        private void ExpSequence3(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            if (formalParameter.DoCopyIn)
            {
                this.ExpSequence3In(formalParameter, actualParameter, impliciter);
            }

            if (formalParameter.DoCopyOut)
            {
                this.ExpSequence3Out(formalParameter, actualParameter, impliciter);
            }
        }

        /// <summary>
        /// The actual side is chosen in this order: a type operand is handed to ExpSequence13 and
        /// no transfer is emitted here; a native actual is used as is; an array or reference access
        /// is expanded and remembered; anything else gets a plain expansion.
        /// </summary>
        private void ExpSequence3In(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent source = null;
            IIdent dest = null;

            if (actualParameter.Operand is ITypeOperand)
            {
                this.ExpSequence13(formalParameter, actualParameter);
                return;
            }
            else if (actualParameter.IsInNative)
            {
                source = actualParameter.Operand;
            }
            else if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                // The fourth and fifth ExpandAccess arguments are true only when a copy-out will
                // follow, and the result is kept in AccessIdent so ExpSequence3Out expands the
                // access only once.
                source = this.ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, false);
                actualParameter.AccessIdent = source;
            }
            else
            {
                source = this.ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
            }

            dest = this.NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);

            this.TransferValue(actualParameter, formalParameter, ref source, ref dest, impliciter, InsertPos.CopyIn);
        }

        /// <summary>
        /// Uses the native operand directly, or else the AccessIdent left by copy-in. Only when
        /// neither exists does it expand the access anew at the copy-out position, with the fourth
        /// argument true.
        /// </summary>
        private void ExpSequence3Out(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent source = null;
            if (actualParameter.IsInNative)
            {
                source = actualParameter.Operand;
            }
            else if (actualParameter.AccessIdent != null)
            {
                source = actualParameter.AccessIdent;
            }
            else
            {
                source = this.ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, false);
            }

            IIdent dest = this.NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);
            this.TransferValue(actualParameter, formalParameter, ref source, ref dest, impliciter, InsertPos.CopyOut);
        }

        #endregion Sequence 3

        #region Sequence 4

        /// <summary>
        /// Same copy-in-then-copy-out dispatch and AccessIdent reuse as ExpSequence3, but its
        /// halves have no type-operand or native-actual cases and always go through access
        /// expansion.
        /// </summary>
        private void ExpSequence4(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            if (formalParameter.DoCopyIn)
            {
                this.ExpSequence4In(formalParameter, actualParameter, impliciter);
            }

            if (formalParameter.DoCopyOut)
            {
                this.ExpSequence4Out(formalParameter, actualParameter, impliciter);
            }
        }

        private void ExpSequence4In(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent source = null;

            var dest = actualParameter.Operand;

            // An array or reference access is remembered in AccessIdent for ExpSequence4Out, and
            // its expansion flags are true only when a copy-out follows.
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                source = this.ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, false);
                actualParameter.AccessIdent = source;
            }
            else
            {
                source = this.ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
            }

            IIdent dest2 = this.NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);
            this.TransferValue(actualParameter, formalParameter, ref source, ref dest2, impliciter, InsertPos.CopyIn);
        }

        private void ExpSequence4Out(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            // An IEC_TIMER actual is rejected with PlusExpandException before any copy-out
            // statement is emitted. Any copy-in emitted by ExpSequence4In remains in the list.
            if (actualParameter.IsIECTIMER)
            {
                throw new PlusExpandException("IEC_TIMER member not allowed for copy-out");
            }

            IIdent source;
            if (actualParameter.AccessIdent != null)
            {
                source = actualParameter.AccessIdent;
            }
            else
            {
                source = this.ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, false);
            }

            IIdent dest = this.NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);
            this.TransferValue(actualParameter, formalParameter, ref source, ref dest, impliciter, InsertPos.CopyOut);
        }

        #endregion Sequence 4

        #region Sequence 5

        /// <summary>
        /// Unlike sequences 3 and 4, each direction expands the actual access independently and
        /// never uses AccessIdent, even when both copy-in and copy-out run.
        /// </summary>
        private void ExpSequence5(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            if (formalParameter.DoCopyIn)
            {
                this.ExpSequence5In(formalParameter, actualParameter, impliciter);
            }

            if (formalParameter.DoCopyOut)
            {
                this.ExpSequence5Out(formalParameter, actualParameter, impliciter);
            }
        }

        /// <summary>
        /// A plain expansion at the copy-in position, transferred into the formal's call slot.
        /// </summary>
        private void ExpSequence5In(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent source = null;

            source = this.ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);

            IIdent dest = this.NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);
            this.TransferValue(actualParameter, formalParameter, ref source, ref dest, impliciter, InsertPos.CopyIn);
        }

        /// <summary>
        /// The copy-out expansion sets the fourth ExpandAccess argument to true, which the copy-in
        /// expansion leaves false.
        /// </summary>
        private void ExpSequence5Out(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent source = null;
            source = this.ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, false);

            IIdent dest = this.NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);

            this.TransferValue(actualParameter, formalParameter, ref source, ref dest, impliciter, InsertPos.CopyOut);
        }

        #endregion Sequence 5

        #region Sequence 6

        /// <summary>
        /// Same independent per-direction expansion as ExpSequence5. The formal side is the
        /// indirect call-instance access used by ExpSequence2 rather than a call slot.
        /// </summary>
        private void ExpSequence6(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            if (formalParameter.DoCopyIn)
            {
                this.ExpSequence6In(formalParameter, actualParameter, impliciter);
            }

            if (formalParameter.DoCopyOut)
            {
                this.ExpSequence6Out(formalParameter, actualParameter, impliciter);
            }
        }

        private void ExpSequence6In(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent source = null;
            source = this.ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);

            // A new indirect call-instance ident is built for each direction from the formal's
            // area, offset and byte-bool flag.
            IIdent dest = this.NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);
            this.TransferValue(actualParameter, formalParameter, ref source, ref dest, impliciter, InsertPos.CopyIn);
        }

        private void ExpSequence6Out(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            // The formal-side ident is built before the actual access is expanded. It still goes
            // in the fourth argument of TransferValue, the same position as in the copy-in half.
            IIdent dest = this.NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

            IIdent source = null;
            source = this.ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, false);

            this.TransferValue(actualParameter, formalParameter, ref source, ref dest, impliciter, InsertPos.CopyOut);
        }

        #endregion Sequence 6

        #endregion Formal Sequences
    }
}
