/*
 * Expands individual actual-to-formal parameter passing sequences for a call by appending
 * generated statements to the copy-in or copy-out lists of ExpandedLinkList. Each sequence
 * inspects the formal and actual access info and picks one of several shapes. It can move data
 * into a temp local and grant the formal's call pointer to it, write directly into the callee's
 * instance memory, copy or offset pointers and stamp a type, or set pointers to NIL when no actual
 * is present. Shared state used along the way includes the immediate long table, the registered
 * expand callbacks, the set of already watched parameters and DIManager. Several sequence numbers
 * simply forward to lower-numbered sequences.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using WelratorOperator = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand
    {
        /// <summary>
        /// Handles String and WString actuals first and returns. On a target with string constant
        /// support and a type-safe formal, the constant text is stored in the immediate long table
        /// and the formal is granted that table area directly. Otherwise the value is copied into a
        /// temp local. In the immediate long path the operand must be an IConstant, because its
        /// ConstantValue is read through an as-cast. Non-string actuals go to a block move or a
        /// struct move chosen by comparing the type safety of both parameter areas.
        /// </summary>
        private void ExpSequence135(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // Evaluated once, and false whenever there is no current block, which sends every
            // string down the temp-local path.
            Boolean IsTargetSupportingStringConstants = IsTargetSupportingStringConstantsInImmLong();
            IInterfaceAccess tempLocalVariable = null;
            // formalSize is in bytes, and every temp local below is sized formalSize * 8 bits, so
            // a 10-byte formal gets an 80-bit temp.
            var formalSize = PlusExpandUtilities.GetFormalSize(formalParameter, actualParameter);
            // If actual parameter is String or WString
            if (actualParameter.Type == TypeClass.TypeString ||
                actualParameter.Type == TypeClass.TypeWString)
            {
                // Both conditions must hold; a non-type-safe formal falls back to the temp copy
                // even on a target that supports string constants.
                if (IsTargetSupportingStringConstants == true && formalParameter.IsTypeSafe)
                {
                  // put in ImmLongTable
                  // For big endinan we will have to convert the WString length from mobile to wide 
                  bool TargetIsLittleEndian = IsTargetLittleEndian();
                  UInt32 offset = 0;
                  UInt32 stringLength = 0;
                  // The table area is derived from the caller's block type, so the same table
                  // offset addresses different areas for different kinds of calling block.
                  Area area = PlusExpandUtilities.BlockTypeToMC7PlusArea(Caller.Blocktype, true);


                    if (actualParameter.Type == TypeClass.TypeString)
                    {
                        // Add returns the offset of the stored text, which is multiplied by 8
                        // before NewAreaAccess; for example, offset 4 becomes 32. Strings are
                        // added with 1 as the second argument and WStrings with 2.
                        offset = m_ImmediateLongTable.Add((actualParameter.Operand as IConstant).ConstantValue.StringVal, 1);
                        // The length is the character count of the constant and serves as both the
                        // grant length and the access size.
                        stringLength = (UInt32)(actualParameter.Operand as IConstant).ConstantValue.StringVal.Length;

                        // insert the correspondnig NADDR(LEN)
                        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, (int)stringLength,
                            NewCallPointer(formalParameter.NativeLocation),
                            NewAreaAccess(area, offset * 8, stringLength)));
                    }
                    else
                    {
                        // WString characters are converted to bytes for the target's byte order
                        // before they go into the table, so the stored bytes match what the target
                        // reads.
                        offset = m_ImmediateLongTable.Add(PlusExpandUtilities.ConvertWStringBytes((actualParameter.Operand as IConstant).ConstantValue.StringVal, TargetIsLittleEndian), 2);
                        stringLength = (UInt32)(actualParameter.Operand as IConstant).ConstantValue.StringVal.Length;

                        // insert the correspondnig NADDR(LEN)
                        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, (int)stringLength,
                           NewCallPointer(formalParameter.NativeLocation),
                           NewAreaAccess(area, offset * 8, stringLength)));
                    }
                }
                else
                {
                    // Create a temp local string here
                    tempLocalVariable = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, formalSize * 8);

                    // Formal is a different type, it must have been a variable or formula call with and ANY or CHAR as Input
                    TypeClass sourceTC = TypeClass.TypeOctet;
                    // The move element type is Octet for String and WChar for WString, so the
                    // length below is counted in elements of that type.
                    if(actualParameter.Type != TypeClass.TypeString)
                        sourceTC= TypeClass.TypeWChar;

                    // A String copies SizeInBytesActual elements, while a WString copies half as
                    // many WChar elements; for example, 20 bytes become 10 elements. The grant
                    // below still uses the full byte size.
                    var length = actualParameter.Type == TypeClass.TypeString?actualParameter.SizeInBytesActual : actualParameter.SizeInBytesActual/2;
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(
                        sourceTC,
                        tempLocalVariable,
                        actualParameter.Operand,
                        length,
                        true));

                    // insert the correspondnig NADDR(LEN)
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, actualParameter.SizeInBytesActual,
                        NewCallPointer(formalParameter.NativeLocation),
                        tempLocalVariable));

                }
                // Returning here keeps string actuals out of the generic handling below, which
                // would otherwise emit a second copy and grant for the same formal.
                return; //done handling
            } // done handling for strings and wstring accumulators

            // Handle other types seq 1 & seq 2
            if (PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea) ==
                PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                // Equal type safety on both sides allows a plain octet block copy of the actual's
                // bytes into the temp local.
                tempLocalVariable = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, formalSize * 8);
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TypeOctet,
                    tempLocalVariable,
                    actualParameter.Operand,
                    actualParameter.SizeInBytesActual,
                    true));
                 // The grant length is the actual's byte size rather than formalSize, so the
                 // callee sees only the bytes that were actually copied.
                 ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(false,
                        actualParameter.SizeInBytesActual, 
                        NewCallPointer(formalParameter.NativeLocation), 
                        tempLocalVariable));
          }
          else
          {
                // Mismatched type safety needs a struct move driven by the actual's TypeId and
                // penalty bytes instead of a raw byte copy; the grant that follows is the same as
                // in the other branch.
                tempLocalVariable = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, formalSize * 8);
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_STRUCT(actualParameter.TypeId,
                    tempLocalVariable, 
                    actualParameter.Operand, 
                    actualParameter.Operand, 
                    actualParameter.GetPenaltyBytes()));
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(false,
                    actualParameter.SizeInBytesActual,
                    NewCallPointer(formalParameter.NativeLocation),
                    tempLocalVariable));
          }
        }

        /// <summary>
        /// Returns true only when a block is present and its PLC's internal feature set reports
        /// LDTStringConstants as supported.
        /// </summary>
        private bool IsTargetSupportingStringConstantsInImmLong()
        {
            if (m_block == null)
            {
                return false;
            }
            var currentFeatureSet = m_block.PLC.GetFeatureSet<IInternalFeatureSet>();

            var isLanguageFeatureSupported = currentFeatureSet.IsLanguageFeatureSupported(LanguageFeature.LDTStringConstants);
            return isLanguageFeatureSupported;
        }
        /// <summary>
        /// Same pattern as the string constant check, but for the ArrayTypeCodingInOptimizationInfo
        /// language feature.
        /// </summary>
        private bool IsTargetSupportingArrayLengthCodingInOptimizationInfo()
        {
            if (m_block == null)
            {
                return false;
            }
            var currentFeatureSet = m_block.PLC.GetFeatureSet<IInternalFeatureSet>();

            var isLanguageFeatureSupported = currentFeatureSet.IsLanguageFeatureSupported(LanguageFeature.ArrayTypeCodingInOptimizationInfo);
            return isLanguageFeatureSupported;
        }
        /// <summary>
        /// Collects the copy-in statements of each registered callback in registration order and
        /// hands each one to the supplied action. When the operand needs a grant length and a
        /// statement is NADDR_GRANT_LEN, a fresh local pointer is first granted to the operand in
        /// the copy-in list. The byte size is derived from the actual's bit size. The statement's
        /// first operand is then redirected to read through that pointer at offset 0, so the grant
        /// always precedes the statement that uses it.
        /// </summary>
        private void CallCopyInCallBacks(IOperand tcsIdent, IPlusExpandOperandType tcsType, Action<IPlusStatement> instructionAppedAction, ActualAccessInfo actualInfo)
        {
            foreach (var item in m_ExpandCallbacks)
            {
                var stmts = item.OnCopyIn(tcsIdent, tcsType);
                foreach (var stmt in stmts)
                {
                    if (PlusExpandUtilities.IsGrantLengthNeeded(tcsIdent) &&
                        stmt.Operation == WelratorOperator.NADDR_GRANT_LEN)
                    {
                        var localPointer = NewLocalPointer();
                        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(false, PlusExpandUtilities.CalcSizeInBytes(actualInfo.SizeInBitsActual), localPointer, tcsIdent));
                        stmt.Operands[0].Operand = NewLocalPtrIndirectConstOffset(localPointer, 0, true,
                            PlusExpandUtilities.IsTypeSafe(actualInfo.ParameterArea), actualInfo.IsByteBool);
                    }
                    instructionAppedAction(stmt);
                }
            }
        }
        /// <summary>
        /// Mirrors the copy-in callback handling for OnCopyOut, except that the helper grant for
        /// NADDR_GRANT_LEN statements is appended to the copy-out list.
        /// </summary>
        private void CallCopyOutCallBacks(IOperand tcsIdent, IPlusExpandOperandType tcsType, Action<IPlusStatement> instructionAppedAction, ActualAccessInfo actualInfo)
        {
            foreach (var item in m_ExpandCallbacks)
            {
                var stmts = item.OnCopyOut(tcsIdent, tcsType);
                foreach (var stmt in stmts)
                {
                    if (PlusExpandUtilities.IsGrantLengthNeeded(tcsIdent) &&
                        stmt.Operation == WelratorOperator.NADDR_GRANT_LEN)
                    {
                        var localPointer = NewLocalPointer();
                        ExpandedLinkList.AddPStmntCopyOut(CreateNADDR_DIRECT_GRANT(false, PlusExpandUtilities.CalcSizeInBytes(actualInfo.SizeInBitsActual), localPointer, tcsIdent));
                        stmt.Operands[0].Operand = NewLocalPtrIndirectConstOffset(localPointer, 0, true,
                            PlusExpandUtilities.IsTypeSafe(actualInfo.ParameterArea), actualInfo.IsByteBool);
                    }
                    instructionAppedAction(stmt);
                }
            }
        }

        /// <summary>
        /// Writes straight into the callee's instance memory at the formal's offset instead of
        /// using a temp local plus grant. For strings, the callback statements are emitted first,
        /// then the parameter is recorded as watched, then implicit conversion statements follow.
        /// Other actuals use the same type-safety rule as ExpSequence135 to choose between a block
        /// move and a struct move.
        /// </summary>
        private void ExpSequence136(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            if (actualParameter.Type == TypeClass.TypeString ||
                actualParameter.Type == TypeClass.TypeWString)
            {
                IList<IPlusStatement> stmts = null;
                // Passed by ref to the converter, which may replace it with a different target
                // ident.
                IIdent fakeOutParameter = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

                // The callback type is built from the actual's SwType and the operand's own bit
                // size, not from the formal.
                CallCopyInCallBacks(actualParameter.Operand, Type.FromTypeAndSize(actualParameter.SwType, actualParameter.Operand.BitSize),
                        stmt => AddPStmnt(stmt, InsertPos.CopyIn), actualParameter);

                m_AlreadyWatchedParameters.Add(formalParameter.BlockParameterInfo);

                stmts = impliciter.ConvertInIfNeeded(actualParameter.Operand,
                    actualParameter.Type,
                    formalParameter.Type,
                    ref fakeOutParameter,
                    m_ParameterConvertCallback,
                    m_ParameterLanguageElementId);

                // Conversion statements are appended after the callback statements, so callbacks
                // see the actual before any conversion runs.
                foreach (var item in stmts)
                {
                    AddPStmnt(item, InsertPos.CopyIn);
                }
            }
            else if (PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea) ==
                PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                // The destination is the instance slot addressed through the call-instance pointer
                // at formalParameter.Offset.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TypeOctet,
                NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                actualParameter.Operand,
                actualParameter.SizeInBytesActual,
                true));
            }
            else
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_STRUCT(actualParameter.TypeId,
                    NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                    actualParameter.Operand,
                    actualParameter.Operand,
                    actualParameter.GetPenaltyBytes()));
            }
        }

        /// <summary>
        /// Forwards unchanged to sequence 30.
        /// </summary>
        private void ExpSequence137(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            ExpSequence30(formalParameter, actualParameter, impliciter);
        }

        /// <summary>
        /// Forwards unchanged to sequence 31, including the call info.
        /// </summary>
        private void ExpSequence138(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter, ICallInfo callInfo)
        {
            ExpSequence31(formalParameter, actualParameter, impliciter, callInfo);
        }

        /// <summary>
        /// Forwards unchanged to sequence 45.
        /// </summary>
        private void ExpSequence139(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            ExpSequence45(formalParameter, actualParameter);
        }

        /// <summary>
        /// Forwards unchanged to sequence 46.
        /// </summary>
        private void ExpSequence140(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            ExpSequence46(formalParameter, actualParameter);
        }

        /// <summary>
        /// A dereferenced actual is delegated to sequence 18 for Variant or Void formals and to
        /// sequence 4 otherwise. Copy-in and copy-out run independently, so an INOUT-style formal
        /// gets both. A plain actual instead has its pointer moved into a target slot on copy-in,
        /// and that slot written back on copy-out.
        /// </summary>
        private void ExpSequence142(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            if (PlusExpandUtilities.IsAccessDeref(actualParameter.Operand))
            {
                if (formalParameter.CalleeType == TypeClass.TypeVariant ||
                    formalParameter.CalleeType == TypeClass.TypeVoid)
                {
                    if (formalParameter.DoCopyIn)
                    {
                        ExpSequence18In(formalParameter, actualParameter, impliciter);
                    }
                    if (formalParameter.DoCopyOut)
                    {
                        ExpSequence18Out(formalParameter, actualParameter, impliciter);
                    }
                }
                else
                {
                    if (formalParameter.DoCopyIn)
                    {
                        ExpSequence4In(formalParameter, actualParameter, impliciter);
                    }
                    if (formalParameter.DoCopyOut)
                    {
                        ExpSequence4Out(formalParameter, actualParameter, impliciter);
                    }
                }
            }
            else
            {
                IIdent targetIdent = null;
                // Variant and Void formals are stored in the callee's instance memory; other
                // formal types use a call slot in the local location.
                if (formalParameter.CalleeType == TypeClass.TypeVariant ||
                    formalParameter.CalleeType == TypeClass.TypeVoid)
                {
                    targetIdent = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);
                }
                else
                {
                    targetIdent = NewCallSlot(Location.LocLocal, formalParameter.NativeLocation);
                }

                //case for ANY (IN), VOID or VARIANT (INOUT, IN)
                if (formalParameter.DoCopyIn)
                {
                    // Copy-in moves the actual's local pointer data into the target slot with
                    // MOVE_DBNO.
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_DBNO(targetIdent,
                        NewLocalPointer(actualParameter.NativeLocation)));
                }
                //case for any, void, variant (OUT/INOUT), done also for IN, see MSX-4-7 -> Backup 
                if (formalParameter.DoCopyOut)
                {
                    // Copy-out writes the target slot back into the actual's pointer through
                    // ReferenceAreaP with a zero DWord constant, so changes made by the callee
                    // reach the actual.
                    ExpandedLinkList.AddPStmntCopyOut(CreateNADDR(NewLocalPointer(actualParameter.NativeLocation),
                        targetIdent,
                        Area.ReferenceAreaP,
                        NewNativeConstant(TypeClass.TypeDWord, OperandWidth.Dword, 0)));
                }
            }
        }

        /// <summary>
        /// Points the formal's call pointer at the actual, grants it the actual's byte length on
        /// the non-array path, and then stamps the formal with a type. That type is either computed
        /// at runtime or taken from the actual's TypeId and penalty bytes.
        /// </summary>
        private void ExpSequence141(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            IIdent dynamicTypeIdent = null;
            INativeIdent formalNative = NewCallPointer(formalParameter.NativeLocation);
            INativeIdent actualNative = null;
            INativeIdent localPointer = null;
            ISimaticStorageExtended storage = actualParameter.Operand as ISimaticStorageExtended;

            // strings reached through an ANY or VARIANT get their type determined at runtime
            bool isDynamicType = (actualParameter.Type == TypeClass.TypeString ||
                                  actualParameter.Type == TypeClass.TypeWString) &&
                                 LanguageLevel > 2 && storage != null &&
                                 (storage.ParentOperandType == TypeClass.TypeAny ||
                                  storage.ParentOperandType == TypeClass.TypeVariant);

            // Array or reference actuals get their address computed by ExpandAccess in the copy-in
            // list; this path emits no grant length.
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                actualNative = ExpandAccess(actualParameter, InsertPos.CopyIn, false, true, false, false, true) as INativeIdent;
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalNative, actualNative));
            }
            else
            {
                int offset = actualParameter.GetOffset();
                actualNative = NewBlockPointer(actualParameter.NativeLocation);
                // A zero offset copies the block pointer as is; any other offset must be added
                // first with ADDOFF.
                if (offset == 0)
                {
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalNative, actualNative));
                }
                else if (isDynamicType)
                {
                    // For dynamic types the offset pointer is built in a separate local pointer,
                    // because CreateRidDynamically needs that pointer afterwards.
                    localPointer = NewLocalPointer();
                    ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(localPointer, actualNative, offset));
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalNative, localPointer));
                }
                else
                {
                    ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(formalNative, actualNative, offset));
                }
                // Emitted for every non-array actual, after the pointer is in place, whichever
                // offset case ran.
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true, actualParameter.SizeInBytesActual, formalNative));
            }

            // localPointer is still null here when the offset was 0 or the array path was taken,
            // and it is passed on as null in that case.
            if (isDynamicType)
            {
                IIdent ridIdent;
                dynamicTypeIdent = CreateRidDynamically(out ridIdent, localPointer, actualParameter);
            }

            // If no runtime type was produced, the static TypeId and penalty bytes are used
            // instead.
            if (dynamicTypeIdent == null)
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(formalNative,
                    actualParameter.TypeId,
                    actualParameter.GetPenaltyBytes()));
            }
            else
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(formalNative, dynamicTypeIdent));
            }
        }

        /// <summary>
        /// Emits statements only when the actual is an interface access in the Temp section; any
        /// other actual produces no statements. The pointer data is copied into a 16-bit temp
        /// local, and the formal is granted 2 bytes of it and stamped with the actual's type.
        /// Copy-out writes the temp back into the actual's pointer.
        /// </summary>
        private void ExpSequence143(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            INativeIdent actualNative = NewLocalPointer(actualParameter.NativeLocation);
            INativeIdent formalNative = NewCallPointer(formalParameter.NativeLocation);
            if (actualParameter.Operand is IInterfaceAccess && actualParameter.Section == Section.Temp)
            {
                IInterfaceAccess sourceOp = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, 16);
                // The temp is saved for this RefId only if none is saved yet, so a later call for
                // the same RefId keeps the first saved ident.
                if (DIManager.GetSavedDIIdent(actualParameter.Operand.RefId) == null)
                {
                    this.DIManager.SaveDIIdent(actualParameter.Operand.RefId, sourceOp);
                }
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_DBNO(sourceOp, actualNative));
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, 2, formalNative, sourceOp));
                ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(formalNative,
                    actualParameter.TypeId,
                    actualParameter.GetPenaltyBytes()));
                ExpandedLinkList.AddPStmntCopyOut(CreateNADDR(actualNative, sourceOp, Area.ReferenceAreaP, NewNativeConstant(TypeClass.TypeDWord, OperandWidth.Dword, 0)));
            }
        }

        /// <summary>
        /// Requires the actual operand to be a native ident and throws PlusExpandException
        /// otherwise; a single pointer move into the formal's call pointer follows.
        /// </summary>
        private void ExpSequence144(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            INativeIdent actualNative = actualParameter.Operand as INativeIdent;
            if (actualNative == null)
            {
                throw new PlusExpandException("Actual parameter is not a INativeIdent.");
            }
            INativeIdent formalNative = NewCallPointer(formalParameter.NativeLocation);
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalNative, actualNative));
        }

        /// <summary>
        /// A formal that refers to an FB type has three call pointers, all built from the
        /// instance-of info, while any other formal has one. Each pointer is set to NIL when the
        /// actual is null. Otherwise it receives the address produced by ExpandAccess on copy-in
        /// and is written back on copy-out, as DoCopyIn and DoCopyOut direct.
        /// </summary>
        private void ExpSequence145(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            IList<INativeIdent> formalPtrToNatives = new List<INativeIdent>();
            if (PlusExpandUtilities.IsRefToFBT(formalParameter.BlockParameterInfo.GetMember()))
            {
                FormalInstanceOfInfo formalInstanceInfo = new FormalInstanceOfInfo(formalParameter.BlockParameterInfo);
                formalPtrToNatives.Add( NewCallPointer(formalInstanceInfo.NativeLocation));
                formalPtrToNatives.Add(NewCallPointer(formalInstanceInfo.NativeLocaionTsR));
                formalPtrToNatives.Add(NewCallPointer(formalInstanceInfo.NativeLocationTsV));

            }
            else
            {
                formalPtrToNatives.Add(NewCallPointer(formalParameter.NativeLocation));
            }

            foreach (var formalPtrToNative in formalPtrToNatives)
            {
                if (actualParameter.ActualMatrixType != ActualParameterType.ActParaNull)
                {
                    // ExpandAccess runs once per pointer inside the loop, so an FB-type reference
                    // expands the actual three times.
                    IIdent actualAddressDBRInfo = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, false, true);
                    if (actualAddressDBRInfo is INativeIdent)
                    {
                        if (formalParameter.DoCopyIn)
                        {
                            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalPtrToNative, actualAddressDBRInfo as INativeIdent));
                        }
                        if (formalParameter.DoCopyOut)
                        {
                            ExpandedLinkList.AddPStmntCopyOut(CreateMOVE_NADDR(actualAddressDBRInfo as INativeIdent, formalPtrToNative));
                        }
                    }
                    else
                    {
                        // Only native idents are supported as the expanded address; anything else
                        // aborts the expansion.
                        throw new PlusExpandException("Case not handled.");
                    }
                }
                else
                {
                    // The NIL assignment is emitted in the copy-in list only, whatever the
                    // formal's copy-out flag says.
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(false, formalPtrToNative));
                }
            }
        }
        /// <summary>
        /// Acts only on address actuals and fills 6 bytes of the target from a null pointer. For FC
        /// calls the target is a new DTL temp, which must then be granted to the formal's call
        /// pointer. Otherwise the target is the callee's instance slot at the formal's offset and
        /// no grant is needed.
        /// </summary>
        private void ExpSequence996(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (actualParameter.Operand is IAddress)
            {
                IIdent paramLocal = null;
                if (formalParameter.IsFCCall)
                {
                    paramLocal = NewTempLocal(formalParameter.ParameterArea, TypeClass.TypeDTL);
                }
                else
                {
                    paramLocal = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, false);
                }

                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TypeOctet, paramLocal,
                    NewNullPointer(), 6, true));

                if (formalParameter.IsFCCall)
                {
                    ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, 6, NewCallPointer(formalParameter.NativeLocation), paramLocal));
                }
            }
        }
        /// <summary>
        /// Void and BlockIndex formals are first set to NIL. Then, for ANY, VARIANT, VOID or
        /// POINTER formals with an address actual, 10 bytes of an ANY constant are copied into a
        /// DBR temp for FC calls or into the instance slot otherwise. FC calls also get a 10-byte
        /// grant. A Void formal can therefore receive both the NIL and, later in the copy-in list,
        /// the grant; a BlockIndex formal receives only the NIL.
        /// </summary>
        private void ExpSequence997(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (formalParameter.CalleeType == TypeClass.TypeVoid ||
                formalParameter.CalleeType == TypeClass.TypeBlockIndex)
            {
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(false,
                    NewCallPointer(formalParameter.NativeLocation)));
            }

            switch (formalParameter.CalleeType)
            {
                case TypeClass.TypeAny:
                case TypeClass.TypeVariant:
                case TypeClass.TypeVoid:
                case TypeClass.TypePointer:
                    if (actualParameter.Operand is IAddress)
                    {
                        IIdent paramLocal = null;
                        if (formalParameter.IsFCCall)
                        {
                            paramLocal = NewTempLocal(formalParameter.ParameterArea, TypeClass.TypeDBR);
                        }
                        else
                        {
                            paramLocal = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, false);
                        }

                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.TypeOctet, paramLocal,
                            NewAnyConstant(actualParameter), 10, true));

                        if (formalParameter.IsFCCall)
                        {
                            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, 10, NewCallPointer(formalParameter.NativeLocation), paramLocal));
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Sets the formal's call pointer to NIL unconditionally.
        /// </summary>
        private void ExpSequence998(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(false,
                NewCallPointer(formalParameter.NativeLocation)));
        }

        /// <summary>
        /// The formal must be a FormalInstanceOfInfo, because FIO comes from an as-cast; each of
        /// its three call pointers is set to NIL.
        /// </summary>
        private void ExpSequence1000(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            FormalInstanceOfInfo FIO = formalParameter as FormalInstanceOfInfo;
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(false,
                NewCallPointer(FIO.NativeLocation)));

            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(false,
                NewCallPointer(FIO.NativeLocaionTsR)));

            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(false,
                NewCallPointer(FIO.NativeLocationTsV)));
        }

        /// <summary>
        /// Expands the actual with a different flag set than the other sequences. It then binds the
        /// formal's call pointer to the result through ReferenceAreaI with a zero DWord constant,
        /// emitting neither a grant length nor a type.
        /// </summary>
        private void ExpSequence1001(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            INativeIdent formalNative = NewCallPointer(formalParameter.NativeLocation);
            IIdent actualNative = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
            ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(WelratorOperator.NADDR, null,
                formalNative, actualNative, NewAreaAccess(Area.ReferenceAreaI), NewNativeConstant(TypeClass.TypeDWord, OperandWidth.Dword, 0)));
        }

        /// <summary>
        /// Emits no statements, so a parameter mapped to this sequence gets nothing in either the
        /// copy-in or the copy-out list.
        /// </summary>
        private void ExpSequence999(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
        }
    }
}
