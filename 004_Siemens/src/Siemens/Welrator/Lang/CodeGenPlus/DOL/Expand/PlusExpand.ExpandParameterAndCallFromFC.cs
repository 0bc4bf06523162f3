/*
 * Turns actual call parameters into operands the generated code can use, and sets up the
 * statements that start a call made from inside an FC. The parameter expander chooses a path by
 * the shape of the access: a variable array index, a dereferenced reference, or a direct area or
 * interface access. Where a pointer is needed, it inserts pointer and grant statements at the
 * requested insert position and returns an indirect access or the pointer itself. The reference
 * expander resolves the referenced ident and passes it to the global or parameter path. The call
 * expander picks an init routine from the callee's block type, then expands the call parameters.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.DOLExternal.Native;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TIAInt.TypeConverters;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOL.Internal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.SymbolSystem;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.LiteralSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.FunctionEvaluation.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Linked.Instructions.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Returns the ident to use as the actual operand and may append pointer setup statements
        /// at insertPos. Callers steer the result with the flags: doTransformIndirectAccess asks
        /// for a pointer rather than a dereferenced access, checksGrantSize forces an explicit
        /// grant length, and isGrantToParent widens the grant to the enclosing structure.
        /// </summary>
        private IIdent ExpandParameter(ActualAccessInfo accessInfo, bool isGrantToParent, bool isWrite, bool isTcs, InsertPos insertPos, bool usePtrCopyInOut, bool checksGrantSize, bool createPointerForTCS, bool doTransformIndirectAccess = false, bool dereference = true)
        {
            // Keeps the caller's original operand: the FBT check below must test it even after
            // accessInfo has been replaced by the parent's info.
            IIdent operand = accessInfo.Operand;
            ActualAccessInfo actualParentAccessInfo = null;
            // A single string character (outside TCS) and an IEC timer cannot be addressed on
            // their own, so from here on the access info of their temporary parent ident is used.
            if ((accessInfo.IsStringChar && !isTcs) || accessInfo.IsIECTIMER)
            {
                ISimaticStorage tempParentIdent = IdentManager.IdentFactory.GetTempParentIdent(accessInfo.Operand as ISimaticStorage) as ISimaticStorage;
                accessInfo = ParamManager.GetActualInfos(tempParentIdent, true);
            }
            bool isDerefAccess = PlusExpandUtilities.IsAccessDeref(accessInfo.Operand);

            // For a dereferenced FBT reference without an array access sequence, the access is
            // redirected to the first REF_TO in the chain. The original info is kept in
            // actualParentAccessInfo so its offset and size can still be applied to the pointer
            // later.
            if (PlusExpandUtilities.IsNonPersistentFbtReferenceSupported(m_block) && PlusExpandUtilities.IsAccessDerefOfFbt(operand) && !PlusExpandUtilities.NeedsArrayAccessSequence(accessInfo.Operand))
            {
                ISimaticStorage left = IdentManager.IdentFactory.GetIdentToFirstREF_TO(accessInfo.Operand as ISimaticStorage) as ISimaticStorage;
                actualParentAccessInfo = accessInfo;
                accessInfo = ParamManager.GetActualInfos(left, true);
            }

            ISimaticStorage simaticStoragePara = accessInfo.Operand as ISimaticStorage;
            // Granting to the parent is allowed only for TEMP, interface, FC parameter or field
            // accesses. Anything else is rejected with an exception rather than producing a grant
            // of the wrong size.
            if (isGrantToParent &&
                !(simaticStoragePara.Section == Section.TEMP ||
                 (simaticStoragePara is IInterfaceAccess) ||
                 ((simaticStoragePara as IInterfaceAccess).IsFCParaAccess()) ||
                 PlusExpandUtilities.IsFieldAccess(simaticStoragePara)))
                throw new PlusExpandException("Ident not allowed for MOVE_BLK");

            if (PlusExpandUtilities.NeedsArrayAccessSequence(simaticStoragePara))
            {
                // Variable index
                ActualVariableIndexAccessInfo actualVariableIndexAccessInfo = accessInfo as ActualVariableIndexAccessInfo;

                // A transformed indirect access must yield a pointer, so dereferencing is turned
                // off and a grant size is always produced for the variable index sequence.
                if (doTransformIndirectAccess)
                {
                    dereference = false;
                    checksGrantSize = true;
                }

                operand = CreateVarIndexAccess(isWrite, actualVariableIndexAccessInfo, insertPos, usePtrCopyInOut, isGrantToParent, dereference, checksGrantSize);

                // The check runs after the index access has been built, so a dereferenced array
                // still fails here with NotImplementedException.
                if (PlusExpandUtilities.IsAccessDerefArray(accessInfo.Operand))
                {
                    throw new NotImplementedException("DerefArray not implemented for variable index");
                }
            }
            else if (isDerefAccess)
            {
                // As in the index case, a transformed access returns the pointer itself instead of
                // the dereferenced value.
                if (doTransformIndirectAccess)
                {
                    dereference = false;
                }
                bool isPersistent = IsPersistent(((accessInfo.Operand as ISimaticStorage).GetMember()));
                // A persistent reference is dereferenced by its own routine at InsertPos.End,
                // whatever insertPos was requested.
                if (isPersistent)
                {
                    operand = DerefRefAccess((ISimaticStorage)accessInfo.Operand, false, InsertPos.End);
                }
                else if (!dereference)
                {
                    // This is the FBT case from above: the pointer is built from the REF_TO's TsV
                    // location and moved by the parent's offset.
                    if (actualParentAccessInfo != null)
                    {
                        int offset = actualParentAccessInfo.GetOffset();
                        INativeIdent parentNIdent = null;
                        // A TEMP section uses a local pointer; any other section uses a block
                        // pointer. The same split is applied in the branches below.
                        if (accessInfo.Section == Section.TEMP)
                        {
                            parentNIdent = NewLocalPointer((accessInfo as ActualInstanceOfAccessInfo).NativeLocationTsV);
                        }
                        else
                        {
                            parentNIdent = NewBlockPointer((accessInfo as ActualInstanceOfAccessInfo).NativeLocationTsV);
                        }

                        INativeIdent zptr = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                        int parentSize = actualParentAccessInfo.SizeInBitsActual.CalcSizeInBytes();

                        AddPStmnt(CreateADDOFF(zptr, parentNIdent, offset), insertPos);
                        // The parent's byte size is granted after the offset is added. An array
                        // with variable-length bounds gets no fixed grant length, because its size
                        // is not a constant here.
                        if (!PlusExpandUtilities.IsActualParameterAnArrayWithVariableLengthBoundsDimensions(actualParentAccessInfo.Operand))
                            AddPStmnt(CreateNADDR_GRANT_LEN(true, parentSize, zptr), insertPos);
                        operand = zptr;
                    }
                    else if (accessInfo.Section == Section.TEMP)
                    {
                        operand = NewLocalPointer(accessInfo.NativeLocation);
                    }
                    else
                    {
                        operand = NewBlockPointer(accessInfo.NativeLocation);
                    }

                    // A nonzero member offset needs a second pointer. For example, offset 16 and
                    // SizeInBitsActual 32 give an ADDOFF_GRANT with offset 16 and grant size 32 /
                    // 8 = 4.
                    if (accessInfo.GetOffset() != 0)
                    {
                        IIdent temp = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                        IIdent grantSize = NewNativeConstant(TypeClass.INT, OperandWidth.W, accessInfo.SizeInBitsActual / 8);
                        IIdent offset = NewNativeConstant(TypeClass.INT, OperandWidth.W, accessInfo.GetOffset());

                        AddPStmnt(CreateADDOFF_GRANT(temp as INativeIdent, operand as INativeIdent, offset, grantSize), insertPos);
                        operand = temp;
                    }
                }
                else if (actualParentAccessInfo != null)
                {
                    INativeIdent npointer;
                    if (accessInfo.Section == Section.TEMP)
                    {
                        npointer = NewLocalPointer((accessInfo as ActualInstanceOfAccessInfo).NativeLocationTsV);
                    }
                    else
                    {
                        npointer = NewBlockPointer((accessInfo as ActualInstanceOfAccessInfo).NativeLocationTsV);
                    }

                    // When dereferencing through an FBT REF_TO, the indirect access uses the
                    // parent's offset, area type-safety and byte-bool flag, because the pointer
                    // now addresses the REF_TO.
                    operand = NewPtrIndirectAccess(npointer, PlusExpandUtilities.IsTypeSafe(actualParentAccessInfo.ParameterArea), actualParentAccessInfo.GetOffset(), actualParentAccessInfo.IsByteBool);
                }
                else if (accessInfo.Section == Section.TEMP)
                {
                    operand = NewPtrIndirectAccess(NewLocalPointer(accessInfo.NativeLocation), PlusExpandUtilities.IsTypeSafe(accessInfo.ParameterArea), accessInfo.GetOffset(), accessInfo.IsByteBool);
                }
                else
                {
                    operand = NewPtrIndirectAccess(NewBlockPointer(accessInfo.NativeLocation), PlusExpandUtilities.IsTypeSafe(accessInfo.ParameterArea), accessInfo.GetOffset(), accessInfo.IsByteBool);
                }

                if (DIManager.IsDebuggingEnabled)
                {
                    // Debug info is saved only once per RefId, and only for copy-in or copy-out
                    // expansions. A pointer result is wrapped in an indirect access at offset 0,
                    // so the saved ident addresses the value and not the pointer.
                    if ((insertPos == InsertPos.CopyIn || insertPos == InsertPos.CopyOut) && DIManager.GetSavedDIIdent(accessInfo.Operand.RefId) == null)
                    {
                        if (!dereference)
                        {
                            DIManager.SaveDIIdent(accessInfo.Operand.RefId, NewPtrIndirectAccess(operand as INativeIdent, PlusExpandUtilities.IsTypeSafe(accessInfo.ParameterArea), 0, accessInfo.IsByteBool));
                        }
                        else
                        {
                            DIManager.SaveDIIdent(accessInfo.Operand.RefId, operand);
                        }
                    }
                }
            }
            else
            {
                // An ANY parameter is passed as a pointer to its native location, never as a
                // value.
                if (simaticStoragePara.Type.TypeClass == TypeClass.ANY)
                {
                    if (accessInfo == null)
                    {
                        throw new PlusExpandException("accessInfo was null for:" + (simaticStoragePara).Name);
                    }
                    if (accessInfo.Section == Section.TEMP)
                    {
                        operand = NewLocalPointer(accessInfo.NativeLocation);
                    }
                    else
                    {
                        operand = NewBlockPointer(accessInfo.NativeLocation);
                    }
                }
                else if (PlusExpandUtilities.IsDBAnyLocalPointer(simaticStoragePara as IInterfaceAccess))
                {
                    // For a DB_ANY held in a local pointer, a read copies the block number into a
                    // new DWORD slot using MOVE_DBNO. A write returns the local pointer so the
                    // target can be written through it.
                    if (!isWrite)
                    {
                        operand = NewLocalSlot(TypeClass.DWORD);
                        AddPStmnt(CreateMOVE_DBNO(operand, NewLocalPointer(accessInfo.NativeLocation)), insertPos);
                    }
                    else
                    {
                        operand = NewLocalPointer(accessInfo.NativeLocation);
                    }
                }
                else if (PlusExpandUtilities.IsNonPersistentRefTo(simaticStoragePara as IInterfaceAccess))
                {
                    // A non-persistent REF_TO an FBT is addressed through its TsV location; other
                    // references use the plain native location.
                    if (PlusExpandUtilities.IsRefToFBT(((accessInfo.Operand as ISimaticStorage)).GetMember()))
                    {
                        if (simaticStoragePara.Section == Section.TEMP)
                        {
                            operand = NewLocalPointer((accessInfo as ActualInstanceOfAccessInfo).NativeLocationTsV);
                        }
                        else
                        {
                            operand = NewBlockPointer((accessInfo as ActualInstanceOfAccessInfo).NativeLocationTsV);
                        }
                    }
                    else if (simaticStoragePara.Section == Section.TEMP)
                    {
                        operand = NewLocalPointer(((accessInfo).NativeLocation));
                    }
                    else
                    {
                        operand = NewBlockPointer(((accessInfo).NativeLocation));
                    }
                }
                else if (simaticStoragePara.Section == Section.TEMP)
                {
                    IInterfaceAccess identW = simaticStoragePara as IInterfaceAccess;
                    TypeClass type = identW.Type.TypeClass;

                    // A transformed TEMP access returns a granted pointer directly to the operand,
                    // with a length derived from SizeInBitsActual.
                    if (doTransformIndirectAccess)
                    {
                        INativeIdent temp = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                        int tmpSizeBits = accessInfo.SizeInBitsActual.CalcSizeInBytes();
                        AddPStmnt(CreateNADDR_DIRECT_GRANT(true, tmpSizeBits, temp, accessInfo.Operand), insertPos);
                        operand = temp;
                    }
                    else if (isGrantToParent || checksGrantSize || type == TypeClass.INLINE_ARRAY ||
                     type == TypeClass.ARRAY)
                    {
                        INativeIdent temp = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                        int size = -1;
                        int offset = 0;
                        offset = (int)(identW.AbsOffset + identW.RelOffset);
                        // Without a parent grant, the grant covers only the element: for example,
                        // 4 bytes become 32 bits. With a parent grant, it covers from the element
                        // to the end of its parent: for example, parent offset 0, parent size 64
                        // and element offset 16 give 48.
                        if (!isGrantToParent && (checksGrantSize || type == TypeClass.INLINE_ARRAY || type == TypeClass.ARRAY))
                        {
                            size = accessInfo.SizeInBytesActual * 8;
                        }
                        else
                        {
                            size = (int)(PlusExpandUtilities.GetParentOffset(identW, IdentManager) + PlusExpandUtilities.GetParentSize(identW) - offset);
                        }
                        int offsetChange = 0;
                        // A size that is not a whole number of bytes moves the pointer start back
                        // to a byte boundary. For example, size 12 gives 12 % 8 = 4, so
                        // offsetChange is 4 and offset drops by 4. The indirect access then adds 4
                        // back, so it still addresses the original element.
                        if (size % 8 != 0)
                        {
                            offsetChange = 8 - (size % 8);
                            offset -= offsetChange;
                        }
                        AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, size.CalcSizeInBytes(), temp, NewTempLocalOffset(TypeClass.BOOL, offset, PlusExpandUtilities.IsTypeSafe(identW.AccessedArea))), insertPos);
                        operand = NewLocalPtrIndirectConstOffset(temp, offsetChange, true, PlusExpandUtilities.IsTypeSafe(identW.AccessedArea), simaticStoragePara.IsByteBool);
                    }
                    else if (createPointerForTCS)
                    {
                        // For TCS, a granted pointer to the operand is created and read through an
                        // indirect access at offset 0.
                        INativeIdent temp = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                        int tmpSizeBits = accessInfo.SizeInBitsActual.CalcSizeInBytes();
                        AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, tmpSizeBits, temp, accessInfo.Operand), insertPos);
                        operand = NewLocalPtrIndirectConstOffset(temp, 0, true, PlusExpandUtilities.IsTypeSafe(identW.AccessedArea), simaticStoragePara.IsByteBool);
                    }
                    else
                    {
                        // Plain TEMP accesses need no pointer: the operand is returned as is,
                        // without adding statements and without the byte-bool update at the end.
                        return accessInfo.Operand;
                    }
                }
                else if (simaticStoragePara is IInterfaceAccess)
                {
                    if (accessInfo == null)
                    {
                        throw new PlusExpandException("accessInfo was null for:" + (simaticStoragePara).Name);
                    }
                    int offset = -1;
                    offset = accessInfo.GetOffset();
                    INativeIndirect indirect;
                    // A DB-range access needs a block pointer. It comes from the native location
                    // if the value lies in native storage; otherwise it comes from the own
                    // instance's parameter area.
                    if (accessInfo.NativeRange == Location.DB)
                    {
                        INativeIdent ptrDBx = null;
                        if (accessInfo.IsInNative)
                        {
                            ptrDBx = NewBlockPointer(accessInfo.NativeLocation);
                        }
                        else
                        {
                            ptrDBx = NewBlockPtrOwnInst(accessInfo.ParameterArea);
                        }

                        bool createGrantSize = false;
                        if ((isGrantToParent && PlusExpandUtilities.IsFieldAccess(simaticStoragePara)))
                        {
                            createGrantSize = true;
                        }
                        else if (checksGrantSize)
                        {
                            createGrantSize = true;
                        }

                        if (doTransformIndirectAccess)
                        {
                            ISimaticStorage identCP = null;
                            if (accessInfo.Operand != null)
                            {
                                identCP = (accessInfo.Operand as ISimaticStorage);
                            }
                            // Passing a whole array at offset 0 to an FC, or to an SFB's in-out
                            // parameter, reuses the block pointer unchanged rather than copying it
                            // into a new pointer.
                            if (offset == 0 &&
                                (accessInfo.Type == TypeClass.ARRAY || accessInfo.Type == TypeClass.INLINE_ARRAY) &&
                                identCP != null &&
                                (identCP.ParentOperandType == TypeClass.FC ||
                                 (identCP.ParentOperandType == TypeClass.SFB && identCP.Section == Section.INOUT)))
                            {
                                operand = ptrDBx; // avoid an extra ptr to pointer
                            }
                            else
                            {
                                // Otherwise, a new pointer is the block pointer plus the member
                                // offset. It gets a fixed grant unless the parameter is an array
                                // with variable-length bounds.
                                INativeIdent temp = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                                int tmpSizeBits = accessInfo.SizeInBitsActual.CalcSizeInBytes();
                                AddPStmnt(CreateADDOFF(temp, ptrDBx, offset), insertPos);
                                if (!PlusExpandUtilities.IsActualParameterAnArrayWithVariableLengthBoundsDimensions(accessInfo.Operand))
                                    AddPStmnt(CreateNADDR_GRANT_LEN(true, tmpSizeBits, temp), insertPos);
                                operand = temp;
                            }
                        }
                        else if (createGrantSize)
                        {
                            INativeIdent temp = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                            int tmpSizeBits = 0;
                            // A field granted to its parent is granted up to the parent's end
                            // (parent offset plus parent size). Any other access is granted up to
                            // its own end: for example, 2 bytes at offset 32 give 16 + 32 = 48
                            // bits. The offset is kept, because the indirect access below still
                            // adds it.
                            if (isGrantToParent && PlusExpandUtilities.IsFieldAccess(simaticStoragePara))
                            {
                                tmpSizeBits = PlusExpandUtilities.CalcSizeInBytes((int)(PlusExpandUtilities.GetParentOffset(simaticStoragePara as ISimaticStorageExtended, IdentManager) + PlusExpandUtilities.GetParentSize(simaticStoragePara as ISimaticStorageExtended)));
                            }
                            else
                            {
                                int size = 0;
                                size = accessInfo.SizeInBytesActual * 8;
                                tmpSizeBits = PlusExpandUtilities.CalcSizeInBytes(size + offset);
                            }
                            AddPStmnt(CreateMOVE_NADDR_GRANT(isWrite, tmpSizeBits, temp, ptrDBx), insertPos);
                            operand = NewLocalPtrIndirectConstOffset(temp, offset, true, PlusExpandUtilities.IsTypeSafe(accessInfo.ParameterArea), simaticStoragePara.IsByteBool);
                        }
                        else
                        {
                            // With no grant needed, the access is expressed directly as an
                            // indirect access over the block pointer's number with a constant
                            // offset.
                            operand = NewBlockPtrIndirectConstOffset((int)ptrDBx.Number, offset, true, PlusExpandUtilities.IsTypeSafe(accessInfo.ParameterArea), accessInfo.IsByteBool);
                        }
                    }
                    else
                    {
                        // A non-DB range cannot be pointed into directly for a transform. The
                        // value is first moved into a new temp local, and a granted pointer to
                        // that temp is returned.
                        if (doTransformIndirectAccess)
                        {
                            IInterfaceAccess temp = NewTempLocal(accessInfo.ParameterArea, accessInfo.Type);
                            AddPStmnt(CreateMOVE(accessInfo.Type, temp, NewBlockSlot(accessInfo.NativeRange, accessInfo.NativeLocation)), insertPos);
                            INativeIdent ptr = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                            int tmpSizeBits = accessInfo.SizeInBitsActual.CalcSizeInBytes();
                            AddPStmnt(CreateNADDR_DIRECT_GRANT(true, tmpSizeBits, ptr, temp), insertPos);
                            operand = ptr;
                        }
                        else
                        {
                            operand = NewBlockSlot(accessInfo.NativeRange, accessInfo.NativeLocation);
                        }
                    }

                    // Only indirect results carry the parameter's byte-bool flag; direct slots and
                    // pointers are returned unchanged.
                    indirect = operand as INativeIndirect;
                    if(indirect != null)
                        indirect.IsByteBool = simaticStoragePara.IsByteBool;
                }
            }
            return operand;
        }
        /// <summary>
        /// Requires an IReferenceOperand and resolves the ident it refers to. A global DB access is
        /// expanded through the global path. A RETURN-section interface access is expanded as a
        /// written parameter with grant checking and indirect transform, and without dereferencing,
        /// so a pointer comes back. Any other target throws.
        /// </summary>
        private IIdent ExpandRef(ActualAccessInfo accessInfo, InsertPos insertPos, bool usePtrCopyInOut, bool isTcs, bool createPointerForTCS = false)
        {
            IIdent rtVal = null;
            IIdent parent = accessInfo.Operand;

            if (!(parent is IReferenceOperand))
                throw new PlusExpandException("Access is not an IReferenceOperand.");

            IIdent parentident = IdentManager.Get((parent as IReferenceOperand).ReferenceOperandRefId);
            ActualAccessInfo parentAccessInfo = ParamManager.GetActualInfos(parentident, true);

            if (parentident.IsGlobalDBAccess())
                rtVal = ExpandGlobal(true, true, false, isTcs, parentAccessInfo, insertPos, usePtrCopyInOut, true);
            else if (parentident is IInterfaceAccess && ((IInterfaceAccess)parentident).Section == Section.RETURN)
                rtVal = ExpandParameter(parentAccessInfo, false, true, isTcs, insertPos, usePtrCopyInOut, true, createPointerForTCS, true, false);
            else
                throw new PlusExpandException("Access is not handled.");

            // As in the parameter path, the result is recorded for debugging at most once per
            // RefId, and only during copy-in or copy-out.
            if (DIManager.IsDebuggingEnabled)
            {
                if (insertPos == InsertPos.CopyIn || insertPos == InsertPos.CopyOut)
                    if (DIManager.GetSavedDIIdent(accessInfo.Operand.RefId) == null)
                        DIManager.SaveDIIdent(accessInfo.Operand.RefId, rtVal);
            }

            return rtVal;
        }

        /// <summary>
        /// Appends a CALL statement for the callee, then a CALLAVI statement with a fresh statement
        /// UID, at the end of the expanded list. It always reports success.
        /// </summary>
        private bool ExpandUCCallInit(IPlusStatement plusStatement, IIdent callee)
        {
            bool rtVal = true;

            ExpandedLinkList.AddPStmntEnd(GenerateCallExecute(PlusOperator.CALL, plusStatement, callee, null));
            IPlusStatement plusStatementCALLAVI = NewPlusStatement(PlusOperator.CALLAVI);
            ExpandedLinkList.AddPStmntEnd(plusStatementCALLAVI);
            (plusStatementCALLAVI as IBaseStatement).UId = GetNextStatementUID();
            return rtVal;
        }
        /// <summary>
        /// Works out the callee's block type and chooses the matching init expansion. It then
        /// points InitPtr at the copy-in position and expands the call parameters as a call from an
        /// FC. The returned value is the init routine's result; it stays false for types the switch
        /// does not handle.
        /// </summary>
        private bool ExpandCallFromFC(IPlusStatement plusStatement,
            List<UIdValuePair<FormalAccessInfo>> formalparameters,
            List<UIdValuePair<ActualAccessInfo>> actualparameters,
            ICallExpandImplicitConvertHelper impliciter,
            ICallParameterConvertResultCollector callParameterConvertResultCollector)
        {
            bool rtVal = false;
            ICallInfo parentCallInfo = (plusStatement as IBaseStatement).CallInfo;
            IIdent parentCallee = parentCallInfo.IDB;
            bool parentIsFC = false;
            bool parentIsMulti = false;
            // The type starts from the block interface info. It can be replaced by FB or FBT when
            // the accessed instance has one of those types.
            ITypeOperand parentBlockInterfaceInfo = IdentManager.Get(parentCallInfo.BlockInterfaceInfo.TypeOperandRefId) as ITypeOperand;
            TypeClass parentType = parentBlockInterfaceInfo.Type.TypeClass;
            IInterfaceAccess access = null;
            // The instance access is looked up in order: the statement's second operand, then the
            // IDB, then the callee. The first one that is an interface access wins.
            if ((plusStatement as IBaseStatement).Operands.Length > 1 && (plusStatement as IBaseStatement).Operands[1] != null)
            {
                access = (plusStatement as IBaseStatement).Operands[1].Operand as IInterfaceAccess;
            }
            if (access == null)
                access = parentCallee as IInterfaceAccess;
            if (access == null)
                access = parentCallInfo.Callee as IInterfaceAccess;
            if (access != null)
            {
                if (((access).Type.TypeClass == TypeClass.FB))
                    parentType = TypeClass.FB;
                else
                    if (((access).Type.TypeClass == TypeClass.FBT))
                    parentType = TypeClass.FBT;
            }

            // VOID, FBT and SFBT count as multi-instance calls, which IsCallGlobal takes into
            // account.
            if (parentType == TypeClass.VOID || parentType == TypeClass.FBT || parentType == TypeClass.SFBT)
                parentIsMulti = true;

            bool isGlobal = IsCallGlobal(parentBlockInterfaceInfo, parentIsMulti);

            switch (parentType)
            {
                // VOID shares the FC init path, and both mark the call so that ContainsFcCall is
                // set after the parameters are expanded.
                case TypeClass.FC:
                case TypeClass.VOID:
                    rtVal = ExpandInitFCGlobal(plusStatement, parentBlockInterfaceInfo, isGlobal);
                    parentIsFC = true;
                    break;
                case TypeClass.FB:
                case TypeClass.FBT:
                    rtVal = ExpandInitFBFBMulti(plusStatement, parentBlockInterfaceInfo, isGlobal);
                    break;
                case TypeClass.SFB:
                case TypeClass.SFBT:
                case TypeClass.POINTER:
                case TypeClass.DB_ANY:
                    // A callee given as a DB block or a global access is initialised as a global
                    // FB instance; any other callee goes through the local IDB init.
                    if (parentCallee is IDBBlock || parentCallee is IGlobalAccess)
                        rtVal = ExpandInitFBGlobal(plusStatement, parentBlockInterfaceInfo, parentCallee, isGlobal);
                    else
                        rtVal = ExpandInitFCFBGlobalLocalIDB(plusStatement, parentBlockInterfaceInfo, isGlobal);
                    break;
                default:
                    break;
            }
            // InitPtr is moved to CopyIn after the init statements and before parameter expansion
            // begins.
            ExpandedLinkList.InitPtr = ExpandedLinkList.CopyIn;
            ExpandCallParameter(BlockClass.FC, BlockUtilities.OperandTypeToBlockType(parentType), formalparameters, actualparameters, impliciter, callParameterConvertResultCollector, parentCallInfo);

            // Only the FC and VOID cases set ContainsFcCall; FB and SFB calls leave it as it was.
            if (parentIsFC)
                ContainsFcCall = true;

            return rtVal;
        }
    }
}
