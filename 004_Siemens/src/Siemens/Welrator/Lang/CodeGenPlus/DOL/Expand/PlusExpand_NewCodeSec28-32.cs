/*
 * Expands parameter-transfer sections 28 to 32 of a block call into statements appended to
 * ExpandedLinkList, which keeps separate copy-in and copy-out lists. Each method receives a
 * formal/actual access-info pair and first builds an ident for the actual operand. Operands that
 * need an array-access or reference sequence go through ExpandAccess; the others are addressed
 * through block, local or instance pointers. The method then emits pointer moves, address grants
 * or transfer calls for the formal side. The dispatchers ExpSequence30, ExpSequence31 and
 * ExpSequence32 pick a sub-method from copy direction, FC/FB kind, operand scope and type safety.
 * ExpSequence30In stores the expanded ident in actualParameter.AccessIdent, and ExpSequence30Out
 * and ExpSequence28Out reuse it, so the copy-in step must run before the copy-out step.
 */
using System;
using PlusExpandLib = Siemens.Welrator.PlcLanguages.BlockLogic;
using PLTypes = Siemens.Welrator.Lang.Types.DOLExternal.Types;
using Types = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using PlusExpandTypeConvDecl = Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using BDBlock = Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// CSharp-Flowblock-Expander
    /// </summary>
    public sealed partial class PlusExpand
    {
        /// <summary>
        /// Expand copy-out 
        /// </summary>
        /// <param name="formalParameter">formal parameter</param>
        /// <param name="actualParameter">actual parameter</param>
        /// <param name="impliciter">implicit converter helper</param>
        private void ExpSequence28Out(
             FormalAccessInfo formalParameter
            , ActualAccessInfo actualParameter
            , PlusExpandTypeConvDecl.ICallExpandImplicitConvertHelper impliciter
            )
        {
            // The IEC_TIMER check comes before any slot is allocated or statement is emitted, so a
            // rejected parameter leaves the copy-out list unchanged.
            if (actualParameter.IsIECTIMER)
                throw new PlusExpandLib.PlusExpandException("IEC_TIMER member not allowed for copy-out");

            IIdent tmpRepl = null;
            // The call slot is created from the formal's NativeRange and NativeLocation. It and
            // tmpRepl are passed by ref, so TransferValue may replace either of them.
            IIdent tmp = NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);
            // An ident stored during copy-in is reused here, so the actual's address code is not
            // expanded a second time. Only when none was stored is the access expanded into the
            // copy-out list.
            if (actualParameter.AccessIdent != null)
            {
                tmpRepl = actualParameter.AccessIdent;
            }
            else
            {
                tmpRepl = ExpandAccess(
                      actualParameter
                    , InsertPos.CopyOut
                    , false
                    , true
                    , false
                    , true
                    , false);
            }
            // TransferValue emits the value transfer between the actual replacement and the call
            // slot at the CopyOut insert position. The ref values it leaves behind are not read
            // again in this method.
            TransferValue(
                  actualParameter
                , formalParameter
                , ref tmpRepl
                , ref tmp
                , impliciter
                , InsertPos.CopyOut);

        }//ExpSequence28Out

        // -------------------------------------------------------------------------------
        /// <summary>
        /// Section 29: Blocktransfer
        /// </summary>
        private void ExpSequence29(
            FormalAccessInfo formalParameter
            , ActualAccessInfo actualParameter
            )
        {
            // 29
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE
                , NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool)
                , actualParameter.Operand, 10, true));

        }//ExpSequence29

        // -------------------------------------------------------------------------------
        /// <summary>
        /// Expand code generation sequence 30: preparation of data for indirect call
        /// </summary>
        private void ExpSequence30(
             FormalAccessInfo formalParameter
            , ActualAccessInfo actualParameter
            , PlusExpandTypeConvDecl.ICallExpandImplicitConvertHelper impliciter
            )
        {
            // The two directions are independent: an in-out formal gets both, and a formal with
            // neither flag gets nothing. Copy-in runs first so that the AccessIdent it saves is
            // already set when ExpSequence30Out checks for it.
            if (formalParameter.DoCopyIn)
            {
                ExpSequence30In(formalParameter, actualParameter, impliciter);
            }
            if (formalParameter.DoCopyOut)
            {
                ExpSequence30Out(formalParameter, actualParameter, impliciter);
            }
            return;
        }//ExpSequence30

        // -------------------------------------------------------------------------------
        /// <summary>
        /// Expand code generation sequence 30: preparation of data for indirect call
        /// </summary>
        /// <param name="actualParameter"></param>
        /// <param name="formalParameter"></param>
        /// <param name="impliciter"></param>
        private void ExpSequence30In(
             FormalAccessInfo formalParameter
            , ActualAccessInfo actualParameter
            , PlusExpandTypeConvDecl.ICallExpandImplicitConvertHelper impliciter
            )
        {
            IIdent actualIIdent = null;
            int actualSize = -1;

            bool isSpecialStr = false;

            // The actual counts as special in two cases. The first is an array whose type safety
            // differs between actual and formal and which UseMoveBlockForArrayCopy rejects at the
            // current LanguageLevel. The second is a TC_STRUCT or TC_STRUCT_COMPARABLE actual
            // whose matrix type passes IsStructI_IO_O_Comp. ExpSequence30Out repeats this
            // condition word for word, so the two must be changed together.
            if (((actualParameter.IsTypeSafe != formalParameter.IsTypeSafe) && actualParameter.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TC_ARRAY && !PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, LanguageLevel))
                || (PlusExpandUtilities.IsStructI_IO_O_Comp(actualParameter.ActualMatrixType) && (actualParameter.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TC_STRUCT || actualParameter.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TC_STRUCT_COMPARABLE)))
            {
                isSpecialStr = true;
            }

            // The actual's byte size is taken once here and passed unchanged to the
            // block/string/struct transfer below.
            actualSize = actualParameter.SizeInBytesActual;

            // There are three ways to build the actual ident: a full access expansion, a local
            // pointer granted over the actual's block for special cases, or a plain block pointer
            // at a constant offset.
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                // The formal's DoCopyOut flag fills two flag positions of ExpandAccess. The
                // resulting ident is saved on the actual so that copy-out can reuse it.
                actualIIdent = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, isSpecialStr);

                //save for copy out
                actualParameter.AccessIdent = actualIIdent;
            }
            else if (isSpecialStr)
            {
                // In the special case a fresh local pointer is granted over the actual's block,
                // and the actual is then addressed through that pointer instead of through the
                // block pointer directly.
                INativeIdent tmpPointer = NewLocalPointer();
                // The grant size adds GetOffset to SizeInBytesActual times 8 before
                // CalcSizeInBytes, so the offset is counted in the same unit as the size times 8.
                // For an offset of 16 and a 4-byte actual, 16 + 32 = 48 is passed to
                // CalcSizeInBytes. The copy-in grant passes false as its first argument, while the
                // copy-out counterpart passes true.
                ExpandedLinkList.AddPStmntCopyIn(
                    CreateMOVE_NADDR_GRANT(
                        false,
                        PlusExpandUtilities.CalcSizeInBytes(actualParameter.GetOffset() + actualParameter.SizeInBytesActual * 8),
                        tmpPointer,
                        NewBlockPointer(actualParameter.NativeLocation))
                );
                // The actual ident reads through the granted pointer at the actual's own offset,
                // with type safety taken from the actual's parameter area.
                actualIIdent = NewLocalPtrIndirectConstOffset(
                        tmpPointer
                       , actualParameter.GetOffset()
                       , true
                       , PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea)
                       , actualParameter.IsByteBool);
            }
            else
            {
                // In the plain case the actual is addressed directly through its block pointer at
                // its constant offset.
                actualIIdent = NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, actualParameter.GetOffset(), true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool);
            }

            // The false argument is the same in the copy-out call, so both directions differ only
            // in which transfer method is used.
            TransferBlockStringStructIn(
                actualParameter
                , formalParameter
                , actualIIdent
                , actualSize
                , false
                , impliciter);
        }//ExpSequence30In

        // -------------------------------------------------------------------------------
        /// <summary>
        /// Expand code generation sequence 30: preparation of copy back of indirect call
        /// </summary>
        /// <param name="actualParameter"></param>
        /// <param name="formalParameter"></param>
        /// <param name="impliciter"></param>
        private void ExpSequence30Out(
             FormalAccessInfo formalParameter
            , ActualAccessInfo actualParameter
            , PlusExpandTypeConvDecl.ICallExpandImplicitConvertHelper impliciter
            )
        {
            IIdent actualIIdent = null;
            int actualSize = -1;
            bool isSpecialStr = false;

            // This is the same special-case condition as in ExpSequence30In, so a value taken
            // there gives the same isSpecialStr here.
            if (((actualParameter.IsTypeSafe != formalParameter.IsTypeSafe) && actualParameter.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TC_ARRAY && !PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, LanguageLevel))
                || (PlusExpandUtilities.IsStructI_IO_O_Comp(actualParameter.ActualMatrixType) && (actualParameter.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TC_STRUCT || actualParameter.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TC_STRUCT_COMPARABLE)))
            {
                isSpecialStr = true;
            }

            actualSize = actualParameter.SizeInBytesActual;

            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                // AccessIdent is set in this code only by ExpSequence30In on its access-expansion
                // path. When it is absent, the access is expanded into the copy-out list and the
                // special flag is passed in the last position.
                if (actualParameter.AccessIdent != null)
                    actualIIdent = actualParameter.AccessIdent;
                else
                    actualIIdent = ExpandAccess(
                     actualParameter
                   , InsertPos.CopyOut
                   , false
                   , true
                   , false
                   , true
                   , isSpecialStr);
            }
            else if (isSpecialStr)
            {
                // This mirrors the copy-in grant, but the statement goes to the copy-out list and
                // the first grant argument is true. The size uses the same bit-offset arithmetic.
                INativeIdent tmpPointer = NewLocalPointer();
                ExpandedLinkList.AddPStmntCopyOut(
                    CreateMOVE_NADDR_GRANT(true,
                    PlusExpandUtilities.CalcSizeInBytes(actualParameter.GetOffset() + actualParameter.SizeInBytesActual * 8),
                    tmpPointer,
                     NewBlockPointer(actualParameter.NativeLocation))
                );
                // The actual is addressed through the new local pointer at the actual's offset,
                // exactly as on the copy-in side.
                actualIIdent = NewLocalPtrIndirectConstOffset(
                       tmpPointer
                      , actualParameter.GetOffset()
                      , true
                      , PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea)
                      , actualParameter.IsByteBool);
            }
            else
            {
                // The actual is addressed directly through its block pointer, as on the copy-in
                // side.
                actualIIdent = NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, actualParameter.GetOffset(), true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool);
            }

            // The copy-back transfer uses the ident chosen above and the same byte size as the
            // copy-in transfer.
            TransferBlockStringStructOut(
                actualParameter
                , formalParameter
                , actualIIdent
                , actualSize
                , false
                , impliciter);
        }//ExpSequence30Out

        // -------------------------------------------------------------------------------
        /// <summary>
        /// Section 31: Data transfer for STEP7 object
        /// </summary>
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter"></param>
        /// <param name="impliciter"></param>
        /// <param name="callInfo"></param>
        private void ExpSequence31(
            FormalAccessInfo formalParameter
            , ActualAccessInfo actualParameter
            , PlusExpandTypeConvDecl.ICallExpandImplicitConvertHelper impliciter
            , Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo
            )
        {
            // A null actual or a null operand is checked first, so the FC and FB branches may
            // dereference both. Because IsFCCall is tested only after that check, an FC formal
            // with no actual also goes to ExpSequence31FBActNull.
            if (actualParameter == null || actualParameter.Operand == null)
            {
                // fb formal null
                ExpSequence31FBActNull(formalParameter, actualParameter);
            }
            else if (formalParameter.IsFCCall)
            {
                // fc call
                ExpSequence31FC(formalParameter, actualParameter, impliciter);
            }
            else // -> fb call actual not null
            {
                // ->CR206260224
                // fb call
                ExpSequence31FB(formalParameter, actualParameter, impliciter, callInfo);
            }
        }//ExpSequence31 (old ExpSeq31b)

        /// <summary>
        /// Section 31: Data transfer for STEP7 object
        /// </summary>
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter"></param>
        /// <param name="impliciter"></param>
        private void ExpSequence31FC(
            FormalAccessInfo formalParameter
            , ActualAccessInfo actualParameter
            , PlusExpandTypeConvDecl.ICallExpandImplicitConvertHelper impliciter
            )
        {
            // When actual and formal areas agree on type safety, the actual's address is passed in
            // the formal's call pointer. When they differ, the data goes through a temporary typed
            // for the formal and is transferred in both directions.
            if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) == PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
            {

                // regular copy-in
                INativeIdent actualPointer = null;
                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    // The check-move flag is set only when a formal array dimension has variable
                    // length and is not passed through from the actual.
                    bool doCopyInArrayDimensionForCheckMove = false;
                    if (PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter))
                        doCopyInArrayDimensionForCheckMove = true;

                    // The as-cast yields null if ExpandAccess returns an ident that is not an
                    // INativeIdent.
                    actualPointer =
                        ExpandAccess(
                            actualParameter,
                            InsertPos.CopyIn,
                            PlusExpandUtilities.NeedsVarIndexCopyOutTCS(formalParameter.Section, actualParameter.Type),
                            true,
                            false,
                            false,
                            doCopyInArrayDimensionForCheckMove) as INativeIdent;
                }
                else
                {
                    int nr = actualParameter.NativeLocation;
                    // A native location of 0 on an in/out struct matrix type is replaced by the
                    // instance pointer number of the actual's area. For example, a location of 0
                    // becomes GetInstancePointerNumber(area) before the block pointer is created.
                    if (nr == 0 && PlusExpandUtilities.IsStructIn_Out(actualParameter.ActualMatrixType))
                    {
                        nr = PlusExpandUtilities.GetInstancePointerNumber(actualParameter.ParameterArea);
                    }
                    actualPointer = NewBlockPointer(nr);
                }

                // The formal pointer is the call pointer at the formal's native location, and it
                // receives the actual's address in every branch below.
                INativeIdent formalPointer = NewCallPointer(formalParameter.NativeLocation);

                // Bug 105747
                if (!PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    // With a struct-comp matrix type or a positive offset, the formal pointer is
                    // set to the actual pointer plus the offset. With an offset of 0 and no such
                    // struct, a plain pointer move is enough.
                    if (PlusExpandUtilities.IsStructI_IO_O_Comp(actualParameter.ActualMatrixType)
                        || actualParameter.GetOffset() > 0)
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(formalPointer, actualPointer, actualParameter.GetOffset()));

                        // Bug 97212 - For type safe string actual special handling required, cause the regular move instruction
                        // cannot calculate the length - The length has to be set explicitly
                        // does not work for slices
                        if (PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter))
                        {
                            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true, actualParameter.SizeInBytesActual, formalPointer));
                        }
                    }
                    else
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalPointer, actualPointer));

                        // Bug 97212 - For type safe string actual special handling required, cause the regular move instruction
                        // cannot calculate the length - The length has to be set explicitly
                        // does not work for slices
                        if (!PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand) // not for slices
                            && PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter))
                        {
                            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true, actualParameter.SizeInBytesActual, formalPointer));
                        }
                    }
                }
                else
                {
                    // An actual with an array-access or reference sequence already has its full
                    // address in actualPointer, so only a move is emitted and no length grant
                    // follows.
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalPointer, actualPointer));
                }
            }
            else //-> real type safe situation !!
            {
                // CR204142212 - Additional expand code for type safe data block parameters

                // code output order mismatch
                // cause of bad traverse algorithm
                // so make a copy of
                //      move_nadd_grant
                // and
                //      lpv (cast(tx_t, absadd, cast(xx_t,7), 0, 0)
                // insert here and remove the cast code below
                // refer to bug 66705
                //

                //          move_nadd(abs(fb_ptr), abs(linkpointer))
                //          *nadd_set(abs(link_ptr), abs(402))
                //          *nadd_set(absnotransform(o+402+0, P#resarea_id))
                //          $S__1 (ImplicitSrcTypeRefToVoid(lpv1),ImplicitDestTypeRefToVoid(lpv(3,(402+0)<4,0)))

                // In this code sequence I thought it is cool enough to avoid the implicit cast because it is always going
                // to be done even on some same type situations, where no cast is needed.

                // means: lpv.nrtype is BYTE or WORD

                int formalSize = PlusExpandUtilities.GetFormalSize(formalParameter, actualParameter);

                // The formal's DoCopyOut flag selects the copy-in-out kind of local pointer. The
                // temporary lives in the formal's area, uses the actual's SwType, and is sized at
                // eight times formalSize; a formalSize of 6 gives 48.
                INativeIdent tmpFormalTypePointer = formalParameter.DoCopyOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
                IInterfaceAccess formalTypeLpv = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, formalSize * 8);

                // This grant binds the temporary pointer to the new temporary with formalSize
                // before any transfer reads through it.
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, formalSize, tmpFormalTypePointer, formalTypeLpv));

                IIdent actualParameterIIdent = null;
                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    // The formal's DoCopyOut flag fills two flag positions, as in ExpSequence30In.
                    // Here, however, the result is not stored in AccessIdent.
                    actualParameterIIdent = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, false);
                }
                else
                {
                    int actNr = actualParameter.NativeLocation;
                    // The same zero-location substitution for in/out structs as in the regular
                    // branch is applied before the block pointer is built.
                    if (actNr == 0 && PlusExpandUtilities.IsStructIn_Out(actualParameter.ActualMatrixType))
                    {
                        actNr = PlusExpandUtilities.GetInstancePointerNumber(actualParameter.ParameterArea);
                    }
                    actualParameterIIdent = NewBlockPtrIndirectConstOffset(actNr, actualParameter.GetOffset(), true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool);
                }
                // actualTypeLpv views the temporary through its pointer at offset 0, with the
                // formal's type safety and byte-bool flag. The transfers treat it as the
                // formal-typed side.
                IIdent actualTypeLpv = NewLocalPtrIndirectConstOffset(tmpFormalTypePointer, 0, true, PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea), formalParameter.IsByteBool);

                //52967=a5.1_WI-WE: implicit cast with correct elementary and structure formal type
                TransferBlockStringStructCopyIn(
                     actualParameter
                   , formalParameter
                   , actualParameterIIdent
                   , actualTypeLpv
                   , tmpFormalTypePointer
                   , formalSize
                   , formalTypeLpv);

                // Copy-out is emitted after copy-in with the same actual ident, temporary view and
                // size, so both directions move data through one temporary.
                TransferBlockStringStructCopyOut(
                    actualParameter
                  , formalParameter
                  , actualParameterIIdent
                  , actualTypeLpv
                  , formalSize);
            }
        }//ExpSequence31FC

        /// <summary>
        /// Expandieren des Codes für Daten-Übertragung FB.
        /// </summary>
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter"></param>
        /// <param name="impliciter"></param>
        /// <param name="callInfo"></param>
        private void ExpSequence31FB(
            FormalAccessInfo formalParameter
            , ActualAccessInfo actualParameter
            , PlusExpandTypeConvDecl.ICallExpandImplicitConvertHelper impliciter
            , Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo
            )
        {

            // ----------------
            // -- code sequence
            // --    incref* fb_ptr| *fb_ptr1            // typ: TC_IEC_COUNTER, TC_IEC_TIMER only then
            // --    move_mref(fb_ptr, Lreg) ()          // store DB-Number in FB-Pointer
            // --    inc_ref typ>|  fb_ptr| *fb_ptr1     // add offset (on types not 0)
            // --    incref* fb_ptr| *fb_ptr
            // ---------------
            if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) == PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
            {
                // Equal type safety uses the pointer-passing sequence directly. The unequal case
                // reaches that sequence only when IsSuppressionOfOptimizedLocalCopyNeeded holds
                // for the call.
                ExpandCodeSequence31FbForTypeSafeParameterArea(actualParameter, formalParameter);
            }
            else
            {
                // true / from WI / not procedure call / compare addresses
                if (IsSuppressionOfOptimizedLocalCopyNeeded(callInfo))
                    ExpandCodeSequence31FbForTypeSafeParameterArea(actualParameter, formalParameter);
                else
                {
                    // ->CR230134664: implicit cast on FB / no generation of LPV-Pointer for not typesafe formal parameters
                    INativeIdent actualParameterPointer = null;

                    // The temporary pointer, temporary and grant match the FC type-safe branch,
                    // including the eight-times-formalSize temporary.
                    INativeIdent tmpFormalTypePointer = formalParameter.DoCopyOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
                    int formalSize = PlusExpandUtilities.GetFormalSize(formalParameter, actualParameter);
                    IInterfaceAccess formalTypeLpv = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, formalSize * 8);

                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, formalSize, tmpFormalTypePointer, formalTypeLpv));

                    if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                    {
                        // This access expansion is cast to INativeIdent, unlike the FC branch, so
                        // a non-native result becomes null.
                        actualParameterPointer = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, false) as INativeIdent;
                    }
                    else
                    {
                        int actNr = actualParameter.NativeLocation;
                        // A zero native location on an in/out struct is replaced by the instance
                        // pointer number before the block pointer is built.
                        if (actNr == 0 && PlusExpandUtilities.IsStructIn_Out(actualParameter.ActualMatrixType))
                        {
                            actNr = PlusExpandUtilities.GetInstancePointerNumber(actualParameter.ParameterArea);
                        }
                        actualParameterPointer = NewBlockPtrIndirectConstOffset(actNr, actualParameter.GetOffset(), true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool);
                    }

                    // The formal-typed view reads through the temporary pointer at offset 0, with
                    // the formal's type safety.
                    IIdent actualTypeLpv = NewLocalPtrIndirectConstOffset(tmpFormalTypePointer, 0, true, PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea), formalParameter.IsByteBool);

                    // Copy-in fills the temporary from the actual, converting to the formal's type
                    // through the view and the granted temporary.
                    TransferBlockStringStructCopyIn(
                         actualParameter
                       , formalParameter
                       , actualParameterPointer
                       , actualTypeLpv
                       , tmpFormalTypePointer
                       , formalSize
                       , formalTypeLpv);

                    // For a non-type-safe formal, the temporary pointer is stored into the
                    // formal's slot in the call instance at its offset. An in-place INC_REF then
                    // follows, since the same ident is given as both source and destination.
                    if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
                    {
                        // Common DB/DI: Move DB/DI-Related AReg # to later use with ...CALL..
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), tmpFormalTypePointer));
                        // Common DB/DI: Add relative index to PA/DBX/DIX offset within FB-Parameter-object
                        ExpandedLinkList.AddPStmntCopyIn(
                            CreateINC_REF(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TC_POINTER,
                                NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                                NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool)));
                    }

                    // The copy-back transfer is emitted after the instance slot setup and reuses
                    // the actual pointer and temporary view.
                    TransferBlockStringStructCopyOut(
                        actualParameter
                      , formalParameter
                      , actualParameterPointer
                      , actualTypeLpv
                      , formalSize);

                    // Only a copy-out formal in a non-type-safe area gets this statement. It reads
                    // the formal's instance slot into a global temp at offset 0.
                    if (formalParameter.DoCopyOut && !PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
                    {
                        // no copy out for implicit cast
                        ExpandedLinkList.AddPStmntCopyOut(CreateMREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewTempGlobal(0, BDBlock.ParameterArea.Temp, 0)));
                    }
                }
            }
        }//ExpSequence31FB

        /// <summary>
        /// Expand data transfer code of an FB call where actual and formal parameter areas are of the same type safety.
        /// </summary>
        /// <param name="actualParameter"></param>
        /// <param name="formalParameter"></param>
        private void ExpandCodeSequence31FbForTypeSafeParameterArea(ActualAccessInfo actualParameter, FormalAccessInfo formalParameter)
        {
            INativeIdent actualPointer = null;
            // This logic matches the regular FC copy-in branch, so changes to one usually apply to
            // the other.
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                bool doCopyInArrayDimensionForCheckMove = false;
                if (PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter))
                    doCopyInArrayDimensionForCheckMove = true;

                actualPointer =
                    ExpandAccess(
                        actualParameter,
                        InsertPos.CopyIn,
                        PlusExpandUtilities.NeedsVarIndexCopyOutTCS(formalParameter.Section, actualParameter.Type),
                        true,
                        false,
                        false,
                        doCopyInArrayDimensionForCheckMove) as INativeIdent;
            }
            else
            {
                int nr = actualParameter.NativeLocation;
                // A zero native location on an in/out struct is replaced by the instance pointer
                // number of the actual's area.
                if (nr == 0 && PlusExpandUtilities.IsStructIn_Out(actualParameter.ActualMatrixType))
                {
                    nr = PlusExpandUtilities.GetInstancePointerNumber(actualParameter.ParameterArea);
                }
                actualPointer = NewBlockPointer(nr);
            }

            INativeIdent formalPointer = NewCallPointer(formalParameter.NativeLocation);

            // Unlike the FC branch, the ADDOFF path here always emits an explicit length grant
            // with the actual's byte size, whatever the array dimensions.
            if (!PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand)
                && (PlusExpandUtilities.IsStructI_IO_O_Comp(actualParameter.ActualMatrixType)
                    || actualParameter.GetOffset() > 0))
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(formalPointer, actualPointer, actualParameter.GetOffset()));
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true, actualParameter.SizeInBytesActual, formalPointer));
            }
            else
            {
                // On the plain-move path, the length grant is added only for a non-sliced actual
                // whose formal has a variable-length dimension that is not passed through.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalPointer, actualPointer));

                if (!PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand) // not for slices
                    && PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter))
                {
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true, actualParameter.SizeInBytesActual, formalPointer));
                }
            }

            // For a non-type-safe formal, the call pointer itself is stored into the instance
            // slot, where the cast path stores its temporary. This is followed by the same
            // in-place INC_REF.
            if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
            {
                // Common DB/DI: Move DB/DI-Related AReg # to later use with ...CALL..
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewCallPointer(formalParameter.NativeLocation)));
                // Common DB/DI: Add relative index to PA/DBX/DIX offset within FB-Parameter-object
                ExpandedLinkList.AddPStmntCopyIn(
                    CreateINC_REF(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TC_POINTER,
                        NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                        NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool)));
            }
        }//ExpandCodeSequence31FbForTypeSafeParameterArea

        /// <summary>
        /// Expandierung des Datenübertragungscode für einen Fb-Aufruf, wenn kein Parametertyp.
        /// </summary>
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter"></param>
        private void ExpSequence31FBActNull(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // A non-type-safe formal gets a local pointer granted with the formal's byte size over
            // its instance slot. That pointer is moved into the call pointer and recorded as the
            // debug ident. A type-safe formal gets a NIL call pointer instead.
            if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
            {
                INativeIdent tmpFormal = NewLocalPointer();
                // Nadd_grant(L-Reg, length ,NIL) statt nadd_Nil und reserve_mem(...)
                // for byte_bool_flag in pb
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR48_GRANT(true, formalParameter.SizeInBytes, tmpFormal, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool)));

                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(NewCallPointer(formalParameter.NativeLocation), tmpFormal));
                // FormalDebugIdent is assigned only on this branch, and the type-safe branch
                // leaves it untouched.
                formalParameter.FormalDebugIdent = tmpFormal;
            }
            else
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(false, NewCallPointer(formalParameter.NativeLocation)));
            }
        }//ExpSequence31FBActNull

        // -------------------------------------------------------------------------------
        /// <summary>
        /// Expand code generation sequence 32: prepare size of formal parameter
        /// </summary>
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter">Call-pointer: Link-address-of-STRUCT_O_I parameter	</param>
        private void ExpSequence32(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // Operands in INPUT or TEMP scope, and interface accesses in the TEMP section, take
            // the global/temp path; all others take the parameter/static path. The operand is
            // dereferenced without a null check, so sequence 32 requires an actual operand.
            if (actualParameter.Operand.Scope == OperandScope.INPUT || actualParameter.Operand.Scope == OperandScope.TEMP || (actualParameter.Operand is IInterfaceAccess && ((IInterfaceAccess)actualParameter.Operand).Section == BDBlock.Section.TEMP))
            {
                ExpSequence32GlobalTemp(formalParameter, actualParameter);
            }
            else
            {
                ExpSequence32ParaStat(formalParameter, actualParameter);
            }
        }//ExpSequence32

        /// <summary>
        /// Expand code generation sequence 32: prepare global size of block
        ///                                 or temp
        /// </summary>
        /// <param name="actualParameter"></param>
        /// <param name="formalParameter"></param>
        private void ExpSequence32GlobalTemp(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // Both sequence-32 helpers accept only actuals in non-type-safe areas and throw for
            // type-safe ones.
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                IIdent actualPointer = null;
                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    // The access is expanded into the copy-in list with every flag false. The
                    // resulting pointer is then stored into the formal's instance slot at its
                    // offset.
                    INativeIdent localPointer = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, false, false) as INativeIdent;
                    INativeIndirect tmpFormal = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea,
                            formalParameter.Offset, formalParameter.IsByteBool);
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(tmpFormal, localPointer));
                    // For a TEMP-section interface actual, the stored slot is adjusted in place by
                    // an INC_REF on itself.
                    if (actualParameter.Operand is IInterfaceAccess && actualParameter.Section == BDBlock.Section.TEMP)
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TC_POINTER, tmpFormal, tmpFormal));
                    }
                }
                else
                {
                    // A TEMP interface actual is addressed as a temp parent offset at AbsOffset
                    // plus RelOffset; an AbsOffset of 20 and a RelOffset of 4 give 24. Other
                    // operands are used as they are.
                    if ((actualParameter.Operand is IInterfaceAccess && ((IInterfaceAccess)actualParameter.Operand).Section == BDBlock.Section.TEMP))
                    {
                        IInterfaceAccess tmp = actualParameter.Operand as IInterfaceAccess;
                        actualPointer = NewTempParentOffset(actualParameter.Type, tmp.AbsOffset + tmp.RelOffset);
                    }
                    else
                    {
                        actualPointer = actualParameter.Operand;
                    }

                    // bug104176 - implicit casts / dest.addr. for
                    // IN-parameter of STRUCT_I_O_comp_123 in CALL-M-Context
                    // INoptimized loccal DB etc.) has to be stored here
                    // to avoid memory loss after leaving TIW processing
                    if (actualPointer is IDBBlock || actualPointer is IGlobalAccess)
                    {
                        INativeIdent lpv = NewLocalPointer();
                        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT(lpv, actualPointer));
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea,
                        formalParameter.Offset, formalParameter.IsByteBool), lpv));
                    }
                    else
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateMREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea,
                            formalParameter.Offset, formalParameter.IsByteBool), actualPointer));
                    }
                }
            }//no else for most forbidden(optimized on any pointer)
            else
            {
                // A type-safe actual area is rejected here, after the else branch above has
                // handled every non-type-safe case.
                throw new PlusExpandLib.PlusExpandException("optimized data not allowed on any or pointer.");
            }
        }//ExpSequence32GlobalTemp()

        /// <summary>
        /// Expand code generation sequence 32: prepare size of non-temparary parameter
        /// </summary>
        /// <param name="actualParameter"></param>
        /// <param name="formalParameter"></param>
        private void ExpSequence32ParaStat(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // The access expansion runs before the type-safety test, so its copy-in statements are
            // already in the list when the exception below is thrown.
            bool needsArrayAccessOrReferenceSequence = PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand);
            INativeIdent localPointer = null;
            if (needsArrayAccessOrReferenceSequence)
            {
                localPointer = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, false, false) as INativeIdent;
            }

            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                INativeIdent actualPointer = null;
                IIdent tmpFormal = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);
                if (localPointer != null)
                {
                    actualPointer = localPointer;
                }
                else
                {
                    // Without an expanded access, a local pointer is built as the own-instance
                    // block pointer of the actual's area plus the actual's offset.
                    actualPointer = NewLocalPointer();
                    ExpandedLinkList.AddPStmntCopyIn(
                        CreateADDOFF(
                              actualPointer
                            , NewBlockPtrOwnInst(actualParameter.ParameterArea)
                            , actualParameter.GetOffset()));
                }
                // The chosen pointer is stored into the formal's instance slot, and
                // IncRefForInterfaceVar then adds its adjustment at the copy-in position.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(tmpFormal, actualPointer));
                IncRefForInterfaceVar(actualParameter, tmpFormal, InsertPos.CopyIn);
            }//no else for most forbidden(optimized on any pointer)
            else
            {
                // A type-safe actual area cannot be passed through this pointer slot, so expansion
                // stops with an exception.
                throw new PlusExpandLib.PlusExpandException("optimized data not allowed on any or pointer.");
            }
        }//ExpSequence32ParaStat()
    }//PlusExpand
}
