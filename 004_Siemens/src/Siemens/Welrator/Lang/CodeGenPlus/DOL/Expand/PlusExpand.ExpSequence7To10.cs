/*
 * Emits the statements that pass one actual parameter to one formal parameter of a call, for four
 * passing schemes. Each top-level method picks a variant based on one of three things: the
 * formal's copy direction, whether the call is an FC or an FB call, or the actual operand's scope.
 * Each variant appends statements to ExpandedLinkList's copy-in list and, for some schemes, its
 * copy-out list. Values move in one of three ways: copied with TransferValue, passed as a pointer
 * to the actual's memory, or, when the actual and formal areas differ in type safety, copied into
 * a temporary local structure and back. In sequence 7, the copy-in variant stores its expanded
 * access ident on the actual parameter, so the copy-out variant called afterwards for the same
 * pair reuses it.
 */
using Siemens.Automation.Utilities.Logger;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Structure;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal.MC7;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal.MC7.Generator;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.IntegrityCheck;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.MC7.Optimizer;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.MC7.UsageList;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.AreaAccess;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.DebugInfo;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using TypeConverters = Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.Design;
using Siemens.Automation.UserProjectManagement.DOLExternal;
using Siemens.Welrator.Lang.Common.DOLExternal.DynamicDispatch;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using System;
using Siemens.Automation.Utilities;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand : PlusExpandBase
    {

        /// <summary>
        /// Copy-in runs before copy-out, and the Out variants rely on that order. For an array or
        /// reference operand, the In variant stores the expanded ident in
        /// actualParameter.AccessIdent, and the Out variant picks it up. A formal with both flags
        /// set gets both halves; a formal with neither flag set gets no statements from this
        /// method.
        /// </summary>
        void ExpSequence7(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter)
        {
            if (formalParameter.DoCopyIn)
            {
                if (formalParameter.IsFCCall == true) // FC Call
                {
                    ExpSequence7FCIn(formalParameter, actualParameter, impliciter);
                }
                else // FB Call
                {
                    ExpSequence7FBIn(formalParameter, actualParameter, impliciter);
                }
            }

            if (formalParameter.DoCopyOut)
            {
                if (formalParameter.IsFCCall == true) // FC Call
                {
                    ExpSequence7FCOut(formalParameter, actualParameter, impliciter);
                }
                else // FB Call
                {
                    ExpSequence7FBOut(formalParameter, actualParameter, impliciter);
                }
            }
        }

        /// <summary>
        /// For an FC call, the actual's value is copied into a new call slot placed at the formal's
        /// native range and location.
        /// </summary>
        void ExpSequence7FCIn(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent acc_ident = null;
            // When the operand needs an array or reference access sequence, the expansion is
            // stored on the actual parameter so ExpSequence7FCOut reuses it instead of expanding
            // it again. The formal's DoCopyOut value is forwarded in two of ExpandAccess's flag
            // positions, where the plain-operand branch passes false.
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand) == true)
            {
                acc_ident = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, false);
                actualParameter.AccessIdent = acc_ident;
            }
            else
            {
                // Plain operands are not stored on the actual parameter, so the copy-out variant
                // expands them again on its own.
                acc_ident = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
            }

            IIdent dest_ident = NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);

            TransferValue(actualParameter, formalParameter, ref acc_ident, ref dest_ident, impliciter, InsertPos.CopyIn);
        }

        void ExpSequence7FCOut(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter)
        {
            // An IEC_TIMER member is rejected with PlusExpandException before any ident is created
            // or statement appended.
            if (actualParameter.IsIECTIMER)
            {
                throw new PlusExpandException("IEC_TIMER member not allowed for copy-out");
            }

            IIdent acc_ident = null;
            // Reuses the ident stored by ExpSequence7FCIn when a copy-in expansion was kept.
            // Otherwise the access is expanded at the copy-out position, with the second flag set
            // to true, unlike both copy-in expansions.
            if (actualParameter.AccessIdent != null)
            {
                acc_ident = actualParameter.AccessIdent;
            }
            else
            {
                acc_ident = ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, false);
            }

            // A fresh call slot is created for the copy-out, not the ident from copy-in. The
            // transfer differs from copy-in only in passing InsertPos.CopyOut.
            IIdent dest_ident = NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);

            TransferValue(actualParameter, formalParameter, ref acc_ident, ref dest_ident, impliciter, InsertPos.CopyOut);
        }

        /// <summary>
        /// FB counterpart of ExpSequence7FCIn: the access expansion and storing rule are identical,
        /// but the destination lies in the called block's instance.
        /// </summary>
        void ExpSequence7FBIn(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent acc_ident = null;
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand) == true)
            {
                acc_ident = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, false);
                actualParameter.AccessIdent = acc_ident;
            }
            else
            {
                acc_ident = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);

            }

            // Instead of a call slot, the destination addresses the formal inside the called
            // instance through an indirect pointer: the formal's parameter area at the constant
            // formalParameter.Offset, with IsByteBool passed through.
            IIdent dest_ident = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

            TransferValue(actualParameter, formalParameter, ref acc_ident, ref dest_ident, impliciter, InsertPos.CopyIn);
        }

        void ExpSequence7FBOut(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter)
        {
            // Same IEC_TIMER restriction as the FC copy-out; the exception is raised before any
            // statement is appended.
            if (actualParameter.IsIECTIMER)
            {
                throw new PlusExpandException("IEC_TIMER member not allowed for copy-out");
            }

            IIdent acc_ident = null;
            if (actualParameter.AccessIdent != null)
            {
                acc_ident = actualParameter.AccessIdent;
            }
            else
            {
                // Only reached when ExpSequence7FBIn did not store an ident, which happens for
                // plain operands or when no copy-in ran.
                acc_ident = ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, false);
            }

            // Addresses the same instance location as the copy-in destination, rebuilt here rather
            // than reused.
            IIdent dest_ident = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

            TransferValue(actualParameter, formalParameter, ref acc_ident, ref dest_ident, impliciter, InsertPos.CopyOut);
        }

        /// <summary>
        /// Sequence 8 gives the callee a pointer to the actual. Operands with Global or GlobalTemp
        /// scope, and interface accesses in the GlobalTemp section, take the GlobTemp variant;
        /// every other operand takes the ParaStat variant.
        /// </summary>
        void ExpSequence8(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter)
        {
            if (actualParameter.Operand.Scope == OperandScope.Global ||
                actualParameter.Operand.Scope == OperandScope.GlobalTemp ||
                (actualParameter.Operand is IInterfaceAccess && ((IInterfaceAccess)actualParameter.Operand).Section == Section.GlobalTemp))
            {
                ExpSequence8GlobTemp(formalParameter, actualParameter, impliciter);
            }
            else
            {
                ExpSequence8ParaStat(formalParameter, actualParameter, impliciter);
            }
        }

        void ExpSequence8GlobTemp(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent originalIdent = actualParameter.Operand;

            int size = -1;
            // A simple operand is treated as a data block: it is re-addressed as a temp global
            // built from its block number, the actual's area and the actual's offset, and its size
            // is the formal's SizeInBytes. All other operands take their size from GetFormalSize.
            if (actualParameter.ActualMatrixType == ActualParameterType.SimpleOperand)
            {
                var sOp = actualParameter.Operand as IDBBlock;
                originalIdent = NewTempGlobal(sOp.Number, actualParameter.ParameterArea, actualParameter.GetOffset());
                size = formalParameter.SizeInBytes;
            }
            else
            {
                size = PlusExpandUtilities.GetFormalSize(formalParameter, actualParameter);
            }

            // resultPtr is the formal's call pointer. In the no-copy branch it receives the
            // actual's address; in the copy branch it is not used.
            INativeIdent resultPtr = NewCallPointer(formalParameter.NativeLocation);

            // No copy is made when both areas give the same IsTypeSafe result (both type-safe or
            // both not), or when the parameter type needs no local copy. In that case the call
            // pointer addresses the actual itself.
            if ((PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) == PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))  // no copy
                || PlusExpandUtilities.NoLocalCopyRequiredForParameterType(actualParameter))
            {
                // For array or reference operands, the expansion yields a native pointer that
                // MOVE_NADDR copies into the call pointer. The last ExpandAccess flag is true only
                // when a formal array dimension has variable length and is not passed through.
                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    INativeIdent resultSlot = ExpandAccess(actualParameter, InsertPos.CopyIn, PlusExpandUtilities.NeedsVarIndexCopyOutTCS(formalParameter.Section, actualParameter.Type),
                          true, false, false, PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter)) as INativeIdent;

                    ExpandedLinkList.AddPStmntCopyIn(
                        CreateMOVE_NADDR(resultPtr, resultSlot));
                }
                else
                {
                    // Otherwise the call pointer is set directly to the operand with a length
                    // grant of size. The grant is writable only if
                    // IsFWriteForActualParameterAllowed permits it for this operand.
                    bool write = IsFWriteForActualParameterAllowed(originalIdent);
                    ExpandedLinkList.AddPStmntCopyIn(
                        CreateNADDR_DIRECT_GRANT(write, size, resultPtr, originalIdent));

                }
            }
            //reference copying:
            else
            {
                // The areas differ in type safety, so the data is copied into a temp local
                // structure. The temp pointer comes from NewLocalPointerCopyInOut when a copy-out
                // follows, and is a plain local pointer otherwise.
                INativeIdent tmpPtr = formalParameter.DoCopyOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();

                IIdent accessIdent = null;

                int originalOffset = actualParameter.GetOffset();

                // The temp is requested with size times 8; for example, a size of 20 gives 160.
                IInterfaceAccess tmpStructInst = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, size * 8); // varying length ANY structured datatypes require size at runtime; must be copied in 8kiByte sized steps

                // This grant makes tmpPtr cover the temp structure. It is appended to the copy-in
                // list ahead of the statements that TransferBlockStringStructCopyIn adds later.
                ExpandedLinkList.AddPStmntCopyIn(
                    CreateNADDR_DIRECT_GRANT(true, size, tmpPtr, tmpStructInst));

                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    accessIdent = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, false) as INativeIdent;
                }
                else
                {
                    // For a non-sequence operand, CreateDB_Temp_NADDR_DIRECT_GRANT builds the
                    // grant statement and returns accessIdent through its out parameter. The grant
                    // length is AreaGrantLenFromOffset, not size.
                    bool write = IsFWriteForActualParameterAllowed(originalIdent);
                    ExpandedLinkList.AddPStmntCopyIn(
                    CreateDB_Temp_NADDR_DIRECT_GRANT(write, actualParameter.AreaGrantLenFromOffset, true, ParamManager.GetActualInfos(originalIdent, true),
                                            out accessIdent, formalParameter.DoCopyOut, true));
                }

                // The copy target reads through tmpPtr at offset 0. Its type safety follows the
                // formal's area, not the actual's.
                IIdent tmpPtrOffset = NewLocalPtrIndirectConstOffset(tmpPtr, 0, true, PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea), formalParameter.IsByteBool);

                // Copy-in fills the temp from the actual. The copy-out request that follows writes
                // back through the same accessIdent, and both calls receive the same size.
                TransferBlockStringStructCopyIn(actualParameter, formalParameter, accessIdent, tmpPtrOffset, tmpPtr, size, tmpStructInst);

                TransferBlockStringStructCopyOut(actualParameter, formalParameter, accessIdent, tmpPtrOffset, size);
            }
        }

        /// <summary>
        /// Handles operands outside the global scopes, addressing them relative to the calling
        /// block's own instance.
        /// </summary>
        void ExpSequence8ParaStat(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter)
        {
            if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) == PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
            {
                INativeIdent result = NewCallPointer(formalParameter.NativeLocation);

                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    INativeIdent resultPtr = ExpandAccess(actualParameter, InsertPos.CopyIn, PlusExpandUtilities.NeedsVarIndexCopyOutTCS(formalParameter.Section, actualParameter.Type),
                        true, false, false, PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter)) as INativeIdent;

                    ExpandedLinkList.AddPStmntCopyIn(
                    CreateMOVE_NADDR(result, resultPtr));
                }
                else
                {
                    // The call pointer is computed with ADDOFF as the own-instance block pointer
                    // for the actual's area plus the actual's constant offset.
                    ExpandedLinkList.AddPStmntCopyIn(
                        CreateADDOFF(result, NewBlockPtrOwnInst(actualParameter.ParameterArea), actualParameter.GetOffset()));
                    // When a formal array dimension has variable length and is not passed through,
                    // a writable length grant of the actual's SizeInBytesActual is appended after
                    // the address computation.
                    if (PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter))
                    {
                        ExpandedLinkList.AddPStmntCopyIn(
                            CreateNADDR_GRANT_LEN(true, actualParameter.SizeInBytesActual, result));
                    }
                }
            }
            //reference copying:
            else
            {
                INativeIdent tmpPtr = formalParameter.DoCopyOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();

                IIdent accessIdent = null;
                // The size always comes from GetFormalSize here, because this variant has no
                // simple-operand case.
                int size = PlusExpandUtilities.GetFormalSize(formalParameter, actualParameter);

                IInterfaceAccess tmpStructInst = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, size * 8); // varying length ANY structured datatypes require size at runtime; must be copied in 8kiByte sized steps

                ExpandedLinkList.AddPStmntCopyIn(
                          CreateNADDR_DIRECT_GRANT(true, size, tmpPtr, tmpStructInst));

                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    accessIdent = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut,
                        formalParameter.DoCopyOut, false, true, false) as INativeIdent;
                }
                else
                {
                    // Non-sequence operands are reached through an indirect own-instance pointer
                    // at the actual's constant offset, honouring IsByteBool.
                    accessIdent = NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(),
                        actualParameter.IsByteBool);
                }

                IIdent tmpPtrOffset = NewLocalPtrIndirectConstOffset(tmpPtr, 0, true, PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea), formalParameter.IsByteBool);


                TransferBlockStringStructCopyIn(actualParameter, formalParameter, accessIdent, tmpPtrOffset, tmpPtr, size, tmpStructInst);

                TransferBlockStringStructCopyOut(actualParameter, formalParameter, accessIdent, tmpPtrOffset, size);
            }
        }

        /// <summary>
        /// Dispatch on the operand's scope, matching sequence 8: global, global-temp and
        /// GlobalTemp-section interface accesses go one way, and everything else goes the other.
        /// </summary>
        void ExpSequence9(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (actualParameter.Operand.Scope == OperandScope.Global ||
                actualParameter.Operand.Scope == OperandScope.GlobalTemp ||
                (actualParameter.Operand is IInterfaceAccess && ((IInterfaceAccess)actualParameter.Operand).Section == Section.GlobalTemp))
            {
                ExpSequence9SimpleGlobalTemp(formalParameter, actualParameter);
            }
            else
            {
                ExpSequence9ParaStat(formalParameter, actualParameter);
            }
        }

        /// <summary>
        /// The actual is passed through a temp local of TypeClass.Time that is filled with a
        /// reference to the actual. The call pointer is then granted over that temp with length 6.
        /// A type-safe actual area is rejected with an exception and produces no statements.
        /// </summary>
        void ExpSequence9SimpleGlobalTemp(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                IIdent originalIdent = null;
                if (actualParameter.Operand is IInterfaceAccess)
                {
                    IInterfaceAccess inst = actualParameter.Operand as IInterfaceAccess;
                    // An interface access is re-addressed as a temp at its parent offset, the sum
                    // of its absolute and relative offsets (16 + 4 gives 20). Other operands are
                    // used unchanged.
                    originalIdent = NewTempParentOffset(actualParameter.Type, inst.AbsOffset + inst.RelOffset);
                }
                else
                {
                    originalIdent = actualParameter.Operand;
                }

                IIdent tmpOptDB = NewTempLocal(formalParameter.ParameterArea, TypeClass.Time);

                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    // The access expansion passes false in every flag position, unlike the
                    // sequence 7 and 8 expansions.
                    INativeIdent accessPtr = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, false, false) as INativeIdent;

                    ExpandedLinkList.AddPStmntCopyIn(
                        CreateMOVE_MREF(tmpOptDB, accessPtr));

                    // A global-temp interface access has its reference incremented in place with
                    // INC_REF after the move; tmpOptDB is both source and target.
                    if (actualParameter.Operand is IInterfaceAccess && actualParameter.Section == Section.GlobalTemp)
                    {
                        ExpandedLinkList.AddPStmntCopyIn(
                            CreateINC_REF(TypeClass.Time, tmpOptDB, tmpOptDB));
                    }
                }
                else if (originalIdent is IDBBlock || originalIdent is IGlobalAccess)
                {
                    // Data block and global accesses first get a direct address in a fresh local
                    // pointer, and the reference is moved from that pointer. Any other operand has
                    // its reference built directly with MREF.
                    INativeIdent ptrOriginalIdent = NewLocalPointer();

                    ExpandedLinkList.AddPStmntCopyIn(
                    CreateNADDR_DIRECT(ptrOriginalIdent, originalIdent));
                    ExpandedLinkList.AddPStmntCopyIn(
                    CreateMOVE_MREF(tmpOptDB, ptrOriginalIdent));

                }
                else
                {
                    ExpandedLinkList.AddPStmntCopyIn(
                    CreateMREF(tmpOptDB, originalIdent));
                }

                // The grant is appended after the reference has been placed in tmpOptDB, so the
                // call pointer is set over a filled temp.
                ExpandedLinkList.AddPStmntCopyIn(
                    CreateNADDR_DIRECT_GRANT(true, 6, NewCallPointer(formalParameter.NativeLocation), tmpOptDB));
            }
            else
            {
                throw new PlusExpandException("optimized data not allowed on any or pointer.");
            }
        }

        /// <summary>
        /// Same scheme as the global variant, but the actual is addressed relative to the own
        /// instance, and its type-safe case is rejected in the same way.
        /// </summary>
        void ExpSequence9ParaStat(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                IIdent tmpOptDB = NewTempLocal(formalParameter.ParameterArea, TypeClass.Time);

                INativeIdent accessPtr = null;
                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    accessPtr = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, false, false) as INativeIdent;
                }
                else
                {
                    // Non-sequence operands get their address computed with ADDOFF from the
                    // own-instance pointer for the actual's area and the actual's offset.
                    accessPtr = NewLocalPointer();
                    ExpandedLinkList.AddPStmntCopyIn(
                        CreateADDOFF(accessPtr, NewBlockPtrOwnInst(actualParameter.ParameterArea), actualParameter.GetOffset()));
                }

                ExpandedLinkList.AddPStmntCopyIn(
                    CreateMOVE_MREF(tmpOptDB, accessPtr));

                ExpandedLinkList.AddPStmntCopyIn(
                    CreateNADDR_DIRECT_GRANT(true, 6, NewCallPointer(formalParameter.NativeLocation), tmpOptDB));
            }
            else
            {
                throw new PlusExpandException("optimized data not allowed on any or pointer.");
            }
        }

        void ExpSequence10(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter, ICallInfo callInfo)
        {
            // A null actual, or an actual without an operand, is handled by ExpSequence10Null and
            // skips the scope dispatch. Otherwise the dispatch matches sequences 8 and 9.
            if (actualParameter == null || actualParameter.Operand == null)
            {
                ExpSequence10Null(formalParameter, actualParameter);
                return;
            }

            if (actualParameter.Operand.Scope == OperandScope.Global ||
                actualParameter.Operand.Scope == OperandScope.GlobalTemp ||
                (actualParameter.Operand is IInterfaceAccess && ((IInterfaceAccess)actualParameter.Operand).Section == Section.GlobalTemp))
            {
                ExpSequence10GlobTemp(formalParameter, actualParameter, impliciter, callInfo);
            }
            else
            {
                ExpSequence10ParaStat(formalParameter, actualParameter, impliciter, callInfo);
            }
        }

        /// <summary>
        /// Works like ExpSequence8GlobTemp, but adds an escape to the no-copy path and extra steps
        /// for a formal area that is not type-safe.
        /// </summary>
        void ExpSequence10GlobTemp(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter, ICallInfo callInfo)
        {
            IIdent originalIdent = actualParameter.Operand;

            int size = -1;
            // Same simple-operand rule as sequence 8: it is re-addressed as a temp global by block
            // number, area and offset, and sized by the formal.
            if (actualParameter.ActualMatrixType == ActualParameterType.SimpleOperand)
            {
                var sOp = actualParameter.Operand as IDBBlock;
                originalIdent = NewTempGlobal(sOp.Number, actualParameter.ParameterArea, actualParameter.GetOffset());
                size = formalParameter.SizeInBytes;
            }
            else
            {
                size = PlusExpandUtilities.GetFormalSize(formalParameter, actualParameter);
            }

            if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) == PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
            {  // no copy, same parameterarea e.g. global-temp to global-temp
                ExpandCodeSequence10GlobTempForTypeSafeParameterArea(actualParameter, formalParameter, originalIdent, size);
            }
            else
            { // need copy
                // When IsSuppressionOfOptimizedLocalCopyNeeded holds for this call, the no-copy
                // helper is used despite the mismatch. The method then returns before any temp or
                // pointer is created.
                if (IsSuppressionOfOptimizedLocalCopyNeeded(callInfo))
                {
                    ExpandCodeSequence10GlobTempForTypeSafeParameterArea(actualParameter, formalParameter, originalIdent, size);
                    return;
                }
                //reference copying:
                INativeIdent tmpLocalAddr = formalParameter.DoCopyOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();

                IIdent accessIdent = null;

                int originalOffset = actualParameter.GetOffset();

                IInterfaceAccess tmpStructInst = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, size * 8); // varying length ANY structured datatypes require size at runtime; must be copied in 8kiByte sized steps

                ExpandedLinkList.AddPStmntCopyIn(
                    CreateNADDR_DIRECT_GRANT(true, size, tmpLocalAddr, tmpStructInst));

                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand)) // e.g. GLOB_temp["ARR_STRUCT"].TIME
                {
                    accessIdent = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, false) as INativeIdent;
                }
                else
                {
                    bool write = IsFWriteForActualParameterAllowed(originalIdent);
                    // The grant is writable only if IsFWriteForActualParameterAllowed permits it.
                    // accessIdent is returned through the out parameter.
                    ExpandedLinkList.AddPStmntCopyIn(
                    CreateDB_Temp_NADDR_DIRECT_GRANT(write, actualParameter.AreaGrantLenFromOffset, true, ParamManager.GetActualInfos(originalIdent, true),
                                            out accessIdent, formalParameter.DoCopyOut, true));
                }


                IIdent tmpLocalPtrInstOffConst = NewLocalPtrIndirectConstOffset(tmpLocalAddr, 0, true, PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea), formalParameter.IsByteBool);

                TransferBlockStringStructCopyIn(actualParameter, formalParameter, accessIdent, tmpLocalPtrInstOffConst, tmpLocalAddr, size, tmpStructInst);

                // For a formal area that is not type-safe, the formal's slot in the called
                // instance also receives a reference. This slot is filled after copy-in and before
                // the copy-out request.
                if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
                {
                    if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))   // copy local_ptr to call area
                    {
                        // For access-sequence operands, the reference is moved from the formal's
                        // call pointer.
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewCallPointer(formalParameter.NativeLocation)));
                    }
                    else
                    {
                        // Otherwise an element is addressed at the temp struct's absolute offset,
                        // and MREF builds the reference to it.
                        IIdent _elem = NewTempParentOffset(tmpStructInst.Type.TypeClass, tmpStructInst.AbsOffset);
                        ExpandedLinkList.AddPStmntCopyIn(CreateMREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), _elem));
                    }
                }

                TransferBlockStringStructCopyOut(actualParameter, formalParameter, accessIdent, tmpLocalPtrInstOffConst, size); // return copy (copy back)

                // This applies only when a copy-out exists, the formal area is not type-safe and
                // the actual area is type-safe. After the call, the copy-out list overwrites the
                // formal's instance slot with a reference built from NewTempGlobal(0,
                // ParameterArea.DB0, 0).
                if (formalParameter.DoCopyOut && !PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea) && PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))  // copy back if calling task local pointer
                {
                    // invalidate task local pointer
                    ExpandedLinkList.AddPStmntCopyOut(CreateMREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewTempGlobal(0, ParameterArea.DB0, 0)));
                }
            }
        }
    }
}
