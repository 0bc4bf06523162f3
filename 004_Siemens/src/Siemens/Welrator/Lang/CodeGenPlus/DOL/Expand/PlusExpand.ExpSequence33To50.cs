using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.DiagInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.DOLSupport;
using Siemens.Welrator.PlcLanguages.DOLSupport.Internal;

using Siemens.Welrator.Lang.ExtSignalAccess;
using Siemens.Welrator.Lang.ExtSignalAccess.Internal;

using IdentType = Siemens.Welrator.PlcLanguages.DOLSupport.Ident.IIdentType;
using Siemens.Welrator.PlcLanguages.DOLSupport.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.Block;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.PLExpand.DOLExternal;
using Siemens.Welrator.Lang.PLExpand.DOLInternal;
using Siemens.Welrator.Lang.Brivobex.DOLExternal.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Expand core for PlusExpand. 
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Standardized sequence: Transfer access directly to formal parameters with Any.
        /// if Type of Var is "Any",
        ///                  MOVE_SP_STRUCT(MOV_Header_a + HeaderTypeKind, formalParameter.Header);
        ///                  INC_REF(formalParameter.Type.TypeClass, formalParameter.AnyVarAddress, BlockPtrIndirectConstOffset(actualParameter.NativeAddress, 0,0)); 
        /// </summary>
        private void ExpSequence33(AccessInfoBase destParam, ActualAccessInfo actualParameter, InsertPos insertPos)
        {
            // Only destParamAnyPtr and destParamAnyPtrOffset are used; destParamAnyPtrRef is
            // filled but not read here.
            IIdent destParamAnyPtr = null, destParamAnyPtrOffset = null, destParamAnyPtrRef = null; 
            ExpandAnyAccessIdents(destParam, true, false, out destParamAnyPtr, out destParamAnyPtrOffset, out destParamAnyPtrRef); 

            // A type-safe actual area cannot be passed to a formal Any here, so that case throws.
            // The header constant and the pointer below are written only for non-type-safe actual
            // areas.
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                //Assignment of the any parameter type (optimized date blocks possible) 
                IIdent sourceConst = NewNativeConstant(TypeClass.DWORD, OperandWidth.FULL_WORD, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()));

                if (!PlusExpandUtilities.IsTypeSafe(destParam.ParameterArea))
                    AddPStmnt(CreateMOVE(TypeClass.DWORD, destParamAnyPtr, sourceConst), insertPos);
                else
                {
                    // The actual area is not type safe, but the formal is. A plain MOVE would copy
                    // the area bits of the header unchanged, so an AW statement with the constant
                    // 4 combines the header constant into destParamAnyPtr instead. The operand
                    // order is constant, destination, source.
                    IConstant header_area_offset = NewNativeConstant(TypeClass.BYTE, OperandWidth.HALF_WORD, 4);
                    // *P#x1.y bei idb to typed parameter --> *P#123.y (if actualparam not typeafe(!), since if typesafe==true, the sequence is not reached) 
                    // Hack: mov 4-byte header to temp (mov (OperandWidth.FULL_WORD)0, destParam.Header) and change addressing; 
                    // --> 1x mov dw (include global registers, usually working here) 
                    //     1x and !0xf0:3 ; 1x inc header
                    // i.e. we need to mask out the old Area register 
                    AddPStmnt(NewPlusStatement(PlusOperator.AW, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.DWORD)), new IIdent[] { header_area_offset, destParamAnyPtr, sourceConst }), insertPos);
                }
                // The header is written before the pointer part. IncRefForInterfaceVar then works
                // on the same pointer ident, so the order of these two calls must stay.
                AddPStmnt(CreateMOVE_MREF(destParamAnyPtrOffset, NewBlockPointer(actualParameter.NativeLocation)), insertPos);
                IncRefForInterfaceVar(actualParameter, destParamAnyPtrOffset, insertPos);
            }
            else
                throw new PlusExpandException("Typesafe actual operand on formal Any is not allowed."); 
        }

        /// <summary> 
        /// Forward an formal X (local or in paramater var or IN_OUT, but not Temp) of the calling block on parameter. 
        /// INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        /// </summary>
        private void ExpSequence34(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // Offset 0 passes the actual's own address in its own instance, with no header
            // skipped.
            ExpandedLinkList.AddPStmntCopyIn(
                CreateINC_REF(
                    TypeClass.POINTER,
                    NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                    NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool)));
        }
        private void ExpSequence35(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // An actual counts as Temp either through its interface section or through its ident
            // scope. The as-cast to IIdent is dereferenced without a check, so any operand that is
            // not an IInterfaceAccess with Section TEMP must be an IIdent.
            if (((actualParameter.Operand as IInterfaceAccess) != null && ((actualParameter.Operand as IInterfaceAccess).Section) == Section.TEMP) || (actualParameter.Operand as IIdent).Scope == OperandScope.TEMP)
            {
                ExpSequence35Temp(formalParameter, actualParameter);
            }
            else
            {
                ExpSequence35Para(formalParameter, actualParameter);
            }
        }

        // <summary> 
        // Forward an formal X (local or in paramater var or IN_OUT, but not Temp) of the calling block to paramater var. 
        // INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        // </summary> 
        private void ExpSequence35Para(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            ExpandedLinkList.AddPStmntCopyIn(
                CreateINC_REF(
                    TypeClass.POINTER,
                    NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                    NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset() + 32, actualParameter.IsByteBool)));
        }

        //<summary> 
        // Forward an formal X (local or in paramater var or IN_OUT, but not Temp) of the calling block to formal var of call.
        // INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        // </summary> 
        private void ExpSequence35Temp(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            ExpandedLinkList.AddPStmntCopyIn(
                CreateMOVE(
                    TypeClass.POINTER,
                    NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                    NewTempLocalOffset(TypeClass.UNDEFINED, actualParameter.GetOffset() + 32, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))));
        }

        /// <summary>
        /// Forward an formal X (local or in par var or ) of the calling block to interface var directly. 
        /// </summary> 
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter"></param>
        private void ExpSequence36(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // Same as ExpSequence34 but with Any as the reference type.
            ExpandedLinkList.AddPStmntCopyIn(
                CreateINC_REF(
                    TypeClass.ANY,
                    NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                    NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool)));
        }

        ///<summary>
        /// slice formal x of the calling block to formal X of call 
        /// NADR_DRECT_GRANT(6,formalVar->AdressOfX,Tempvar) 
        ///</summary>
        private void ExpSequence37(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, 6, NewCallPointer(formalParameter.NativeLocation),
                NewTempLocalOffset(TypeClass.UNDEFINED, actualParameter.GetOffset() + 32, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))));
        }

        /// <summary>
        /// Standardized sequence: Transfer access by copy to and from formal parameters
        /// (Note: Operand may be (with properties IO only) 
        /// - I, DIX, O, Q
        /// - FX (locale addr), INTFC (block addr) 
        /// - FX, INTFC (reference, internal complex) 
        /// )
        ///                  MOVE_SP_<type>(formalParameter.LocTemp, <actualParameter.Operand>) 
        ///                  MOVE_A_REF( formalParameter.LocPtr,
        ///                          MREF( formalParameter.LocTemp) ) //locTemp must also be INTFC, because MOVE_SP_... only access to INTFC possible
        ///                  if Type of formalparameter.Var is InOut
        ///                      CopyOut: MOVE_SP_<type>(actualParameter.Operand, formalParameter.LocTemp) 
        /// 
        /// Note: Variables of type "Pointer" should be passed on directly acc. sequence 15
        /// Note: MOVE_SP_STRUCT cannot handle pointer 
        /// Note: Transferring access by copy may be optimised in both way using sequence 15
        /// </summary> 
        private void ExpSequence38(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // The temp takes the formal's type so that the copy in and the copy out move the same
            // width as the temp. The formal receives only a reference to this temp, never the actual itself.
            IInterfaceAccess interfaceTemp = NewTempLocal(formalParameter.ParameterArea, formalParameter.Type);

            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(formalParameter.Type, interfaceTemp, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation)));
            // The temp is addressed again by its absolute offset as a parent-relative ident, so
            // that MREF takes the address of the copy and not of its interface access.
            IIdent refTemp = NewTempParentOffset(((IOperand)interfaceTemp).Type.TypeClass, ((ISimaticStorageExtended)interfaceTemp).AbsOffset);
            ExpandedLinkList.AddPStmntCopyIn(CreateMREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), refTemp));
            // Without DoCopyOut the callee's writes to the temp are dropped, which is only correct
            // for formals that are never copied back.
            if (formalParameter.DoCopyOut)
            {
                // Expand-local idents are released before the copy out is emitted, so the idents
                // used for copy in can be reused. interfaceTemp is still used afterwards and must
                // not belong to the released set.
                ReleaseExpandLocalIdents();

                ExpandedLinkList.AddPStmntCopyOut(CreateMOVE(formalParameter.Type, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation), interfaceTemp));
            }
        }

        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to paramater var. 
        /// INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        /// </summary> 
        private void ExpSequence39(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // Offset 0 references the actual from its start.
            ExpandedLinkList.AddPStmntCopyIn(
                CreateINC_REF(
                    TypeClass.POINTER,
                    NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                    NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 0, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool)));
        }

        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to paramater var. 
        /// INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        /// </summary> 
        private void ExpSequence40(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            ExpandedLinkList.AddPStmntCopyIn(
                CreateINC_REF(
                    TypeClass.POINTER,
                    NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                    NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 32, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool)));
        }

        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to paramater var. 
        /// INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        /// </summary> 
        private void ExpSequence41(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                // An actual that needs an array or reference sequence gets its address from
                // ExpandAccess. Otherwise the address is the block pointer plus the actual's
                // offset in a new local pointer.
                INativeIdent actualAddress = null;
                // optimized data accees: v.pt.fb_local[5] ->pt; 
                // optimized data accees: v.pt_ext[5] ->pt; 
                IIdent interfaceTemp1 = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);
                //optimized data accees: v.pt[5] -> v.pt; local ids metadata extenden und abfragen
                if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                {
                    // it is an array substitution or reference sequence
                    actualAddress = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, false, false) as INativeIdent;
                }
                else
                {
                    actualAddress = NewLocalPointer();
                    // The actual's offset is added to its block pointer here, because without an
                    // array sequence the block pointer alone points at the block and not at the
                    // element.
                    ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(actualAddress, NewBlockPointer(actualParameter.NativeLocation), actualParameter.GetOffset()));
                }

                ExpandedLinkList.AddPStmntCopyIn(
                    CreateMOVE_MREF(interfaceTemp1, actualAddress));
                // IncRefForInterfaceVar runs after the pointer move so that it works on the filled
                // formal.
                IncRefForInterfaceVar(actualParameter, interfaceTemp1, InsertPos.CopyIn);
            }
            else
                throw new PlusExpandException("optimized data not allowed on any or pointer."); 
            
        }

        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to temp var. 
        /// </summary>
        /// <param name="formalParameter"></param>
        /// <param name="actualParameter"></param>
        private void ExpSequence42(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            IIdent interfaceTemp = NewTempLocal(formalParameter.ParameterArea, formalParameter.Type);

            //fetch pointer by MOVE_SP_<type>(formalParameter.LocTemp, actualParameter.Operand), <type> == pointer, target in lokal var destTemp
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(formalParameter.Type, interfaceTemp, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation)));

            // This wraps the temp as an actual so NewAnyConstant can build an Any that describes
            // the temp instead of the caller's operand.
            ActualAccessInfo interfaceTempActual = new TempActualAccessInfo(); interfaceTempActual.Operand = interfaceTemp as IOperand; interfaceTempActual.Type = formalParameter.Type;
            
            // 10 is the grant length this file uses with Any values; the Any constant for the temp
            // is block-moved into the formal.
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK( TypeClass.BYTE,
                                                                            NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                                                                            NewAnyConstant(interfaceTempActual),
                                                                             10, true
                                                                            ));

            // The copy out is always emitted here, without a DoCopyOut check, so the pointer temp
            // is always written back to the actual after the call.
            ReleaseExpandLocalIdents();

            ExpandedLinkList.AddPStmntCopyOut(CreateMOVE(formalParameter.Type, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation), interfaceTemp));
        }

        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to interface var. 
        /// INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        /// </summary> 
        private void ExpSequence43(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            ExpandedLinkList.AddPStmntCopyIn(
                CreateINC_REF(
                    TypeClass.ANY,
                    NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                    NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 0, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool)));
        }

        /// <summary>
        ///  Standardized sequence: Transfer access directly to formal parameters with Any and optimized date blocks.
        /// if Type of Var is "Any",
        ///                   MOVE_SP_STRUCT(MOV_Header_a + HeaderTypeKind, formalParameter.Header);
        ///                   INC_REF(formalParameter.Type.TypeClass, formalParameter.AnyVarAddress, BlockPtrIndirectConstOffset(actualParameter.NativeAddress, 0,0));
        /// </summary>
        private void ExpSequence44(AccessInfoBase destParam, ActualAccessInfo actualParameter, InsertPos insertPos)
        {
            INativeIdent actualAddress = null;

            IIdent destParamAnyPtr = null, destParamAnyPtrOffset = null, destParamAnyPtrRef = null;
            ExpandAnyAccessIdents(destParam, true, false, out destParamAnyPtr, out destParamAnyPtrOffset, out destParamAnyPtrRef);

            // optimized data accees: v.pt.fb_local[5] ->pt; 
            // optimized data accees: v.pt_ext[5] ->pt; 
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                // Both optimization flags are passed as false, so the expanded access does not
                // keep the optimized data information.
                bool keepOptimizedInfo = false; 
                // it is an array substitution or reference sequence
                actualAddress = ExpandAccess(actualParameter, insertPos, keepOptimizedInfo, keepOptimizedInfo, false, false, false) as INativeIdent;
            }
            // The array or reference expansion runs before the type-safety check, so ExpandAccess
            // may already have emitted statements at insertPos when the check throws.
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                INativeIdent registerPtr = null;
                // actualAddress is null only when no array or reference sequence was needed; then
                // the address is built from the block pointer and the offset.
                if (actualAddress == null)
                {
                    registerPtr = NewLocalPointer();
                    AddPStmnt(CreateADDOFF(registerPtr, NewBlockPointer(actualParameter.NativeLocation), actualParameter.GetOffset()), insertPos);
                }
                else
                {
                    registerPtr = actualAddress;
                }

                //Assignment of the any parameter type (optimized date blocks possible) 
                IIdent destParamAnyPtrConst = NewNativeConstant(TypeClass.DWORD, OperandWidth.FULL_WORD, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()));

                if (!PlusExpandUtilities.IsTypeSafe(destParam.ParameterArea))
                {
                    AddPStmnt(CreateMOVE(TypeClass.DWORD, destParamAnyPtr, destParamAnyPtrConst), insertPos);
                }
                else
                {
                    // Same header rewrite as in ExpSequence33. It is used only when the formal
                    // area is type safe and the actual area is not; the other combination takes
                    // the plain DWORD MOVE.
                    IConstant header_area_offset = NewNativeConstant(TypeClass.BYTE, OperandWidth.HALF_WORD, 4);
                    // *P#x1.y bei idb to typed parameter --> *P#123.y  (since actualparam not typeafe(!)) 
                    // Hack: mov 4-byte header to temp (mov (OperandWidth.FULL_WORD)0, destParam.Header) and change addressing; 
                    AddPStmnt(NewPlusStatement(PlusOperator.AW, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.DWORD)), new IIdent[] { header_area_offset, destParamAnyPtr, destParamAnyPtrConst }), insertPos);
                }
                // The pointer goes to the offset part of the Any after the header has been set, as
                // in ExpSequence33.
                AddPStmnt(CreateMOVE_MREF(destParamAnyPtrOffset, registerPtr), insertPos);
                IncRefForInterfaceVar(actualParameter, destParamAnyPtrOffset, insertPos);
            }
            else
                throw new PlusExpandException("Typesafe actual operand on formal Any is not allowed."); 
        }


        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to paramater var. 
        /// INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        /// 
        /// and optimized date blocks...
        /// </summary> 
        private void ExpSequence45(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                // optimized data accees: v.pt.fb_local[5] ->pt; 
                // optimized data accees: v.pt_ext[5] ->pt; 
                // optimized data accees: v.pt[5] -> v.pt;
                IIdent destParamraw = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

                //optimized data accees: v.pt[5] -> v.pt; local ids metadata extenden und abfragen
                if (!PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand) && PlusExpandUtilities.IsStructI_IO_O_Comp(actualParameter.ActualMatrixType))
                {
                    INativeIdent destParamTempPtr;
                    destParamTempPtr = NewLocalPointer();
                    ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(destParamTempPtr, NewBlockPointer(actualParameter.NativeLocation), actualParameter.GetOffset()));
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(destParamraw, destParamTempPtr));
                }
                else
                {
                    INativeIdent actualAddress = null;
                    //optimized data accees: v.pt[5] -> *v.pt;
                    if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                    {
                        actualAddress = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, false, false) as INativeIdent;
                    }
                    else
                    {
                        // Here the offset of the actual is not added, unlike in the branch above.
                        actualAddress = NewBlockPointer(actualParameter.NativeLocation);
                    }
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(destParamraw, actualAddress));
                }
                // The reference count runs on the formal after either branch has written it.
                IncRefForInterfaceVar(actualParameter, destParamraw, InsertPos.CopyIn);
            }
            else
                throw new PlusExpandException("optimized data not allowed on any or pointer."); 
            
        }

        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to temp var. 
        /// and optimized date blocks...
        /// </summary>
        private void ExpSequence46(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                // optimized data accees: v.pt.fb_local[5] ->pt; 
                // optimized data accees: v.pt_ext[5] ->pt; 
                // optimized data accees: v.pt[] ->v.pt;
                IIdent destParamTempPtr = NewTempLocal(formalParameter.ParameterArea, TypeClass.POINTER);

                //optimized data accees: v.pt[5] -> v.pt; local ids metadata extenden und abfragen
                if (!PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand) && PlusExpandUtilities.IsStructI_IO_O_Comp(actualParameter.ActualMatrixType))
                {
                    INativeIdent actualAddress;
                    actualAddress = NewLocalPointer();
                    // Same address construction as in ExpSequence45, but the target is the pointer
                    // temp.
                    ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(actualAddress, NewBlockPointer(actualParameter.NativeLocation), actualParameter.GetOffset()));
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(destParamTempPtr, actualAddress));
                }
                else
                {
                    INativeIdent actualAddress = null;
                    //optimized data accees: v.pt[5] -> *v.pt;
                    if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
                    {
                        actualAddress = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, false, false) as INativeIdent;
                    }
                    else
                    {
                        actualAddress = NewBlockPointer(actualParameter.NativeLocation);
                    }
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(destParamTempPtr, actualAddress));
                }
                // The count runs on the temp before the grant hands it to the call.
                IncRefForInterfaceVar(actualParameter, destParamTempPtr, InsertPos.CopyIn);

                ExpandedLinkList.AddPStmntCopyIn(
                    CreateNADDR_DIRECT_GRANT(true, 6,
                                                                        NewCallPointer(formalParameter.NativeLocation), destParamTempPtr));
            }
            else
                throw new PlusExpandException("optimized data not allowed on any or pointer."); 
            
        }

        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to paramater var. 
        /// INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        /// 
        /// and optimized date blocks..
        /// </summary> 
        private void ExpSequence47(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
                // optimized data accees: v.pt.fb_local[5] ->pt; 
                // optimized data accees: v.pt_ext[5] ->pt; 
                IIdent destParamTempPtr = NewTempLocal(formalParameter.ParameterArea, TypeClass.ANY);
                // The pointer part of the Any temp sits 32 past the temp's own offset, after the
                // header written below. For example, a temp at AbsOffset 96 takes its pointer at
                // 128. The int cast limits the result to the int range.
                IIdent destParamTempPtrOffset = NewTempLocalOffset(TypeClass.POINTER, (int)((ISimaticStorageExtended)destParamTempPtr).AbsOffset + 32, false);
                // The same header constant is used for both kinds of formal area; only the way it
                // is written differs.
                IConstant header_area_offset = NewNativeConstant(TypeClass.DWORD, OperandWidth.FULL_WORD, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()));

                //Assignment of the any parameter type (optimized date blocks possible) 
                if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
                {
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.DWORD, destParamTempPtr, header_area_offset));
                }
                else
                {
                    // This mirrors the header rewrite in ExpSequence33 and ExpSequence44, with the
                    // target being the Any temp rather than the formal itself.
                    IConstant header_area_offset_const = NewNativeConstant(TypeClass.BYTE, OperandWidth.HALF_WORD, 4);
                    // *P#x1.y bei idb to typed parameter --> *P#123.y  (since actualparam not typeafe(!)) 
                    // Hack: mov 4-byte header to temp (mov (OperandWidth.FULL_WORD)0, destParam.Header) and change addressing; 
                    ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.AW, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.DWORD)), new IIdent[] { header_area_offset_const, destParamTempPtr, header_area_offset }));
                }
                // The pointer part points at the actual's block location, without the actual's
                // offset.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(destParamTempPtrOffset, NewBlockPointer(actualParameter.NativeLocation)));
                IncRefForInterfaceVar(actualParameter, destParamTempPtrOffset, InsertPos.CopyIn);

                // The whole Any temp, header and pointer, is granted to the call with length 10.
                ExpandedLinkList.AddPStmntCopyIn(
                    CreateNADDR_DIRECT_GRANT(true, 10,
                                                                        NewCallPointer(formalParameter.NativeLocation), destParamTempPtr));
            }
            else
            {
                // typesafe actual operand: copy the structure into a temp and pass the Any to that temp
                IInterfaceAccess structTemp = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, actualParameter.SizeInBytesCl * 8);
                IInterfaceAccess anyTemp = NewTempLocal(formalParameter.ParameterArea, TypeClass.ANY);
                // With copy out, the pointer is taken from NewLocalPointerCopyInOut, because
                // structPtr is still used after the call to copy the struct back.
                INativeIdent structPtr = formalParameter.DoCopyOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();

                // The struct temp is granted to structPtr before the struct is moved through it.
                ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, actualParameter.SizeInBytesCl, structPtr, structTemp));
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_STRUCT(actualParameter.TypeId,
                                                                   NewLocalPtrIndirectConstOffset(structPtr, 0, true, false, false),
                                                                   NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 0, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool),
                                                                   actualParameter.Operand, actualParameter.GetPenaltyBytes()));

                // The header describes the actual, while the pointer part below points at the
                // struct copy.
                IIdent headerConst = NewNativeConstant(TypeClass.DWORD, OperandWidth.FULL_WORD, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()));
                if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
                {
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.DWORD, anyTemp, headerConst));
                }
                else
                {
                    // Same header rewrite for a type-safe formal area, applied to the Any temp
                    // that points at the struct copy.
                    IConstant areaOffsetConst = NewNativeConstant(TypeClass.BYTE, OperandWidth.HALF_WORD, 4);
                    ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.AW, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.DWORD)), new IIdent[] { areaOffsetConst, anyTemp, headerConst }));
                }
                // The pointer part of the Any is written 32 past the start of anyTemp, the same
                // layout ExpSequence47's first branch uses with destParamTempPtrOffset; the header
                // was written at offset 0 just above.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewTempLocalOffset(TypeClass.POINTER, (int)anyTemp.AbsOffset + 32, false), structPtr));
                ExpandedLinkList.AddPStmntCopyIn(
                    CreateNADDR_DIRECT_GRANT(true, 10,
                                                                        NewCallPointer(formalParameter.NativeLocation), anyTemp));

                if (formalParameter.DoCopyOut)
                {
                    // Locals are released before the copy out, but structPtr was taken as a
                    // copy-in/out pointer for this purpose.
                    ReleaseExpandLocalIdents();

                    // Source and destination are swapped compared with the copy in, so the struct
                    // temp is written back to the actual.
                    ExpandedLinkList.AddPStmntCopyOut(CreateMOVE_STRUCT(actualParameter.TypeId,
                                                                        NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 0, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool),
                                                                        NewLocalPtrIndirectConstOffset(structPtr, 0, true, false, false),
                                                                        actualParameter.Operand, actualParameter.GetPenaltyBytes()));
                }
            }
        }

        /// <summary>
        /// Standardized sequence: Transfer access by reference to formal parameters with typed pointer and optimized date blocks.
        /// The address of the actual operand is stored in a pointer temp, which is granted directly to the formal parameter of the call.
        /// </summary>
        private void ExpSequence48(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            IInterfaceAccess interfaceTemp = NewTempLocal(formalParameter.ParameterArea, TypeClass.POINTER);

            // INC_REF fills the pointer temp with the actual's address at offset 0; the grant of 6
            // then passes it to the call.
            ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.POINTER, interfaceTemp, NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 0, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool)));
            ExpandedLinkList.AddPStmntCopyIn(
                CreateNADDR_DIRECT_GRANT(true, 6,
                                                                    NewCallPointer(formalParameter.NativeLocation), interfaceTemp));

        }

        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to paramater var. 
        /// INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        /// </summary> 
        private void ExpSequence49(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            IInterfaceAccess interfaceTemp = NewTempLocal(formalParameter.ParameterArea, TypeClass.POINTER);
            ExpandedLinkList.AddPStmntCopyIn(
                CreateINC_REF(
                    TypeClass.POINTER,
                    interfaceTemp,
                    NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 32, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool)));
            ExpandedLinkList.AddPStmntCopyIn(
                CreateNADDR_DIRECT_GRANT(true, 6,
                                                                    NewCallPointer(formalParameter.NativeLocation), interfaceTemp));
        }

        /// <summary> 
        /// Transfer direct access of formal-x (local or in paramater var or IN_OUT, but not Temp) by reference of the calling block to paramater var. 
        /// INC_REF(formalVar->TypeClass, formalVar->AdressOfX, BlockPtrOwnInstIndirectConstOffset(actualParameter.NativeAddress, 0)) 
        /// </summary> 
        private void ExpSequence50(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            IInterfaceAccess interfaceTemp = NewTempLocal(formalParameter.ParameterArea, TypeClass.ANY);

            ExpandedLinkList.AddPStmntCopyIn(
                CreateINC_REF(
                    TypeClass.ANY,
                    interfaceTemp,
                    NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 0, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool)));

            // The Any temp is granted with length 10, matching the other Any grants in this file.
            ExpandedLinkList.AddPStmntCopyIn(
                CreateNADDR_DIRECT_GRANT(true, 10,
                                                                        NewCallPointer(formalParameter.NativeLocation), interfaceTemp));
        }
    }
}
