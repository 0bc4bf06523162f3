/*
 * Emits the copy-in and copy-out statements for parameter-passing sequences 10 through 14 of a
 * block call, appending them to ExpandedLinkList through AddPStmntCopyIn (before the call) and
 * AddPStmntCopyOut (after it). Each sequence picks a variant from three things: whether the actual
 * and formal parameter areas are type-safe, whether the actual operand needs an array-access or
 * reference expansion, and the operand's scope (global, temporary or parameter/static). Where the
 * formal's area is not type-safe, a contrapointer is also written into the formal's slot via
 * NewLocalPtrCallInstIndirectConstOffset. The sequence-12 copy-in variants store the expanded
 * access in actualParameter.AccessIdent, and ExpSequence12GlobalOut reuses it, so copy-in must be
 * expanded before copy-out.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.DomainServices.DOLInternalInterface.Errornumber;
using Siemens.Welrator.Lang.Block.Compiler.DOL;
using Siemens.Welrator.Lang.Block.Compiler.Internal.DOL;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.External.InstructionCodeGeneration;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.External.Project;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Internal.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.DebugInfo;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Diagnostics.Messages;
using Siemens.Welrator.PlcLanguages.PLInterface;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
  /// <summary>Generating class for Plus code sequences</summary>
  public sealed partial class PlusExpand : PlusExpandBase
  {
    // Rule 10 for copyin actual typesafe formal typesafe - new sequence else with corrected Offset-Contrapointer-Serie
    // Rule 10 for copyin actual not typesafe and formal typesafe - only in const fb/fc
    private void ExpandCodeSequence10GlobTempForTypeSafeParameterArea(ActualAccessInfo actualParameter, FormalAccessInfo formalParameter, IIdent actualOperand, int formalSizeInBytes)
    {
      // An actual that needs array or reference expansion is first resolved into a native pointer
      // and moved into the formal slot. Any other actual gets its address written directly into
      // the slot, with a grant of formalSizeInBytes.
      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // local_pointer = addr(formal_pos)                                 ; formal_pos = 0
        // local_pointer = dreference(actual_expanded))                     ; actual_expanded = expand();
        // ReSharper disable once InconsistentNaming
        var formal_pos = NewCallPointer(formalParameter.NativeLocation);
        // ReSharper disable once InconsistentNaming
        var local_pointer = ExpandAccess(actualParameter, InsertPos.CopyIn, PlusExpandUtilities.NeedsVarIndexCopyOutTCS(formalParameter.Section, actualParameter.Type), true, false, false, PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter)) as INativeIdent;
        // The expanded pointer must reach formal_pos before the contrapointer below is built,
        // because that MOVE_MREF reads formal_pos.
        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formal_pos, local_pointer));

        // @Contrapointer:@Void&Offset, IsByteBool = pointer_to_location(formal_pos)
        if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
        {
          // The contrapointer in the formal's non-type-safe area is filled from the pointer just
          // stored in the formal slot.
          ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                                                            formal_pos));
        }
      }
      else
      {
        // @Contrapointer:@Void&Offset, IsByteBool = pointer_to_location(formal_pos)
        if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
        {
          IIdent temppointer = null;
          // Interface accesses are turned into a temp parent offset at AbsOffset + RelOffset. For
          // example, AbsOffset 16 and RelOffset 4 give offset 20. Every other operand is used
          // unchanged.
          if (actualOperand is IInterfaceAccess)
          {
            IInterfaceAccess acess = actualOperand as IInterfaceAccess;
            temppointer = NewTempParentOffset(actualParameter.Type, acess.AbsOffset + acess.RelOffset);
          }
          else
          {
            temppointer = actualOperand;
          }

          // DB blocks and global accesses are first addressed into a fresh local pointer, which is
          // then moved into the contrapointer. Other operands are referenced into the
          // contrapointer directly with MREF.
          if (temppointer is IDBBlock || temppointer is IGlobalAccess)
          {
            var tempPointer = NewLocalPointer();
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT(tempPointer, temppointer));
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), tempPointer));
          }
          else
          {
            ExpandedLinkList.AddPStmntCopyIn(CreateMREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), temppointer));
          }
        }

        // Whether the granted address may be written to depends on the actual operand, so a
        // read-only actual gets a read-only grant.
        var doWrite = IsFWriteForActualParameterAllowed(actualOperand);

        // formal = addr(actual_offset)
        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(doWrite, formalSizeInBytes, NewCallPointer(formalParameter.NativeLocation),
                                                                   actualOperand)); //global
      }
    }



    /// <summary>
    /// is suppression of optimized local copy needed?
    /// </summary>
    /// <param name="callInfo">call infos</param>
    /// <returns>true if suppression is needed else false</returns>
    private bool IsSuppressionOfOptimizedLocalCopyNeeded(ICallInfo callInfo)
    {
      // Returns true if any expanded library parameter carries a payload bool equal to a new
      // PayLoadBool named SuppressLocalCopy with value true. A null parameter list, or one where
      // no entry matches, yields false.
      var retVal = false;
      //nur wenn flag suppressLocalCopy gesetzt ist, muss er sich einen temp aufmachen und kann die local-copy optimization ausschalten
      var libPara = callInfo.LibraryParameterExpanded;
      if (libPara != null)
      {
        foreach (var libPa in libPara)
        {
          // Each element must implement ILibraryParameterInfoInternal, or the cast throws
          // InvalidCastException.
          var libPaInternal = (ILibraryParameterInfoInternal) libPa;
          // Parameters with no payload bools are skipped. The loop does not stop at the first
          // match, but the result is the same.
          if (libPaInternal.PayLoadBools.Count > 0)
          {
            if (libPaInternal.PayLoadBools.Contains(new PayLoadBool("SuppressLocalCopy", true)))
            {
              retVal = true;
            }
          }
        }
      }
      return retVal;
    }



    /// <summary>
    /// only stimulate correct values
    /// </summary>
    /// <param name="formalParameter">formal parameter</param>
    /// <param name="actualParameter">actual parameter</param>
    private void ExpSequence10Null(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
    {
      // @Contrapointer:@Void&Offset, IsByteBool = pointer_to_location(formal_pos)
      if(!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
      {
        // With no actual given, a non-type-safe formal still gets a valid pointer. A local pointer
        // is aimed at the formal's own contrapointer location, with a write grant covering
        // formalParameter.SizeInBytes.
        var temp = NewLocalPointer(); //absolut adressierbar

        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR48_GRANT(true, formalParameter.SizeInBytes, temp,
                                                                  NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool))); //absolute adressierung (bit setzen)

        //formal = addr(47.7)
        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(NewCallPointer(formalParameter.NativeLocation), temp));

        formalParameter.FormalDebugIdent = temp;
      }
      else
      {
        // A type-safe formal without an actual simply receives a nil address in its slot.
        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(false, NewCallPointer(formalParameter.NativeLocation)));
      }
    }



    /// <summary>
    /// Handles actuals from parameter or static areas. When both areas have the same type safety,
    /// or a library parameter asks to suppress the local copy, it delegates to the
    /// direct-addressing path. Otherwise it copies the actual through a temporary buffer.
    /// </summary>
    private void ExpSequence10ParaStat( FormalAccessInfo formalParameter, ActualAccessInfo actualParameter
      , ICallExpandImplicitConvertHelper impliciter, ICallInfo callInfo)
    {
      // GetFormalSize gives the byte count used both for the temporary buffer and for every grant
      // in the buffered path.
      var formalSizeInBytes = PlusExpandUtilities.GetFormalSize(formalParameter, actualParameter);

      // Equal type safety on both sides needs no buffer. Past this point, exactly one of the two
      // areas is type-safe.
      if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) == 
          PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
      {
        ExpandCodeSequence10ParaStatForTypeSafeParameterArea(actualParameter, formalParameter);
        return;
      }

      // The SuppressLocalCopy payload forces the unbuffered path even when the type safety of the
      // areas differs.
      if (IsSuppressionOfOptimizedLocalCopyNeeded(callInfo))
      {
        ExpandCodeSequence10ParaStatForTypeSafeParameterArea(actualParameter, formalParameter);
        return;
      }

      // local pointer for far away access
      var local_pointer_far_away_access = formalParameter.DoCopyOut 
        ? NewLocalPointerCopyInOut(false) 
        : NewLocalPointer();
      // The temporary buffer is sized in bits, e.g. a 6-byte formal gives 6 * 8 = 48 bits. A
      // formal that also copies out gets its pointer from NewLocalPointerCopyInOut(false) instead
      // of NewLocalPointer().
      var temp_far_away_memory = NewTempLocal(formalParameter.ParameterArea, actualParameter.SwType, formalSizeInBytes * 8);

      // LPX=ADDR(N#Tmp)
      // LPX points to N#Tmp
      ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, formalSizeInBytes, local_pointer_far_away_access, temp_far_away_memory));


      // store the actual position [where the we want to copy from] in the contrapointer into the 16 bit "type safe" area;
      IIdent posFar = null;

      // handle all array accesses 
      // REF_TO Variables which are passed to a Std-Block through via ARRAY [*,*] OF INT
      if ( PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // posFar is the source position of the actual. Array or reference actuals are expanded,
        // with the copy-out flag passed twice. Other actuals use an own-instance block pointer at
        // the actual's offset.
        posFar = ExpandAccess(
          actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, false) as INativeIdent;
      }
      else
      {
        posFar = NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool);
      }

      // copy in setting the "far away pointer"
      var posNear = NewLocalPtrIndirectConstOffset(
        local_pointer_far_away_access, 0, true,
        PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea), formalParameter.IsByteBool);
      // Data moves from posFar into the buffer reached through posNear, an indirection via the
      // local pointer at offset 0 that is marked with the formal's type safety.
      TransferBlockStringStructCopyIn(
        actualParameter, formalParameter, /* new TempOffset */ posFar,
        /* new pointer */ posNear, // store position on parent
        local_pointer_far_away_access, formalSizeInBytes, temp_far_away_memory);


      // A non-type-safe formal gets its contrapointer set to the buffer's absolute offset, so the
      // callee finds the copied data.
      if (!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
      {
        var temp_far_away_memory_offset = NewTempParentOffset(temp_far_away_memory.Type.TypeClass, temp_far_away_memory.AbsOffset);
        ExpandedLinkList.AddPStmntCopyIn(CreateMREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), temp_far_away_memory_offset));
      }
      // Copy-out statements that move the buffer back to the actual are emitted with the same
      // positions and size as the copy-in.
      TransferBlockStringStructCopyOut(actualParameter, formalParameter, posFar, posNear, formalSizeInBytes);
      if (formalParameter.DoCopyOut && !PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea) &&
          PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
      {
        // After the call, for an in-out formal with a non-type-safe area fed from a type-safe
        // actual, the formal's contrapointer is overwritten with a reference built from
        // NewTempGlobal(0, ParameterArea.TempUninit, 0).
        ExpandedLinkList.AddPStmntCopyOut(CreateMREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),
                                                      NewTempGlobal(0, ParameterArea.TempUninit, 0)));
      }
    }



    private void ExpandCodeSequence10ParaStatForTypeSafeParameterArea(ActualAccessInfo actualParameter, FormalAccessInfo formalParameter)
    {
      // The formal slot receives the actual's address directly, without a buffer.
      var formal_pos = NewCallPointer(formalParameter.NativeLocation);
      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // local_pointer = addr(formal_pos);
        // local_pointer = dreference(actual_expanded));
        var local_pointer = ExpandAccess(actualParameter, InsertPos.CopyIn, PlusExpandUtilities.NeedsVarIndexCopyOutTCS(formalParameter.Section, actualParameter.Type), true, false, false,
          PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter)) as INativeIdent;
        // An expanded array or reference access is moved into the formal slot as it is.
        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formal_pos, local_pointer));
      }
      else
      {
        // A plain actual is addressed as the own-instance block pointer of its area plus the
        // actual's offset.
        ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(formal_pos, NewBlockPtrOwnInst(actualParameter.ParameterArea), actualParameter.GetOffset()));
        if (PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter))
        {
          // For variable-length array dimensions that are not passed through, the grant length is
          // narrowed to the actual's byte size, so the callee sees only the actual's extent.
          ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT_LEN(true, actualParameter.SizeInBytesActual, formal_pos));
        }
      }

      // @Contrapointer:@Void&Offset, IsByteBool = pointer_to_location(formal_pos)
      if(!PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
      {
        // The contrapointer is built from a fresh call pointer to the same native location after
        // the slot has been filled above.
        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_MREF(NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), NewCallPointer(formalParameter.NativeLocation)));
      }
    }



    private void ExpSequence11(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
    {
      // Only non-type-safe actuals are supported. A type-safe actual throws PlusExpandException.
      if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea))
      {
        // formalpos = addr(parameterdatensatz.actualoffset)               ; actual_offset = parameterdatensatz.actualoffset;
        var grantLen = PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea)
          ? actualParameter.SizeInBytesTs
          : actualParameter.SizeInBytesCl;
        // The grant uses the actual's type-safe size when the formal is type-safe, and its classic
        // size otherwise. It is written directly into the formal slot with write permission.
        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(
          true, grantLen, NewCallPointer(formalParameter.NativeLocation), actualParameter.Operand));
      }
      else
      {
        throw new PlusExpandException("No Sequence for actual typesafe any.");
      }
    }



    private void ExpSequence12(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      // Copy-in and copy-out are chosen independently, so an in-out formal gets both, copy-in
      // first. The ordering matters because GlobalOut reuses the AccessIdent stored by copy-in.
      if (formalParameter.DoCopyIn)
      {
        if (actualParameter.Operand.Scope == OperandScope.Global)
        {
          ExpSequence12GlobalIn(formalParameter, actualParameter, impliciter);
        }
        else if (actualParameter.Operand is IInterfaceAccess && ((IInterfaceAccess) actualParameter.Operand).Section == Section.Temp ||
                 actualParameter.Operand.Scope == OperandScope.Temporary)
        {
          ExpSequence12TempIn(formalParameter, actualParameter, impliciter);
        }
        else
        {
          ExpSequence12ParaStatIn(formalParameter, actualParameter, impliciter);
        }
        
        
      }
      if (formalParameter.DoCopyOut)
      {
        if (actualParameter.Operand.Scope == OperandScope.Global)
        {
          ExpSequence12GlobalOut(formalParameter, actualParameter, impliciter);
        }
        else if (actualParameter.Operand is IInterfaceAccess && ((IInterfaceAccess) actualParameter.Operand).Section == Section.Temp ||
                 actualParameter.Operand.Scope == OperandScope.Temporary)
        {
          ExpSequence12TempOut(formalParameter, actualParameter, impliciter);
        }
        else
        {
          ExpSequence12ParaStatOut(formalParameter, actualParameter, impliciter);
        }
      }
    }



    private void ExpSequence12GlobalIn(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent actualOperand = actualParameter.Operand;
      var sizeInBytesActual = -1;
      if (actualParameter.ActualMatrixType == ActualParameterType.SimpleOperand)
      {
        // A simple operand is expected to be an IDBBlock. It is replaced by a temp global ident
        // built from the DB number, the area and the actual's offset.
        var actualDbOperand = actualParameter.Operand as IDBBlock;
        actualOperand = NewTempGlobal(actualDbOperand.Number, actualParameter.ParameterArea, actualParameter.GetOffset());
      }
      sizeInBytesActual = actualParameter.SizeInBytesActual;

      IIdent realPos = null;

      // Address correction is needed when the actual and formal differ in type safety, the actual
      // is an array, and this language level does not copy that array's member type with a
      // move-block.
      bool needAddressCorrectionfVarIndexCopyIn = false;
      if (actualParameter.IsTypeSafe != formalParameter.IsTypeSafe && actualParameter.Type == TypeClass.Array 
          && !PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, this.LanguageLevel))
      {
        needAddressCorrectionfVarIndexCopyIn = true;
      }

      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // real_pointer = dreference(actual_expanded)
        realPos = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, needAddressCorrectionfVarIndexCopyIn);
        // The expanded access is stored so that copy-out for a global actual can reuse it instead
        // of expanding again.
        actualParameter.AccessIdent = realPos;
      }
      else
      {
        var sizeInBits = 0;
        if (needAddressCorrectionfVarIndexCopyIn)
        {
          // With correction, the grant covers the whole actual, e.g. 10 bytes give 80 bits.
          // Otherwise it is the area grant length counted from the offset.
          sizeInBits = sizeInBytesActual * 8;
        }
        else
        {
          sizeInBits = actualParameter.AreaGrantLenFromOffset;
        }
        // real_pointer = addr(actual_offset), with indirection at array and without indirection array of bool with trunc
        ExpandedLinkList.AddPStmntCopyIn(CreateDB_Temp_NADDR_DIRECT_GRANT(false, sizeInBits, true, ParamManager.GetActualInfos(actualOperand, true), out realPos, false, !needAddressCorrectionfVarIndexCopyIn));// addr(actual_offset)

      }

      // The boolean argument is false here and in the parameter/static variants, and true only in
      // the temp variants.
      TransferBlockStringStructIn(actualParameter, formalParameter, realPos, sizeInBytesActual, false, impliciter);
    }



    private void ExpSequence12TempIn(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      // The initial -1 is always replaced by SizeInBytesActual before use.
      IIdent realPos = null;
      var sizeInBytesActual = -1;

      bool needAddressCorrectionfVarIndexCopyIn = false;
      if (actualParameter.IsTypeSafe != formalParameter.IsTypeSafe && actualParameter.Type == TypeClass.Array
          && !PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, this.LanguageLevel))
      {
        needAddressCorrectionfVarIndexCopyIn = true;
      }

      sizeInBytesActual = actualParameter.SizeInBytesActual;
      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // real_pointer = dreference(actual_expanded)
        realPos = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, needAddressCorrectionfVarIndexCopyIn);
        actualParameter.AccessIdent = realPos;
      }
      else if (needAddressCorrectionfVarIndexCopyIn)
      {
        //real_pointer = addr(actual_offset+additionalOffset)
        var locPtr = NewLocalPointer();
        // With correction, a local pointer receives the temp operand's address, granted over
        // SizeInBytesActual without write permission. The data is then read through it at offset
        // 0.
        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(false, actualParameter.SizeInBytesActual, 
          locPtr, actualParameter.Operand)); //offset-creation with bounds-checking while compiletime
        realPos = NewLocalPtrIndirectConstOffset(locPtr, 0, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool);
      }
      else
      {
        // Without correction, the temp operand is accessed directly.
        realPos = actualParameter.Operand;
      }

      TransferBlockStringStructIn(actualParameter, formalParameter, realPos, sizeInBytesActual, true, impliciter);
    }



    private void ExpSequence12ParaStatIn(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent realPos = null;
      var sizeInBytesActual = -1;

      bool needAddressCorrectionfVarIndexCopyIn = false;
      if (actualParameter.IsTypeSafe != formalParameter.IsTypeSafe && actualParameter.Type == TypeClass.Array
          && !PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, this.LanguageLevel))
      {
        needAddressCorrectionfVarIndexCopyIn = true;
      }

      sizeInBytesActual = actualParameter.SizeInBytesActual;
      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // real_pointer = dreference(actual_expanded)
        realPos = ExpandAccess(actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut, false, true, needAddressCorrectionfVarIndexCopyIn);
        actualParameter.AccessIdent = realPos;
      }
      else if (needAddressCorrectionfVarIndexCopyIn)
      {
        //real_pointer = addr(actual_offset+additionalOffset)                                 
        var locPtr = NewLocalPointer();
        // The local pointer covers the block from its start, with a grant of the actual's bits
        // plus its offset. For example, 4 bytes at offset 16 pass CalcSizeInBytes(48). realPos
        // then adds the offset back.
        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR_GRANT(false, PlusExpandUtilities.CalcSizeInBytes(actualParameter.SizeInBytesActual * 8 + actualParameter.GetOffset()),
          locPtr, NewBlockPtrOwnInst(actualParameter.ParameterArea)));
        realPos = NewLocalPtrIndirectConstOffset(locPtr, actualParameter.GetOffset(), true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool);
      }
      else
      {
        // Without correction, the actual is reached through the own-instance pointer of its area
        // at the actual's offset.
        realPos = NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool);
      }

      TransferBlockStringStructIn(actualParameter, formalParameter, realPos, sizeInBytesActual, false, impliciter);
    }



    private void ExpSequence12GlobalOut(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent actualOperand = actualParameter.Operand;
      var sizeInBytesActual = -1;
      if (actualParameter.ActualMatrixType == ActualParameterType.SimpleOperand)
      {
        var actualDbOperand = actualParameter.Operand as IDBBlock;
        // As in the copy-in variant, a simple operand is expected to be an IDBBlock and is
        // replaced by a temp global ident.
        actualOperand = NewTempGlobal(actualDbOperand.Number, actualParameter.ParameterArea, actualParameter.GetOffset());
      }
      sizeInBytesActual = actualParameter.SizeInBytesActual;

      IIdent realPos = null;
      bool needAddressCorrectionfVarIndexCopyIn = false;
      if (actualParameter.IsTypeSafe != formalParameter.IsTypeSafe && actualParameter.Type == TypeClass.Array
          && !PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, LanguageLevel))
      {
        needAddressCorrectionfVarIndexCopyIn = true;
      }
      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // This reuses the access expanded during copy-in. ExpandAccess runs at CopyOut only when
        // copy-in did not store one.
        if (actualParameter.AccessIdent != null)
        {
          realPos = actualParameter.AccessIdent;
        }
        else
        {
          realPos = ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, needAddressCorrectionfVarIndexCopyIn);
        }

      }
      else
      {
        var sizeInBits = 0;
        if (needAddressCorrectionfVarIndexCopyIn)
        {
          sizeInBits = sizeInBytesActual * 8;
        }
        else
        {
          sizeInBits = actualParameter.AreaGrantLenFromOffset;
        }

        // Copy-out writes to the actual, so the write grant follows
        // IsFWriteForActualParameterAllowed.
        var bwrite = IsFWriteForActualParameterAllowed(actualOperand);
        ExpandedLinkList.AddPStmntCopyOut(CreateDB_Temp_NADDR_DIRECT_GRANT(bwrite, sizeInBits, true, ParamManager.GetActualInfos(actualOperand, true), out realPos, false, !needAddressCorrectionfVarIndexCopyIn));
      }


      TransferBlockStringStructOut(actualParameter, formalParameter, realPos, sizeInBytesActual, false, impliciter);
    }



    private void ExpSequence12TempOut(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent realPos = null;
      var sizeInBytesActual = -1;

      bool needAddressCorrectionfVarIndexCopyIn = false;
      if (actualParameter.IsTypeSafe != formalParameter.IsTypeSafe && actualParameter.Type == TypeClass.Array
          && !PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, this.LanguageLevel))
      {
        needAddressCorrectionfVarIndexCopyIn = true;
      }

      sizeInBytesActual = actualParameter.SizeInBytesActual;
      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // Unlike GlobalOut, this does not consult AccessIdent and always expands a fresh access at
        // CopyOut.
        realPos = ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, needAddressCorrectionfVarIndexCopyIn);
      }
      else if (needAddressCorrectionfVarIndexCopyIn)
      {
        //real_pointer = addr(actual_offset+additionalOffset)
        var locPtr = NewLocalPointer();
        // Same as the temp copy-in, except that this address is emitted after the call and granted
        // with write permission.
        ExpandedLinkList.AddPStmntCopyOut(CreateNADDR_DIRECT_GRANT(
          true, actualParameter.SizeInBytesActual, locPtr, actualParameter.Operand)); //offset-creation with bounds-checking while compiletime
        realPos = NewLocalPtrIndirectConstOffset(locPtr, 0, true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool);
      }
      else
      {
        realPos = actualParameter.Operand;
      }

      TransferBlockStringStructOut(actualParameter, formalParameter, realPos, sizeInBytesActual, true, impliciter);
    }



    private void ExpSequence12ParaStatOut(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent realPos = null;
      var sizeInBytesActual = -1;

      bool needAddressCorrectionfVarIndexCopyIn = false;
      if (actualParameter.IsTypeSafe != formalParameter.IsTypeSafe && actualParameter.Type == TypeClass.Array
          && !PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, this.LanguageLevel))
      {
        needAddressCorrectionfVarIndexCopyIn = true;
      }

      sizeInBytesActual = actualParameter.SizeInBytesActual;
      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // Like the temp variant, this always expands a fresh access rather than reusing
        // AccessIdent.
        realPos = ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, needAddressCorrectionfVarIndexCopyIn);
      }
      else if (needAddressCorrectionfVarIndexCopyIn)
      {
        var locPtr = NewLocalPointer();
        // Same grant as ParaStatIn, CalcSizeInBytes of the actual's bits plus its offset, but with
        // write permission and emitted as copy-out.
        ExpandedLinkList.AddPStmntCopyOut(CreateMOVE_NADDR_GRANT(
          true, PlusExpandUtilities.CalcSizeInBytes(actualParameter.SizeInBytesActual * 8 + actualParameter.GetOffset()),
          locPtr, NewBlockPtrOwnInst(actualParameter.ParameterArea)));
        realPos = NewLocalPtrIndirectConstOffset(locPtr, actualParameter.GetOffset(), true, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.IsByteBool);
      }
      else
      {
        realPos = NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool);
      }

      this.TransferBlockStringStructOut(actualParameter, formalParameter, realPos, sizeInBytesActual, false, impliciter);
    }



    private void ExpSequence13(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
    {
      // A DB block actual is addressed into a local pointer, whose DB number is moved into the
      // formal's block-identifier slot.
      if (actualParameter.Operand is IDBBlock)
      {
        // local_pointer = addr(actual_db)                                  ; actual_db = DB-Block
        var local_pointer = NewLocalPointer();
        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT(local_pointer, actualParameter.Operand));

        // formal_db = local_pointer
        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_DBNO(NewCallSlot(Location.BlockIdentifierDb, formalParameter.NativeLocation), local_pointer));
      }
      else
      {
        IIdent actual = null;
        if (actualParameter.Operand is IConstant)
        {
          // A constant actual is used as the DB identifier value as it is.
          actual = actualParameter.Operand;
        }
        else
        {
          // Any other actual must be an ITypeOperand. Its number becomes a DWord constant, e.g.
          // number 5 gives DWord 5.
          var actualNumber = ((ITypeOperand)actualParameter.Operand).Number;
          actual = NewNativeConstant(TypeClass.DWord, OperandWidth.Dword, (uint)actualNumber);
        }

        // formal_db = actual_db
        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.DWord, NewCallSlot(Location.BlockIdentifierDb, formalParameter.NativeLocation), actual));
      }
    }



    private void ExpSequence14(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
    {
      // Global operands and temp operands (an interface access in the Temp section, or temporary
      // scope) go to ExpSequence14GlobalBlockTemp. All others go to ExpSequence14ParaStat.
      if (actualParameter.Operand.Scope == OperandScope.Global || actualParameter.Operand is IInterfaceAccess && ((IInterfaceAccess) actualParameter.Operand).Section == Section.Temp ||
          actualParameter.Operand.Scope == OperandScope.Temporary)
      {
        ExpSequence14GlobalBlockTemp(formalParameter, actualParameter);
      }
      else
      {
        ExpSequence14ParaStat(formalParameter, actualParameter);
      }
    }
  }
}
