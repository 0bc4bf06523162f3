using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// The PLUS Expander.
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// The method expands the FB parameter passing for global block parameters.
        /// Example: 
        ///    FUNCTION_BLOCK FB2
        ///    VAR_TEMP
        ///        temp_any2 : ANY;
        ///    END_VAR
        ///    BEGIN
        ///        Copy(In := DB1.any, 
        ///             Out := FC_par1);
        ///
        /// is expanded to
        ///    FUNCTION_BLOCK FB2
        ///    VAR_TEMP
        ///        temp_any2 : ANY;
        ///    END_VAR    
        ///    VAR_TEMP
        ///        tmp_any1 : ANY;
        ///        tmp_int1 : INT;
        ///        tmp_uint1 : UINT;
        ///    BEGIN
        ///        P#DB1.DBX0.0 BYTE 18 
        ///        LAR1 
        ///        MOVE(W#16#0A10)(OUT=tmp_any1.syntax_id)
        ///        MOVE(4)(OUT=tmp_any1.data_Type)
        ///        MOVE(4)(OUT=tmp_any1.repetition_factor)
        ///        MOVE=R([LAR1]; tmp_int1)
        ///        ADD_I(W#16#0; tmp_int1; tmp_uint1)
        ///        MOVE(P##tmp_any1.area)(OUT=tmp_any1.mref)
        ///        INC=R(tmp_any1.mref; tmp_any1.mref)
        ///        NADDR_DIRECT_GRANT(b=TRUE; 10; tmp_any1)(OUT=L 0)
        ///        MOVE(P#L 0.0)(OUT=FC_par1.area)
        ///
        /// Example: For VarType 21 (Local-VAR_IN_OUT) and BlocktType 0x020d
        ///        MOVE(P#DBX 0.0)(OUT=L 10) - only always one MOVE of the P#Block, because we have already
        ///                                        MOVE(W#16#A)(OUT=L 30.syntax_id)
        ///                                        MOVE(B#16#13)(OUT=L 32.data_Type) - VarType 21 & IsTypSafe-flag
        ///                                        MOVE$P(P##DBX 15.1)(OUT=L 442) 
        /// </summary>
        /// <param name="formalParameter">Formal parameter of current interface operand.
        /// The fomal operand is always a <see cref="Siemens.Simatic.Lang.IdentManager.DOLExternal.Ident.ICall" /></param>
        /// <param name="actualParameter">Actual parameter of current interface operand.</param>
        private void ExpSequence14GlobalBlockTemp(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            INativeIdent fldSrc = null;
            IConstant anyTypeCode = NewNativeConstant(TypeClass.Block, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Doubleword, 4);
            // An element access or reference first has to be expanded into a native field. In that
            // case fldSrc is non-null, and the header plus MREF path is taken below instead of a
            // block copy.
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                // Copy-out is requested only when the actual area is type safe and the formal asks
                // for it. It is passed twice, once for each of the two ExpandAccess flags.
                bool doCopyOut = PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) && formalParameter.DoCopyOut;
                fldSrc = ExpandAccess(actualParameter, InsertPos.CopyIn, doCopyOut, doCopyOut) as INativeIdent;
            }
            // Only non-type-safe (standard) actual data can be passed to an ANY. Any type-safe
            // area ends in the exception in the else branch.
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                bool isTypeSafe = formalParameter.IsTypeSafe;
                IInterfaceAccess anyTemp = NewTempLocal(formalParameter.ParameterArea, TypeClass.Any);
                // Write (2-Byte) Any type code
                if (fldSrc != null)
                {
                    // layout of any pointer - any type code is word access
                    if (isTypeSafe)
                    {
                        ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.WORD2ANY_DBNO, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.Word)), anyTypeCode, anyTemp, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))));
                    }
                    else
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.Word, anyTemp, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))));
                    }
                    // Convert relative offset to pointer format
                    IIdent anyDataOffset = NewTempLocalOffset(TypeClass.DInt, (int)(anyTemp.AbsOffset + anyTemp.RelOffset) + 2 * /*16bit*/ 16, isTypeSafe);
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(anyDataOffset, fldSrc));
                    // Only a temp interface access gets the INC_REF. Global and instance sources
                    // are left as MOVE_MREF produced them.
                    if (actualParameter.Operand is IInterfaceAccess && actualParameter.Section == Section.Temp)
                    {
                        // Temp interface items need their reference incremented after the MREF
                        // move. Without this the pointer refers to the wrong DB number. Other
                        // sections keep the moved reference unchanged.
                        ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.DInt, anyDataOffset, anyDataOffset));
                    }
                }
                else
                {
                    IIdent actParam = actualParameter.Operand;
                    if (actParam is IDBBlock && ((actParam.IdentState & IdentStates.instDB) == IdentStates.instDB))
                    {
                        // creat move_block instead address load for instance DB identified by ! - because these DB will be optimized in the
                        //    link-list-conversion
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.Block, anyTemp, NewAnyConstant(actualParameter), 10, true));
                        //Update Any (DBNumber)
                        IIdent dbNumberAddrAny = NewTempLocalOffset(TypeClass.Int, (int)anyTemp.AbsOffset + 2 /*16bit*/ * 8, isTypeSafe);
                        // The destination lies 2 * 8 = 16 past the ANY start, which is the same
                        // position ExpandAnyAccessIdents uses for the length word.
                        // UpdateAnyForUnknownDB writes into that slot after the block copy above,
                        // so it must come after that copy or the copy overwrites it.
                        UpdateAnyForUnknownDB(actualParameter, dbNumberAddrAny, InsertPos.CopyIn);
                    }
                    else if (actParam is IDBBlock || actParam is IGlobalAccess)
                    {
                        INativeIdent fldActParam = NewLocalPointer();
                        // The address is taken before the header is written, so the MREF move
                        // below can use the loaded pointer.
                        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT(fldActParam, actParam));
                        // Build header
                        if (isTypeSafe)
                        {
                            ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.WORD2ANY_DBNO, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.Word)), anyTypeCode, anyTemp, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))));
                        }
                        else
                        {
                            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.Word, anyTemp, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))));
                        }
                        // Convert relative offset to pointer format
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewTempLocalOffset(TypeClass.DInt, (int)anyTemp.AbsOffset + 2 * /*16bit*/ 16, isTypeSafe), fldActParam));
                    }
                    else
                    {
                        // Do simple copy beginning from ANY header 
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.Block, anyTemp, NewAnyConstant(actualParameter), 10, true));
                    }
                }
                // The formal is finally granted the address of the temporary ANY, so the callee
                // reads the temporary and never the actual operand itself. Every non-throwing
                // branch above reaches this statement.
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, 10, NewCallPointer(formalParameter.NativeLocation), anyTemp));
            }
            else
            {
                // This is reached for any type-safe actual area, whether or not an access sequence
                // was expanded first.
                throw new PlusExpandException("optimized data not allowed on any or pointer.");
            }
        }

        /// <summary>
        /// The method updates the any for unknown DB.
        /// </summary>
        /// <param name="actualParameter">If the current actual operand is indirect the 
        /// fld is remaining, but at this time the indirection is unknown, is it an
        /// IDBBlock. The rest of operands don't need this action.</param>
        /// <param name="destAnyCount">This is the temp Count number of the any.</param>
        /// <param name="insertPos">The insertPos in the linklist.</param>
        private void UpdateAnyForUnknownDB(ActualAccessInfo actualParameter, IIdent destAnyCount, InsertPos insertPos)
        {
            IIdent actParam = actualParameter.Operand;
            IDBBlock db = actParam as IDBBlock;
            INativeIdent dbFld = NewLocalPointer();
            // This assumes the operand is an IDBBlock; the 'as' cast gives null otherwise, and
            // db.Number then throws. Callers reach this only when the instDB check has passed.
            actParam = NewTempGlobal(db.Number, ParameterArea.Temp, 0);
            AddPStmnt(CreateNADDR_DIRECT(dbFld, actParam), insertPos);
            INativeIdent dbSlot = NewLocalSlot(TypeClass.Unsigned32);
            // The DB length is read as 32 bits, but the ANY slot only holds 16 bits. That is why
            // the value is narrowed to Unsigned16 before it is written.
            AddPStmnt(CreateMOVE_DBLEN(dbSlot, dbFld), insertPos);
            IIdent anyTmpCount = NewLocalSlot(TypeClass.Unsigned16);
            AddPStmnt(CreateConvert(TypeClass.Unsigned16, anyTmpCount, TypeClass.Unsigned32, dbSlot), insertPos);
            IConstant anyTypeCode = NewNativeConstant(TypeClass.Block, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Doubleword, 4);
            // This writes the narrowed value into destAnyCount with the same WORD2ANY_DBNO
            // operator and type code 4 that build the header elsewhere, so the target slot is
            // always written through that operator.
            AddPStmnt(NewPlusStatement(PlusOperator.WORD2ANY_DBNO, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.Int)), anyTypeCode, destAnyCount, anyTmpCount), insertPos);
        }

        /// <summary>
        /// The method increments the DBnr of a variable in a
        /// local FB data. This is necessary because an internal
        /// DB number has the offset 4096 in a UDT.
        /// This is the method on used on insert positions different than from CopyIn. 
        /// Otherwise use the method IncRefForInterfaceVar(ActualAccessInfo,IIdent).
        /// </summary>
        /// <param name="actualParameter">The actualParameter, which is an FBParameter
        /// or an indirect FBParameter. The indirection accsess is one or more 
        /// indirect accesses to the FBParameter.</param>
        /// <param name="mrefAccess">The variable in the CopyIn containing any MSB code and the
        /// pointer to the variable in the local data.</param>
        /// <param name="insertPos">The insertPos in the linklist.</param>
        private void IncRefForInterfaceVar(ActualAccessInfo actualParameter, IIdent mrefAccess, InsertPos insertPos)
        {
            // The operand must be an IInterfaceAccess; otherwise the 'as' cast yields null and the
            // property call throws.
            if ((actualParameter.Operand as IInterfaceAccess).IsFBParaStatAccess() || (actualParameter.Operand as IInterfaceAccess).IsFCParaAccess())
            {
                // Both conditions must hold. An operand that is not native, or whose native range
                // is outside DataL, gets no INC_REF.
                if (actualParameter.IsInNative && actualParameter.NativeRange == Location.DataL)
                {
                    AddPStmnt(CreateINC_REF(TypeClass.DInt, mrefAccess, mrefAccess), insertPos);
                }
            }
        }
        /// <summary>
        /// The method expands the FB parameter passing for interface parameters and for 
        /// local block default data parameters.
        /// Example:
        ///    FUNCTION_BLOCK FB2
        ///    BEGIN
        ///        Copy(In := #par_any1,
        ///            Out := FC_par1);
        ///
        /// is expanded to
        ///    FUNCTION_BLOCK FB2
        ///    BEGIN
        ///        P#par_any1 
        ///        LAR1 
        ///        MOVE(10)(OUT=L 50.data_Type)
        ///        P#DBX 4.0 
        ///        LAR2 
        ///        MOVE(P#DBX 15.1)(OUT=L 54)
        ///        INC=R(L 54; L 54)
        ///        NADDR_DIRECT_GRANT(b=TRUE; 10; L 48)(OUT=L 0)
        ///        MOVE(P#L 0.0)(OUT=FC_par1.area)
        /// </summary>
        /// <param name="formalParameter">Formal parameter of current interface operand.
        /// The fomal operand is always a <see cref="Siemens.Simatic.Lang.IdentManager.DOLExternal.Ident.ICall" /></param>
        /// <param name="actualParameter">Actual parameter of current interface operand.</param>
        private void ExpSequence14ParaStat(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            INativeIdent fldSrc = null;
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                // remaining fld is typesafe or non typesafe; the latter is created from 
                // a temporary any definition
                bool doCopyOut = PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) && formalParameter.DoCopyOut;
                fldSrc = ExpandAccess(actualParameter, InsertPos.CopyIn, doCopyOut, doCopyOut) as INativeIdent;
            }
            // An instance-of access always goes through the non-type-safe temporary, even when its
            // area is type safe. Only other type-safe actuals are rejected.
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea)
                || (actualParameter is ActualInstanceOfAccessInfo))
            {
                // create non typesafe temporary any for formal any  if the actual parameter is typesafe
                // always create non typesafe temporary for a para stat
                IInterfaceAccess anyTemp = NewTempLocal(formalParameter.ParameterArea, TypeClass.Any);

                // 1 Create preamble in callers address register block
                // Write (2-Byte) Any type code
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.Word, anyTemp, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))));
                INativeIdent fldActParam = null;
                if (fldSrc == null)
                {
                    // build block-relative pointer to ANY data for data formal any that is either
                    // an instance of or a para-stat access to an FB variable
                    // (pointer in local data to data; not to DB number !!)

                    int offset = -1;
                    if (actualParameter is ActualInstanceOfAccessInfo)
                    {
                        // An instance-of access takes its class offset, while para-stat accesses
                        // take the offset of the operand itself.
                        offset = ((ActualInstanceOfAccessInfo)actualParameter).OffsetCl;
                    }
                    else
                    {
                        offset = actualParameter.GetOffset();
                    }
                    fldActParam = NewLocalPointer();
                    // The pointer is made relative to the own instance block and points at the
                    // data, not at a DB number.
                    ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(fldActParam, NewBlockPtrOwnInst(ParameterArea.Temp), offset));
                }
                else
                {
                    fldActParam = fldSrc;
                }


                // Convert relative offset to pointer format
                IIdent anyDataOffset = NewTempLocalOffset(TypeClass.DInt, (int)anyTemp.AbsOffset + 2 * /*16bit*/ 16, false);

                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(anyDataOffset, fldActParam));
                // The increment happens only for FB para-stat or FC parameter accesses that sit
                // natively in local data. Every other operand keeps the moved reference unchanged.
                IncRefForInterfaceVar(actualParameter, anyDataOffset, InsertPos.CopyIn);

                // 2 Create substitution for the any pointer to the temporary any
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, 10, NewCallPointer(formalParameter.NativeLocation), anyTemp));
            }
            else
            {
                throw new PlusExpandException("optimized data not allowed on any or pointer.");
            }
        }

        /// <summary>
        /// The method expands the FB parameter output (out or inout)
        /// for global Block- parameters.
        /// Examples: 
        ///    VAR_INPUT
        ///        FC_par1 : ANY;
        ///    END_VAR
        ///    BEGIN
        ///        Copy(In := DB1.any, 
        ///             Out := FC_par1);
        /// is expanded to
        /// <blockquote><pre>
        ///        MOVE_BLK_VARIANT(DW)(OUT=L 50)(IN=L 0)
        ///        MOVE(16#14)(OUT=L 64.data_Type)
        ///        MOVE(16#64)(OUT=L 66.repetition_factor)
        ///        MOVE(W#16#A10)(OUT=L 60.syntax_id)
        /// </pre></blockquote> 
        /// For VarType = 2 (DBWord) and BlocktType = 0x020c we create the sequence for MOVE including header
        /// <blockquote><pre> 
        ///        MOVE$P(L 442.area)(OUT=L 30)(NPOS=after_stmnt)
        ///        MOVEblk(DW)(OUT=L 32)(IN=DB1.area)(NPOS=after_stmnt)
        ///        MOVE(B#16#14)(OUT=L 34.data_Type)(NPOS=after_stmnt)
        ///        MOVE(B#16#64)(OUT=L 36.repetition_factor)(NPOS=after_stmnt)
        ///        MOVE(W#16#A)(OUT=L 30.syntax_id)(NPOS=after_stmnt)
        ///        DEREF(DW)(OUT=L 30.dbno)(IN=L 442.mref)(NPOS=after_stmnt)
        /// </pre></blockquote> 
        /// For Varible type =2 (DBWord) and BlockType = 0x020c we create a INC_REF for referencing the DB access 
        /// from calling FB.
        /// <blockquote><pre> 
        ///        MOVE$P(L 442.area)(OUT=L 30)(NPOS=after_stmnt)
        ///        MOVEblk(DW)(OUT=L 32)(IN=DB1.area)(NPOS=after_stmnt)
        ///        MOVE(B#16#14)(OUT=L 34.data_Type)(NPOS=after_stmnt)
        ///        MOVE(B#16#64)(OUT=L 36.repetition_factor)(NPOS=after_stmnt)
        ///        MOVE(W#16#A)(OUT=L 30.syntax_id)(NPOS=after_stmnt)
        ///        MOVE(L 442.mref)(OUT=L 30.dbno)(NPOS=after_stmnt)
        ///        INC_REF_NB(DW)(OUT=L 30.dbno)(IN=L 30.dbno)(NPOS=after_stmnt)
        /// </pre></blockquote> 
        /// </summary>
        /// <param name="formalParameter">Formal parameter of current interface operand.
        /// The fomal operand is always a <see cref="Siemens.Simatic.Lang.IdentManager.DOLExternal.Ident.ICall" /></param>
        /// <param name="actualParameter">Actual parameter of current interface operand.</param>
        /// <param name="insertPos">The insertposition in the linklist</param>
        private void ExpSequence15(AccessInfoBase formalParameter, ActualAccessInfo actualParameter, InsertPos insertPos)
        {
            // Global operands are checked first. Temp interface accesses and address-scope
            // operands come next, and everything else is treated as a para-stat.
            if (actualParameter.Operand.Scope == OperandScope.Global)
            {
                ExpSequence15GlobalBlock(formalParameter, actualParameter, insertPos);
            }
            else if ((actualParameter.Operand is IInterfaceAccess && ((IInterfaceAccess)actualParameter.Operand).Section == Section.Temp) || actualParameter.Operand.Scope == OperandScope.Address)
            {
                // Create copy sequences:
                // typesafe ANY to non-typesafe ANY
                // global block to ANY
                ExpSequence15Temp(formalParameter, actualParameter, insertPos);
            }
            else
            {
                ExpSequence15ParaStat(formalParameter, actualParameter, insertPos);
            }
        }

        /// <summary>
        /// This method expands the 4 components of any access expression for ANY formal parameters into
        /// ident defintions.
        /// </summary>
        /// <param name="destParam">Access info for the ANY formal parameter; must be either a seqeunce or a
        /// formal parameter definition.</param>
        /// <param name="needMRefIdent">If true, an expression for the B[6..9] mixed-word will be created.</param>
        /// <param name="needLenIdent">If true, an expression for the W[4,5] slot count will be created.</param>
        /// <param name="anyBegin">OUT: Is an IInterfaceAccess with DInt for COPY-IN formal paramater or an
        /// INative3Indirect for VAR_IN_OUT, VAR_OUT formal parameters.</param>
        /// <param name="anyMRef">OUT: May be null, if needMRefIdent is false.
        /// For copy-in formal parameter an IInterfaceAccess with DInt. For all other cases an INative3Indirect
        /// with basic type Int32.
        /// </param>
        /// <param name="anyLen">OUT: May be null, if needLenIdent is false.
        /// For copy-in formal parameter an IInterfaceAccess with Word. For all other cases an INative3Indirect
        /// with basic type Word.
        /// </param>
        private void ExpandAnyAccessIdents(AccessInfoBase destParam, bool needMRefIdent, bool needLenIdent,
            out IIdent anyBegin, out IIdent anyMRef, out IIdent anyLen)
        {
            // Both optional outputs start as null, so a caller that does not ask for them gets
            // null back instead of an unassigned value.
            anyMRef = null;
            anyLen = null;

            if (destParam is FormalAccessInfo)
            {
                FormalAccessInfo formalAccess = destParam as FormalAccessInfo;
                // For a formal, all three idents are constant-offset accesses through the call
                // instance. The length lies at +16 and the area reference at +2 * 16 from the
                // formal's offset.
                anyBegin = NewLocalPtrCallInstIndirectConstOffset(formalAccess.ParameterArea, formalAccess.Offset, formalAccess.IsByteBool);
                if (needMRefIdent)
                {
                    anyMRef = NewLocalPtrCallInstIndirectConstOffset(formalAccess.ParameterArea, formalAccess.Offset + 2 * 16, formalAccess.IsByteBool);
                }
                if (needLenIdent)
                {
                    anyLen = NewLocalPtrCallInstIndirectConstOffset(formalAccess.ParameterArea, formalAccess.Offset + 16, formalAccess.IsByteBool);
                }
            }
            else
            {
                ActualAccessInfo actualAccess = destParam as ActualAccessInfo;

                IOperand actualOperand = actualAccess.Operand;
                // The access is expanded at the end of the list. A null result means no expansion
                // was needed, and the operand itself then serves as the ANY start.
                anyBegin = ExpandAccess(actualAccess, InsertPos.End, false, true, false, true);
                if (anyBegin == null)
                {
                    // access cannot be optimized, take identifier itself
                    anyBegin = actualOperand;
                }
                if (needMRefIdent || needLenIdent)
                {
                    if (anyBegin is INativeIndirect)
                    {
                        INativeIndirect slotAddrAccess = anyBegin as INativeIndirect;
                        INativeIdent anyPtr = NewNativePointer(slotAddrAccess.Scope, (int)slotAddrAccess.Number);
                        // A non-zero ref id means the slot offset is only known at run time. The
                        // MREF and length addresses are then computed by an ADD on that offset
                        // rather than folded into a constant.
                        if (slotAddrAccess.SlotOffsetIdentRefId != 0)
                        {
                            INativeIdent offsetIdent = IdentManager.Get(slotAddrAccess.SlotOffsetIdentRefId) as INativeIdent;
                            // The same slot is reused for both ADDs. When both idents are
                            // requested, the second ADD overwrites the first before the first
                            // indirect ident is read.
                            INativeIdent slotMRef = NewLocalSlot(TypeClass.Word);
                            if (needMRefIdent)
                            {
                                ExpandedLinkList.AddPStmntEnd(CreateADD(TypeClass.Int32, slotMRef, offsetIdent, NewNativeConstant(TypeClass.Int32, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Doubleword, 2 * 16)));
                                anyMRef = IdentManager.IdentFactory.CreateNativeIndirect(anyPtr.RefId, slotMRef.Location, slotMRef.Scope, (int)slotMRef.Number, true, destParam.IsTypeSafe);
                            }
                            if (needLenIdent)
                            {
                                ExpandedLinkList.AddPStmntEnd(CreateADD(TypeClass.Int32, slotMRef, offsetIdent, NewNativeConstant(TypeClass.Int32, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Doubleword, 16)));
                                anyLen = IdentManager.IdentFactory.CreateNativeIndirect(anyPtr.RefId, slotMRef.Location, slotMRef.Scope, (int)slotMRef.Number, true, destParam.IsTypeSafe);
                            }
                        }
                        else
                        {
                            if (needMRefIdent)
                            {
                                // With a constant slot offset, +2 * 16 and +16 are folded straight
                                // into the indirect access. For example, a ConstOffset of 48 gives
                                // the MREF at 80 and the length at 64.
                                anyMRef = NewPtrIndirectAccess(anyPtr, actualAccess.IsTypeSafe, (int)slotAddrAccess.ConstOffset + 2 * 16, actualAccess.IsByteBool);
                            }
                            if (needLenIdent)
                            {
                                anyLen = NewPtrIndirectAccess(anyPtr, actualAccess.IsTypeSafe, (int)slotAddrAccess.ConstOffset + 16, actualAccess.IsByteBool);
                            }
                        }
                    }
                    else if (anyBegin is IInterfaceAccess)
                    {
                        IInterfaceAccess formalAccess = anyBegin as IInterfaceAccess;
                        // Only temp interface accesses can be addressed by offset here. Any other
                        // section means the access should already have been expanded, so it is
                        // rejected.
                        if (formalAccess.Section != Section.Temp)
                        {
                            throw new PlusExpandException("Intefaceaccess was not expanded");
                        }
                        if (needMRefIdent)
                        {
                            // The +2 * 16 skips the 16-bit length value that sits at +16 and lands
                            // on the mixed-word reference.
                            anyMRef = NewTempLocalOffset(destParam.Type, (int)(formalAccess.AbsOffset + formalAccess.RelOffset) + /*squeeze over 16 bit len value*/ 2 * 16, destParam.IsTypeSafe);
                        }
                        if (needLenIdent)
                        {
                            anyLen = NewTempLocalOffset(destParam.Type, (int)(formalAccess.AbsOffset + formalAccess.RelOffset) + 16, destParam.IsTypeSafe);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// The method expands the FB parameter output (out or inout) for 
        /// global Block- parameters. If the actual parameter is an instance DB,
        /// this is different to local optimized DB. In this case the any parameter
        /// can be created by the method UpdateAnyForUnknownDB.
        /// Example:
        /// DB3.any is an instance DB as actual parameter destParam
        ///    VAR_IN_OUT
        ///    InOut: ANY;
        ///    END_VAR
        ///    BEGIN
        ///        Copy(In := DB1.any, 
        ///        Out := INOUT_par);
        /// is expanded to
        ///        MOVE_BLK_VARIANT(DW)(OUT=L X)(IN=L X+2*8)
        ///        P#DBX 2.0 BYTE 18 
        ///        LAR1 
        ///        MOVE(16#4)(OUT=L X.data_Type)
        ///        MOVE(16#1)(OUT=L X.repetition_factor)
        ///        MOVE(16#A20)(OUT=L X.syntax_id)
        ///        BLD(255 alt=5)
        ///        COMMENT(**** Store DB number in Any variable (register to memory load)) 
        ///        STW2#AR1{0}([L X])
        /// 
        /// Optimized (not instance DB)
        /// P#DBX 2.0 BYTE 18 
        ///        LAR1 
        ///        MOVE_BLK_VARIANT(DW)(OUT=L 50)(IN=L 0) Whole ANY will be copied
        ///        MOVE(4)(OUT=L 64.data_Type)
        ///        MOVE(16#64)(OUT=L 66.repetition_factor)
        ///        MOVE(W#16#A10)(OUT=L 60.syntax_id)
        /// </summary>
        /// <param name="destParam">The destination parameter which should be converted to ANY.
        /// This can be an global block variable or an variable of FB instance DB.</param>
        /// <param name="actualParameter">Actual parameter of current interface operand.</param>
        /// <param name="insertPos">The position in the linklist.</param>
        private void ExpSequence15GlobalBlock(AccessInfoBase destParam, ActualAccessInfo actualParameter, InsertPos insertPos)
        {
            IIdent destAny = null;//buildt always
            IIdent destMRef = null;//reinterpreted IInterfaceAccess or INativeAccess - is or hast Int32
            IIdent destAnyLen = null;//Is always Word

            bool fldSrcFoundViaExpandAccess = PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand);
            // An instance DB is recognised only by the instDB flag in IdentState; a plain IDBBlock
            // without the flag takes the address-load branch instead. This flag also decides
            // whether a length ident is requested below.
            bool isInstanceDB = (actualParameter.Operand is IDBBlock && ((actualParameter.Operand.IdentState & IdentStates.instDB) == IdentStates.instDB)); ;
            IConstant anyTypeCode = NewNativeConstant(TypeClass.Block, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Doubleword, 4);
            //3 Create the destination ANY.
            ExpandAnyAccessIdents(destParam, true, isInstanceDB, out destAny, out destMRef, out destAnyLen);

            //1 Copy type, repetion, slot-specification to destParam.
            if (fldSrcFoundViaExpandAccess)
            {
                // The source access is expanded at the caller's insert position without copy-out.
                INativeIdent fldSrc = ExpandAccess(actualParameter, insertPos, false, false) as INativeIdent;
                if (destParam.IsTypeSafe)
                {
                    AddPStmnt(NewPlusStatement(PlusOperator.WORD2ANY_DBNO, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.Word)), anyTypeCode, destAny, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))), insertPos);
                }
                else
                {
                    AddPStmnt(CreateMOVE(TypeClass.Word, destAny, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))), insertPos);
                }
                // The MREF is written after the header in both the type-safe and the non-type-safe
                // case.
                AddPStmnt(CreateMOVE_MREF(destMRef, fldSrc), insertPos);
            }
            else
            {
                IIdent src = destAny;
                IIdent actParam = actualParameter.Operand;

                if (isInstanceDB)
                {
                    // creat move_block instead address load for instance DB identified by ! - because these DB will be optimized in the
                    //    link-list-conversion
                    AddPStmnt(CreateMOVE_BLOCK(TypeClass.Block, src, NewAnyConstant(actualParameter), 10, true), insertPos);
                    // destAnyLen is non-null only when isInstanceDB is true, because
                    // ExpandAnyAccessIdents was asked for the length ident with needLenIdent =
                    // isInstanceDB. Moving this call to another branch would pass null as the
                    // destination.
                    IIdent destCount = destAnyLen;
                    //Update Any (DBNumber)
                    UpdateAnyForUnknownDB(actualParameter, destCount, insertPos);
                }
                else if (actParam is IDBBlock || actParam is IGlobalAccess)
                {
                    // load address of global data
                    INativeIdent fldActParam = NewLocalPointer();
                    AddPStmnt(CreateNADDR_DIRECT(fldActParam, actParam), insertPos);
                    //Build header
                    if (destParam.IsTypeSafe)
                    {
                        AddPStmnt(NewPlusStatement(PlusOperator.WORD2ANY_DBNO, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.Word)), anyTypeCode, src, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))), insertPos);
                    }
                    else
                    {
                        AddPStmnt(CreateMOVE(TypeClass.Word, src, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))), insertPos);
                    }
                    AddPStmnt(CreateMOVE_MREF(destMRef, fldActParam), insertPos);
                }
                else
                {
                    // Do simple copy beginning from ANY header 
                    // COPY  SRC.ANY(L 40) DEST.ANY(L 50)
                    AddPStmnt(CreateMOVE_BLOCK(TypeClass.Block, src, NewAnyConstant(actualParameter), 10, true), insertPos);
                }
            }
        }


        /// <summary>
        /// The method expands FB parameter output (out or inout) formal parameters
        /// for ANY actual data (destParam). In the case of para stats as actual parameter 
        /// or interface copy, the any holds block buffer ident and can be built directly 
        /// (no temporary any required).
        /// Example:
        ///    VAR_IN_OUT
        ///        InOut : ANY;
        ///    END_VAR
        ///    BEGIN
        ///        Copy(In := DB1.any,
        ///             Out := InOut);
        ///
        /// is expanded to   
        ///        MOVE_BLK_VARIANT(DW)(OUT=L X)(IN=L X+2*8)
        /// is expanded to
        ///        P#DBX 2.0 BYTE 18 
        ///        LAR1 
        ///        MOVE(16#4)(OUT=L X.data_Type)
        ///        MOVE(16#1)(OUT=L X.repetition_factor)
        ///        MOVE(W#16#A20)(OUT=L X.syntax_id)
        ///        BLD(255 alt=5)
        ///        COMMENT(**** Store DB number in Any variable (register to memory load)) 
        ///        STW2#AR1{0}([L X])
        ///        MOVEblk_UDT(L 442)(OUT=L 442.mref)  (missing in CodeGen+, but not missing in CodeGen 2)
        ///        MOVE(#ANY)(OUT=L 440)
        /// Example: 
        /// <blockquote><pre>
        ///    VAR
        ///        FB1_instance_DB : FB1;
        ///    END_VAR
        ///    VAR_TEMP
        ///        temp_any1 : ANY;
        ///    END_VAR
        /// 
        /// METHOD test1
        ///    VAR_TEMP
        ///        temp_any2 : ANY;
        ///    END_VAR
        ///    BEGIN
        ///        Copy(In := temp_any1,
        ///             Out := temp_any2);`
        ///
        /// Is expanded to:
        /// METHOD test1
        ///    VAR_TEMP
        ///        temp_any1 : ANY;
        ///    END_VAR
        ///    VAR_TEMP
        ///        temp_any2 : ANY;
        ///        tmp_any1 : ANY;
        ///        tmp_int1 : INT;
        ///        tmp_uint1 : UINT;
        ///    BEGIN
        ///        
        ///        ADD_I(W#16#0; tmp_int1; tmp_uint1)
        ///        MOVE(P##tmp_any1.area)(OUT=tmp_any1.mref)
        ///        INC=R(tmp_any1.mref; tmp_any1.mref)
        ///        NADDR_DIRECT_GRANT(b=TRUE; 10; tmp_any1)(OUT=L 0)
        ///        MOVE(P#L 0.0)(OUT=FC_par1.area)
        ///        P#temp_any1 
        ///        LAR2 
        ///        MOVE(10)(OUT=L 50.data_Type)
        ///        MOVE$P(P#DBX 15.1)(OUT=L 54)
        ///        MOVEblk_UDT(L 22)(OUT=L 26.mref)
        ///        MOVEblk_UDT(L 54)(OUT=L 22.mref)
        /// </pre></blockquote>
        /// </summary>
        /// <param name="destParam">Is the formal paramter in interface of FB or FC. This
        /// Formal parameter is build before in expand plus. The only thing we have to do is to
        /// create a definition of the value or a number within MOVE_BLK_VARIANT.</param>
        /// <param name="actualParameter">Is the acutal parameter or NULL for para-stats. The
        /// actual parameter is either a p_allConstantsGlobal
        /// </param>
        /// <param name="insertPos">The insertposition in the linklist</param>
        private void ExpSequence15Temp(AccessInfoBase destParam, ActualAccessInfo actualParameter, InsertPos insertPos)
        {
            INativeIdent fldSrc = null;//null if implicit any access

            //0 Create references to destination any header (maybe the any is not typesafe)
            IIdent anyBegin, anyMref, anyLen;
            // The MREF ident is requested only when an access sequence has to be expanded, because
            // only that path writes it.
            bool needMRef = PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand);
            ExpandAnyAccessIdents(destParam, needMRef, false, out anyBegin, out anyMref, out anyLen);


            if (needMRef)
            {
                // optimized any output - we use the any header as destination
                bool doCopyOut = false;
                // Both copy-out flags are false, so the destination ANY header is written directly
                // and nothing is copied back.
                fldSrc = ExpandAccess(actualParameter, insertPos, doCopyOut, doCopyOut, false, false) as INativeIdent;
            }

            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                // build non typesafe any
                if (fldSrc != null)
                {
                    AddPStmnt(CreateMOVE(TypeClass.Word, anyBegin, NewNativeConstant(TypeClass.Word, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()))), insertPos);
                    AddPStmnt(CreateMOVE_MREF(anyMref, fldSrc), insertPos);
                    // Increment DB number of source interface item
                    if (actualParameter.Operand is IInterfaceAccess && actualParameter.Section == Section.Temp)
                    {
                        // As with the copy-in path, only temp interface sources get their DB
                        // reference incremented.
                        AddPStmnt(CreateINC_REF(TypeClass.DInt, anyMref, anyMref), insertPos);
                    }
                }
                else
                {
                    AddPStmnt(CreateMOVE_BLOCK(TypeClass.Block, anyBegin, NewAnyConstant(actualParameter), 10, true), insertPos);
                    // The block copy already writes the complete ANY, so nothing further is needed
                    // for this operand.
                    return;
                }
            }
            else
            {
                // A type-safe actual area cannot be described by a non-type-safe ANY header here.
                // It is rejected even if an access sequence was already expanded above.
                throw new PlusExpandException("Typesafe actual operand on formal Any is not allowed.");
            }

        }
    }
}
