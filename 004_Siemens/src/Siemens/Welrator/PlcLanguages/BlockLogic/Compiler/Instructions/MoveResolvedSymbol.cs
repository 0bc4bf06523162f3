/*
 * Builds the instruction sequence that moves data between an operand of known type and a symbol
 * whose address is resolved at runtime and reached through a pointer granted with NADDR_GRANT_DB.
 * GenerateMoveInstructions is the entry point for subclasses. It saves a Bool native keyed on the
 * resolved symbol, adds error handling, optionally makes a temporary copy, grants the pointer and
 * adds the error-check statements. It then emits the move twice around a JMP and an auxiliary
 * label. The move operator is chosen from the known type's type class. Subclasses set the move
 * direction through GetMoveReferences and choose the Bool-array operator through
 * GenerateMoveForArrayOfBoolType.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.ExceptionLogging;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Manager;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Manager;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.ErrorDescription;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using static Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Base class for instructions that move data through a resolved symbol; the derived class fixes
  /// the direction by the order of the references it returns.
  /// </summary>
  internal abstract class MoveResolvedSymbol : BaseInstruction
  {
    /// <summary>
    /// Ident factory of the parent compile unit's ident manager; it creates the native indirect
    /// that dereferences the granted pointer.
    /// </summary>
    private readonly IIdentFactoryInternal m_IdentFactory;
    /// <summary>
    /// Emits the error branch and the pointer checks that surround the move; it shares the temp
    /// ident provider and the statement generators with this instruction.
    /// </summary>
    private readonly IResolvedSymbolErrorCheck m_ResolvedSymbolErrorCheck;
    private const ulong c_BoolRid = 33554433; // for type Bool

    /// <summary>
    /// Returns the two references of a move in the order the move statements expect: index 0 is the
    /// memory written, index 1 is the data moved.
    /// </summary>
    protected abstract IList<IReference> GetMoveReferences(IReference resolvedSymbolPointer,
                                       IReference knownTypeReference);

    protected MoveResolvedSymbol(BaseInstructionDependency dependency) : base(dependency)
    {
      m_IdentFactory = ((IIECPLObject)CompileUnit.Parent).IdentManager.IdentFactory as IIdentFactoryInternal;
      m_ResolvedSymbolErrorCheck = new ResolvedSymbolErrorCheck(CompilerTempIdentProvider, PlusStatementsGenerator, CommonInstructionGenerator);
    }

    /// <summary>
    /// Emits the whole move in a fixed order: store the Bool native, add error handling, optionally
    /// copy to a temporary, grant the pointer, add the error checks, then two move variants
    /// separated by JMP and ended by the label, and finally reload the Bool native.
    /// </summary>
    protected void GenerateMoveInstructions(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
                                  IReference resolvedSymbolReference,
                                  IReference resultReference,
                                  IReference knownTypeReference)
    {
      // The current setting is saved here and written back as the last step, so that code
      // generated after this instruction keeps the caller's setting.
      var isVirtualNativesOn = CompilerTempIdentProvider.UseVirtualNatives;
      CompilerTempIdentProvider.UseVirtualNatives = false; // real native will be generated

      // Reads the block number, area, offset, sizes and the optimized flag for the resolved
      // symbol; the later steps use these values.
      var resolvedSymbolData = new ResolvedSymbolData(m_IdentFactory, CompilerTempIdentProvider, resolvedSymbolReference);

      var operand = (IOperand)knownTypeReference.Operand;
      // Bool native keyed on the resolved symbol's UId; it is stored first and loaded again with
      // LD_BOOL as the very last step.
      var isEnoKnownType = CompilerTempIdentProvider.GetNativeRef(resolvedSymbolReference.UId, TypeClass.Bool);

      GenerateST(instructionCompilerStatementList, isEnoKnownType);

      // The error instructions are added before any pointer is granted, with ErrorCode.Default and
      // the flag set to false.
      m_ResolvedSymbolErrorCheck.GenerateInstructionsOnError(instructionCompilerStatementList, resultReference, ErrorCode.Default, false);

      IInstructionCompilerStatement instructionCompilerStatement;
      // When a temporary copy is needed, the source bytes are copied into TemporaryCopyReference
      // before the pointer is granted.
      if (resolvedSymbolData.IsTemporaryCopyNeeded)
      {
          instructionCompilerStatement = GenerateMoveMem(resolvedSymbolReference, resolvedSymbolData.BitSize, resolvedSymbolData.TemporaryCopyReference);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
      }

      // Temporary native pointer in VariableInInterfaceDB scope; it receives the granted address
      // and is then used for both the error checks and the moves.
      var addrPointerForResolvedSymbol = GetTempNativePointerRef(knownTypeReference.UId, OperandScope.VariableInInterfaceDB);

      instructionCompilerStatement = GenerateNaddrGrantDB(operand, resolvedSymbolData, addrPointerForResolvedSymbol);
      instructionCompilerStatementList.Add(instructionCompilerStatement);

      // The label has UId 0 and is placed after the second move variant; the error-check
      // statements receive it so they can branch to the end.
      var labelUidTempLabel = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel()); // auxiliary label
        
      var tempNativePointerOfErrorCheck = addrPointerForResolvedSymbol;
      var generatedStatementsForErrorCheck = m_ResolvedSymbolErrorCheck.GenerateStatementsForErrorCheck(tempNativePointerOfErrorCheck, 
                                                                                                        resultReference, 
                                                                                                        knownTypeReference, 
                                                                                                        labelUidTempLabel, 
                                                                                                        resolvedSymbolData);
      Collections.AddRange(instructionCompilerStatementList, generatedStatementsForErrorCheck);

      // Loads the optimized flag of the resolved symbol before the two move variants; the first
      // variant treats the target as optimized and the second as not optimized.
      GenerateLD_BOOL(instructionCompilerStatementList, resolvedSymbolData.Optimized);
      instructionCompilerStatement = MoveFromResolvedSymbolToDestination(addrPointerForResolvedSymbol, operand, knownTypeReference, resolvedSymbolData.UId, true);
      instructionCompilerStatementList.Add(instructionCompilerStatement);

      // The JMP separates the optimized move from the non-optimized move that follows it.
      instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(JMP);
      instructionCompilerStatementList.Add(instructionCompilerStatement);

      instructionCompilerStatement = MoveFromResolvedSymbolToDestination(addrPointerForResolvedSymbol, operand, knownTypeReference, resolvedSymbolData.UId, false);
      instructionCompilerStatementList.Add(instructionCompilerStatement);

      GenerateLabel(instructionCompilerStatementList, labelUidTempLabel);

      // Loads the Bool native stored at the start, so the instruction ends with that value rather
      // than with the optimized flag.
      GenerateLD_BOOL(instructionCompilerStatementList, isEnoKnownType);

      CompilerTempIdentProvider.UseVirtualNatives = isVirtualNativesOn;
    }

    /// <summary>
    /// Dereferences the granted pointer and selects the move statement from the known type's type
    /// class: arrays, struct-like types (system data types, Variant, DateAndTime, Struct), or all
    /// other types handled as simple types.
    /// </summary>
    private IInstructionCompilerStatement MoveFromResolvedSymbolToDestination(IReference naddrPointer,
                                                                              IOperand knownTypeOperand,
                                                                              IReference knownTypeReference,                                                                                
                                                                              int resolvedSymbolReferenceUid,
                                                                              bool isResolvedSymbolPointingToOptimized)
    {
      // The optimized flag is passed as the type-safe argument of the native indirect, so each of
      // the two variants gets its own pointer ident.
      var resolvedSymbolPointer = GetResolvedSymbolPointer(naddrPointer.Operand.RefId, resolvedSymbolReferenceUid, isResolvedSymbolPointingToOptimized);
      var references = GetMoveReferences(resolvedSymbolPointer, knownTypeReference);
      IInstructionCompilerStatement instructionCompilerStatement;
      TypeClass typeClass = knownTypeOperand.Type.TypeClass;
      if (typeClass == TypeClass.Array)
      {
          instructionCompilerStatement = GenerateMoveForArrayTypes(knownTypeOperand, isResolvedSymbolPointingToOptimized, knownTypeReference.UId, references);
      }
      else if (IsTypeSupportedForMovementOfStructs(typeClass))
      {
          instructionCompilerStatement = GenerateMoveForStructs(knownTypeOperand, isResolvedSymbolPointingToOptimized, references, knownTypeReference.UId);
      }
      else
      {
          instructionCompilerStatement = GenerateMoveForSimpleTypes(knownTypeOperand, isResolvedSymbolPointingToOptimized, references);
      }
      return instructionCompilerStatement;
    }

    private bool IsTypeSupportedForMovementOfStructs(TypeClass typeClass)
    {
      return typeClass.IsSystemDataType()
          || typeClass == TypeClass.Variant
          || typeClass == TypeClass.DateAndTime
          || typeClass == TypeClass.Struct;
    }

    /// <summary>
    /// Picks a scalar move: XASSIGN_BOOL or a byte ASSIGN for Bool, COPY_S_SM for String and
    /// WString, and otherwise ASSIGN typed with the unordered basic type of the type class.
    /// </summary>
    private IInstructionCompilerStatement GenerateMoveForSimpleTypes(IOperand knownTypeOperand, bool isResolvedSymbolPointingToOptimized, IList<IReference> moveReferences)
    {
      IInstructionCompilerStatement instructionCompilerStatement;
      // Bool is recognised by its type Rid and not by its type class, so only that exact type
      // takes the Bool path.
      if ((ulong)knownTypeOperand.Type.Rid == c_BoolRid)
      {
        instructionCompilerStatement = GenerateMoveForBoolType(knownTypeOperand, isResolvedSymbolPointingToOptimized);
      }
      else if (knownTypeOperand.Type.TypeClass == TypeClass.String || knownTypeOperand.Type.TypeClass == TypeClass.WString)
      {
        instructionCompilerStatement = GenerateMoveForStringAndWStringType(knownTypeOperand);
      }
      else
      {
        var basicType = IdentInfo.UnorderedTypeFromType(knownTypeOperand.Type.TypeClass);
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(ASSIGN);
        instructionCompilerStatement.Types = new[] { basicType };
      }

      instructionCompilerStatement.Cond = true; //CmpResult:= and copy all other. Not simple move optimized
      // The order comes from GetMoveReferences; swapping the two list entries reverses the
      // direction of the copy.
      instructionCompilerStatement.References.Add(moveReferences[0]); // memory reference
      instructionCompilerStatement.References.Add(moveReferences[1]); // memory of moving data
      return instructionCompilerStatement;
    }

    /// <summary>
    /// Arrays whose elements are complex go to the struct move, and element types that are not
    /// native throw NotSupportedException. Bool arrays use the subclass operator. All other native
    /// element types use ARR_MOVE_NAT inside the same area or ARR_MOV across areas, and the element
    /// count is appended as a UInt constant.
    /// </summary>
    private IInstructionCompilerStatement GenerateMoveForArrayTypes(IOperand knownTypeOperand, bool isResolvedSymbolPointingToOptimized, int knowTypeReferenceUid, IList<IReference> moveReferences)
    {
      int elementsCount;
      TypeClass sybType;
      GetArrayElementNumberAndSubtype(knownTypeOperand, out elementsCount, out sybType);
      if (IsComplexType(sybType))
      {
        return GenerateMoveForStructs(knownTypeOperand, isResolvedSymbolPointingToOptimized, moveReferences, knowTypeReferenceUid);
      }
      if (sybType.GetTypeDataKind() != TypeDataKind.Native)
      {
        throw new System.NotSupportedException("Support is not available for this type.");
      }

      IInstructionCompilerStatement instructionCompilerStatement;
      // A byte Bool is reported only when the operand implements ISimaticStorage; any other
      // operand is handled as bit Bool.
      if (sybType == TypeClass.Bool) // for array of bools
      {
        var isByteBool = false;
        var storage = knownTypeOperand as ISimaticStorage;
        if (storage != null)
        {
          isByteBool = storage.IsByteBool;
        }

        instructionCompilerStatement = GenerateMoveForArrayOfBoolType(isByteBool, isResolvedSymbolPointingToOptimized);
      }
      else if (IsMovementToSameArea(knownTypeOperand, isResolvedSymbolPointingToOptimized))
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(ARR_MOVE_NAT);
        instructionCompilerStatement.Types = new[] { sybType.GetBasicType() };
      }
      else
      {
        // ARR_MOV takes a second type, UInt, in addition to the element type, unlike ARR_MOVE_NAT.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(ARR_MOV);
        instructionCompilerStatement.Types = new[] { sybType.GetBasicType(), TypeClass.UInt };
      }
      instructionCompilerStatement.Cond = true; //CmpResult:= and copy all other.

      Collections.AddRange(instructionCompilerStatement.References, moveReferences);

      // The element count is appended after the move references and becomes the last operand of
      // the statement.
      instructionCompilerStatement.AddReference(new InstructionCompilerReference(knowTypeReferenceUid,
        CreateTempConstantForNumber(elementsCount, TypeClass.UInt)));
      return instructionCompilerStatement;
    }
    /// <summary>
    /// Implemented by each direction, because the operator for a Bool array depends on both
    /// byte-Bool storage and whether the resolved symbol is optimized.
    /// </summary>
    protected abstract IInstructionCompilerStatement GenerateMoveForArrayOfBoolType(bool isKnowTypeByteBool,bool isResolvedSymbolPointingToOptimized);


    /// <summary>
    /// Complex means structure or reference data kind, or one of String, WString and DateAndTime,
    /// which are all moved as blocks.
    /// </summary>
    private static bool IsComplexType(TypeClass subType)
    {
      var typeKind = subType.GetTypeDataKind();
      if (typeKind == TypeDataKind.Structure || typeKind == TypeDataKind.Reference)
        return true;
      switch (subType)
      {
        case TypeClass.String:
        case TypeClass.WString:
        case TypeClass.DateAndTime:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Moves bytes with ARR_MOVE_NAT when IsMoveMemAllowed is true, otherwise with ARR_MOV typed
    /// Byte and UInt.
    /// </summary>
    private IInstructionCompilerStatement GetMoveMemOrMoveBlockStatement(IOperand knownTypeOperand)
    {
      IInstructionCompilerStatement instructionCompilerStatement;
      if (knownTypeOperand.IsMoveMemAllowed())
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(ARR_MOVE_NAT);
        instructionCompilerStatement.Types = new[] { TypeClass.Byte};
      }
      else
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(ARR_MOV);
        instructionCompilerStatement.Types = new[] { TypeClass.Byte, TypeClass.UInt };
      }
      return instructionCompilerStatement;
    }

    /// <summary>
    /// Block move: within the same area a byte move with a byte-length constant, across areas
    /// MOVE_BLK_VARIANT preceded by an operand map id. Every statement it returns gets NoInterrupt
    /// from the size test, Cond true and Eno false.
    /// </summary>
    private IInstructionCompilerStatement GenerateMoveForStructs(IOperand knownTypeOperand, bool isResolvedSymbolPointingToOptimized, IEnumerable<IReference> moveReferences, int knowTypeReferenceUid)
    {
      IInstructionCompilerStatement instructionCompilerStatement = null;

      // NoInterrupt is set only when the operand's bit size is below 16777216.
      var isNoInterruptPossible = knownTypeOperand.BitSize < 16777216u;

      if (IsMovementToSameArea(knownTypeOperand, isResolvedSymbolPointingToOptimized))
      {
        // move array of byte/struct => use mov_mem or MOVE_BLOCK
        if (knownTypeOperand is ISimaticStorageExtended || knownTypeOperand is IGlobalConstant)
        {
          instructionCompilerStatement = GetMoveMemOrMoveBlockStatement(knownTypeOperand);
          // Here the move references come before the length constant; on the MOVE_BLK_VARIANT path
          // the identifier constant comes first.
          Collections.AddRange(instructionCompilerStatement.References, moveReferences);

          // The length is in bits and is divided by 8 with integer division, for example 64 bits
          // gives 8 bytes and 12 bits gives 1.
          var length = knownTypeOperand.BitSize;

          instructionCompilerStatement.AddReference(new InstructionCompilerReference(knowTypeReferenceUid,
            CreateTempConstantForNumber(length/8, TypeClass.UInt)));
        }
      }
      else
      {
        // move accross different areas => MOVE_BLK_VARIANT
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MOVE_BLK_VARIANT);
        // The operand map id is passed as a UInt constant in front of the move references.
        var identifier = GetOperandMapIdForMoveStruct(knownTypeOperand);
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(knowTypeReferenceUid,
          CreateTempConstantForNumber(identifier, TypeClass.UInt)));
        Collections.AddRange(instructionCompilerStatement.References, moveReferences);
      }

      // The statement stays null only on the same-area path when the operand is neither
      // ISimaticStorageExtended nor IGlobalConstant.
      if (instructionCompilerStatement == null)
      {
        throw new System.NotSupportedException(@"Move statement cannot be null");
      }

      instructionCompilerStatement.NoInterrupt = isNoInterruptPossible;
      instructionCompilerStatement.Cond = true; //CmpResult:= and copy all other.
      instructionCompilerStatement.Eno = false;

      return instructionCompilerStatement;
    }

    /// <summary>
    /// Global constants always count as the same area. Otherwise the area must be
    /// PublicMaterialCall for a non-optimized target, or TemporaryMaterialCall for an optimized
    /// target.
    /// </summary>
    private static bool IsMovementToSameArea(IOperand knownTypeOperand, bool isResolvedSymbolPointingToOptimized)
    {
      if (knownTypeOperand is IGlobalConstant)
      {
        return true;
      }

      // Any operand that is not a global constant must implement ISimaticStorageExtended, or this
      // cast throws InvalidCastException.
      var storage = (ISimaticStorageExtended)knownTypeOperand;
      var dbArea = storage.AccessedArea;
      return dbArea == ParameterArea.PublicMaterialCall && isResolvedSymbolPointingToOptimized == false ||
             dbArea == ParameterArea.TemporaryMaterialCall && isResolvedSymbolPointingToOptimized == true;
    }

    /// <summary>
    /// A byte ASSIGN is used only when the target is optimized and the operand is byte-Bool
    /// storage; every other case uses XASSIGN_BOOL.
    /// </summary>
    private IInstructionCompilerStatement GenerateMoveForBoolType(IOperand knownTypeOperand, bool isResolvedSymbolPointingToOptimized)
    {
      if (isResolvedSymbolPointingToOptimized)
      {
        var storage = knownTypeOperand as ISimaticStorage;
        if (storage != null && storage.IsByteBool)
        {
          var instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(ASSIGN);
          instructionCompilerStatement.Types = new[] { TypeClass.Byte };
          return instructionCompilerStatement;
        }
      }
      return PlusStatementsGenerator.CreateInstructionCompilerStatement(XASSIGN_BOOL);
    }

    private IInstructionCompilerStatement GenerateMoveForStringAndWStringType(IOperand knownTypeOperand)
    {
      var instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(COPY_S_SM);

      var type = knownTypeOperand.Type.TypeClass;
      // The same type class is given for both operands of the string copy.
      instructionCompilerStatement.Types = new[] { type, type };
      return instructionCompilerStatement;
    }

    /// <summary>
    /// Wraps the granted pointer in a native indirect ident and registers it to be freed with the
    /// other temporaries. The result carries the resolved symbol's UId.
    /// </summary>
    private IReference GetResolvedSymbolPointer(int naddrPointerRefId, int resolvedSymbolUid, bool isResolvedSymbolPointerTypeSafe)
    {
      var resolvedSymbolPointer = m_IdentFactory.CreateNativeIndirect(naddrPointerRefId, 0,
        true, isResolvedSymbolPointerTypeSafe, ParentSpecificStatement.Unspecified);
      CompilerTempIdentProvider.AddIdentToBeFreed(resolvedSymbolPointer);
      return new InstructionCompilerReference(resolvedSymbolUid, resolvedSymbolPointer);
    }

    /// <summary>
    /// Builds NADDR_GRANT_DB with five references in a fixed order: size, pointer to write, block
    /// number, area and offset. The statement is marked Write because it fills the pointer.
    /// </summary>
    private IInstructionCompilerStatement GenerateNaddrGrantDB(IOperand knowTypeOperand, ResolvedSymbolData resolvedSymbolData, IReference naddrPointer)
    {
      IReference bitSizeReference;
      var typeClass = knowTypeOperand.Type.TypeClass;
      // For these variable-size types the size comes from the resolved symbol's GrantedSize. For
      // other types it is a constant computed from the operand's BitSize with CalcSizeInBytes.
      if (typeClass == TypeClass.Array || typeClass == TypeClass.Variant || typeClass == TypeClass.Struct ||
          typeClass == TypeClass.String || typeClass == TypeClass.WString)
      {
        bitSizeReference = resolvedSymbolData.GrantedSize;
      }
      else
      {
        var bitSize = ((int)knowTypeOperand.BitSize).CalcSizeInBytes();
        var bitSizeOperand = CompilerTempIdentProvider.CreateTempConstant((ulong)bitSize, TypeClass.UInt);
        bitSizeReference = new InstructionCompilerReference(resolvedSymbolData.UId, bitSizeOperand);
      }

      var instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(NADDR_GRANT_DB);
      instructionCompilerStatement.Write = true;

      instructionCompilerStatement.AddReference(bitSizeReference); // BitSizeRef
      instructionCompilerStatement.AddReference(naddrPointer); // NaddrRef
      instructionCompilerStatement.AddReference(resolvedSymbolData.BlockNumber); // BlockNumberRef
      instructionCompilerStatement.AddReference(resolvedSymbolData.Area); // BlockTypeRef (area)
      instructionCompilerStatement.AddReference(resolvedSymbolData.Offset); // OffsetRef
      return instructionCompilerStatement;
    }

    /// <summary>
    /// Copies the source into its temporary copy with a byte ARR_MOVE_NAT. The statement is emitted
    /// unconditionally (Cond false), with no ENO and NoInterrupt set.
    /// </summary>
    private IInstructionCompilerStatement GenerateMoveMem(IReference sourceReference, uint bitSizeOfSource, IReference sourceCopyReference)
    {
      var length = ((int)bitSizeOfSource).CalcSizeInBytes();
      var reference = new InstructionCompilerReference(sourceReference.UId,
                                                       CompilerTempIdentProvider.CreateTempConstant((ulong)length, TypeClass.UInt));

      var instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(ARR_MOVE_NAT);
      instructionCompilerStatement.Types = new[] { TypeClass.Byte };
      instructionCompilerStatement.Cond = false;
      instructionCompilerStatement.Eno = false;
      instructionCompilerStatement.NoInterrupt = true;
      // The destination copy comes first, then the source, then the byte length, which is the same
      // order as the other native array moves.
      instructionCompilerStatement.AddReference(sourceCopyReference);
      instructionCompilerStatement.AddReference(sourceReference);
      instructionCompilerStatement.AddReference(reference);

      return instructionCompilerStatement;
    }
  }
}
