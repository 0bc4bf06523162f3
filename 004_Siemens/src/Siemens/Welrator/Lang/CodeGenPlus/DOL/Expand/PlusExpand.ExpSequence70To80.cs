/*
 * These methods emit the call-preparation statements that hand an actual operand to a formal ANY,
 * pointer or string parameter of a called block. Each one creates a call pointer at the formal's
 * native location and queues statements in ExpandedLinkList, nearly all through AddPStmntCopyIn.
 * ExpSequence80 also queues one copy-out move. The pointer is filled in one of three ways: it is
 * pointed straight at the actual, it is pointed at data built in the formal's slot or in a temp,
 * or it takes an address computed by ExpandAccess when the operand needs array-index or reference
 * code. Nearly every path then ends with SET_TYPE, which tags the pointer with a type id and
 * penalty bytes. ExpSequence80 is the exception: it emits SET_TYPE only when DoCopyIn is set.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.ErrorAccess;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Scope;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.BLPublic.XRef;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.Internal.NamedTypes;
using Siemens.Welrator.Lang.Platform.Languages;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Class for the expansion procedure for Plus-S7
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Passes the actual through a temp rather than by its own address. On copy-in, the
        /// actual's block slot is moved into the temp, an ANY constant is written into the formal's
        /// slot, and the call pointer is aimed at the temp. On copy-out, the temp is moved back
        /// into the actual's slot. If neither DoCopyIn nor DoCopyOut is set, only the temp and the
        /// pointer are allocated and no statement is queued.
        /// </summary>
        private void ExpSequence80(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // The temp is created before both branches so that the copy-in and copy-out statements
            // name the same storage.
            var operandParameter = NewTempLocal(formalParameter.ParameterArea, actualParameter.Type);
            // The call pointer is allocated even when DoCopyIn is false, although only the copy-in
            // branch uses it.
            var ptrParameter = NewCallPointer(formalParameter.NativeLocation);
            if (formalParameter.DoCopyIn)
            {
                // Loads the temp from the actual's slot before the pointer is aimed at the temp,
                // so the callee starts from the actual's current value.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(actualParameter.Type, operandParameter, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation)));
                // The ANY constant is moved as word elements with count 10, which matches the
                // 10-byte ANY size.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TE_WORD, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewAnyConstant(actualParameter), 10));
                // The pointer addresses the temp with a grant of SizeInBytesActual bytes. Writes
                // by the callee therefore reach the actual only through the copy-out move.
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, actualParameter.SizeInBytesActual, ptrParameter, operandParameter));
                // The type id comes from the actual rather than a fixed ANY id, so the pointer is
                // typed as the actual's own data.
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(ptrParameter, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
            }
            if (formalParameter.DoCopyOut)
            {
                // Runs only on the copy-out path, just before the write-back statement is queued.
                ReleaseExpandLocalIdents();
                // Source and destination are the reverse of the copy-in move at the top of the
                // method: temp into the actual's block slot.
                ExpandedLinkList.AddPStmntCopyOut(CreateMOVE(actualParameter.Type, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation), operandParameter));
            }

        }
        /// <summary>
        /// Aims the call pointer directly at the actual's operand and tags it with the ANY type id.
        /// No data is copied.
        /// </summary>
        private void ExpSequence79(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            //Use R-DB-DW

            var destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);

            // Unlike the other direct grants in these methods, this one passes false as the first
            // argument and a fixed size of 10 instead of the actual's size.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(false, 10, destinationPointerParameter, actualParameter.Operand));
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, PlusExpandUtilities.SimpleTypeToRid(TypeClass.TE_ANY), actualParameter.GetPenaltyBytes()));
        }
        /// <summary>
        /// Copies an ANY value held in the own instance at the actual's offset into the formal's
        /// slot of the call instance. The call pointer then addresses that slot and not the actual.
        /// </summary>
        private void ExpSequence78(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            //Use L-DW-OwnInst

            var destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);
            // INC_REF of type ANY has the formal slot as destination and the own-instance location
            // at actual.GetOffset() as source.
            ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.TE_ANY, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool)));
            // The pointer is the own-instance call pointer for the formal's area plus the formal's
            // offset, that is, the slot just written.
            ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(destinationPointerParameter, NewCallPtrOwnInst(formalParameter.ParameterArea), formalParameter.Offset));
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, PlusExpandUtilities.SimpleTypeToRid(TypeClass.TE_ANY), actualParameter.GetPenaltyBytes()));
        }

        /// <summary>
        /// Chooses between two ways of filling the formal's slot, depending on whether the actual's
        /// area is type-safe. In both cases the call pointer finally takes the address of the
        /// actual's native location and the actual's type id.
        /// </summary>
        private void ExpSequence77(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            var destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);

            // When the actual's area is type-safe, the whole slot is filled from
            // NewAnyConstant(null), a 10-word block that does not depend on the actual.
            if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                //Use L-DW-Inst
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TE_WORD, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewAnyConstant(null), 10));
            }
            else
            {
                //Use R-DW-Global; insert Any header
                var anyOperandParameter = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);
                // The header constant depends on both the actual and the programming language
                // returned by GetProgrammingLanguage.
                var constParameter = NewNativeConstant(TypeClass.TE_DWORD, OperandWidth.Width4, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()));
                // The object pointer is written 32 past the formal's offset, in the same slot as
                // the header.
                var operandAddressParameter = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset + 32, formalParameter.IsByteBool);
                // The formal's area decides how the header is stored. A non-type-safe area takes a
                // plain DWORD move; a type-safe area takes DBtoDW.
                if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
                {
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.TE_DWORD, anyOperandParameter, constParameter));
                }
                else
                {
                    //For optimized DBs: Load and split Type and RiD
                    var constOp = NewNativeConstant(TypeClass.TE_WORD, OperandWidth.Width2, (Int32)OperandWidth.Width4);
                    // DBtoDW takes three operands in this order: the width constant (Width4 stored
                    // as a WORD), the header destination and the header constant.
                    ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.DBtoDW, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.TE_DWORD)),
                        new IIdent[] { constOp, anyOperandParameter, constParameter }));
                }

                //load ObjectPointer
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(operandAddressParameter, NewBlockPointer(actualParameter.NativeLocation)));

                // Queued after the object-pointer move, so it sees the slot location that has just
                // been filled.
                IncRefForInterfaceVar(actualParameter, operandAddressParameter, InsertPos.CopyIn);

            }

            // Shared by both branches. The call pointer gets the actual's native address, while
            // the built ANY data stays in the formal's slot.
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(destinationPointerParameter, NewBlockPointer(actualParameter.NativeLocation)));
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
        }
        /// <summary>
        /// Moves 10 words from the actual's operand, which already holds ANY data, into the
        /// formal's slot. It then points the call pointer at that slot and tags it as ANY.
        /// </summary>
        private void ExpSequence76(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            //Use S-DW-SLP to support LocalData header

            var destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);
            // The copy happens before ADDOFF and SET_TYPE, so the slot already holds the data when
            // the pointer to it is formed.
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TE_WORD, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), actualParameter.Operand, 10));
            ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(destinationPointerParameter, NewCallPtrOwnInst(formalParameter.ParameterArea), formalParameter.Offset));
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, PlusExpandUtilities.SimpleTypeToRid(TypeClass.TE_ANY), actualParameter.GetPenaltyBytes()));
        }
        /// <summary>
        /// Fills the formal's ANY slot and the call pointer for a structured actual. There are
        /// three cases: a type-safe actual area, a plain operand, or an operand whose address comes
        /// from an access sequence.
        /// </summary>
        private void ExpSequence75(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // Structured constant type usage
            // any for structured type access

            INativeIdent evtaLinddrParameter = null;
            // Every branch below finishes by aiming this pointer either at the actual's
            // own-instance location or at the computed address.
            INativeIdent destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);
            // Width operand for the DBtoDW statements, holding Width4 as a WORD constant.
            IConstant constOp = NewNativeConstant(TypeClass.TE_WORD, OperandWidth.Width2, (Int32)OperandWidth.Width4);

            // Array indexes or references need code at run time for the address;
            // evtaLinddrParameter stays null for plain operands, and later branches test that
            // null.
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                // evaluate index expressions for access sequence
                evtaLinddrParameter = ExpandAccess(actualParameter, InsertPos.CopyIn, false, true, false, false, false) as INativeIdent;
            }

            // The type-safe check comes before the null test. A type-safe actual with an access
            // sequence therefore still gets the null-based ANY constant, while its computed
            // address is still used for the final pointer.
            if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                //Use R-DW-Inst
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TE_WORD, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewAnyConstant(null), 10));
            }
            else if (evtaLinddrParameter == null)
            {
                var actualOperand = actualParameter.Operand;
                // DB blocks and global accesses get a header plus an object pointer taken from
                // NADDR_DIRECT into a local pointer. Any other plain operand gets a full 10-word
                // ANY constant built from the actual.
                if (actualOperand is IDBBlock || actualOperand is IGlobalAccess)
                {
                    var localPointerParameter = NewLocalPointer();
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT(localPointerParameter, actualOperand));
                    // This test uses the formal's IsTypeSafe property, not
                    // PlusExpandUtilities.IsTypeSafe on the area as ExpSequence77 does.
                    if (formalParameter.IsTypeSafe)
                    {
                        ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.DBtoDW, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.TE_DWORD)),
                            new IIdent[] { constOp, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewNativeConstant(TypeClass.TE_DWORD, OperandWidth.Width4, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage())) }));
                    }
                    else
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.TE_DWORD, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewNativeConstant(TypeClass.TE_DWORD, OperandWidth.Width4, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))));
                    }
                    // The object pointer goes 32 past the formal's offset, after the header
                    // written just above.
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset + 32, formalParameter.IsByteBool), localPointerParameter));

                }
                else
                {
                    // One 10-word move from NewAnyConstant(actualParameter) supplies the whole ANY
                    // when no separate object pointer is needed.
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TE_WORD, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewAnyConstant(actualParameter), 10));
                }
            }
            else
            {
                //decodedAny with address of the access sequence
                if (formalParameter.IsTypeSafe)
                {
                    // This branch runs only when evtaLinddrParameter is non-null and the actual's
                    // area is not type-safe. The header is written exactly as in the plain
                    // DB/global case.
                    ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.DBtoDW, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.TE_DWORD)),
                        new IIdent[] { constOp, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewNativeConstant(TypeClass.TE_DWORD, OperandWidth.Width4, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage())) }));
                }
                else
                {
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.TE_DWORD, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewNativeConstant(TypeClass.TE_DWORD, OperandWidth.Width4, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))));
                }
                // The runtime address from the access sequence takes the place of the NADDR_DIRECT
                // result as the object pointer.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset + 32, formalParameter.IsByteBool), evtaLinddrParameter));
            }
            // The same null test picks the final address. Plain operands use the own-instance
            // block pointer plus actual.GetOffset(); access sequences use the computed address.
            if (evtaLinddrParameter == null)
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(destinationPointerParameter, NewBlockPtrOwnInst(actualParameter.ParameterArea), actualParameter.GetOffset()));
            }
            else
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(destinationPointerParameter, evtaLinddrParameter));
            }
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
        }
        /// <summary>
        /// Writes a 10-word ANY constant built from the actual into the formal's slot. It then
        /// points the call pointer at that slot, tagged as ANY.
        /// </summary>
        private void ExpSequence74(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            //Uses L-DW-Inst
            // any for structured type access create A-DB-DB
            var destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);
            // The constant is written first so that UpdateAnyForUnknownDB below works on an
            // already built ANY.
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TE_WORD, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewAnyConstant(actualParameter), 10));
            //update time stamp for GLOBAL DB
            if (actualParameter.Operand is IDBBlock && ((IDBBlock)actualParameter.Operand).IdentState.HasFlag(IdentStates.GlobalDBUnspecfic))
            {
                // Only a DB block whose IdentState carries GlobalDBUnspecfic takes this step. The
                // location handed over lies 16 past the formal's offset.
                var localBAddressAnyParameter = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset + 16, formalParameter.IsByteBool);
                UpdateAnyForUnknownDB(actualParameter, localBAddressAnyParameter, InsertPos.CopyIn);
            }

            // Points at the formal's own slot through the own-instance call pointer, as
            // ExpSequence76 and ExpSequence78 do.
            ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(destinationPointerParameter, NewCallPtrOwnInst(formalParameter.ParameterArea), formalParameter.Offset));
            // The penalty bytes are fixed at 16 here instead of actualParameter.GetPenaltyBytes().
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, PlusExpandUtilities.SimpleTypeToRid(TypeClass.TE_ANY), 16));
        }

        /// <summary>
        /// Load direct STRING address into S-DW
        /// </summary>
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter"></param>
        private void ExpSequence73(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // First aims the call pointer at the string itself, then fills the three idents
            // returned by ExpandAnyAccessIdents with a header and an object pointer.
            INativeIdent evtaLinddrParameter = null;
            IIdent lengthIdentParameter = null, curLengthIdentParameter = null, maxLengthIdentParameter = null;
            IConstant constOp = NewNativeConstant(TypeClass.TE_WORD, OperandWidth.Width2, (Int32)OperandWidth.Width4);
            INativeIdent destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);
            // Computed once and used for the address choice. Afterwards the null state of
            // evtaLinddrParameter drives the later branches.
            bool neededRelevantSlot = PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand);

            // Must run before any branch, because the header and object-pointer statements below
            // write into lengthIdentParameter and curLengthIdentParameter.
            ExpandAnyAccessIdents(formalParameter, true, false, out lengthIdentParameter, out curLengthIdentParameter, out maxLengthIdentParameter);

            if (neededRelevantSlot)
            {
                //Use L_NA-R_STRING
                evtaLinddrParameter = ExpandAccess(actualParameter, InsertPos.CopyIn, false, true, false, false, false) as INativeIdent;
                // For indexed or reference operands, the pointer takes the address computed by the
                // access sequence.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(destinationPointerParameter, evtaLinddrParameter));
            }
            else
            {
                // For plain operands, the pointer is a direct grant covering SizeInBytesActual
                // bytes of the operand.
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, actualParameter.SizeInBytesActual, destinationPointerParameter, actualParameter.Operand));

            }

            // This check runs after the address statements have already been queued. A type-safe
            // actual area ends the expansion with a PlusExpandException.
            if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("optimized data not allowed on any or pointer.");
            }
            if (evtaLinddrParameter != null)
            {
                //setup header
                if (formalParameter.IsTypeSafe)
                {
                    ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.DBtoDW, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.TE_DWORD)),
                        new IIdent[] { NewNativeConstant(TypeClass.TE_WORD, OperandWidth.Width2, (Int32)OperandWidth.Width4), lengthIdentParameter, NewNativeConstant(TypeClass.TE_DWORD, OperandWidth.Width4, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage())) }));
                }
                else
                {
                    // lengthIdentParameter receives the header in both forms; only the statement
                    // differs with the formal's IsTypeSafe.
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.TE_DWORD, lengthIdentParameter, NewNativeConstant(TypeClass.TE_DWORD, OperandWidth.Width4, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))));
                }
                // The computed address becomes the object pointer stored in
                // curLengthIdentParameter.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(curLengthIdentParameter, evtaLinddrParameter));

                // Applies only when the operand is an interface access from the IN section.
                // INC_REF of DINT then updates curLengthIdentParameter in place.
                if (actualParameter.Operand is IInterfaceAccess && actualParameter.Section == Section.IN)
                {
                    //add 1 to skip block header at PREPARE_CALL
                    ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.TE_DINT, curLengthIdentParameter, curLengthIdentParameter));
                }
            }
            else
            {
                var actualOperand = actualParameter.Operand;
                if (actualOperand is IDBBlock || actualOperand is IGlobalAccess)
                {
                    var localPtrParameter = NewLocalPointer();
                    // NADDR_DIRECT places the operand's address in a local pointer, which then
                    // serves as the object pointer in curLengthIdentParameter.
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT(localPtrParameter, actualOperand));
                    if (formalParameter.IsTypeSafe)
                    {
                        ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.DBtoDW, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.TE_DWORD)),
                            new IIdent[] { constOp, lengthIdentParameter, NewNativeConstant(TypeClass.TE_DWORD, OperandWidth.Width4, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage())) }));
                    }
                    else
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.TE_DWORD, lengthIdentParameter, NewNativeConstant(TypeClass.TE_DWORD, OperandWidth.Width4, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))));
                    }
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(curLengthIdentParameter, localPtrParameter));
                }
                else
                {
                    // For other plain operands, a 10-word ANY constant from the actual fills the
                    // area starting at lengthIdentParameter.
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TE_WORD, lengthIdentParameter, NewAnyConstant(actualParameter), 10));
                }

            }
            // The type id and penalty bytes come from the actual, as in the other string-address
            // paths.
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));

        }

        /// <summary>
        /// Aims the call pointer at the actual without copying any data. The address is either the
        /// one computed by the access sequence or the actual's block pointer plus its offset.
        /// </summary>
        private void ExpSequence72(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            var destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                var evtaLinddrParameter = ExpandAccess(actualParameter, InsertPos.CopyIn, false, true, false, false, false) as INativeIdent;
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(destinationPointerParameter, evtaLinddrParameter));
            }
            else
            {
                // ADDOFF adds actual.GetOffset() to the block pointer of the actual's native
                // location. ExpSequence70 uses a direct grant instead.
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(destinationPointerParameter, NewBlockPointer(actualParameter.NativeLocation), actualParameter.GetOffset()));
            }
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
        }
        /// <summary>
        /// Expand Pointer address of any access
        /// </summary>
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter"></param>
        private void ExpSequence71(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // Block-parameter actuals need an ANY built in a temp. All other actuals are passed by
            // address.
            if (PlusExpandUtilities.IsBlockParameter(actualParameter.Type))
            {
                ExpSequence71Block(formalParameter, actualParameter);
                return;
            }

            ExpSequence71Global(formalParameter, actualParameter);

        }

        /// <summary>
        /// Queues the same statements as ExpSequence70: either the computed address or a direct
        /// grant of SizeInBytesActual bytes, followed by SET_TYPE with the actual's type id.
        /// </summary>
        private void ExpSequence71Global(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            INativeIdent evtaLinddrParameter = null;
            INativeIdent destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);

            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                evtaLinddrParameter = ExpandAccess(actualParameter, InsertPos.CopyIn, false, true, false, false, false) as INativeIdent;
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(destinationPointerParameter, evtaLinddrParameter));
            }
            else
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, actualParameter.SizeInBytesActual, destinationPointerParameter, actualParameter.Operand));
            }

            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
        }

        /// <summary>
        /// Builds the ANY value for a block-parameter actual in a temp local of type ANY. The call
        /// pointer is then granted 10 bytes of that temp and tagged as ANY with 16 penalty bytes.
        /// </summary>
        private void ExpSequence71Block(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            //Execute L-DB-DW for invalid temp access pointer locations at block entry

            var operandParameter = NewTempLocal(formalParameter.ParameterArea, TypeClass.TE_ANY);

            var destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);
            // The temp is filled before the pointer to it is formed, so the callee sees the
            // completed ANY.
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TE_WORD, operandParameter, NewAnyConstant(actualParameter), 10));
            // This follows the same rule as ExpSequence74: only a DB block flagged
            // GlobalDBUnspecfic takes the update step.
            if (actualParameter.Operand is IDBBlock && ((IDBBlock)actualParameter.Operand).IdentState.HasFlag(IdentStates.GlobalDBUnspecfic))
            {
                // The position is the temp's AbsOffset plus 16. The cast throws
                // InvalidCastException if the temp does not implement ISimaticStorageExtended.
                IIdent timeStampIdent = NewTempLocalOffset(TypeClass.TE_UDINT, (int)((ISimaticStorageExtended)operandParameter).AbsOffset + 16, false);
                UpdateAnyForUnknownDB(actualParameter, timeStampIdent, InsertPos.CopyIn);
            }
            // The grant size is the fixed 10 bytes of the temp, not SizeInBytesActual, because the
            // pointer addresses the temp rather than the actual.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, 10, destinationPointerParameter, operandParameter));
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, PlusExpandUtilities.SimpleTypeToRid(TypeClass.TE_ANY), 16));
        }

        /// <summary>
        /// Expand S-*-SLP address for behind L-P-* where * has no ProA addressing mode
        /// </summary>
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter"></param>
        private void ExpSequence70(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // Gives the call pointer the address of the actual. For operands that need index or
            // reference code, ExpandAccess first emits the address computation and its result is
            // moved in; otherwise the operand is granted directly.
            INativeIdent evtaLinddrParameter = null;
            INativeIdent destinationPointerParameter = NewCallPointer(formalParameter.NativeLocation);

            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                // ExpandAccess is called with the same flag set here as in every other sequence in
                // this file. Its result is cast with as, so a result that is not an INativeIdent
                // becomes null.
                evtaLinddrParameter = ExpandAccess(actualParameter, InsertPos.CopyIn, false, true, false, false, false) as INativeIdent;
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(destinationPointerParameter, evtaLinddrParameter));
            }
            else
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, actualParameter.SizeInBytesActual, destinationPointerParameter, actualParameter.Operand));
            }

            // The pointer is tagged with the actual's own type id and penalty bytes, not with the
            // fixed ANY id.
            ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(destinationPointerParameter, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
        }
    }
}
