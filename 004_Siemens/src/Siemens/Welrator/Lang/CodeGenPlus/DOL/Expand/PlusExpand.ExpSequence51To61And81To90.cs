/*
 * Turns one call parameter, given as a formal and actual access-info pair, into low-level
 * statements appended to ExpandedLinkList. Most methods fill a Pointer- or Any-typed temp local
 * with the actual's address and then hand that temp to the callee's parameter slot with
 * CreateNADDR_DIRECT_GRANT. Other methods write straight into the formal's slot in the call
 * instance, and the BR variants finish with CreateSET_TYPE on the call pointer. The copy-in/out
 * variants (56, 57, 87) also add a MOVE back to the actual in the copy-out list, after
 * ReleaseExpandLocalIdents. Within each list the order of the copy-in statements matters, because
 * each statement reads what an earlier one produced.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataType;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Model.InterfaceModel.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand : PlusExpandBase
    {

        /// <summary>
        /// Builds a Pointer-typed temp that holds the actual's address and grants it to the formal
        /// with width 6. The actual's area must not be type safe, or a PlusExpandException is
        /// thrown. If the operand needs an array or reference access sequence, ExpandAccess (with
        /// all flags false) supplies the pointer. Otherwise a fresh local pointer is computed as
        /// block pointer plus the actual's offset. That pointer is moved into the temp with
        /// MOVE_MREF, then registered through IncRefForInterfaceVar, and only then granted.
        /// </summary>
        private  void ExpSequence51(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Preexpansion Mapping : ((B) pointer_in assumed_type optimized_type)
			
			if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
			{
				INativeIdent newLocalPtr = null;
				IInterfaceAccess newAnyLocal = NewTempLocal(formalParameter.ParameterArea, TypeClass.Pointer);
				if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
				{
					newLocalPtr = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, false, false) as INativeIdent;
				}
				else
				{
					newLocalPtr = NewLocalPointer();
					ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(newLocalPtr, NewBlockPointer(actualParameter.NativeLocation), actualParameter.GetOffset()));
				}
				// The temp must hold the pointer before the grant statement that follows, because
				// the callee reads the temp through that grant.
				ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(newAnyLocal, newLocalPtr));
				IncRefForInterfaceVar(actualParameter, newAnyLocal, InsertPos.CopyIn);
				ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 6, NewCallPointer(formalParameter.NativeLocation), newAnyLocal));
			}
			else
				throw new PlusExpandException("optimized data not allowed on any or pointer.");

			return;
        }//End of ExpSequence51


        /// <summary>
        /// Builds an Any-typed temp whose first part holds a header constant derived from the
        /// actual and the programming language. The part 32 above the temp's AbsOffset holds the
        /// actual's address as a Pointer. The temp is then granted with width 10. When the operand
        /// needs array or reference access, ExpandAccess supplies the address. Its two copy flags
        /// are true only when the actual's area is type safe and the formal has DoCopyOut. As in
        /// ExpSequence51, a type-safe actual area ends in a PlusExpandException.
        /// </summary>
        private  void ExpSequence52(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : ((B) pointer_in assumed_type)

			INativeIdent parameterPointer = null;
			if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
			{
				bool needsCopy = PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) && formalParameter.DoCopyOut;
				parameterPointer = ExpandAccess(actualParameter, InsertPos.CopyIn, needsCopy, needsCopy, false, false, false) as INativeIdent;
			}

			if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
			{
				INativeIdent parameterPointerHelper = null;
				IInterfaceAccess formalPointer = NewTempLocal(formalParameter.ParameterArea, TypeClass.Any);
				// The pointer half lies 32 above the temp's AbsOffset. For example, a temp at
				// AbsOffset 64 gives a Pointer temp at 96.
				IIdent assumedTypePointer = NewTempLocalOffset(TypeClass.Pointer, (int) ((ISimaticStorageExtended) ((IIdent) formalPointer)).AbsOffset + 32, false);
				// A null parameterPointer means ExpandAccess was not called, or its result was not
				// an INativeIdent. In that case the address is built from the block pointer plus
				// the actual's offset.
				if (parameterPointer == null)
				{
					parameterPointerHelper = NewLocalPointer();
					ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(parameterPointerHelper, NewBlockPointer(actualParameter.NativeLocation), actualParameter.GetOffset()));
				}
				else
				{
					parameterPointerHelper = parameterPointer;
				}
				IIdent headerIdent = NewNativeConstant(TypeClass.Int32, OperandWidth.Dword, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()));
				// The header is written differently depending on the formal's area. A
				// non-type-safe formal gets a plain Int32 MOVE. A type-safe formal gets an AddInt
				// statement that receives the Byte constant 4, the temp and the header.
				if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
				{
					ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.Int32, formalPointer, headerIdent));
				}
				else
				{
					IConstant constOffset = NewNativeConstant(TypeClass.Byte, OperandWidth.Word, 4);
					IPlusStatement plusStatement = NewPlusStatement(PlusOperator.AddInt, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.Int32)), constOffset, formalPointer, headerIdent);
					ExpandedLinkList.AddPStmntCopyIn(plusStatement);
				}
				// The pointer half is filled after the header and before IncRefForInterfaceVar and
				// the grant, so the granted temp is complete when the callee receives it.
				ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(assumedTypePointer, parameterPointerHelper));
				IncRefForInterfaceVar(actualParameter, assumedTypePointer, InsertPos.CopyIn);
				ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 10, NewCallPointer(formalParameter.NativeLocation), formalPointer));
			}
			else
				throw new PlusExpandException("optimized data not allowed on any or pointer.");

			return;
        }//End of ExpSequence52

        /// <summary>
        /// Passes an actual from its own instance through a Pointer temp. INC_REF loads the temp
        /// from an indirect own-instance pointer at the actual's offset, passing the actual's
        /// IsByteBool. The temp is then granted with width 6.
        /// </summary>
        private  void ExpSequence53(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//BlockLogic.ActualVariableIndexAccessInfo
			//Preexpansion Mapping : (any_ptr_in optimized_type)

			IInterfaceAccess formalPointer = NewTempLocal(formalParameter.ParameterArea, TypeClass.Pointer);
			// The actual's IsByteBool is used here, as in ExpSequence54 and 55.
			ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.Pointer, formalPointer, NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool)));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 6, NewCallPointer(formalParameter.NativeLocation), formalPointer));

			return;
        }//End of ExpSequence53


        /// <summary>
        /// Same as ExpSequence53, but the source offset is the actual's offset plus 32. For
        /// example, an actual at offset 8 is read at 40.
        /// </summary>
        private  void ExpSequence54(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : (any_ptr_in)

			IInterfaceAccess formalPointer = NewTempLocal(formalParameter.ParameterArea, TypeClass.Pointer);
			ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.Pointer, formalPointer, NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset() + 32, actualParameter.IsByteBool)));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 6, NewCallPointer(formalParameter.NativeLocation), formalPointer));

			return;
        }//End of ExpSequence54

        /// <summary>
        /// Like ExpSequence53, but the temp and the INC_REF are Any-typed and the grant width is
        /// 10. The actual's offset is used unchanged.
        /// </summary>
        private  void ExpSequence55(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : (any_ptr_in assumed_type)

			IInterfaceAccess formalPointer = NewTempLocal(formalParameter.ParameterArea, TypeClass.Any);
			ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.Any, formalPointer, NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool)));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 10, NewCallPointer(formalParameter.NativeLocation), formalPointer));

			return;
        }//End of ExpSequence55


        /// <summary>
        /// Passes the actual by copy-in/copy-out through a temp of the formal's type. The actual's
        /// block slot is copied into the temp. A pointer to the temp, built with MREF from its
        /// parent offset, is granted with width 6. After ReleaseExpandLocalIdents, a copy-out MOVE
        /// writes the temp back to the actual's slot, so the callee's changes reach the actual.
        /// </summary>
        private  void ExpSequence56(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : ((B) pointer_in optimized_type)
			//or : ((T) copy_in_out optimized_type)

			IInterfaceAccess newAnyLocalIdent = NewTempLocal(formalParameter.ParameterArea, formalParameter.Type);
			IInterfaceAccess newPointerToLocalIdent = NewTempLocal(formalParameter.ParameterArea, TypeClass.Pointer);
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(formalParameter.Type, newAnyLocalIdent, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation)));
			// The MREF takes the temp's address through a parent-offset ident built from the
			// temp's own type class and AbsOffset.
			IIdent localIdentOffset = NewTempParentOffset(newAnyLocalIdent.Type.TypeClass, newAnyLocalIdent.AbsOffset);
			ExpandedLinkList.AddPStmntCopyIn(CreateMREF(newPointerToLocalIdent, localIdentOffset));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 6, NewCallPointer(formalParameter.NativeLocation), newPointerToLocalIdent));
			ReleaseExpandLocalIdents();
			ExpandedLinkList.AddPStmntCopyOut(CreateMOVE(formalParameter.Type, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation), newAnyLocalIdent));

			return;
        }//End of ExpSequence56

        /// <summary>
        /// Stages the actual in a temp of the actual's own type and leaves the formal-side work to
        /// ExpSequence14. The temp gets its own ActualAccessInfo from ParamManager with caching.
        /// The copy-in MOVE is added before ExpSequence14 runs, so its statements follow the copy
        /// into the temp. The copy-out MOVE writes the temp back to the actual after
        /// ReleaseExpandLocalIdents.
        /// </summary>
        private  void ExpSequence57(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : ((B) pointer_in optimized_type)
			//or : ((T) copy_in_out optimized_type)

			IInterfaceAccess newAnyLocalIdent = NewTempLocal(actualParameter.ParameterArea, actualParameter.Type);
			ActualAccessInfo ai = ParamManager.GetActualInfos(newAnyLocalIdent, useCache: true);
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(actualParameter.Type, newAnyLocalIdent, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation)));
			ExpSequence14(formalParameter, ai);
			ReleaseExpandLocalIdents();
			ExpandedLinkList.AddPStmntCopyOut(CreateMOVE(actualParameter.Type, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation), newAnyLocalIdent));

            return;

        }//End of ExpSequence57


        /// <summary>
        /// Copies a constant actual into a Pointer temp with a Byte MOVE_BLOCK of length 6 and
        /// grants that temp with width 6. An ArrayRef actual is first turned into a pointer
        /// constant by NewPointerFromARef, so MOVE_BLOCK always receives a pointer-form operand.
        /// </summary>
        private  void ExpSequence58(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : (any_ptr_in optimized_type)

			IInterfaceAccess newPointerToLocalIdent = NewTempLocal(formalParameter.ParameterArea, TypeClass.Pointer);
			IIdent actualParameterOperand = actualParameter.Operand;
			if (actualParameter.Type == TypeClass.ArrayRef)
			{
				IConstant arefConstant = actualParameterOperand as IConstant;
				actualParameterOperand = NewPointerFromARef(arefConstant);
			}
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.Byte, newPointerToLocalIdent, actualParameterOperand, 6, true));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 6, NewCallPointer(formalParameter.NativeLocation), newPointerToLocalIdent));

			return;
        }//End of ExpSequence58

        /// <summary>
        /// Copies the actual's Any constant into an Any temp with a Byte MOVE_BLOCK of length 10
        /// and grants the temp with width 10. The constant is first replaced by the result of
        /// NewAnyConstantWithAreaLChangedToAreaV, so the temp holds the converted constant, not the
        /// original.
        /// </summary>
        private  void ExpSequence59(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : (any_ptr_in)

			IInterfaceAccess newPointerToLocalIdent = NewTempLocal(formalParameter.ParameterArea, TypeClass.Any);
			IConstant anyConstant = actualParameter.Operand as IConstant;
			IConstant destinationAnyPtr = NewAnyConstantWithAreaLChangedToAreaV(anyConstant);
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.Byte, newPointerToLocalIdent, destinationAnyPtr, 10, true));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 10, NewCallPointer(formalParameter.NativeLocation), newPointerToLocalIdent));

			return;
        }//End of ExpSequence59

        /// <summary>
        /// Writes the actual's pointer constant straight into the formal's slot in the call
        /// instance, reached indirectly at the formal's offset, with a 6-byte MOVE_BLOCK. No temp
        /// and no grant are involved. An ArrayRef actual is converted with NewPointerFromARef
        /// first, as in ExpSequence58.
        /// </summary>
        private  void ExpSequence60(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//BlockLogic.ActualVariableIndexAccessInfo
			//Preexpansion Mapping : (any_ptr_out optimized_type)

			IIdent actualParameterOperand = actualParameter.Operand;
			if (actualParameter.Type == TypeClass.ArrayRef)
			{
				IConstant arefConstant = actualParameterOperand as IConstant;
				actualParameterOperand = NewPointerFromARef(arefConstant);
			}
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.Byte, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), actualParameterOperand, 6, true));


			return;
        }//End of ExpSequence60


        /// <summary>
        /// The Any counterpart of ExpSequence60. The converted Any constant is written with a
        /// 10-byte MOVE_BLOCK directly into the formal's slot at its offset.
        /// </summary>
        private  void ExpSequence61(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : (any_ptr_out)
			IConstant anyConstant = actualParameter.Operand as IConstant;
			IConstant destinationAnyPtr = NewAnyConstantWithAreaLChangedToAreaV(anyConstant);
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.Byte, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), destinationAnyPtr, 10, true));

            return;

        }//End of ExpSequence61


        /// <summary>
        /// Writes the converted Any constant into the formal's slot as ExpSequence61 does. ADDOFF
        /// then points the formal's call pointer at that slot, computed as the own-instance call
        /// pointer plus the formal's offset. SET_TYPE marks the pointer as Any with the actual's
        /// penalty bytes. The slot must be written first, because the call pointer is aimed at it
        /// afterwards.
        /// </summary>
        private  void ExpSequence90(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : ((BR) any_ptr_out)
			IConstant anyConstant = actualParameter.Operand as IConstant;
			IConstant destinationPointer = NewAnyConstantWithAreaLChangedToAreaV(anyConstant);
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.Byte, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), destinationPointer, 10, true));
			ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(NewCallPointer(formalParameter.NativeLocation), NewCallPtrOwnInst(formalParameter.ParameterArea), formalParameter.Offset));
			ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(NewCallPointer(formalParameter.NativeLocation), PlusExpandUtilities.SimpleTypeToRid(TypeClass.Any), actualParameter.GetPenaltyBytes()));

			return;
        }//End of ExpSequence90


        /// <summary>
        /// Places the converted Any constant in a temp with a 10-byte MOVE_BLOCK and grants the
        /// temp to the formal's call pointer. SET_TYPE on that same pointer records the Any type id
        /// and the actual's penalty bytes. Unlike ExpSequence90, the formal's own slot is never
        /// written.
        /// </summary>
        private  void ExpSequence89(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : ((BR) any_ptr_out)

			INativeIdent formalParameterNativeLocation = NewCallPointer(formalParameter.NativeLocation);
			IInterfaceAccess newPointerLocalIdent = NewTempLocal(formalParameter.ParameterArea, TypeClass.Any);

			IConstant anyConstant = actualParameter.Operand as IConstant;
			IConstant destinationAnyPtr = NewAnyConstantWithAreaLChangedToAreaV(anyConstant);
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.Byte, newPointerLocalIdent, destinationAnyPtr, 10, true));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 10, formalParameterNativeLocation, newPointerLocalIdent));

			ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(formalParameterNativeLocation, PlusExpandUtilities.SimpleTypeToRid(TypeClass.Any), actualParameter.GetPenaltyBytes()));
        }//End of ExpSequence89

		/// <summary>
		/// Copy-in/copy-out for a BR formal through a temp of the actual's type. The actual's block
		/// slot is copied in, the temp is granted with width 10, and SET_TYPE uses the actual's own
		/// TypeId rather than Any. After ReleaseExpandLocalIdents, the copy-out MOVE returns the
		/// temp's value to the actual's slot.
		/// </summary>
		private void ExpSequence87(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
		{
			//BlockLogic.ActualTemporaryAccessInfo
			//Mapping : (BR_in)
			//or : (BR_in optimized_type)
			//Preexpansion Mapping : (BR_copy_in_out)
			//Preexpansion Mapping : (BR_copy_in_out optimized_type)
			//or : (BR_pointer_in optimized_type)

			IIdent actualParamLocalIdent = NewTempLocal(formalParameter.ParameterArea, actualParameter.Type);
			INativeIdent formalParameterNativeLocation = NewCallPointer(formalParameter.NativeLocation);
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(actualParameter.Type, actualParamLocalIdent, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation)));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 10, formalParameterNativeLocation, actualParamLocalIdent));
			ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(formalParameterNativeLocation, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));

			ReleaseExpandLocalIdents();
			ExpandedLinkList.AddPStmntCopyOut(CreateMOVE(actualParameter.Type, NewBlockSlot(actualParameter.NativeRange, actualParameter.NativeLocation), actualParamLocalIdent));

			return;
		}

		/// <summary>
		/// Fills an Any temp with INC_REF from an indirect own-instance pointer at the actual's
		/// offset and grants it with width 10. SET_TYPE then labels the call pointer as Any with
		/// the actual's penalty bytes. Nothing is copied back, so this path has no copy-out step.
		/// </summary>
		private  void ExpSequence86(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : ((BR_in)
			//or : ((BR_in optimized_type)
			//Preexpansion Mapping : ((BR_out)
			//Preexpansion Mapping : ((BR_out optimized_type)
			//or : ((BR_pointer_in optimized_type)
			//Preexpansion Mapping : ((BR_copy_in_out optimized_type)
			//Mapping : ((BR_pointer_in optimized_type)
			//or : ((BR_copy_in_out optimized_type)
			//SPEC: In addition to the default erroneous mappings the following mappings exist for this formal and actual parameter combination:
			//INTERNALSPEC: For an in-formal parameter of type "ANY", the CopyInLocation of the any is copied to a local any, so that it can be enriched with additional information.
			//INTERNALSPEC: No check for "incorrect notation" is done, because this is not possible in MC7+ or anyway is "allowed" by generating bit indizes.
			//166590--((BR_in)
			//166590--((BR_out)

			IIdent newAnyLocalIdent = NewTempLocal(formalParameter.ParameterArea, TypeClass.Any);
			INativeIdent nativeLocation = NewCallPointer(formalParameter.NativeLocation);
			ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.Any, newAnyLocalIdent, NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool)));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 10, nativeLocation, newAnyLocalIdent));
			ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(nativeLocation, PlusExpandUtilities.SimpleTypeToRid(TypeClass.Any), actualParameter.GetPenaltyBytes()));

			return;
        }//End of ExpSequence86


        /// <summary>
        /// Points the formal's call pointer at the actual itself, with no temp. For an operand that
        /// needs array or reference access, ExpandAccess builds the address and MOVE_NADDR copies
        /// it. Otherwise ADDOFF adds the actual's offset to its block pointer. SET_TYPE then
        /// applies the actual's TypeId, so the callee sees the actual's real type.
        /// </summary>
        private  void ExpSequence85(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : ((BR_in optimized_type)
			//or : ((BR_pointer_in optimized_type)
			//SPEC: In addition to the default erroneous mappings the following mappings exist for this formal and actual parameter combination:
			//165238--((BR_in optimized_type)  due to VC addresses in Logic, MOVE(=4byteoperation) causes the error, the standard deref material handles BOOLs correctly.
			//166590--((BR_in optimized_type)

			INativeIdent formalParameterNativeLocation = NewCallPointer(formalParameter.NativeLocation);
			INativeIdent pointerSrcIdent = null;
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
                // Only the second flag is set here, the same combination ExpSequence82 uses.
                pointerSrcIdent = ExpandAccess(actualParameter, InsertPos.CopyIn, false, true, false, false, false) as INativeIdent;
				ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalParameterNativeLocation, pointerSrcIdent));
            }
            else
            {
				ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(formalParameterNativeLocation, NewBlockPointer(actualParameter.NativeLocation), actualParameter.GetOffset()));
				}
			ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(formalParameterNativeLocation, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));

			return;
        }//End of ExpSequence85


        /// <summary>
        /// Fills an Any temp with INC_REF from an indirect pointer at the actual's native location
        /// with offset 0. The read is granted, and its type-safety flag is taken from the actual's
        /// area. The temp is granted to the formal's call pointer with width 10, and SET_TYPE marks
        /// that pointer as Any.
        /// </summary>
        private  void ExpSequence84(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : ((BR_copy_in_out)
			//or : ((BR_out)
			//SPEC: In addition to the default erroneous mappings the following mappings exist for this formal and actual parameter combination:
			//165911--((BR_copy_in_out)  TORVORA166590: block index is enough to calculate the address of the actual parameter.
			//165911--((BR_out)  TORVORA166590: block index is enough to calculate the address of the actual parameter.
			//166590--((BR_out)  TORVORA166590: block index is enough to calculate the address of the actual parameter.
			//166590--((BR_copy_in_out)

			IIdent newAnyLocalIdent = NewTempLocal(formalParameter.ParameterArea, TypeClass.Any);
			INativeIdent parameterPointer = NewCallPointer(formalParameter.NativeLocation);
			ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.Any, newAnyLocalIdent, NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 0, granted: true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool)));
			ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(write: true, 10, parameterPointer, newAnyLocalIdent));
			ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(parameterPointer, PlusExpandUtilities.SimpleTypeToRid(TypeClass.Any), actualParameter.GetPenaltyBytes()));
        }//End of ExpSequence84


        /// <summary>
        /// The simplest BR_in path. MOVE_NADDR copies the actual's block pointer straight into the
        /// formal's call pointer. Unlike ExpSequence85, the actual's offset is not added. SET_TYPE
        /// applies the actual's TypeId.
        /// </summary>
        private  void ExpSequence83(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : ((BR_in)
			//SPEC: In addition to the default erroneous mappings the following mappings exist for this formal and actual parameter combination:
			//165911--((BR_in)
			//166590--((BR_in)

			INativeIdent formalParameterNativeLocation = NewCallPointer(formalParameter.NativeLocation);
			ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalParameterNativeLocation, NewBlockPointer(actualParameter.NativeLocation)));
			ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(formalParameterNativeLocation, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
        }//End of ExpSequence83


        /// <summary>
        /// Points the formal's call pointer at the actual, then fills the formal's slot. An actual
        /// that needs array or reference access must be an ActualVariableIndexAccessInfo, or a
        /// PlusExpandException is thrown before ExpandAccess runs. A non-type-safe actual area gets
        /// the header plus pointer layout of ExpSequence52, written at the formal's offset and
        /// offset+32. A type-safe area gets the slot overwritten with NewAnyConstant(null) over 10
        /// bytes. SET_TYPE with the actual's TypeId always comes last.
        /// </summary>
        private void ExpSequence82(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
		{
			//BlockLogic.ActualVariableIndexAccessInfo
			//Preexpansion Mapping : (BR_pointer_in)
			//Preexpansion Mapping : (BR_pointer_in optimized_type)

			INativeIdent formalParameterNativeLocation = NewCallPointer(formalParameter.NativeLocation);
            INativeIdent parameterPointer = null;
            if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
            {
				ActualVariableIndexAccessInfo vactualParameter = actualParameter as ActualVariableIndexAccessInfo;
				if (vactualParameter == null)
				{
					throw new PlusExpandException("Actual parameter is not a variable indexed array access.");
				}
				parameterPointer = ExpandAccess(actualParameter, InsertPos.CopyIn, false, true, false, false, false) as INativeIdent;
			}
            // A null pointer covers both the case where ExpandAccess was skipped and a result that
            // is not an INativeIdent. Either way the address is built from the block pointer plus
            // the actual's offset.
            if (parameterPointer == null)
            {
				ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(formalParameterNativeLocation, NewBlockPointer(actualParameter.NativeLocation), actualParameter.GetOffset()));
			}
            else
            {
				ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalParameterNativeLocation, parameterPointer));
            }

            if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
            {
				//a) (BR_pointer_in)
				//actualParameter is a pointer to a variable (some(A_Array[%MDK.0]) or some(%M1.0)) 
				//that is not typesafe: So partial typesafet reduestest material will be created individually.
				IIdent sourcePointer = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);
				IIdent headerIdent = NewNativeConstant(TypeClass.Int32, OperandWidth.Dword, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()));
				//Pointer halfe: assumed_type
				IIdent assumedTypePoiner = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset + 32, formalParameter.IsByteBool);
				if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
				{
					ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.Int32, sourcePointer, headerIdent));
				}
				else
				{
					IConstant constOffset = NewNativeConstant(TypeClass.Byte, OperandWidth.Word, 4);
					IPlusStatement plusStatement = NewPlusStatement(PlusOperator.AddInt, TypeArray(PlusExpandUtilities.GetBasicType(TypeClass.Int32)), constOffset, sourcePointer, headerIdent);
					ExpandedLinkList.AddPStmntCopyIn(plusStatement);
				}

				// MOVE_MREF reads formalParameterNativeLocation, so it depends on the ADDOFF or
				// MOVE_NADDR emitted above having already set that pointer.
				ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(assumedTypePoiner, formalParameterNativeLocation));
				IncRefForInterfaceVar(actualParameter, assumedTypePoiner, InsertPos.CopyIn);
			}
			else
            {
				//b) (BR_pointer_in)
				//b.1) (BR_pointer_in optimized_type)
				ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(TypeClass.Byte, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewAnyConstant(null), 10, true));
			}
			ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(formalParameterNativeLocation, actualParameter.TypeId, actualParameter.GetPenaltyBytes()));
           return;
		}

        /// <summary>
        /// INC_REF writes the Any value straight into the formal's slot, reached indirectly at its
        /// offset. The source is read through a granted indirect pointer at the actual's native
        /// location, offset 0, with the actual area's type-safety flag. ADDOFF then aims the
        /// formal's call pointer at that slot, computed as the own-instance call pointer plus
        /// offset. SET_TYPE marks it as Any with the actual's penalty bytes.
        /// </summary>
        private  void ExpSequence81(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
			//Mapping : (BR_any_ptr_in)
			INativeIdent formalParameterNativeLocation = NewCallPointer(formalParameter.NativeLocation);
			ExpandedLinkList.AddPStmntCopyIn(CreateINC_REF(TypeClass.Any, NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewBlockPtrIndirectConstOffset(actualParameter.NativeLocation, 0, granted: true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool)));
			ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(formalParameterNativeLocation, NewCallPtrOwnInst(formalParameter.ParameterArea), formalParameter.Offset));
			ExpandedLinkList.AddPStmntCopyIn(CreateSET_TYPE(formalParameterNativeLocation, PlusExpandUtilities.SimpleTypeToRid(TypeClass.Any), actualParameter.GetPenaltyBytes()));
        }//End of ExpSequence81

    }

}
