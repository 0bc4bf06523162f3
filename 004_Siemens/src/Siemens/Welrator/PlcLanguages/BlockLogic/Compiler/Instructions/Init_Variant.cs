/*
 * Emits the statement sequence that initializes the descriptor held in ActualValues[4] for the
 * target operand ActualValues[2]. It computes the byte size of the type and stores it in a native
 * UDINT temporary. It marks ActualValues[1] with InitH and IncLC, then combines the temporary with
 * that value through Amdi. BOOL targets in temporary or non-type-safe areas get the pointer
 * advanced, and arrays get an element-size product. After the native pointer is set, a negated
 * jump can skip the array Lar1Mem and a RidA chosen by a selector between two runtime IDs, all
 * ending at a label. The temporaries are reused across steps, so their order matters.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions {
   using System;
   using System.Collections.Generic;
   using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
   using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
   using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
   using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
   using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;
   using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
   using Siemens.Welrator.PlcLanguages.PLInterface;
   using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;

   // PLUS is one of the hardies statements. Keep in mind that the processed statements are used for creation of the object file.

  internal class Init_Variant : VariantInstruction {
    internal Init_Variant(BaseInstructionDependency dependency) : base(dependency) { }

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
      // The bit size comes from the target ActualValues[2] when no type operand is given in
      // ActualValues[0], and otherwise from that type operand.
      var bitSize = ActualValues[0] == null
        ? ((IOperand)ActualValues[2].Operand).BitSize
        : GetBitSizeForSrcOrDestTypeOperand(ActualValues[0].Operand as IOperand);
      // The size is rounded up to whole bytes, so 1 bit gives 1, 12 bits give 2 and 16 bits give
      // 2.
      var byteSize = (uint)Math.Ceiling(bitSize / 8.0);

      // The UId falls back to the target's UId when ActualValues[0] is null, matching the bit-size
      // choice above.
      var uid = ActualValues[0]?.UId ?? ActualValues[2].UId;
      var srcSizeValue = CompilerTempIdentProvider.CreateTempConstant(byteSize, TypeClass.UDINT);
      IReference srcSizeRef = new InstructionCompilerReference(uid, srcSizeValue);
      // This native UDINT temporary first receives the byte size. It is then updated in place by
      // Amdi, possibly by the BOOL pointer step, and is finally passed to
      // SetNativePointerToVarOrArray.
      var dbgClassIdentInfoZ = CompilerTempIdentProvider.GetNativeRef(uid, TypeClass.UDINT);

      var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
      instr.Types = new[] { TypeClass.DWORD};
      instr.AddReference(dbgClassIdentInfoZ);
      instr.AddReference(srcSizeRef);
      instructionCompilerStatementList.Add(instr);

      // When a conversion to UDINT is needed, this call appends the conversion statements and
      // returns a new reference, which replaces ActualValues[1] for every later use.
      var implicitConvertRef = CheckForImplicitConverts(instructionCompilerStatementList, ActualValues[1], TypeClass.UDINT);
      if(implicitConvertRef != null) {
        ActualValues[1] = implicitConvertRef;
      }

      var refZeroValue = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.UDINT);

      // InitH, conditioned on InitMarked, works on ActualValues[1] with a UDINT zero as its second
      // operand.
      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.InitH);
      instr.Condition = Condition.InitMarked;
      instr.Types = new[] { TypeClass.UDINT};
      instr.AddReference(ActualValues[1]);
      instr.AddReference(new InstructionCompilerReference(ActualValues[1].UId, refZeroValue));

      instructionCompilerStatementList.Add(instr);

      // This BOOL native reference on ActualValues[1]'s UId is driven by IncLC and later serves as
      // the selector between the two RidA statements.
      var signCtrlByteAsInit_HsInfo = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.BOOL);
      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IncLC);
      instr.AddReference(signCtrlByteAsInit_HsInfo);
      instructionCompilerStatementList.Add(instr);

      // dbgClassIdentInfoZ is both the destination and the first operand here, so the byte size is
      // combined with ActualValues[1] in place.
      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Amdi);
      instr.Cond = true;
      instr.Eno = false;
      instr.Types = new[] { TypeClass.UDINT};
      instr.AddReference(dbgClassIdentInfoZ);
      instr.AddReference(dbgClassIdentInfoZ);
      instr.AddReference(ActualValues[1]);
      instructionCompilerStatementList.Add(instr);

      IIECPLObject typeParent = null;
      // The type is taken from the same operand that supplied the bit size, so the two stay
      // consistent.
      var type = ActualValues[0] == null
          ? (ActualValues[2].Operand as IOperand).Type
          : GetTypeForSrcOrDestTypeOperand(ActualValues[0].Operand as IOperand, out typeParent);

      // The extra step applies only to BOOL types whose target lies in the temporary area or in an
      // area that is not type-safe.
      if (type.TypeClass == TypeClass.BOOL) {
        if ((ActualValues[2].Operand as ISimaticStorageExtended).AccessedArea == ParameterArea.Temporary
          || !PlusExpandUtilities.IsTypeSafe((ActualValues[2].Operand as ISimaticStorageExtended).AccessedArea)) {
          // The UDINT value is converted into a REAL temporary, IncAdr1 advances it by the LREAL
          // constant, and MovePtr writes the result back; this order must be kept.
          var tempRef = CompilerTempIdentProvider.GetNativeRef(dbgClassIdentInfoZ.UId, TypeClass.REAL);
          
          GenerateConvert(instructionCompilerStatementList, TypeClass.REAL, TypeClass.UDINT, tempRef, dbgClassIdentInfoZ, true, false);

          // advance the pointer by 8
          var anyndsByteOffset = CompilerTempIdentProvider.CreateTempConstant(8.0, TypeClass.LREAL, false);
          IReference anyndsSizeRef = new InstructionCompilerReference(dbgClassIdentInfoZ.UId, anyndsByteOffset);

          instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IncAdr1);

          instr.Types = new[] { TypeClass.REAL };
          instr.AddReference( tempRef);
          instr.AddReference(tempRef);
          instr.AddReference(anyndsSizeRef);
          instructionCompilerStatementList.Add(instr);

          // set pointer
          instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MovePtr);

          instr.Types = new[] { TypeClass.UDINT, TypeClass.REAL };
          instr.AddReference( dbgClassIdentInfoZ);
          instr.AddReference(tempRef);
          instructionCompilerStatementList.Add(instr);
        }
      }

      // This is non-null only when the target is an array, and both array branches test the same
      // condition, so Lar1Mem always receives a set reference.
      IReference tempESTABRef = null;

      // typ ARRAY
      if (((ISimaticStorage)ActualValues[2].Operand).ParentOperandType == TypeClass.ARRAY
        || ((IOperand)(ISimaticStorage)ActualValues[2].Operand).Type.TypeClass == TypeClass.ARRAY) {
        //prepare the Element Size
        var absoluteElementBitSize = GetOperandBitSizeOfArrayElement(ActualValues[2].Operand as ISimaticStorage);
        // The element size is rounded up to whole bytes, the same way as the total size.
        var absoluteElementSize = (uint)Math.Ceiling(absoluteElementBitSize / 8.0);

        var elemBitSizeValue = CompilerTempIdentProvider.CreateTempConstant(absoluteElementBitSize, TypeClass.UDINT);
        var elemSizeValue = CompilerTempIdentProvider.CreateTempConstant(absoluteElementSize, TypeClass.UDINT);

        tempESTABRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[2].UId, TypeClass.UDINT);
        IReference tempESRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[2].UId, TypeClass.UDINT);


        // For arrays, Amdi combines ActualValues[3] with the element bit size into tempESTABRef,
        // for example with 16-bit elements.
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Amdi);
        instr.Types = new[] { TypeClass.UDINT};
        instr.AddReference( tempESTABRef);
        instr.AddReference(ActualValues[3]);
        instr.AddReference(new InstructionCompilerReference(ActualValues[2].UId, elemBitSizeValue));
        instructionCompilerStatementList.Add(instr);
      }

      // set legacy pointer
      SetNativePointerToVarOrArray(instructionCompilerStatementList, ActualValues[4], ActualValues[2], dbgClassIdentInfoZ, false, true);

      // set SaveAsBOOL
      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetS);
      // SetS works on the descriptor ActualValues[4] right after its native pointer is set.
      instr.AddReference(ActualValues[4]);
      instructionCompilerStatementList.Add(instr);

      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetDBA);
      instructionCompilerStatementList.Add(instr);

      // LoadAR2 on the descriptor is bracketed by two SetDBA statements.
      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LoadAR2);
      instr.AddReference( ActualValues[4]);
      instructionCompilerStatementList.Add(instr);

      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetDBA);
      instructionCompilerStatementList.Add(instr);

      var tempLabel = CompilerTempIdentProvider.CreateTempLabel();
      IReference labelRef = new InstructionCompilerReference(0, tempLabel);

      // This negated conditional jump targets the label emitted at the end, so when it is taken,
      // the array load and the RID selection are skipped.
      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Jump);
      instr.Negated = true;
      instr.Cond = true;
      instr.AddReference(labelRef);
      instructionCompilerStatementList.Add(instr);

      //type ARRAY and typ "VARIANT" --> VARIANT with kind "Array"
      if (((ISimaticStorage)ActualValues[2].Operand).ParentOperandType == TypeClass.ARRAY
        || ((IOperand)(ISimaticStorage)ActualValues[2].Operand).Type.TypeClass == TypeClass.ARRAY) {
        // For array targets, Lar1Mem updates the descriptor using the element product computed
        // earlier.
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Lar1Mem);
        instr.Types = new[] { TypeClass.DINT };
        instr.AddReference(ActualValues[4]); 
        instr.AddReference( ActualValues[4]);
        instr.AddReference(tempESTABRef);
        instructionCompilerStatementList.Add(instr);
      }
      // Two runtime IDs are prepared: the type's own Rid, and an RId2 built from it with
      // RefToKind.ExportedFromDoltams and narrowed to uint.
      var global_ident_offset_classic = type.Rid;

       var temp_ident_offset_classic      = new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(type.Rid), true, RefToKind.ExportedFromDoltams);
       var temp_ident_offset_classic_UINT = (uint)temp_ident_offset_classic;

       var global_ident_offset         = CompilerTempIdentProvider.CreateTempConstant(global_ident_offset_classic, TypeClass.UDINT);
       IReference        global_ident_offsetRef = new InstructionCompilerReference(uid, global_ident_offset);

       var temp_ident_offset           = CompilerTempIdentProvider.CreateTempConstant(temp_ident_offset_classic_UINT, TypeClass.UDINT);
      IReference       temp_ident_offsetRef   = new InstructionCompilerReference(uid, temp_ident_offset);

      //selector set -> set Offset from Temp Offset
      var trueStatementList = new List<IInstructionCompilerStatement>();

      // The true list writes the RId2-derived ID into the descriptor with RidA.
      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RidA);
       instr.AddReference(ActualValues[4]);
      instr.AddReference(temp_ident_offsetRef);
      trueStatementList.Add(instr);

      var falseStatementList = new List<IInstructionCompilerStatement>();

       //set Offset from Global Offset
       instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RidA);
       // The false list writes the type's own Rid into the descriptor.
       instr.AddReference(ActualValues[4]);
       instr.AddReference(global_ident_offsetRef);
       falseStatementList.Add(instr);

       // The selector set by IncLC decides at run time which of the two RidA statements takes
       // effect.
       AddMC7pSeqUsingSelector(instructionCompilerStatementList, signCtrlByteAsInit_HsInfo, trueStatementList, falseStatementList);

      // This label closes the range of the negated jump above.
      instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.segLab);
      instr.AddReference(labelRef);
      instructionCompilerStatementList.Add(instr);
    }

  }
}
