/*
 * Emits the copy-in statements that pass one actual parameter to a formal parameter of a call, one
 * method per sequence number. Each method takes the formal's call pointer from NewCallPointer and
 * fills it from the actual operand. It does this either by moving an address already built by
 * ExpandAccess or by granting direct access to a slot, temp or computed offset. Most sequences
 * then tag that pointer with a type through SET_TYPE. All statements are appended to
 * ExpandedLinkList in emission order, and only ExpSequence95 also adds a copy-out statement. Temps
 * and local slots come from the expander's factory methods, and ExpSequence95 releases its locals
 * before the copy-out step.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Contains sequence implementations.
    /// The implementations of the sequences contain opcodes and expand primitives.
    /// The necessary information comes explicitly as parameters.
    /// Wherever possible constants are inlined into the implementation.
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        //===============================================================
        // Section CopyIn Sequences
        //===============================================================
        private void ExpSequence92(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            // constant
            IConstant constantParameter = actualParameter.Operand as IConstant;
            // The constant's ANY value supplies the element type, the packed pointer, the DB
            // number and the repetition count that drive the rest of this sequence.
            S7Any s7Any = constantParameter.ConstantValue.AnyVal;
            TypeClass elementType = (TypeClass)(s7Any.datatyp);
            // Bits 24 to 27 of Ptr are shifted down and incremented to form the OperandRange
            // value; for example, if those bits hold 3, region is OperandRange value 4.
            OperandRange region = (OperandRange)(((s7Any.pointer_val.Ptr & 0xF000000u) >> 24) + 1u);
            // TypeToBitSize yields the element width in bits; a negative result is rejected before
            // it can feed the array size.
            int size = elementType.TypeToBitSize();
            if (size < 0) {
                throw new PlusExpandException("Size not valid.");
            }
            // The total size is in bits: elements of 16 bits with count 3 give 48, which is
            // converted to bytes only when the grant is emitted.
            int arraySize = size * s7Any.count;
            // Only the low 23 bits of Ptr are kept as the offset, so the area bits above them
            // never leak into the address.
            uint offset = s7Any.pointer_val.Ptr & 0x7FFFFFu;
            IIdent constStringVar = null;
            // DB number 0 means the address lies outside any data block, so the identifier is
            // built from the region instead of from a global DB access.
            if (s7Any.pointer_val.DbNumber == 0) {
                // M and T regions become interface accesses, mapped to the Input and Temp
                // parameter areas respectively, using the element type's width.
                if (region == OperandRange.M || region == OperandRange.T) {
                    constStringVar = IdentManager.IdentFactory.CreateInterfaceAccess(
                        null,
                        offset,
                        IIECPLTypeSystemExtensions.TypeToWidth(elementType),
                        region == OperandRange.M ? ParameterArea.Input : ParameterArea.Temp);
                } else {
                    // Any other region, including the increment result from above, is addressed as
                    // a plain simple access with no modifier.
                    constStringVar = IdentManager.IdentFactory.CreateSimpleAccess(
                        null,
                        region,
                        offset,
                        IIECPLTypeSystemExtensions.TypeToWidth(elementType),
                        SimpleAccessModifier.None);
                }
            } else {
                // A nonzero DB number selects a global access into that block at the same offset,
                // with default width and Input area regardless of the element type.
                constStringVar = IdentManager.IdentFactory.CreateGlobalAccess(
                    (int)s7Any.pointer_val.DbNumber,
                    offset,
                    OperandWidth.Default,
                    ParameterArea.Input);
            }

            // The grant length is the bit total converted by CalcSizeInBytes, so the callee gets
            // access to the whole array and not just one element.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(
                true, arraySize.CalcSizeInBytes(), this.NewCallPointer(formalParameter.NativeLocation),
                constStringVar));
            // This flag is false only when the element type is BOOL and the bit total is at most
            // 1; it chooses which RID SimpleTypeToRid returns.
            bool haveSimpleType = elementType != TypeClass.BOOL || arraySize > 1;
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(
                this.NewCallPointer(formalParameter.NativeLocation),
                    elementType.SimpleTypeToRid(haveSimpleType), actualParameter.GetPenaltyBytes()));
        }


        /// <summary>
        /// Sequence 93 has no own logic and forwards both parameters unchanged to the global
        /// variant.
        /// </summary>
        private void ExpSequence93(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter) { ExpSequence93Global(formalParameter, actualParameter); }

        private void ExpSequence93Global(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            // parameter may be replaced below by a temp global access, so the original operand is
            // read once here.
            IIdent parameter = actualParameter.Operand;
            var plusPointer = this.NewCallPointer(formalParameter.NativeLocation);
            // Array, reference or dereferencing accesses need their address computed by
            // ExpandAccess first; its resulting pointer is then copied into the call pointer.
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(parameter)) {
                var plusBlockPointer = ExpandAccess(actualParameter,
                    InsertPos.CopyIn, false, true, false, false, true) as INativeIdent;

                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(plusPointer, plusBlockPointer));
            } else if (parameter is IDBBlock) {
                var dbBlockActual = parameter as IDBBlock;
                // A DB passed in as a parameter has no fixed length known here, so the length is
                // read at run time and the grant is made conditional.
                if ((IdentStates.IsParameter & dbBlockActual.IdentState) != 0) {
                    // The DB number and the bit coding of the DB area become constants that
                    // NADDR_GRANT_IF combines into the granted address; the shifted length is 0.
                    var dbNumberArgument = this.NewNativeConstant(TypeClass.WORD, OperandWidth.WORD, dbBlockActual.Number);
                    var intPos = this.NewNativeConstant(TypeClass.BYTE, OperandWidth.BYTE, PlusExpandUtilities.AreaToBitCoding(OperandRange.DB));
                    var intLenShifted = this.NewNativeConstant(TypeClass.DWORD, OperandWidth.DWORD, 0);
                    var lenOpc = this.NewLocalSlot(TypeClass.STRUCT_NADDR);
                    var bne = this.NewLocalSlot(TypeClass.BOOL);
                    // bne is written by ST before the conditional grant and read back by LD_BOOL
                    // after it, bracketing SET_RLO and the grant between them.
                    ExpandedLinkList.AddPStmntCopyIn(CreateST(bne));
                    var plusPointerDB = this.NewLocalPointer();
                    // A temp global access at offset 0 of the DB gives a pointer from which
                    // MOVE_DBLEN can read the block length into lenOpc.
                    parameter = this.NewTempGlobal(dbBlockActual.Number, ParameterArea.Input, 0);
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT(plusPointerDB, parameter));
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_DBLEN(lenOpc, plusPointerDB));
                    // SET_RLO precedes NADDR_GRANT_IF, which takes the run-time length in lenOpc
                    // instead of a constant size.
                    ExpandedLinkList.AddPStmntCopyIn(CreateSET_RLO());
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_IF(
                        true, plusPointer, dbNumberArgument, intPos, intLenShifted, lenOpc));
                    ExpandedLinkList.AddPStmntCopyIn(CreateLD_BOOL(bne));
                } else {
                    // A DB that is not a parameter is addressed at the actual's own area and
                    // offset, and the grant uses the statically known byte size.
                    parameter = this.NewTempGlobal(dbBlockActual.Number, actualParameter.ParameterArea,
                                                   actualParameter.GetOffset());
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true,
                               actualParameter.SizeInBytesActual, plusPointer, parameter));
                }
            } else {
                // Every other operand is granted directly with its static byte size.
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true,
                    actualParameter.SizeInBytesActual, plusPointer, parameter));
            }

            // All three branches end with the same typing step, using the actual's type id and
            // penalty bytes.
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(plusPointer,
                   actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
        }

        /// <summary>
        /// Like sequence 93 for computed accesses, but a string reached through a final dereference
        /// gets its RID built at run time rather than taken from TypeId.
        /// </summary>
        private void ExpSequence94(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            IIdent actualParameterRid = null;
            var parameter = actualParameter.Operand;
            var plusPointer = this.NewCallPointer(formalParameter.NativeLocation);
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(parameter)) {
                var plusBlockPointer = ExpandAccess(actualParameter,
                    InsertPos.CopyIn, false, true, false, false, true) as
                        INativeIdent;
                ExpandedLinkList.AddPStmntCopyIn(
                    CreateMOVE_NADDR(plusPointer, plusBlockPointer));
                // A dynamic RID is built only for STRING or WSTRING above language level 2 when
                // the last access level dereferences; plusLen is produced but not used further
                // here.
                if ((actualParameter.Type == TypeClass.STRING || actualParameter.Type == TypeClass.WSTRING)
                    && this.LanguageLevel > 2
                    && actualParameter.Operand.IsAccessDerefAtLastLevel()) {
                    IIdent plusLen = null;
                    actualParameterRid = CreateRidDynamically(out plusLen, plusBlockPointer, actualParameter);
                }
            } else {
                IIdent newOperand = parameter;
                // A virtual resource is first copied into a fresh local temp of the actual's size,
                // and the grant then points at that temp instead of the resource.
                if (parameter is IVirtualResource) {
                    IIdent newTemp = NewTempLocal(actualParameter.ParameterArea, actualParameter.SwType, actualParameter.SizeInBitsActual);
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(actualParameter.Type, newTemp, newOperand));
                    newOperand = newTemp;
                }
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, actualParameter.SizeInBytesActual, plusPointer, newOperand));
            }
            // If no dynamic RID was made, the static type id and penalty bytes type the pointer;
            // otherwise the RID overload is used.
            if (actualParameterRid == null) {
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(plusPointer, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
            } else {
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(plusPointer, actualParameterRid));
            }
        }

        /// <summary>
        /// The actual block slot is copied into a temp before the call and copied back after it, so
        /// the callee works on the temp's address.
        /// </summary>
        private void ExpSequence95(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            IIdent newTemp = this.NewTempLocal(ParameterArea.Input, actualParameter.Type);
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(actualParameter.Type, newTemp, this.NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation)));
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, actualParameter.SizeInBytesActual, this.NewCallPointer(formalParameter.NativeLocation), newTemp));
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(this.NewCallPointer(formalParameter.NativeLocation), actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
            // Expand locals are released after the copy-in statements and before the copy-out
            // statement is emitted.
            ReleaseExpandLocalIdents();

            // The copy-out move reverses the copy-in move, writing newTemp back into the same
            // block slot from NativeRange and NativeLocation.
            ExpandedLinkList.AddPStmntCopyOut(CreateMOVE(actualParameter.Type, this.NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation), newTemp));
        }

        /// <summary>
        /// For direct accesses, the call pointer is formed by adding the actual's offset to the
        /// block pointer at its native location, then granted with its static byte size.
        /// </summary>
        private void ExpSequence96(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            var plusPointer = this.NewCallPointer(formalParameter.NativeLocation);
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand)) {
                var plusBlockPointer = ExpandAccess(actualParameter,
                    InsertPos.CopyIn, false, true, false, false, true) as
                    INativeIdent;
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(plusPointer, plusBlockPointer));
            } else {
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(plusPointer, this.NewBlockPointer(
                                actualParameter.NativeLocation), actualParameter.GetOffset()));
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true,
                            actualParameter.SizeInBytesActual, plusPointer));
            }

            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(
                    this.NewCallPointer(formalParameter.NativeLocation), actualParameter.TypeId,
                    actualParameter.GetPenaltyBytes()));
        }

        /// <summary>
        /// An INC_REF result is stored in a BLOCK_INT temp, a fixed-length grant of 10 points
        /// tempPointer at that temp, and NADDR_ANY fills the call pointer indirectly through
        /// tempPointer.
        /// </summary>
        private void ExpSequence97(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            var cBIdentOperand = this.NewTempLocal(ParameterArea.Input, TypeClass.BLOCK_INT);
            var tempPointer = this.NewLocalPointer();
            //get the interface access of block
            ExpandedLinkList.AddPStmntCopyIn(
                    CreateINC_REF(TypeClass.BLOCK_INT, cBIdentOperand,
                    this.NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 0, true,
                    actualParameter.ParameterArea.IsTypeSafe(), actualParameter.IsByteBool)));
            // The grant covers the BLOCK_INT temp, so NADDR_ANY below reads through tempPointer at
            // offset 0.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true,
                10, tempPointer, cBIdentOperand));
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_ANY(true,
                    NewCallPointer(formalParameter.NativeLocation), NewLocalPtrIndirectConstOffset(tempPointer, 0,
                    true, actualParameter.ParameterArea.IsTypeSafe(), false)));
        }

        /// <summary>
        /// Like sequence 97 but without INC_REF: the actual operand itself is granted with length
        /// 10, and the first grant argument here is false rather than true.
        /// </summary>
        private void ExpSequence98(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            var tempPointerAdd = this.NewLocalPointer();
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(false, 10, tempPointerAdd, actualParameter.Operand));
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_ANY(true, this.NewCallPointer(formalParameter.NativeLocation),
                    NewLocalPtrIndirectConstOffset(tempPointerAdd, 0,
                    true, actualParameter.ParameterArea.IsTypeSafe(), false)));
        }

        /// <summary>
        /// Same pattern as sequence 96, except the base pointer is the own-instance block pointer
        /// for the actual's parameter area instead of one from NativeLocation.
        /// </summary>
        private void ExpSequence99(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            var plusPointer = this.NewCallPointer(formalParameter.NativeLocation);
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand)) {
                var plusBlockPointer = ExpandAccess(actualParameter,
                    InsertPos.CopyIn, false, true, false, false, true) as INativeIdent;
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(plusPointer, plusBlockPointer));
            } else {
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(plusPointer, this.NewBlockPtrOwnInst(actualParameter.ParameterArea), actualParameter.GetOffset()));
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true, actualParameter.SizeInBytesActual, plusPointer));
            }

            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(plusPointer, actualParameter.TypeId,
                    actualParameter.GetPenaltyBytes()));
        }

        /// <summary>
        /// The call pointer always comes from an address move, and the grant length is chosen per
        /// type. It is a run-time length for strings inside a UDT, otherwise a constant size, or
        /// omitted.
        /// </summary>
        private void ExpSequence100(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            var plusPointer = this.NewCallPointer(formalParameter.NativeLocation);
            IIdent actualParameterRid = null;
            IIdent newOperand = null;
            INativeIdent plusBlockPointer = null;
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand)) {
                plusBlockPointer = ExpandAccess(actualParameter,
                    InsertPos.CopyIn, false, true, false, false, true) as INativeIdent;
                ExpandedLinkList.AddPStmntCopyIn(
                    CreateMOVE_NADDR(plusPointer, plusBlockPointer));
            } else {
                // Direct accesses move the block pointer at the native location, and
                // plusBlockPointer keeps it for a possible dynamic RID below.
                plusBlockPointer = this.NewBlockPointer(actualParameter.NativeLocation);
                ExpandedLinkList.AddPStmntCopyIn(
                    CreateMOVE_NADDR(plusPointer, plusBlockPointer));
            }
            if ((actualParameter.Type == TypeClass.STRING || actualParameter.Type == TypeClass.WSTRING)
                && this.LanguageLevel > 2) {
                ISimaticStorageExtended encl = actualParameter.Operand as ISimaticStorageExtended;

                if (encl != null) {
                    // A dynamic RID and length apply only when the string's parent operand is a
                    // UDT or UDT address; other parents fall through to the constant size.
                    if (encl.ParentOperandType == TypeClass.UDT_ADR || encl.ParentOperandType == TypeClass.UDT) {
                        IIdent plusLen = null;
                        actualParameterRid = CreateRidDynamically(out plusLen, plusBlockPointer, actualParameter);
                        newOperand = this.NewLocalSlot(TypeClass.STRUCT_NADDR);
                        // The grant length is plusLen plus 2, and for WSTRING it is then shifted
                        // left by 1. For example, plusLen 10 gives 12 for STRING and 24 for
                        // WSTRING.
                        ExpandedLinkList.AddPStmntCopyIn(
                                CreateADD(TypeClass.STRUCT_NADDR, newOperand, plusLen,
                                this.NewNativeConstant(TypeClass.STRUCT_NADDR, OperandWidth.DWORD,
                                2)));
                        if (actualParameter.Type == TypeClass.WSTRING) {
                            ExpandedLinkList.AddPStmntCopyIn(CreateSL(TypeClass.DWORD, newOperand, newOperand, 1));
                        }
                    }
                }
            }
            // When no run-time length was computed, the grant length is the actual's static byte
            // size.
            if (newOperand == null) {
                newOperand = this.NewNativeConstant(TypeClass.STRUCT_NADDR, OperandWidth.DWORD,
                                            actualParameter.SizeInBytesActual);
            }
            if (actualParameter.Type == TypeClass.STRING || actualParameter.Type == TypeClass.WSTRING) {
                // STRING or WSTRING at language level 2 or below gets no grant statement here,
                // only the address move and the typing.
                if (this.LanguageLevel > 2) {
                    INativeIdent lenOpc = this.NewLocalSlot(TypeClass.DINT);
                    INativeIdent intPos = this.NewLocalSlot(TypeClass.BYTE);
                    INativeIdent intLenShifted = this.NewLocalSlot(TypeClass.DWORD);
                    // MOVE_NADDR_3 splits the block pointer into three parts that NADDR_GRANT_IF
                    // uses, together with newOperand as the length, after SET_RLO.
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR_3(lenOpc,
                                   intPos, intLenShifted, this.NewBlockPointer(actualParameter.NativeLocation)));
                    ExpandedLinkList.AddPStmntCopyIn(CreateSET_RLO());
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_IF(true,
                       plusPointer, lenOpc, intPos, intLenShifted, newOperand));
                }
            } else if (!PlusExpandUtilities.IsOneOfTheActualArraydimensionsOfVariableLength(actualParameter)) {
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true,
                           newOperand, plusPointer));
            }
            // The RID overload is used only when the UDT-string branch above produced one.
            if (actualParameterRid == null) {
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(plusPointer,
                           actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
            } else {
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(plusPointer, actualParameterRid));
            }
        }

        /// <summary>
        /// Combines the run-time RID handling of sequence 94 for computed accesses with the
        /// own-instance offset grant of sequence 99 for direct ones.
        /// </summary>
        private void ExpSequence131(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            IIdent actualParameterRid = null;
            var plusPointer = this.NewCallPointer(formalParameter.NativeLocation);
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand)) {
                var plusBlockPointer = ExpandAccess(actualParameter,
                    InsertPos.CopyIn, false, true, false, false, true) as INativeIdent;

                ExpandedLinkList.AddPStmntCopyIn(
                    CreateMOVE_NADDR(plusPointer, plusBlockPointer));
                if ((actualParameter.Type == TypeClass.STRING || actualParameter.Type == TypeClass.WSTRING)
                    && this.LanguageLevel > 2
                    && actualParameter.Operand.IsAccessDerefAtLastLevel()) {
                    IIdent plusLen = null;
                    actualParameterRid = CreateRidDynamically(out plusLen, plusBlockPointer, actualParameter);
                }
            } else {
                // The direct address is the own-instance block pointer for the parameter area plus
                // the actual's offset, and it is granted with the static byte size.
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(plusPointer, this.NewBlockPtrOwnInst(actualParameter.ParameterArea), actualParameter.GetOffset()));
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true, actualParameter.SizeInBytesActual, plusPointer));
            }
            if (actualParameterRid == null) {
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(plusPointer,
                           actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
            } else {
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(plusPointer, actualParameterRid));
            }
        }

        /// <summary>
        /// Same as sequence 97, except the indirect access for INC_REF starts at the actual's
        /// offset instead of offset 0.
        /// </summary>
        private void ExpSequence132(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            var cBIdentOperand = this.NewTempLocal(ParameterArea.Input, TypeClass.BLOCK_INT);
            var tempPointer = this.NewLocalPointer();
            //get the interface access of block
            ExpandedLinkList.AddPStmntCopyIn(
                    CreateINC_REF(TypeClass.BLOCK_INT, cBIdentOperand,
                    NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, actualParameter.GetOffset(), true,
                    actualParameter.ParameterArea.IsTypeSafe(), actualParameter.IsByteBool)));

            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, 10, tempPointer,
                cBIdentOperand));
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_ANY(true, NewCallPointer(formalParameter.NativeLocation),
                NewLocalPtrIndirectConstOffset(tempPointer, 0, true, actualParameter.ParameterArea.IsTypeSafe(),
                false)));
        }

        /// <summary>
        /// Same statements as sequence 98: the operand is granted with length 10 and false, and
        /// NADDR_ANY then reads through the temp pointer at offset 0.
        /// </summary>
        private void ExpSequence133(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            var tempPointerAdd = NewLocalPointer();
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(false, 10,
                tempPointerAdd, actualParameter.Operand));
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_ANY(true, NewCallPointer(formalParameter.NativeLocation),
            NewLocalPtrIndirectConstOffset(tempPointerAdd, 0, true, actualParameter.ParameterArea.IsTypeSafe(),
                false)));
        }

        /// <summary>
        /// An InOut actual is passed through a local pointer and any other section through a block
        /// pointer. Only the address moves, with no grant or SET_TYPE.
        /// </summary>
        private void ExpSequence134(FormalAccessInfo/*!*/ formalParameter, ActualAccessInfo/*!*/ actualParameter)
        {
            INativeIdent parameter = null;
            if (actualParameter.Section == Section.InOut) {
                parameter = this.NewLocalPointer(actualParameter.NativeLocation);
            } else {
                parameter = this.NewBlockPointer(actualParameter.NativeLocation);
            }
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(NewCallPointer(formalParameter.NativeLocation), parameter));
        }

    }
}
