/*
 * Expands complex plus statements into basic ones for indexed array access, bit-slice reads and
 * writes, dynamic string identifiers and moves between references. The index builders get an array
 * pointer, compute a runtime offset with RuntimeOffsetSequence, then either turn pointer plus
 * offset into an indirect slot or add the offset into the pointer. The slice helpers emit bit or
 * slice statements and, on copy-in or copy-out, record the temporary for the operand's RefId in
 * DIManager. ExpandReferenceMove sorts source and destination by variant type, reference-ness,
 * persistence, array-ness and dynamic dimensions, then appends basic statements to the end of
 * ExpandedLinkList.
 */
#region using
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.Constants;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal;
#endregion
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand {
  #region class PlusExpand
  /// <summary>
  /// The PlusExpand class expands all complex plus operations to basic plus
  /// operations.
  /// </summary>
  public sealed partial class PlusExpand : PlusExpandBase {

    #region methods
    #region INDEX access

    #region LL3

    /// <summary>
    /// Stores the current Boolean result into a new local slot first and loads it back last, so the
    /// value from before the access is present again afterwards. The array pointer is copied into a
    /// fresh local pointer before the offset is applied, and KEEP_GRANTED is emitted on it outside
    /// debug mode.
    /// </summary>
    private INativeIdent CreateLL3VarIndexAccess(bool write, ActualVariableIndexAccessInfo actAccessInfo, InsertPos insertPos, bool usePtrCopyInOut, bool dereference) {
      IIdent destSlot = this.NewLocalSlot(TypeClass.Bool);
      base.AddPStmnt(this.CreateST(destSlot), insertPos);

      // The grant length is passed to CreateArrayAccessPointer; copy-in/out is always false here
      // because the copy made below decides the pointer kind.
      int grant = this.GetLL3ArrayGrantLength(actAccessInfo);
      INativeIdent ptrRes = this.CreateArrayAccessPointer(write, actAccessInfo, insertPos, false, grant);

      // A fresh local receives the pointer, so the ADDOFF below changes this copy and leaves
      // ptrRes unchanged.
      INativeIdent dest = usePtrCopyInOut
        ? NewLocalPointerCopyInOut(false)
        : NewLocalPointer();
      base.AddPStmnt(CreateMOVE_NADDR(dest, ptrRes), insertPos);

      IIdent idxOffset = null;
      // Offset of the indexed element relative to dest, starting from base offset 0 and taking the
      // relative slice bit offset into account.
      INativeIdent idxRes = RuntimeOffsetSequence(
        actAccessInfo.Operand,
        dest,
        0,
        insertPos, usePtrCopyInOut, false, MemoryArea.Default,
        actAccessInfo.RelSliceBitOffset, out idxOffset);

      if (((IPlusCodeBlock)this.Caller).DebugSwitch != Siemens.Welrator.PlcLanguages.PLInterface.DebugSwitch.Debug) {
        base.AddPStmnt(CreateKEEP_GRANTED(dest), insertPos);
      }

      // When dereferencing, the result is an indirect slot at dest plus idxRes; isByteBool is read
      // only from ISimaticStorage operands and is false for any other operand.
      if (dereference) {
        bool isByteBool = false;
        if (actAccessInfo.Operand is ISimaticStorage) {
          isByteBool = ((ISimaticStorage)actAccessInfo.Operand).IsByteBool;
        }
        dest = base.NewLocalPtrIndirectSlotOffset(dest, idxRes, true,
          PlusExpandUtilities.IsTypeSafe(actAccessInfo.ParameterArea), isByteBool);
      } else {
        // Without dereferencing, the offset is added into dest in place, so the returned pointer
        // addresses the element itself.
        base.AddPStmnt(this.CreateADDOFF(dest, dest, idxRes), insertPos);
      }

      AddPStmnt(CreateLD_BOOL(destSlot), insertPos);
      return dest;
    }

    /// <summary>
    /// Same index access without the Boolean save and restore and without KEEP_GRANTED;
    /// usePtrCopyInOut goes straight to CreateArrayAccessPointer and the returned pointer is used
    /// directly.
    /// </summary>
    private INativeIdent CreateLL6VarIndexAccess(bool write, ActualVariableIndexAccessInfo actAccessInfo, InsertPos insertPos, bool usePtrCopyInOut, bool dereference) {
      int grant = this.GetLL3ArrayGrantLength(actAccessInfo);

      INativeIdent AccessPointer = CreateArrayAccessPointer(write, actAccessInfo, insertPos, usePtrCopyInOut, grant);
      IIdent idxOffset = null;
      INativeIdent idxRes = RuntimeOffsetSequence(
        actAccessInfo.Operand,
        AccessPointer,
        0,
        insertPos, usePtrCopyInOut, false, MemoryArea.Default,
        actAccessInfo.RelSliceBitOffset, out idxOffset);

      if (dereference) {
        bool isByteBool = false;
        if (actAccessInfo.Operand is ISimaticStorage) {
          isByteBool = ((ISimaticStorage)actAccessInfo.Operand).IsByteBool;
        }

        AccessPointer = base.NewLocalPtrIndirectSlotOffset(
          AccessPointer,
          idxRes,
          true,
          PlusExpandUtilities.IsTypeSafe(actAccessInfo.ParameterArea),
          isByteBool);
      } else {
        // For a root temp reference the sum goes into a new local pointer, so AccessPointer keeps
        // its original value and the new pointer is returned.
        if (PlusExpandUtilities.IsRootTempReference(actAccessInfo.Operand))
        {
          INativeIdent resId = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
          AddPStmnt(CreateADDOFF(resId, AccessPointer, idxRes), insertPos);
          return resId;
        }
        // In every other case the offset is added into AccessPointer itself, and the method
        // returns that pointer.
        AddPStmnt(CreateADDOFF(AccessPointer, AccessPointer, idxRes), insertPos);
      }

      return AccessPointer;
    }
    #endregion LL3

    #endregion INDEX access

    /// <summary>
    /// Rounds a bit count up to whole bytes: 1 to 8 bits give 1, 9 bits give (9 + 7) / 8 = 2, and 0
    /// gives 0.
    /// </summary>
    private int BitSizeToByteSize(int bitSize) {

      return (bitSize + 7) / 8;
    }

    /// <summary>
    /// Reads a bit or slice from actualAccess into formalAccess, or into a new local slot of the
    /// parameter's type when formalAccess is null, and returns that destination.
    /// </summary>
    private IIdent GenSliceReadAccess(
  bool conditional,
  IIdent formalAccess,
  ActualAccessInfo actualParameter,
  IIdent actualAccess,
  InsertPos insertPos) {
      IIdent resAccess = formalAccess;

      // destination required?
      if (resAccess == null) {
        resAccess = NewLocalSlot(actualParameter.Type);
      }

      // A simple access is rebuilt from its range, absolute offset, type class and modifier, with
      // null as the first argument, before it is used as the source.
      if (actualAccess is ISimpleAccess) {
        ISimpleAccess acc = actualAccess as ISimpleAccess;
        actualAccess = this.IdentManager.IdentFactory.CreateSimpleAccess(null,
             acc.Range, acc.AbsOffset, acc.Type.TypeClass, acc.SimAccModifier);
      }
      // On copy-in, any ident already saved for this operand's RefId is removed first, so the
      // saved entry becomes this read's destination.
      if (insertPos == InsertPos.CopyIn) {
        if (DIManager.GetSavedDIIdent(actualParameter.Operand.RefId) != null) {
          DIManager.RemoveSavedDIIdent(actualParameter.Operand.RefId);
        }
        DIManager.SaveDIIdent(actualParameter.Operand.RefId, resAccess);
      }
      // A Bool parameter reads the single bit at AccessedBitNumber; any other type reads SliceSize
      // bits from that bit with GET_SLICE.
      if (actualParameter.Type == TypeClass.Bool) {
        AddPStmnt(
          CreateBIT(
            conditional, resAccess,
            PlusExpandUtilities.GetBasicType(actualParameter.VariableType),   // IN
            actualAccess,                                   // source
            actualParameter.AccessedBitNumber), insertPos);
      } else {
        AddPStmnt(
          CreateGET_SLICE(
            conditional,
            false,
            actualParameter.Type,
            resAccess,
            PlusExpandUtilities.GetBasicType(actualParameter.VariableType),   // IN
            actualAccess,                                   // source
            actualParameter.AccessedBitNumber,
            actualParameter.SliceSize), insertPos);
      }

      return resAccess;
    }

    /// <summary>
    /// Write counterpart of GenSliceReadAccess: stores srcAccess into a bit or slice of destAccess,
    /// and on copy-out records srcAccess as the saved ident for the operand's RefId after the
    /// write.
    /// </summary>
    private void GenSliceWriteAccess(
  bool conditional,
  ActualAccessInfo accessInfo,
  IIdent srcAccess,
  IIdent destAccess,
  InsertPos insertPos) {

      // The destination is rebuilt in the same way as the source in the read path.
      if (destAccess is ISimpleAccess) {
        ISimpleAccess acc = destAccess as ISimpleAccess;
        destAccess = this.IdentManager.IdentFactory.CreateSimpleAccess(null,
             acc.Range, acc.AbsOffset, acc.Type.TypeClass, acc.SimAccModifier);
      }
      if (accessInfo.Type == TypeClass.Bool) {
        AddPStmnt(
          CreateSET_BIT(
            conditional,
            PlusExpandUtilities.GetBasicType(accessInfo.VariableType),
            destAccess,
            srcAccess,
            accessInfo.AccessedBitNumber), insertPos);
      } else {
        AddPStmnt(
          CreateSET_SLICE(
            conditional,
            false,
            PlusExpandUtilities.GetBasicType(accessInfo.VariableType),
            destAccess,
            accessInfo.Type,
            srcAccess,
            accessInfo.AccessedBitNumber,
            accessInfo.SliceSize), insertPos);
      }
      if (insertPos == InsertPos.CopyOut) {
        if (DIManager.GetSavedDIIdent(accessInfo.Operand.RefId) != null) {
          DIManager.RemoveSavedDIIdent(accessInfo.Operand.RefId);
        }
        DIManager.SaveDIIdent(accessInfo.Operand.RefId, srcAccess);
      }
    }



    /// <summary>
    /// Builds an identifier in copy-in code: the maximum length is read at offset 0 through
    /// accessPointer, as a Byte for String and a Word for any other type, converted to DInt, then
    /// ORed with a constant chosen by String or WString. The length slot is handed back through the
    /// out parameter.
    /// </summary>
    private IIdent CreateRidDynamically(out IIdent stringMaxLengthIdent, INativeIdent accessPointer, ActualAccessInfo actualParameter) {

      IIdent rid = NewLocalSlot(TypeClass.DWord);
      stringMaxLengthIdent = NewLocalSlot(TypeClass.DInt);

      uint mask = (uint)0x020A0000;
      if (actualParameter.Type == TypeClass.WString) {
        mask = 0x20B0000;
      }

      ExpandedLinkList.AddPStmntCopyIn(
      CreateConvert(
         TypeClass.DInt,
         stringMaxLengthIdent,
         actualParameter.Type == TypeClass.String ? TypeClass.Byte : TypeClass.Word,
         this.NewPtrIndirectAccess(accessPointer, actualParameter.IsTypeSafe, 0, false))
      );

      ExpandedLinkList.AddPStmntCopyIn(
      CreateOR(
        TypeClass.DWord,
        rid,
        NewNativeConstant(TypeClass.DWord, OperandWidth.DWord32, mask),
        stringMaxLengthIdent)
      );

      return rid;
    }

    /// <summary>
    /// Returns false only for a global access into a read-only block; any other ident, including
    /// null, allows the write.
    /// </summary>
    private bool IsFWriteForActualParameterAllowed(IIdent ident) {
      var gAcc = ident as IGlobalAccess;

      if (gAcc != null && gAcc.ReadOnlyBlock) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns false for a null member or a non-reference type. A reference member is persistent in
    /// any function block or organization block, and in global data only when it sits in the Input,
    /// Output or Static section.
    /// </summary>
    private bool IsPersistent(IMember member) {
      if (member == null) {
        return false;
      }

      ITypeData td = member.TypeData;
      if (td.RefTo == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.None) {
        return false;
      }
      if (m_block.Blocktype == BlockClass.FunctionBlock || m_block.Blocktype == BlockClass.OrganizationBlock) {
        return true;
      }
      if (m_block.Blocktype == BlockClass.GlobalData &&
         (member.Section == Section.Input ||
          member.Section == Section.Output ||
          member.Section == Section.Static)) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// The member comes from an interface access or, failing that, from simatic storage. The ident
    /// counts as a reference when it is a reference operand or its member's type refers to
    /// something.
    /// </summary>
    private bool IsReference(IIdent ident, out IMember member) {
      member = (ident as IInterfaceAccess)?.GetMember() ??
               (ident as ISimaticStorage)?.GetMember();

      return (ident is IReferenceOperand) ||
              (member != null && member.TypeData.RefTo != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.None);
    }


    /// <summary>
    /// True for a string type whose display name does not end in "]"; null type data gives false.
    /// </summary>
    internal static bool IsStringDyn(ITypeData data) {
      return data?.IsAnyString == true && data.DisplayName.EndsWith("]") != true;
    }


    #region MoveOperand
    /// <summary>
    /// Operand 0 is the destination and operand 1 the source. The method returns true on every path
    /// except the one that hands off to ExpandInstanceMove, whose result is returned instead.
    /// </summary>
    public bool ExpandReferenceMove(IBaseStatement plusStatement) {
      IIdent srcIdent = plusStatement.Operands[1].Operand;
      IIdent destIdent = plusStatement.Operands[0].Operand;
      INativeIdent destId = null;
      INativeIdent srcId = null;
      IMember srcMem = null;
      IMember destMem = null;

      // A variant source is handled completely by VariantToRefForMove, before any operand is
      // expanded.
      if (((IOperand)srcIdent).Type.TypeClass == TypeClass.Variant) {
        this.VariantToRefForMove(destIdent, srcIdent, InsertPos.End);
        return true;
      }
      bool etDest = IsReference(destIdent, out destMem);
      bool etSource = IsReference(srcIdent, out srcMem);

      // Unless both sides are references to FB types, each operand is expanded and written back
      // into the statement, so statements appended later carry the expanded operands. In the
      // FB-type case destId and srcId stay null.
      if (!PlusExpandUtilities.IsSourceAndDestRefToFBT(srcMem, destMem)) {
        ActualAccessInfo dummy = new ActualAccessInfo { Operand = plusStatement.Operands[0].Operand as IOperand };
        destId = this.ExpandAccess(dummy, InsertPos.End, false, false, false, true) as INativeIdent;

        dummy = new ActualAccessInfo { Operand = plusStatement.Operands[1].Operand as IOperand };
        srcId = this.ExpandAccess(dummy, InsertPos.End, false, false, false, true) as INativeIdent;

        plusStatement.Operands[1].Operand = srcId;
        plusStatement.Operands[0].Operand = destId;
      }

      // A variant destination is checked only after expansion, because VariantFromRef takes the
      // expanded identifiers.
      if (((IOperand)destIdent).Type.TypeClass == TypeClass.Variant) {
        this.VariantFromRef(destId, srcId, srcMem, InsertPos.End);
        return true;
      }
      var srcTd = srcMem?.TypeData;
      var destTd = destMem?.TypeData;

      if (IsStringDyn(srcTd))
        ThrowCompilerError("Destination not allowed");

      // isIoSpace reflects the persistence of the destination member and isPersistent that of the
      // source. isDestinationArray comes from the source type data, or, when there is no source
      // member, from whether the source is an unbounded array.
      bool isIoSpace = IsPersistent(destMem);
      bool isPersistent = IsPersistent(srcMem);
      bool isDestinationArray = srcTd?.IsArray ?? ((IOperand)srcIdent).Type.TypeClass == TypeClass.UnboundedArray;
      bool isDestReferenceDyn = destTd != null && TypeDataUtilities.ContainsDynamicDimensions(destTd);
      bool isSrcReferenceDyn = srcTd != null && TypeDataUtilities.ContainsDynamicDimensions(srcTd);

      // Persistent source: for a simple target the reference is copied when the destination is
      // persistent too, otherwise it is dereferenced.
      if (isPersistent) {
        if (!isDestinationArray) {      // Destination Ref<Simple>
          if (isIoSpace) {
            this.CopyRef(destId, srcId, InsertPos.End, plusStatement.UId);
          } else {
            // The dereference uses the member's bit size, and the statement is re-emitted with the
            // dereferenced value as source only when the destination is a reference.
            IIdent destMoveIdent = this.DerefSimplePers(srcId, srcMem.MemoryLayout.Member.BitSize, false, InsertPos.End);
            if (etDest) {
              plusStatement.Operands[1].Operand = destMoveIdent;
              ExpandedLinkList.AddPStmntEnd(plusStatement);
            }
          }
          return true;
        } else {                             // Source Ref<Array>
          // A dynamic source array keeps the statement as it is only for a non-persistent dynamic
          // destination; otherwise DynRefArrayToRefArray converts it. A reference destination then
          // also gets StoreDynRef.
          if (isSrcReferenceDyn) {
            if (!isIoSpace && isDestReferenceDyn)
              ExpandedLinkList.AddPStmntEnd(plusStatement);
            else
              DynRefArrayToRefArray(destId, srcId, srcTd, srcTd.ArrayDimensions.Length, false, InsertPos.End, plusStatement.UId);
            if (etDest)
              this.StoreDynRef(destId, srcId, InsertPos.End, plusStatement.UId);
            return true;
          } else {                         // Source Ref<Array> non dynamic
            if (isIoSpace) {
              this.CopyRef(destId, srcId, InsertPos.End, plusStatement.UId);
              return true;
            }

            // A fixed-size source is dereferenced with the expanded ident's own bit size, and
            // bounds are generated afterwards when the destination has dynamic dimensions.
            INativeIdent srcMoveIdent = this.DerefSimplePers(srcId, (int)srcId.BitSize, false, InsertPos.End);
            if (etDest) {
              plusStatement.Operands[1].Operand = srcMoveIdent;
              ExpandedLinkList.AddPStmntEnd(plusStatement);
            }
            if (isDestReferenceDyn) {
              this.GenerateAndSetDynamicArrayBounds(srcMoveIdent, srcIdent, InsertPos.End);
            }
          }
          return true;
        }
      } else {
        // Non-persistent reference source: a simple target stores into a persistent destination,
        // goes through an instance move or plain statement between two references, or is copied by
        // block or pointer move.
        if (etSource) {
          if (!isDestinationArray) {
            if (isIoSpace) {
              this.StoreDynRef(destId, srcId, InsertPos.End, plusStatement.UId);
              return true;
            }
            // Two references to FB types go to ExpandInstanceMove; any other pair of references
            // keeps the statement unchanged.
            if (etDest) {
              if (PlusExpandUtilities.IsSourceAndDestRefToFBT(srcMem, destMem)) {
                return this.ExpandInstanceMove(plusStatement, InsertPos.End);
              }
              ExpandedLinkList.AddPStmntEnd(plusStatement);
              return true;
            }
            // Struct into struct copies destTd.BitSize bits as a block move between the two
            // indirect accesses.
            if (IsStructType(srcId.Type.TypeClass) && ((IOperand)destIdent).Type.TypeClass == TypeClass.Struct) {
              IPlusStatement moveBlock = CreateMOVE_BLOCK(
                TypeClass.Char,
                NewPtrIndirectAccess(destId, true, 0, false),
                NewPtrIndirectAccess(srcId, true, 0, false),
                (int)destTd.BitSize,
                true);
              moveBlock.UId = plusStatement.UId;
              ExpandedLinkList.AddPStmntEnd(moveBlock);
              return true;
            }
            // A global destination gets a pointer-typed move; otherwise nothing is emitted on this
            // path.
            if (destIdent is IGlobalAccess) {
              IPlusStatement move = CreateMOVE(
                TypeClass.Pointer,
                NewPtrIndirectAccess(destId, true, 0, false),
                NewPtrIndirectAccess(srcId, true, 0, false));
              move.UId = plusStatement.UId;
              ExpandedLinkList.AddPStmntEnd(move);
            }
            return true;
          }
          // Dynamic source array: a persistent destination converts and stores; a destination
          // without dynamic dimensions only converts; otherwise the statement is kept and a
          // reference array destination gets StoreDynRef for struct elements or CopyBounds for
          // other elements.
          if (isSrcReferenceDyn) {
            if (isIoSpace) {
              DynRefArrayToRefArray(destId, srcId, srcTd, srcTd.ArrayDimensions.Length, false, InsertPos.End, -1);
              this.StoreDynRef(destId, srcId, InsertPos.End, plusStatement.UId);
              return true;
            }
            if (!isDestReferenceDyn) {
              this.DynRefArrayToRefArray(destId, srcId, srcTd, srcTd.ArrayDimensions.Length, false, InsertPos.End, plusStatement.UId);
              return true;
            }
            bool isStructType = IsStructType(srcTd.ElementType.OperandType);
            ExpandedLinkList.AddPStmntEnd(plusStatement);
            if (etDest && destTd.IsArray) {
              if (isStructType)
                this.StoreDynRef(destId, srcId, InsertPos.End, plusStatement.UId);
              else
                this.CopyBounds(destId, srcId, destTd.ArrayDimensions.Length, InsertPos.End);
            }
            return true;
          }
          // Fixed source array into a persistent destination: global destinations use
          // StoreToGlobal, others StoreDynRef, with an extra store and bounds first when the
          // destination has dynamic dimensions.
          if (isIoSpace) {
            if (isDestReferenceDyn) {
              if (destIdent is IGlobalAccess) {
                this.StoreToGlobal(destId, srcId, ((ISimaticStorage)srcId).GetMember(), InsertPos.End, true, -1);
              } else {
                this.StoreDynRef(destId, srcId, InsertPos.End, plusStatement.UId);
                this.GenerateAndSetDynamicArrayBounds(destId, srcIdent, InsertPos.End);
              }
            }
            if (destIdent is IGlobalAccess) {
              this.StoreToGlobal(destId, srcId, ((ISimaticStorage)srcId).GetMember(), InsertPos.End, false, plusStatement.UId);
            } else {
              this.StoreDynRef(destId, srcId, InsertPos.End, plusStatement.UId);
            }
          }

          // A reference destination keeps the statement and gets bounds generated; otherwise a
          // dynamic destination is filled by DRefDynArray.
          if (etDest) {
            ExpandedLinkList.AddPStmntEnd(plusStatement);
            this.GenerateAndSetDynamicArrayBounds(destId, srcIdent, InsertPos.End);
          } else if (isDestReferenceDyn) {
            this.DRefDynArray(destId, srcId, InsertPos.End);
          }
          return true;
        }

        // Source is not a reference: a simple target uses the element-to-persistent path, with
        // Static as the area when there is no source member, or the simple-to-reference path.
        if (!isDestinationArray) {                // Destination Ref<Simple>
          if (isIoSpace) {
            this.GenerateMc7ForElementToPers(destId, srcId, srcMem, srcMem != null ? srcMem.Remanence : ParameterArea.Static, InsertPos.End, false);
          } else {
            this.GenerateMc7ForSimpleToRef(destId, srcId, srcMem, InsertPos.End);
          }
          return true;
        }
        // A dynamic source array is stored into a persistent dynamic array or else left as the
        // original statement.
        if (isSrcReferenceDyn) {
          if (isIoSpace) {
            this.StoreDrefToDIoArray(destId, srcId, srcTd, InsertPos.End);
          } else {
            ExpandedLinkList.AddPStmntEnd(plusStatement);
          }
          return true;
        }
        // Struct element arrays use the struct-array path for persistent destinations; otherwise
        // the statement is kept and bounds are set.
        if (IsStructType(srcTd.ElementType.OperandType)) {
          if (isIoSpace) {
            this.GenerateMc7ForStrArrayToPers(destId, srcId, srcMem, InsertPos.End);
          } else {
            ExpandedLinkList.AddPStmntEnd(plusStatement);
            this.GenerateAndSetDynamicArrayBounds(destId, srcIdent, InsertPos.End);
          }
          return true;
        }
        // Remaining arrays use the element path with the array flag set, or keep the statement and
        // set bounds only for a dynamic destination.
        if (isIoSpace) {
          this.GenerateMc7ForElementToPers(destId, srcId, srcMem, srcMem != null ? srcMem.Remanence : ParameterArea.Static, InsertPos.End, true);
        } else {
          ExpandedLinkList.AddPStmntEnd(plusStatement);
          if (isDestReferenceDyn) {
            this.GenerateAndSetDynamicArrayBounds(destId, srcIdent, InsertPos.End);
          }
        }
        return true;
      }
    }
    #endregion // MoveOperand
    #endregion methods
  }
  #endregion class
}
