using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
  public sealed partial class PlusExpand : PlusExpandBase
  {
    #region 私有部分
    /// <summary>
    /// Aufruf von GenerateMc7ForRefToRef mit dem Unterschied dass das DirektKostrukt immer als Referenz angelegt wird.
    /// </summary>
    /// <param name="refAccess">Spaltung des Zugriffs im pers. Datenbaustein</param>
    /// <param name="simpleIdent">Von Zugriff</param>
    /// <param name="srcMember">Member zu beschreibendem Bezeichner</param>
    /// <param name="insertPos">Einfügeposition</param>
    private void GenerateMc7ForSimpleToRef(INativeIdent refAccess,
                                           IIdent simpleIdent,
                                           IMember srcMember,
                                           InsertPos insertPos)
    {
      // An unresolved identifier still produces a statement, which makes the reference nil rather
      // than leaving it unwritten.
      if (simpleIdent == null) // unrecognized_identifier
      {
        AddPStmnt(CreateNADDR_NIL(false, refAccess), insertPos);
        return;
      }

      if (simpleIdent is IGlobalAccess)  // Zugriff auf Globale Variable
      {
        // The granted size is 0 when the member has no memory layout member.
        AddPStmnt(
          CreateNADDR_DIRECT_GRANT(true,
                                  // Die Größe des DIR-Konstrukts im pers. DB als Referenz muss dem der GLobalen variable entsprechen.
                                  srcMember.MemoryLayout.Member?.BitSize ?? 0,
                                  refAccess,
                                  simpleIdent),
          insertPos);
      }
      else // Bezeichner zeigt auf eine Variable im lokalem Datenbaustein
      {
       
        // Local sources are addressed relative to the own instance, in the area given by the
        // member's remanence.
        StatAddrToRef(refAccess,
                    (INativeIdent)simpleIdent,
                    srcMember,
                    srcMember.Remanence,
                    insertPos);
      }
    }

    /// <summary>
    /// Erstellt die Konstrukte falls auf ein persistent-/statisches Element alleine in den pers DB kopiert werden soll. Ob der source
    /// ganz alleine oder als Teil einer Struktura weitergegeben wird ist nebensächlich,
    /// da die Konstrukte für eine Massenkopie genauso für die Kopie eines einzigen Elementes verwendet werden kann.
    /// </summary>
    /// <param name="persRefAccess">Zugriff an der Stelle, an die der Source kopiert werden soll.</param>
    /// <param name="srcIdent">Zugriff der zu beschreibenden Referenz-Variable im pers Datenbaustein.</param>
    /// <param name="srcMember">Member zu beschreibendem Bezeichner</param>
    /// <param name="parameterArea">Ablage des Referenz-Parameters im lok Datenbaustein</param>
    /// <param name="insertPos">Einfügeposition</param>
    /// <param name="isArray">identifiziert einfache Kopie in der Mitte von komplexen Strukturen</param>
    private void GenerateMc7ForElementToPers(INativeIdent persRefAccess,
                                          IIdent srcIdent,
                                          IMember srcMember,
                                          ParameterArea parameterArea,
                                          InsertPos insertPos,
                                          bool isArray)
    {
      if (srcIdent == null) //unrecognized identiifier
      {
        // An unresolved source clears the persistent reference instead of storing anything.
        NullRefAndStoreDynRef(persRefAccess, insertPos);
      }
      else if (srcIdent is IGlobalAccess globalAccess) // Zugriff auf globale Variable
      {
        StoreToGlobal(persRefAccess, srcIdent, srcMember, insertPos, false);
      }
      else
      {
        // For a local source that is not an array, nothing is emitted.
        if(isArray)
        {
          StoreDynRef(persRefAccess, (INativeIdent)srcIdent, insertPos);
          var typeData = ((ISimaticStorage)srcIdent).GetMember().TypeData;
          // Bounds are moved only when the type has dimensions sized at run time. Fixed arrays
          // carry their bounds in the type.
          if (TypeDataUtilities.ContainsDynamicDimensions(typeData))
          {
            GenerateMc7ToMoveBounds(persRefAccess, srcIdent, typeData.ArrayDimensions.Length, insertPos);
          }
        }
      }
    }
    /// <summary>
    /// Erstellt die Konstrukte falls auf ein statisches Element mit Zeichenkette welches im Array vorkommt in den pers DB kopiert werden soll.
    /// </summary>
    /// <param name="persRefAccess">Zugriff an der Stelle, an die der Source kopiert werden soll.</param>
    /// <param name="srcIdent">Zugriff der zu beschreibenden Referenz-Variable im pers Datenbaustein.</param>
    /// <param name="srcMember">Member zu beschreibendem Bezeichner</param>
    /// <param name="insertPos">Einfügeposition</param>
    private void GenerateMc7ForStrArrayToPers(INativeIdent persRefAccess,
                                          IIdent srcIdent,
                                          IMember srcMember,
                                          InsertPos insertPos)
    {
      if (srcIdent == null) //unrecognized identiifier
      {
        NullRefAndStoreDynRef(persRefAccess, insertPos);
      }
      else if (srcIdent is IGlobalAccess globalAccess) // Zugriff auf globale Variable
      {
        StoreToGlobal(persRefAccess, srcIdent, srcMember, insertPos, true);
      }
      else
      {
        // String arrays always take the path that builds the bounded reference, regardless of
        // array-ness.
        StatAddrToRefWithStoreDynRef(persRefAccess, (INativeIdent)srcIdent, srcMember, insertPos);
      }
    }

    private void NullRefAndStoreDynRef(INativeIdent persRefAccess, InsertPos insertPos)
    {
      AddPStmnt(
      CreateFill_Block(
        false,
        false,
        true,
        TypeClass.Byte,
        NewPtrIndirectAccess(persRefAccess, true, 0, false), // pers RValue des Daten-Blocks der pers Referenz
        NewNativeConstant(TypeClass.USInt, OperandWidth.Word, 0x10), // DEF_NULL in einem pers-Datenbaustein
        0), insertPos);
    }

    /// <summary>
    /// Manipuliert eine intare Referenz in einem persistenten Datenbaustein.
    /// </summary>
    /// <param name="callPointer">Zugriff für den Pointer, in dem die Adresse der DB/S-DB-Var (+der pers. Adresse) gelegt wird.</param>
    /// <param name="srcIdent">Quell von welchem die Adresse ausgelesen wird.</param>
    /// <param name="srcMember">Member zu beschreibendem Bezeichner</param>
    /// <param name="parameterArea">Ablage des Referenz-Parameters im lok Datenbaustein</param>
    /// <param name="insertPos">Position im Block</param>
    private void StatAddrToRef(INativeIdent callPointer,
                               IIdent srcIdent,
                               IMember srcMember,
                               ParameterArea parameterArea,
                               InsertPos insertPos)
    {
      // Format für Array+Strukturkonstrukten innerhalb einer Referenz
      IIdent formatConst = NewNativeConstant(TypeClass.DWord, OperandWidth.FullDoubleWord, ((IOperand)srcIdent).BitSize);

      // Offset für Struktur/Arrays+Strukturbeschreibungen innerhalb dem Konstrukt
      IIdent offsetConst = NewNativeConstant(TypeClass.UDInt, OperandWidth.FullDoubleWord, srcMember?.MemoryLayout.Member?.AbsoluteOffset ?? 0);

      // Konstrukt im Stattikbereich um Adresse und Formatbeschreibung zu legen.
      var pointerContent = CreateADDOFF_GRANT(callPointer, NewBlockPtrOwnInst(parameterArea), offsetConst, formatConst);

      AddPStmnt(pointerContent, insertPos);
    }

    private void StatAddrToRefWithStoreDynRef(INativeIdent destIdent,
                                          INativeIdent srcIdent,
                                          IMember srcMember,
                                          InsertPos insertPos)
    {
      INativeIdent ptrDescAcc = NewPtrIndirectAccess(srcIdent, true, 0, false);
      // The source address is first granted into the pointer behind the source itself, with the
      // source's own remanence as the area.
      StatAddrToRef(ptrDescAcc, srcIdent, srcMember, srcMember.Remanence, insertPos);

      IIdent srcFormatOffsetIdent = NewLocalSlot(TypeClass.Word);
      IIdent srcAddrOffsetIdent = NewLocalSlot(TypeClass.DWord);

      IIdent lenDivisorIdent = NewLocalSlot(TypeClass.Byte);

      IIdent lenIdent = NewLocalSlot(TypeClass.DWord); 

      IInterfaceAccess refBoundIdent = NewTempLocal(ParameterArea.Temp, TypeClass.Reference);
      IIdent writeBoundOffsetIdent = NewTempLocalOffset(TypeClass.ULInt, (int)refBoundIdent.AbsOffset, true);

      IIdent temp = NewLocalSlot(TypeClass.DWord);

      // The destination is cleared before the descriptor is built, so a partly written reference
      // is never left in the persistent block.
      AddPStmnt(CreateFill_Block(
      false,
        false,
        true,
        TypeClass.Byte,
        NewPtrIndirectAccess(destIdent, true, 0, false), // pers RValue des Daten-Blocks der pers Referenz
        NewNativeConstant(TypeClass.USInt, OperandWidth.Word, 0x10), // DEF_NULL in einem pers-Datenbaustein,
        0), insertPos);
      
      AddPStmnt(CreateMOVE_NADDR_6(srcFormatOffsetIdent, lenDivisorIdent, lenIdent, temp, srcAddrOffsetIdent, writeBoundOffsetIdent, srcIdent), insertPos);

      // Field layout of the 16-byte temp reference built here: byte 8 byte length, byte 9 slice
      // length, bytes 10–11 format, bytes 12–15 offset.
      var refOffsetIdent = NewTempLocalOffset(TypeClass.UDInt, (int)refBoundIdent.AbsOffset + 12, true);
      var refByteLenOffsetIdent = NewTempLocalOffset(TypeClass.Byte, (int)refBoundIdent.AbsOffset + 8, true);
      var refSliceLenOffsetIdent = NewTempLocalOffset(TypeClass.Byte, (int)refBoundIdent.AbsOffset + 9, true);
      var refHwIdOffsetIdent = NewTempLocalOffset(TypeClass.UInt, (int)refBoundIdent.AbsOffset + 10, true);

      AddPStmnt(CreateMOVE(TypeClass.Word, refHwIdOffsetIdent, srcFormatOffsetIdent), insertPos);
      // The slice length is always set to 0.
      AddPStmnt(CreateMOVE(TypeClass.Byte, refSliceLenOffsetIdent, NewNativeConstant(TypeClass.Byte, OperandWidth.Word, 0)), insertPos);

      AddPStmnt(CreateMOVE(TypeClass.Byte, refByteLenOffsetIdent, lenDivisorIdent), insertPos);
      AddPStmnt(CreateMOVE(TypeClass.DWord, refOffsetIdent, lenIdent), insertPos);

      // Only after all fields are set is the 16-byte temp reference copied to the destination.
      AddPStmnt(CreateMOVE_BLOCK(TypeClass.Byte, NewPtrIndirectAccess(destIdent, true, 0, false), writeBoundOffsetIdent, 16, true), insertPos);
    }

    /// <summary>
    /// Stellt eine Kopie zwischen verschiedenen Referenz-Bezeichnern an.
    /// </summary>
    /// <param name="persistentIdentToCopy">Pers Referenz-Bezeichner im temp Bereich der gelesen wird.</param>
    /// <param name="destIdent">Dest zu schreibender Bezeichner im pers Datenbaustein</param>
    /// <param name="insertPos">Position im Block</param>
    private void CopyRef(IIdent persistentIdentToCopy,
                              IIdent destIdent,
                              InsertPos insertPos,
                              int statementUid = -1)
    {
      // References are always copied as 16 whole bytes. A UId of -1 keeps the one the created
      // statement already has.
      IPlusStatement stmnt = CreateMOVE_BLOCK(TypeClass.Byte, destIdent, persistentIdentToCopy, 16, true);
      if (statementUid != -1)
      {
        stmnt.UId = statementUid;
      }
      AddPStmnt(stmnt, insertPos);
    }

    /// <summary>
    /// Leitet über einen Zeiger auf temp-Ebene eine Referenz im persistenten Datenbaustein um.
    /// </summary>
    /// <param name="persRefAccessPtr">Pers Referenz-Bezeichner im pers Datenbaustein der gelesen wird.</param>
    /// <param name="srcAccessPtr">Src zu schreibender Referenz-Zeiger</param>
    /// <param name="insertPos">Position im Block</param>
    private void StoreDynRef(INativeIdent persRefAccessPtr,
                                                    INativeIdent srcAccessPtr,
                                                    InsertPos insertPos,
                                                    int statementUid = -1)
    {
      IInterfaceAccess tempCopyPersVariable = NewTempLocal(ParameterArea.Temp, TypeClass.Reference);

      IIdent countNrAreaAccess = NewLocalSlot(TypeClass.Bool);
      IIdent temp = NewLocalSlot(TypeClass.DWord);

      ILabel l_end = NewLabel();

      // The condition bit is saved before the jumps and restored after the label, on both the nil
      // and the non-nil path.
      AddPStmnt(CreateST(countNrAreaAccess), insertPos);
      // The 16-byte reference is zeroed before the nil test. A nil source therefore leaves a fully
      // zeroed reference once the jump is taken.
      AddPStmnt(CreateFill_Block(
      false,
        false,
        true,
        TypeClass.Byte,
        NewPtrIndirectAccess(persRefAccessPtr, true, 0, false), // pers RValue des Daten-Blocks der pers Referenz
        NewNativeConstant(TypeClass.USInt, OperandWidth.Word, 0x0), // 0 in einem pers-Datenbaustein
        0x10), insertPos);

      // falls das Konstrukt ein Null-Ptr ist soll der pers DB auf Null gesetzt werden und die Stelle mit dem Label überspungen werden.
      AddPStmnt(CreateIS_NIL(srcAccessPtr), insertPos);
      // The jump is taken when the source is nil, which skips filling the temp reference and
      // writing it back.
      AddPStmnt(NewPlusStatement(PlusOperator.jumpCondition, OperationFlag.Cond, null, l_end), insertPos);
      // --------

      AddPStmnt(
        CreateMOVE_NADDR_6(
          NewTempLocalOffset(TypeClass.UInt, (int)tempCopyPersVariable.AbsOffset + 80, true),
          NewTempLocalOffset(TypeClass.UInt, (int)tempCopyPersVariable.AbsOffset + 64, true),
          NewTempLocalOffset(TypeClass.UInt, (int)tempCopyPersVariable.AbsOffset + 96, true),
          temp,
          temp,
          NewTempLocalOffset(TypeClass.UInt, (int)tempCopyPersVariable.AbsOffset, true),
          srcAccessPtr), insertPos);
      // This must follow MOVE_NADDR_6 so the cleared field is not overwritten by it afterwards.
      AddPStmnt(
        CreateMOVE(
          TypeClass.Byte,
          NewTempLocalOffset(TypeClass.UInt, (int)tempCopyPersVariable.AbsOffset + 72, true),
          NewNativeConstant(TypeClass.UInt, OperandWidth.TriByte, 0)), insertPos);

      // The whole 16-byte temp reference is written into the persistent block in one move. It
      // keeps the given statement UId unless -1 is passed.
      IPlusStatement stmnt = CreateMOVE_BLOCK(TypeClass.Byte, NewPtrIndirectAccess(persRefAccessPtr, true, 0, false), tempCopyPersVariable, 16, true);
      if (statementUid != -1)
      {
        stmnt.UId = statementUid;
      }
      AddPStmnt(stmnt, insertPos);

      AddPStmnt(NewPlusStatement(PlusOperator.labelJump, null, l_end), insertPos);
      
      AddPStmnt(CreateLD_BOOL(countNrAreaAccess), insertPos);
    }

    private INativeIdent DerefSimplePers(IIdent persRefAccess, int bitSizeOfRefType, bool usePtrCopyInOut, InsertPos insertPos)
    {
      INativeIdent persPointer = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
      IInterfaceAccess tempCopyPersVariable = NewTempLocal(ParameterArea.Temp, TypeClass.Reference);

      IIdent persFormatOffsetIndirectAccess = NewTempLocalOffset(TypeClass.UInt, (int)tempCopyPersVariable.AbsOffset + 80, true);
      IIdent formatIdent = NewLocalSlot(TypeClass.UDInt);

      IIdent formatNIV = NewNativeConstant(TypeClass.DWord, OperandWidth.FullDoubleWord, 0x92200000u);

      IIdent tempS7Long = NewLocalSlot(TypeClass.LInt);
      ILabel l_end = NewLabel();

      // The persistent reference is first copied into a temp so its fields can be read at fixed
      // temp offsets below.
      AddPStmnt(CreateMOVE_BLOCK(TypeClass.Byte, tempCopyPersVariable, persRefAccess, 16, true), insertPos);
      AddPStmnt(
      CreateNADDR_GRANT_DB(
        false,
        true,
        NewNativeConstant(
          TypeClass.UDInt,
          OperandWidth.FullDoubleWord,
          PlusExpandUtilities.CalcSizeInBytes(bitSizeOfRefType)),
        persPointer,
        persFormatOffsetIndirectAccess,
        NewTempLocalOffset(TypeClass.UInt, (int)tempCopyPersVariable.AbsOffset + 64, true),
        NewTempLocalOffset(TypeClass.UInt, (int)tempCopyPersVariable.AbsOffset + 96, true)),
      insertPos);
      // If the grant yields nil, the format check is skipped and nil is returned.
      AddPStmnt(CreateIS_NIL(persPointer), insertPos);
      AddPStmnt(NewPlusStatement(PlusOperator.jumpCondition, OperationFlag.Cond, null, l_end), insertPos);
      AddPStmnt(CreateConvert(TypeClass.UDInt, formatIdent, TypeClass.UInt, persFormatOffsetIndirectAccess), insertPos);
      // The format read from the reference is widened to UDInt and then ORed with the fixed
      // constant to build the expected signature.
      AddPStmnt(CreateOR(TypeClass.DWord, formatIdent, formatNIV, formatIdent), insertPos);
      AddPStmnt(CreateMOVE_SIGNATURE(false, false, tempS7Long, formatIdent), insertPos);
      // On a matching signature the pointer is kept. Otherwise it falls through and is set to nil,
      // so callers always receive either a checked pointer or nil.
      AddPStmnt(CreateJMP_COMP(Condition.Equal, TypeClass.LWord, tempS7Long, tempCopyPersVariable, l_end), insertPos);
      AddPStmnt(CreateNADDR_NIL(false, persPointer), insertPos);
      AddPStmnt(NewPlusStatement(PlusOperator.labelJump, null, l_end), insertPos);

      return persPointer;
    }

    private INativeIdent DerefDynNonBoolPers(INativeIdent persitentIdent, ITypeData persistentData, InsertPos insertPos)
    {
      IIdent numberOfElementsIdent = NewLocalSlot(TypeClass.DInt);
      IIdent baseReferenceIdent = NewLocalSlot(TypeClass.DInt);
      // The running product starts at the element bit size, not at 1. With 8-bit elements and
      // dimensions of 4 and 3 counted, it ends at 8·4·3 = 96.
      AddPStmnt(CreateMOVE(TypeClass.DWord, numberOfElementsIdent, NewNativeConstant(TypeClass.UDInt, OperandWidth.FullDoubleWord, persistentData.ElementBitSize)), insertPos);
      for (var dim = 1; dim < persistentData.ArrayDimensions.Length; dim++)
      {
        // For dimension d the lower bound is read at byte 16 + 4·d and the upper bound at 20 +
        // 4·d. For example, d = 1 reads bytes 20 and 24, and d = 2 reads bytes 24 and 28. The loop
        // starts at 1, so dimension 0 never enters the product.
        var upBoundAccess = NewPtrIndirectAccess(persitentIdent, true, 20 + (dim * 4), false);
        var loBoundAccess = NewPtrIndirectAccess(persitentIdent, true, 16 + (dim * 4), false);
        // The number of elements in one dimension can now be calculate by: up bound - low bound + 1
        AddPStmnt(CreateSUB(TypeClass.DInt, baseReferenceIdent, upBoundAccess, loBoundAccess), insertPos);
        // Elements in one dimension = up − lo + 1. For example, lo 2 and up 5 give 4. Without the
        // +1 the count would be one short for every dimension.
        AddPStmnt(CreateADD(TypeClass.DInt, baseReferenceIdent, baseReferenceIdent, NewNativeConstant(TypeClass.DInt, OperandWidth.FullDoubleWord, 1)), insertPos);
        // The number of elements is multiplied with the size of the sub-dimension
        AddPStmnt(CreateMUL(TypeClass.DInt, numberOfElementsIdent, numberOfElementsIdent, baseReferenceIdent), insertPos);
      }
      // The dereference uses the full bit size of the persistent type, not the element count
      // computed above.
      return DerefSimplePers(persitentIdent, (int)persistentData.BitSize, true, insertPos);
    }

    private void CopyBounds(IIdent dest, IIdent src, int arrayDim, InsertPos insertPosition)
    {
      // The bounds are staged in a temp DWord and then written to the destination by the bound
      // setter.
      var numberOfBytes = NewTempLocal(ParameterArea.Temp, TypeClass.DWord);
      GenerateMc7ToMoveBounds(numberOfBytes, src, arrayDim, insertPosition);
      GenerateAndSetDynamicArrayBounds((INativeIdent)dest, numberOfBytes, insertPosition);
    }

    private void GenerateMc7ToMoveBounds(IIdent dest, IIdent src, int arrayDim, InsertPos insertPosition)
    {
      var formatIdent = NewLocalSlot(TypeClass.DInt);
      // The block length handed to the bounds copy is arrayDim·2 + 1. For example, 3 dimensions
      // give 7.
      var blocklen = NewNativeConstant(TypeClass.DInt, OperandWidth.FullDoubleWord, arrayDim * 2 + 1);
      AddPStmnt(CreateMOVE(TypeClass.DWord, formatIdent, blocklen), insertPosition);
      AddPStmnt(NewPlusStatement(PlusOperator.copyBoundsFieldToDBL, OperationFlag.Eno, null, dest, formatIdent, src), insertPosition);
    }

    private void DynRefArrayToRefArray(INativeIdent destPointer,
                                                  INativeIdent srcPointer,
                                                  ITypeData srcTypeData,
                                                  int srcArrayDim,
                                                  bool usePtrCopyInOut,
                                                  InsertPos insertPos,
                                                  int originalMoveStatementUid = -1)
    {
      // Both work pointers are of the CopyInOut kind only when usePtrCopyInOut is set. The
      // passed-in pointers are never re-targeted here.
      INativeIdent currentDestPointer = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
      INativeIdent currentSrcPointer = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();

      INativeIdent countNrAreaAccess = NewLocalSlot(TypeClass.Bool);

      ILabel l_end = NewLabel();

      // The condition bit is saved here and reloaded after the label, so the caller's result bit
      // survives all the jumps emitted between.
      AddPStmnt(CreateST(countNrAreaAccess), insertPos);
      AddPStmnt(CreateNADDR_NIL(false, currentSrcPointer), insertPos);
      AddPStmnt(CreateIS_NIL(destPointer), insertPos);
      // A nil destination skips the whole sequence, and only the saved condition bit is restored.
      AddPStmnt(NewPlusStatement(PlusOperator.jumpCondition, OperationFlag.Cond, null, l_end), insertPos);
      // The granted window covers 8 bytes per dimension plus 4. For example, 2 dimensions grant 20
      // bytes, so the bounds of every dimension fit behind the destination pointer.
      AddPStmnt(CreateNADDR_DIRECT_GRANT(true, (srcArrayDim * (8)) + 4, currentDestPointer, destPointer), insertPos);
      var destFormat = NewPtrIndirectAccess(currentDestPointer, true, 0, false);
      GenerateMc7ToMoveBounds(destFormat, srcPointer, srcArrayDim, insertPos);
      // This jump is taken when the bounds copy reports failure through ENO, so no deep copy
      // follows a failed bounds move.
      AddPStmnt(NewPlusStatement(PlusOperator.jumpCondition, OperationFlag.Negated, null, l_end), insertPos);
      // Only copy first part of pd. Copy of data is done elsewhere.
      GenerateDynamicArrayBounds(srcTypeData, out var boundaryInfoStructOffset, out var boundaryInfoLength, out var numberOfDimensions);
      var areaIdent = PlusExpandUtilities.BlockTypeToMC7PlusArea(Caller.Blocktype, true);

      // The source window uses the same size formula as the destination, so both sides of the
      // later compare span equal lengths.
      AddPStmnt(CreateNADDR_DIRECT_GRANT(true, (srcArrayDim * (8)) + 4, currentSrcPointer, NewAreaAccess(areaIdent, boundaryInfoStructOffset, boundaryInfoLength)), insertPos);
      // Check if S7 identifier
      AddPStmnt(CreateLD_CMP_STRUCT(Condition.Equal, NewNativeConstant(TypeClass.UDInt, OperandWidth.FullDoubleWord, 0x02010002), destFormat, NewPtrIndirectAccess(currentSrcPointer, true, 0, false)), insertPos);
      // The deep copy is skipped unless the compare against the fixed constant succeeds.
      AddPStmnt(NewPlusStatement(PlusOperator.jumpCondition, OperationFlag.Negated, null, l_end), insertPos);
      // This is reached only when the destination is not nil and both checks passed. It keeps the
      // UId of the original move when one is given.
      var copyInterfaceDeep = CreateMOVE_NADDR(destPointer, srcPointer);
      if (originalMoveStatementUid != -1)
      {
        copyInterfaceDeep.UId = originalMoveStatementUid;
      }
      AddPStmnt(copyInterfaceDeep, insertPos);
      AddPStmnt(NewPlusStatement(PlusOperator.labelJump, null, l_end), insertPos);
      AddPStmnt(CreateLD_BOOL(countNrAreaAccess), insertPos);
    }

    private bool GenerateDynamicArrayBounds(ITypeData actualDataType, out uint boundaryInfoStructOffset, out uint boundaryInfoLength, out int numberOfDimensions)
    {
      // The byte order of the target decides how the bounds table is laid out in the immediate
      // table.
      bool isLittleEndian = IsTargetLittleEndian();
      DynamicArrayBounds bound = new DynamicArrayBounds(m_ImmediateLongTable, isLittleEndian);
      return bound.FillDynamicArrayBounds(actualDataType, out boundaryInfoStructOffset, out boundaryInfoLength, out numberOfDimensions);
    }
    #endregion
  }
}
