/*
 * Emits the statement list for an assignment attempt, which sets the reference in ActualValues[1]
 * from the source in ActualValues[0] only when a sequence of emitted runtime checks passes, and
 * otherwise leaves it nil. GenerateMC7p chooses one of two paths. When the parent unit supports
 * non-persistent FBT references and the destination refers to an FBT, HandleReferenceToFBT grants
 * a temporary pointer, reads a DWord through it and compares it with the referenced type's RID and
 * each derived RID. Otherwise the simple-type path runs HandleCommonPart1, RidHandling, an
 * optional array-bounds check and HandleCommonPart2 in that order, all sharing one exit label.
 * Temporaries come from the inherited CompilerTempIdentProvider, whose UseVirtualNatives flag the
 * FBT path switches off and restores.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.API;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
   /// <summary>
   /// Holds no fields of its own; all operands, the compile unit and the temporary provider come
   /// from BaseInstruction, and each Generate* helper appends to the list it is given.
   /// </summary>
   internal class AssignmentAttempt : BaseInstruction
   {
      internal AssignmentAttempt(BaseInstructionDependency dependency)
         : base(dependency)
      {
      }

      /// <summary>
      /// Entry point. The FBT check is evaluated only when the parent unit supports non-persistent
      /// FBT references; in every other case the simple-type path is taken.
      /// </summary>
      protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
      {
         // The destination operand is read as storage so that its member declaration (type data,
         // memory layout, section) can be inspected by the helpers.
         var destOperand = ActualValues[1].Operand as ISimaticStorage;

         if (PlusExpandUtilities.IsNonPersistentFbtReferenceSupported(CompileUnit.Parent) &&
             PlusExpandUtilities.IsRefToFBT(destOperand.GetMember()))
         {
            HandleReferenceToFBT(instructionCompilerStatementList, destOperand);
         }
         else
         {
            HandleReferenceToSimpleType(instructionCompilerStatementList);
         }
      }

      /// <summary>
      /// Every check that fails jumps to one label, which HandleCommonPart2 places just after the
      /// MOVE_NADDR. A failed check therefore skips the move, and the destination keeps the nil
      /// written at the start of HandleCommonPart1.
      /// </summary>
      private void HandleReferenceToSimpleType(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
      {
         IReference typeRef = new InstructionCompilerReference(ActualValues[0], false);

         // When the source is an address whose storage ref ID is 0, only NADDR_NIL on the
         // destination is emitted. None of the type, RID or bounds checks are generated, and no
         // ENO statements are added.
         if (typeRef.Operand is IAddress && ((IAddress) typeRef.Operand).SimaticStorageRefID == 0)
         {
            GenerateNADDR_NIL(instructionCompilerStatementList, ActualValues[1]);
            return;
         }

         // This label is the jump target for every failed check below, so it has to exist before
         // HandleCommonPart1 and RidHandling emit their jumps.
         ILabel labelIdent = CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Temporary,
                       AccessModifier.Public) as ILabel;
         IReference labelRef = new InstructionCompilerReference(typeRef.UId, labelIdent);
         INativeIdent src2Ident = CompilerTempIdentProvider.GetNativeIdent(TypeClass.Bool);
         IReference rloRef = new InstructionCompilerReference(typeRef.UId, src2Ident);

         // The returned reference is the DWord temporary that PANCANGET fills from the source.
         // RidHandling compares it with the destination RID.
         IReference destinationReference = HandleCommonPart1(instructionCompilerStatementList, labelRef, rloRef);
         // RidHandling emits the RID comparison and returns the destination's array kind, which
         // selects the bounds check. For NonArray neither bounds branch runs.
         ArrayKind kind = RidHandling(instructionCompilerStatementList, destinationReference, labelRef);

         if (kind == ArrayKind.Fixed)
         {
            HandleFixedArray(instructionCompilerStatementList, labelRef);
         }
         else if (kind == ArrayKind.Dynamic)
         {
            HandleDynamicArray(instructionCompilerStatementList, labelRef);
         }

         // This has to come after every jump to labelRef, because it places that label; moving it
         // earlier would let jumps land before the MOVE_NADDR.
         HandleCommonPart2(instructionCompilerStatementList, labelRef);

         // When ENO is wanted, explicitly or automatically, SAVE is emitted with the destination
         // reference and then SET; the FBT path emits the same pair.
         if (GenerateEno || AutomaticalENOGeneration)
         {
            IReference eno = new InstructionCompilerReference(ActualValues[1], false);
            IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SAVE);
            statement.AddReference(eno);
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
            instructionCompilerStatementList.Add(statement);
         }
      }

      /// <summary>
      /// Builds an if/else in the output. If the granted temporary is nil, or the DWord loaded
      /// through it matches neither the referenced RID nor any derived RID, the destination slot
      /// gets NADDR_NIL. Otherwise a second NADDR_GRANT writes into the destination's volatile
      /// slot.
      /// </summary>
      private void HandleReferenceToFBT(IList<IInstructionCompilerStatement> instructionCompilerStatementList, ISimaticStorage destOperand)
      {
         IReference typeRef = new InstructionCompilerReference(ActualValues[0], false);
         IReference src1Ref = new InstructionCompilerReference(ActualValues[1], false);
         InstructionCompilerReference destSlotLocationRef;
         // Besides the layout pointer, the out parameter returns a reference to the native ident
         // for the destination member's volatile slot, which both the grant and the nil branch
         // target.
         IBlockSlotPointer slotPointer = GetSlotPointer(destOperand, src1Ref, out destSlotLocationRef);

         // Temporaries requested between here and the restore are created with UseVirtualNatives
         // off. The saved value is written back once all statements of this path are emitted.
         var origUseVirtualNatives = CompilerTempIdentProvider.UseVirtualNatives;
         CompilerTempIdentProvider.UseVirtualNatives = false;
         IReference tmpPtrRef = CompilerTempIdentProvider.GetTempPtrRef(typeRef.UId, OperandScope.BlockInputData, -1);
         IReference dbNumberRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.Word);

         // The destination's declared type must be a reference type; its referenced type's Rid is
         // the first value the loaded DWord is compared against.
         ISplReferenceType referenceType = ((IOperand) src1Ref.Operand).Type as ISplReferenceType;
         ISplSwType referencedType = (ISplSwType) referenceType.ReferencedType;
         uint referenceRid = referencedType.Rid;

         // The same DWord constant 0 is passed as the last operand of both NADDR_GRANT statements.
         IConstant referenceRidConst = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.DWord);
         // The slot layout's volatile area size is converted to bytes and becomes the length of
         // the second grant into the destination slot.
         var sizeOfVolatileArea = PlusExpandUtilities.CalcSizeInBytes(slotPointer.VolatileAreaSize);
         InstructionCompilerReference sizeOfVolatileAreaRef = new InstructionCompilerReference(src1Ref.UId, CreateTempConstantForNumber( sizeOfVolatileArea, TypeClass.UDInt));
         IReference blockNumberRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.DWord);

         // loopComplete starts the nil branch; startNextLoop marks the common end and is reached
         // by jumping over that branch.
         IReference loopComplete = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());
         IReference startNextLoop = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());

         IReference src2Ref = ActualValues[0];
         // A DB block source contributes its block number as a UInt constant, which the TBC/TCB
         // pair turns into the Word in dbNumberRef. Any other source is moved into it as a Word
         // directly.
         if (src2Ref.Operand is IDBBlock)
         {
            src2Ref = CreateConstant((ulong)((IDBBlock)src2Ref.Operand).Number, TypeClass.UInt);
            GenerateMC7pToGetDBNumber(instructionCompilerStatementList, dbNumberRef, src2Ref, CreateConstant(132, TypeClass.Byte), CreateConstant(0, TypeClass.Byte));
         }
         else
         {
            GenerateMove(instructionCompilerStatementList, TypeClass.Word, dbNumberRef, src2Ref);
         }

         // The first grant covers 4 bytes, exactly the DWord that is loaded from offset 0 of
         // tmpPtrRef further down.
         IReference byteLen = CreateConstant(4, TypeClass.UDInt);

         IReference areaRef = GetAreaRef(destOperand, typeRef);

         IReference referenceRidConstRef = new InstructionCompilerReference(typeRef.UId, referenceRidConst);

         // The first grant fills tmpPtrRef. IS_NIL then tests it, and the following jump sends a
         // nil result to the nil branch.
         GenerateNADDR_GRANT(instructionCompilerStatementList, byteLen, tmpPtrRef, dbNumberRef, areaRef, referenceRidConstRef);
         GenerateIS_NIL(instructionCompilerStatementList, tmpPtrRef);

         GenerateJMP(instructionCompilerStatementList, loopComplete, true);
         // Reads the DWord at offset 0 of the granted area into blockNumberRef; all later
         // comparisons use this value.
         IReference loadedValueRef = VariantOrPointerToNativeIndirect(tmpPtrRef, 0, true);
         GenerateMove(instructionCompilerStatementList, TypeClass.DWord, blockNumberRef, loadedValueRef);
         IReference referenceRidRef = new InstructionCompilerReference(typeRef.UId, CompilerTempIdentProvider.CreateTempConstant(referenceRid, TypeClass.DWord));
         // This compares with the referenced type's own RID. The loop after it adds one comparison
         // per derived type, all against blockNumberRef with condition CC_0, so with two
         // derivations three comparisons are emitted in total.
         GenerateCMP(instructionCompilerStatementList, PlusOperator.CMP_EQ_WORD, blockNumberRef, referenceRidRef);

         GenerateForAllDerivationsOfDestination(instructionCompilerStatementList, src1Ref.UId, referencedType, blockNumberRef);

         // Emitted once after all comparisons, this jump decides between the nil branch and the
         // grant into the destination slot that follows.
         GenerateJMP(instructionCompilerStatementList, loopComplete, true, true);

         // The second grant uses the same DB number, area and trailing constant as the first, but
         // its length is the volatile area size and its target is the destination slot.
         GenerateNADDR_GRANT(instructionCompilerStatementList, sizeOfVolatileAreaRef, new InstructionCompilerReference(destSlotLocationRef, false), dbNumberRef, areaRef, referenceRidConstRef);

         // Skips the nil branch after a successful grant, so exactly one of the grant or NADDR_NIL
         // takes effect at runtime.
         GenerateJMP(instructionCompilerStatementList, startNextLoop, false);
         GenerateLabel(instructionCompilerStatementList, loopComplete);
         GenerateNADDR_NIL(instructionCompilerStatementList, destSlotLocationRef);

         GenerateLabel(instructionCompilerStatementList, startNextLoop);

         // Restored before the ENO statements, so those are emitted with the caller's setting.
         CompilerTempIdentProvider.UseVirtualNatives = origUseVirtualNatives;
         
         // dont forget ENO=1
         if (GenerateEno || AutomaticalENOGeneration)
         {
            IReference eno = src1Ref;
            IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SAVE);
            statement.AddReference(eno);
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
            instructionCompilerStatementList.Add(statement);
         }
      }

      /// <summary>
      /// Returns Area.DB unless the member's type data has external block logic whose instance DB
      /// type is DataBlockTechnology.Instance, in which case InstanceDB is used. The parameter src
      /// only supplies the UId of the reference.
      /// </summary>
      private IReference GetAreaRef(ISimaticStorage destOperand, IReference src)
      {
         Area area = Area.DB;
         var dbTech = destOperand.GetMember().TypeData.GetExternalBlockLogic();
         if (dbTech != null) // var is FBT, does not have dbTech
         {
            if (dbTech.GetDBTypeForTypeInstance(true) == DataBlockTechnology.Instance)
            {
               area = Area.InstanceDB;
            }
         }
         // The enum value goes through Int16 and is emitted as a Byte constant, so it has to fit
         // in a byte.
         IConstant areaConst = CreateTempConstantForNumber(System.Convert.ToInt16(area), TypeClass.Byte);
         IReference areaRef = new InstructionCompilerReference(src.UId, areaConst);
         return areaRef;
      }

      /// <summary>
      /// Reads the block slot pointer from the destination member's memory layout and builds a data
      /// native ident for its volatile slot number under the UId of dest.
      /// </summary>
      private IBlockSlotPointer GetSlotPointer(ISimaticStorage destOperand, IReference dest, out InstructionCompilerReference volatileSlotPtr)
      {
         IBlockSlotPointer pointer = destOperand.GetMember().MemoryLayout.BlockSlotPointer;
         INativeIdent volatileSlotIdent = CreateNativeIdents(destOperand, pointer.VolatileSlotNumber);
         volatileSlotPtr = new InstructionCompilerReference(dest.UId, volatileSlotIdent);
         return pointer;
      }

      /// <summary>
      /// Asks a hierarchy provider, resolved through the ident manager's working context, for every
      /// derivation of fbtType for the compile unit's target. It emits one equality comparison per
      /// derived Rid; an empty sequence emits nothing.
      /// </summary>
      private void GenerateForAllDerivationsOfDestination(IList<IInstructionCompilerStatement> instructionCompilerStatementList, int uid, ISplSwType fbtType, IReference destinationType)
      {
         IIdentManager identMgr = (IIdentManager)CompileUnit.Parent.IdentManager;

         IHierarchyProviderFactory hierarchyProviderFactory = identMgr.WorkingContext.DlcResolver.Get<IHierarchyProviderFactory>();
         IHierarchyProvider hierarchyProvider = hierarchyProviderFactory.Create(fbtType);
         IEnumerable<ISplSwType> derivations = hierarchyProvider.GetAllDerivationsOfType(CompileUnit.CoreObject.GetTargetInfo(), fbtType);

         foreach (var derivedType in derivations)
         {
            // generate check
            InstructionCompilerReference rid = new InstructionCompilerReference(uid, CompilerTempIdentProvider.CreateTempConstant(derivedType.Rid, TypeClass.DWord));
            GenerateCMP(instructionCompilerStatementList, PlusOperator.CMP_EQ_WORD, destinationType, rid);
         }
      }

      /// <summary>
      /// The condition is always CC_0 and the types always DWord, whichever comparison operator the
      /// caller passes.
      /// </summary>
      private void GenerateCMP(IList<IInstructionCompilerStatement> instructionCompilerStatementList, PlusOperator plusOperator, IReference src1Reference, IReference src2Reference)
      {
         IInstructionCompilerStatement stmtCmp = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator);
         stmtCmp.Condition = Condition.CC_0;
         stmtCmp.Types = new TypeClass[]{TypeClass.DWord};
         stmtCmp.AddReference(src1Reference);
         stmtCmp.AddReference(src2Reference);
         instructionCompilerStatementList.Add(stmtCmp);
      }

      /// <summary>
      /// The destination storage is initialized with NB_STRUCT_INIT. If the source reference is
      /// nil, a jump goes to a local label at the end. Otherwise PNCTYPEINFO fills five
      /// temporaries, their values are copied into local-stack indirect accesses and WRCS is issued
      /// on the storage.
      /// </summary>
      private void HandleStorage(IList<IInstructionCompilerStatement> instructionCompilerStatementList, InstructionCompilerReference destStorage)
      {
         IIdentManager identMgr = (IIdentManager)CompileUnit.Parent.IdentManager;

         IReference typeRef = new InstructionCompilerReference(ActualValues[0], false);
         IReference src1Ref = new InstructionCompilerReference(ActualValues[1], false);

         ILabel labelIdent = CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Temporary,
                       AccessModifier.Public) as ILabel;
         IReference labelRef = new InstructionCompilerReference(typeRef.UId, labelIdent);

         IReference ridRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.Word);
         IReference coordinateRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.Byte);
         IReference areaRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.DWord);
         IReference offsetRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.DWord);
         IReference lengthRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.DWord);

         // The width arguments match the types: 0x20 = 32 bits for DWord, 0x8 = 8 for Byte, 0x40 =
         // 64 for LWord. Every access uses offset 0 with indirect storage.
         IIdent resetOffsetAndActualLengthIdent = identMgr.IdentFactory.CreateLStackAccess(TypeClass.DWord.AsOperandSoftwareType(), 0x20, 0,
                    LocalStackStorageType.Indirect);
         IReference resetOffsetAndActualLengthRef = new InstructionCompilerReference(typeRef.UId, resetOffsetAndActualLengthIdent);

         IIdent offsetIdent = identMgr.IdentFactory.CreateLStackAccess(TypeClass.Byte.AsOperandSoftwareType(), 0x8, 0,
                    LocalStackStorageType.Indirect);
         IReference offsetIRef = new InstructionCompilerReference(typeRef.UId, offsetIdent);

         IIdent actualLengthIdent = identMgr.IdentFactory.CreateLStackAccess(TypeClass.Byte.AsOperandSoftwareType(), 0x8, 0,
                    LocalStackStorageType.Indirect);
         IReference actualLengthRef = new InstructionCompilerReference(typeRef.UId, actualLengthIdent);

         IIdent coordinateIdent = identMgr.IdentFactory.CreateLStackAccess(TypeClass.Byte.AsOperandSoftwareType(), 0x8, 0,
                    LocalStackStorageType.Indirect);
         IReference coordinateIRef = new InstructionCompilerReference(typeRef.UId, coordinateIdent);

         IIdent bufferPtrIdent = identMgr.IdentFactory.CreateLStackAccess(TypeClass.DWord.AsOperandSoftwareType(), 0x20, 0,
                    LocalStackStorageType.Indirect);
         IReference bufferPtrRef = new InstructionCompilerReference(typeRef.UId, bufferPtrIdent);

         IIdent bufferCapacityIdent = identMgr.IdentFactory.CreateLStackAccess(TypeClass.LWord.AsOperandSoftwareType(), 0x40, 0,
                    LocalStackStorageType.Indirect);
         IReference bufferCapacityRef = new InstructionCompilerReference(typeRef.UId, bufferCapacityIdent);

         // 6 × 4 = 24, emitted as a DInt constant and shared as the third operand of both
         // NB_STRUCT_INIT and WRCS.
         IReference ridConstRef = new InstructionCompilerReference(typeRef.UId, 
                                                                      CompilerTempIdentProvider.CreateTempConstant(6L*4L, TypeClass.DInt));

         // NB_STRUCT_INIT and WRCS are both built with Cond and Eno off and NoInterrupt on.
         IInstructionCompilerStatement stmtNbStrctInit = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NB_STRUCT_INIT);
         stmtNbStrctInit.Cond = false;
         stmtNbStrctInit.Eno = false;
         stmtNbStrctInit.NoInterrupt = true;
         stmtNbStrctInit.Types = new TypeClass[]{TypeClass.Word, TypeClass.USInt};
         stmtNbStrctInit.AddReference(destStorage);
         stmtNbStrctInit.AddReference(new InstructionCompilerReference(typeRef.UId, 
                                                                       CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.USInt)));
         stmtNbStrctInit.AddReference(ridConstRef);

         instructionCompilerStatementList.Add(stmtNbStrctInit);

         // A nil source jumps to the label placed after WRCS, leaving the storage in the state
         // NB_STRUCT_INIT gave it.
         GenerateIS_NIL(instructionCompilerStatementList, src1Ref);
         GenerateJMP(instructionCompilerStatementList, labelRef, true);

         // instruction pnctypeinfo
         IInstructionCompilerStatement stmtPnctypeinfo =
            PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PNCTYPEINFO);
         stmtPnctypeinfo.Cond = false;
         stmtPnctypeinfo.Eno = false;
         stmtPnctypeinfo.AddReference(ridRef);
         stmtPnctypeinfo.AddReference(coordinateRef);
         stmtPnctypeinfo.AddReference(areaRef);
         stmtPnctypeinfo.AddReference(offsetRef);
         stmtPnctypeinfo.AddReference(lengthRef);
         stmtPnctypeinfo.AddReference(bufferCapacityRef);
         stmtPnctypeinfo.AddReference(src1Ref);

         instructionCompilerStatementList.Add(stmtPnctypeinfo);

         // The Word temporary filled by PNCTYPEINFO is moved first; a Byte constant 0x19, a zero
         // byte, the coordinate and the DWord from areaRef follow into the other local-stack
         // accesses.
         GenerateMove(instructionCompilerStatementList, TypeClass.Word, resetOffsetAndActualLengthRef, ridRef);
         GenerateMove(instructionCompilerStatementList, TypeClass.Byte, offsetIRef,
                      new InstructionCompilerReference(typeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x19, TypeClass.Byte)));

         GenerateMove(instructionCompilerStatementList, TypeClass.Byte, actualLengthRef,
                      new InstructionCompilerReference(typeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.Byte)));
         GenerateMove(instructionCompilerStatementList, TypeClass.Byte, coordinateIRef, coordinateRef);
         GenerateMove(instructionCompilerStatementList, TypeClass.DWord, bufferPtrRef, areaRef);

         IInstructionCompilerStatement stmtwrcs = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.WRCS);
         stmtwrcs.Types = new TypeClass[] { TypeClass.Byte };
         stmtwrcs.Cond = false;
         stmtwrcs.Eno = false;
         stmtwrcs.NoInterrupt = true;
         stmtwrcs.AddReference(destStorage);
         stmtwrcs.AddReference(bufferCapacityRef);
         stmtwrcs.AddReference(ridConstRef);

         instructionCompilerStatementList.Add(stmtwrcs);
         GenerateLabel(instructionCompilerStatementList, labelRef);
      }

      /// <summary>
      /// The only success path runs through MOVE_NADDR, which copies the source reference into the
      /// destination. The label after it joins success and failure, so BARB2TYPEINFO2, IN_RANGE,
      /// the comparison, SET and LAR1 are emitted for both outcomes.
      /// </summary>
      private void HandleCommonPart2(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef)
      {
         IReference typeRef = new InstructionCompilerReference(ActualValues[0], false);
         IReference src1Ref = new InstructionCompilerReference(ActualValues[1], false);

         GenerateMOVE_NADDR(instructionCompilerStatementList, src1Ref, typeRef);

         GenerateLabel(instructionCompilerStatementList, labelRef);
         // BARB2TYPEINFO2 writes one byte into this fresh Byte temporary, and the two checks below
         // read it back.
         INativeIdent ridIdent = CompilerTempIdentProvider.GetNativeIdent(TypeClass.Byte);
         IReference ridRef = new InstructionCompilerReference(typeRef.UId, ridIdent);
         IInstructionCompilerStatement stmtBarb2typeinfo2 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BARB2TYPEINFO2);
         stmtBarb2typeinfo2.AddReference(ridRef);
         stmtBarb2typeinfo2.AddReference(src1Ref);
         instructionCompilerStatementList.Add(stmtBarb2typeinfo2);

         stmtBarb2typeinfo2 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IN_RANGE);
         stmtBarb2typeinfo2.Types = new TypeClass[]{TypeClass.USInt};
         // The constants 138 and 139 frame the byte from BARB2TYPEINFO2 in the IN_RANGE statement.
         stmtBarb2typeinfo2.AddReference(new InstructionCompilerReference(typeRef.UId, CreateTempConstantForNumber(138, TypeClass.USInt)));
         stmtBarb2typeinfo2.AddReference(ridRef);
         stmtBarb2typeinfo2.AddReference(new InstructionCompilerReference(typeRef.UId, CreateTempConstantForNumber(139, TypeClass.USInt)));
         instructionCompilerStatementList.Add(stmtBarb2typeinfo2);

         IInstructionCompilerStatement stmtCmpEq = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_EQ_DWORD);
         // Unlike the other comparisons in this instruction, this one uses condition CC_1 and
         // compares the constant 4 with the same byte.
         stmtCmpEq.Condition = Condition.CC_1;
         stmtCmpEq.Types = new TypeClass[]{TypeClass.USInt};
         stmtCmpEq.AddReference(new InstructionCompilerReference(typeRef.UId, CompilerTempIdentProvider.CreateTempConstant(4, TypeClass.USInt)));
         stmtCmpEq.AddReference(ridRef);
         instructionCompilerStatementList.Add(stmtCmpEq);

         stmtBarb2typeinfo2 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
         instructionCompilerStatementList.Add(stmtBarb2typeinfo2);

         // LAR1 is given the raw destination ActualValues[1] rather than the wrapped src1Ref used
         // above.
         stmtBarb2typeinfo2 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LAR1);
         stmtBarb2typeinfo2.AddReference(ActualValues[1]);
         instructionCompilerStatementList.Add(stmtBarb2typeinfo2);
      }

      /// <summary>
      /// Grants 1 × 4 = 4 bytes for bounds, writes 1 into a DWord temporary and moves the source's
      /// bounds. It then compares the DWord at offset 0 of the granted area with the destination's
      /// dimension count and jumps to the exit label when they differ.
      /// </summary>
      private void HandleDynamicArray(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef)
      {
         IReference type = ActualValues[0];

         IReference boundsRef = GenerateNADDR_DIRECT_GRANT(instructionCompilerStatementList, 1*4, null);

         // The null-conditional keeps a missing storage from throwing; in that case the dimension
         // count compared below is 0.
         ITypeData destinationTypeData = ((ISimaticStorage) ActualValues[1].Operand)?.GetMember().TypeData;
         IReference numberOfDims = new InstructionCompilerReference(CompilerTempIdentProvider.GetTempRef(type.UId, TypeClass.DWord), false);
         GenerateMove(instructionCompilerStatementList, TypeClass.DWord, numberOfDims,
                      new InstructionCompilerReference(ActualValues[0].UId, CreateTempConstantForNumber(1, TypeClass.DInt)));
         GenerateMOVE_BOUNDS(instructionCompilerStatementList, boundsRef, numberOfDims, ActualValues[0], true);
         // Like every other jump in the simple path, this one targets the exit label, so a failed
         // bounds move skips the assignment.
         GenerateJMP(instructionCompilerStatementList, labelRef, true, true);

         IReference nativeIndirectRefForComplexVar = GetNativeIndirectRefForComplexVar(instructionCompilerStatementList, boundsRef, 0, null);
         IInstructionCompilerStatement check2DimCountStmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_NE_DWORD);
         check2DimCountStmt.Condition = Condition.CC_0;
         check2DimCountStmt.Types = new TypeClass[]{TypeClass.UDInt};
         check2DimCountStmt.AddReference(nativeIndirectRefForComplexVar);
         check2DimCountStmt.AddReference(new InstructionCompilerReference(type.UId,
                                                                          CreateTempConstantForNumber(destinationTypeData == null? 0 : destinationTypeData.ArrayDimensions.Length, TypeClass.DInt)));
         check2DimCountStmt.AddReference(labelRef);
         instructionCompilerStatementList.Add(check2DimCountStmt);
      }

      /// <summary>
      /// For a fixed destination with n dimensions, the source bounds are moved into a granted
      /// buffer of 2n+1 DWords. That buffer is compared with a second buffer holding the
      /// destination's bounds from an immediate long table, and any mismatch jumps to the exit
      /// label.
      /// </summary>
      private void HandleFixedArray(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef)
      {
         IReference type = new InstructionCompilerReference(ActualValues[0], false);

         ITypeData destinationTypeData = ((ISimaticStorage) ActualValues[1].Operand).GetMember().TypeData;

         // 2n+1 counts the DWords of the bounds buffer; with 2 dimensions this is 5.
         IReference numberOfDimsx2Plus1 = new InstructionCompilerReference(type.UId, CreateTempConstantForNumber(destinationTypeData.ArrayDimensions.Length*2 +1, TypeClass.DInt));
         IReference dimsRef = new InstructionCompilerReference(CompilerTempIdentProvider.GetTempRef(type.UId, TypeClass.DWord), false);

         // for(fixed) Allocate memory to save the bounds of the destination var
         IReference boundsRef = GenerateNADDR_DIRECT_GRANT(instructionCompilerStatementList, destinationTypeData.ArrayDimensions.Length*2*4 +4, null);
         // Despite its name, this refers to the buffer's contents from offset 0 and is the
         // MOVE_BOUNDS target; the count 2n+1 travels in dimsRef.
         IReference numberOfDims = VariantOrPointerToNativeIndirect(boundsRef, 0, true);

         GenerateMove(instructionCompilerStatementList, TypeClass.DWord, dimsRef, numberOfDimsx2Plus1);
         GenerateMOVE_BOUNDS(instructionCompilerStatementList, numberOfDims, dimsRef, ActualValues[0], true);

         GenerateJMP(instructionCompilerStatementList, labelRef, true, true);

         // for(fixed) Generate imm-long-table and security load

         IReference immediateLongTableRef = GenerateNADDR_DIRECT_GRANT(instructionCompilerStatementList, destinationTypeData.ArrayDimensions.Length*2*4 +4, GetBoundsInImmediateLongTableReference(type.UId, destinationTypeData));
         IReference loadedNumberOfDims = VariantOrPointerToNativeIndirect(immediateLongTableRef, 0, true);

         // LD_CMP_STRUCT compares the moved bounds with the expected bounds under condition CC_0,
         // with the DWord constant 0x02010002 as its first operand.
         GenerateLD_CMP_STRUCT(instructionCompilerStatementList, new InstructionCompilerReference(type.UId, CompilerTempIdentProvider.CreateTempConstant(0x02010002, TypeClass.DWord)), numberOfDims, loadedNumberOfDims, Condition.CC_0);

         GenerateJMP(instructionCompilerStatementList, labelRef, true);
      }

      /// <summary>
      /// NADDR_NIL is written to the destination before any test, so every later jump to the label
      /// leaves it nil. A nil source and a true ISP on the source both jump out before PANCANGET
      /// reads the source's coordinate, area, offset, length and RID into fresh temporaries.
      /// </summary>
      private IReference HandleCommonPart1(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef, IReference rloRef)
      {
         IReference typeRef = new InstructionCompilerReference(ActualValues[0], false);
         IReference src1Ref = new InstructionCompilerReference(ActualValues[1], false);
         // temporary variables
         IReference coordinateRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.Word);
         IReference areaRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.Byte);
         IReference offsetRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.DWord);
         IReference lengthRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.DWord);
         IReference ridRef = CompilerTempIdentProvider.GetNativeRef(typeRef.UId, TypeClass.DWord);

         // if(src1 has no reference) return
         GenerateNADDR_NIL(instructionCompilerStatementList, src1Ref); 
         GenerateIS_NIL(instructionCompilerStatementList, ActualValues[0]);
         GenerateJMP(instructionCompilerStatementList, labelRef, true);
         // if (param(dest)) return
         IInstructionCompilerStatement stmtIsParam = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ISP);
         stmtIsParam.AddReference(typeRef);         
         instructionCompilerStatementList.Add(stmtIsParam);
         GenerateJMP(instructionCompilerStatementList, labelRef, true);

         // pancanget
         IInstructionCompilerStatement stmtPancanget = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PANCANGET);
         stmtPancanget.AddReference(coordinateRef);
         stmtPancanget.AddReference(areaRef);
         stmtPancanget.AddReference(offsetRef);
         stmtPancanget.AddReference(lengthRef);
         stmtPancanget.AddReference(ridRef);
         stmtPancanget.AddReference(typeRef);
         instructionCompilerStatementList.Add(stmtPancanget);

         // Only the RID temporary is returned; the other four temporaries filled by PANCANGET are
         // not used further on this path.
         return ridRef;
      }

      /// <summary>
      /// The destination RID is one of two fixed constants for non-array STRING and WSTRING, and
      /// comes from GetRidWithoutRefTo in all other cases. The branches below then choose how the
      /// source RID is compared with it. When no branch matches, for example a library type that is
      /// neither VARIANT, DB_ANY, ARRAY nor STRUCT, or a non-library VARIANT, no RID check is
      /// emitted and only the array kind is returned.
      /// </summary>
      private ArrayKind RidHandling(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference typeRef, IReference labelRef)
      {
         IReference type = new InstructionCompilerReference(ActualValues[0], false);
         IReference src1 = new InstructionCompilerReference(ActualValues[1],false);
         ITypeData destinationTypeData = ((ISimaticStorage) src1.Operand)?.GetMember().TypeData;

         // The library types do not have a rid, in this case a hard coded value is used
         bool isLibType = IsLibType(ActualValues[1].Operand as IOperand);

         InstructionCompilerReference tempRid = new InstructionCompilerReference(CompilerTempIdentProvider.GetTempRef(type.UId, TypeClass.DWord), false);

         ArrayKind arrayKind = GetArrayKind(destinationTypeData);

         uint destinationRid;
         if (arrayKind == ArrayKind.NonArray &&
             destinationTypeData?.BaseOperandType == TypeClass.String) // STRING
         {
             destinationRid = 0x020A0000;
         }
         else if (arrayKind == ArrayKind.NonArray &&
                  destinationTypeData?.BaseOperandType == TypeClass.WString) // WSTRING
         {
             destinationRid = 0x020B0000;
         }
         else
         {
            destinationRid = PlusExpandUtilities.GetRidWithoutRefTo((IOperand) src1.Operand);
         }

         IReference rid = new InstructionCompilerReference(type.UId, CreateTempConstantForNumber(destinationRid, TypeClass.DWord));
         // With null type data every != test holds, so a non-library operand without type data
         // falls into this plain comparison branch.
         if ((isLibType && (destinationTypeData?.BaseOperandType == TypeClass.Variant ||
                            destinationTypeData?.BaseOperandType == TypeClass.Db_Any)) || // VARIANT or DB_ANY
             (!isLibType && destinationTypeData?.BaseOperandType != TypeClass.String &&
              destinationTypeData?.BaseOperandType != TypeClass.WString &&
              destinationTypeData?.BaseOperandType != TypeClass.Array &&
              destinationTypeData?.BaseOperandType != TypeClass.Struct &&
              destinationTypeData?.BaseOperandType != TypeClass.Variant &&
              destinationTypeData?.BaseOperandType != TypeClass.Db_Any))
         {
            GenerateMove(instructionCompilerStatementList, TypeClass.DWord, tempRid, rid);

            AddJmpCmpNe(instructionCompilerStatementList, typeRef, labelRef, tempRid);
         }
         else if (arrayKind == ArrayKind.NonArray &&
                  !isLibType &&
                  (destinationTypeData?.BaseOperandType == TypeClass.String ||
                   destinationTypeData?.BaseOperandType == TypeClass.WString))
         {
            GenerateMove(instructionCompilerStatementList, TypeClass.DWord, tempRid, rid);

            // clear the lengthfield before comparison
            GenerateAND(instructionCompilerStatementList, typeRef, typeRef, 0xFFFF0000);
            AddJmpCmpNe(instructionCompilerStatementList, typeRef, labelRef, tempRid);
         }
         else if (arrayKind != ArrayKind.NonArray &&
                  !isLibType &&
                  (destinationTypeData?.BaseOperandType == TypeClass.String ||
                   destinationTypeData?.BaseOperandType == TypeClass.WString))
         {
            GenerateMove(instructionCompilerStatementList, TypeClass.DWord, tempRid, rid);

            AddJmpCmpNe(instructionCompilerStatementList, typeRef, labelRef, tempRid);
         }
         else if (!isLibType &&
                  (destinationTypeData?.BaseOperandType == TypeClass.Array ||
                   destinationTypeData?.BaseOperandType == TypeClass.Struct))
         {
            // Tests own RID
            IPlusCodeBlock unit = CompileUnit.Parent as IPlusCodeBlock;
            // The callee-list index of the UDT with the destination RID is passed as a UDInt
            // constant to OLC_GET_BLOCK_INDEX_DIFF, which fills the Byte, Byte, Word and Dbtype
            // temporaries.
            int ownCalleeIndex = Dependency.CalleeListIndexRetriever.GetCalleeListIndexOfUDT((IIdentManager)CompileUnit.Parent.IdentManager, unit, destinationRid);

            // New RID
            IReference currentRidRef = CompilerTempIdentProvider.GetNativeRef(type.UId, TypeClass.Byte);
            IReference delta = CompilerTempIdentProvider.GetNativeRef(type.UId, TypeClass.Byte);
            IReference newRidRef = CompilerTempIdentProvider.GetNativeRef(type.UId, TypeClass.Word);
            IReference tmpRef = CompilerTempIdentProvider.GetTempRef(type.UId, TypeClass.Dbtype);
            IConstant ownIndexConst = CompilerTempIdentProvider.CreateTempConstant((ulong)ownCalleeIndex, TypeClass.UDInt);
            IInstructionCompilerStatement stmtGetBlockIndexDiff = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OLC_GET_BLOCK_INDEX_DIFF);
            stmtGetBlockIndexDiff.AddReference(currentRidRef);
            stmtGetBlockIndexDiff.AddReference(delta);
            stmtGetBlockIndexDiff.AddReference(newRidRef);
            stmtGetBlockIndexDiff.AddReference(tmpRef);
            stmtGetBlockIndexDiff.AddReference(new InstructionCompilerReference(type.UId, ownIndexConst));
            instructionCompilerStatementList.Add(stmtGetBlockIndexDiff);

            // Store destination rid in tempRid
            GenerateConvert(instructionCompilerStatementList, TypeClass.DWord, TypeClass.Word, tempRid, newRidRef, true);

            IInstructionCompilerStatement stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CASSIGN);
            stmt.Cond = false;
            stmt.Eno = false;
            stmt.Types = new TypeClass[] { TypeClass.DWord };
            stmt.AddReference(tempRid);// Ziel
            stmt.AddReference(tempRid); // Quelle
            stmt.AddReference(new InstructionCompilerReference(type.UId, CreateTempConstantForNumber((uint) (arrayKind == ArrayKind.NonArray ? 0x91000000 : 0x99000000), TypeClass.DWord)) );
            instructionCompilerStatementList.Add(stmt);

            AddJmpCmpNe(instructionCompilerStatementList, typeRef, labelRef, tempRid);
         }
         else if (isLibType && (destinationTypeData?.BaseOperandType == TypeClass.Array ||
                             destinationTypeData?.BaseOperandType == TypeClass.Struct))
         {
            GenerateMove(instructionCompilerStatementList, TypeClass.DWord, tempRid, rid);

            AddJmpCmpNe(instructionCompilerStatementList, typeRef, labelRef, tempRid);
         }

         return arrayKind;
      }

      /// <summary>
      /// Emits CMP_NE_DWORD under condition CC_0 with the label as its third operand, so a source
      /// RID that differs from ridRef leads to the exit label.
      /// </summary>
      private void AddJmpCmpNe(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference typeRef, IReference labelRef, InstructionCompilerReference ridRef)
      {
         IInstructionCompilerStatement stmtCmpNe = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_NE_DWORD);
         stmtCmpNe.Condition = Condition.CC_0;
         stmtCmpNe.Types = new TypeClass[]{TypeClass.DWord};
         stmtCmpNe.AddReference(typeRef);
         stmtCmpNe.AddReference(ridRef); // rid
         stmtCmpNe.AddReference(labelRef);
         instructionCompilerStatementList.Add(stmtCmpNe);
      }

      /// <summary>
      /// A null operand counts as not a library type; otherwise the operand type's Rid is decoded
      /// with RId2 and its Kind is checked for LibraryType.
      /// </summary>
      private static bool IsLibType(IOperand operand)
      {
         bool isLibType = false;
         if (operand != null)
         {
            RId2 rid = new RId2(operand.Type.Rid);
            isLibType = rid.Kind == RIdKind.LibraryType;
         }
         return isLibType;
      }

      private INativeIdent CreateNativeIdents(ISimaticStorage destOperand, int slotNumber)
      {
         // Only the Input section maps to block input data; every other section, including in/out,
         // maps to block output data.
         OperandScope os = destOperand.GetMember().Section == Section.Input ? OperandScope.BlockInputData : OperandScope.BlockOutputData;
         INativeIdent ident = CompileUnit.Parent.IdentManager.IdentFactory.CreateNativeIdent(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.Data,
            os,
            slotNumber);
         // The ident is registered with the temporary provider for freeing, so callers must not
         // free it themselves.
         CompilerTempIdentProvider.AddIdentToBeFreed(ident);
         return ident;
      }

      /// <summary>
      /// The constant is wrapped with UId 0, unlike most references here, which borrow the UId of
      /// an actual parameter.
      /// </summary>
      protected IReference CreateConstant(ulong value, TypeClass type)
      {
         IConstant constant = CompilerTempIdentProvider.CreateTempConstant(value, type);
         IReference referenceToConstant = new InstructionCompilerReference(0, constant);
         return referenceToConstant;
      }

      /// <summary>
      /// TBC fills a temporary block-input pointer from the DB number, area and offset. TCB then
      /// writes from that pointer into dbPtrRef, so the two statements must stay in this order.
      /// </summary>
      private void GenerateMC7pToGetDBNumber(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference dbPtrRef, IReference dbNo, IReference area, IReference offset)
      {
          IReference tmpPtrRef = CompilerTempIdentProvider.GetTempPtrRef(dbPtrRef.UId, OperandScope.BlockInputData, -1);
          IInstructionCompilerStatement stmtToGetBlockInCom = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TBC);
          stmtToGetBlockInCom.AddReference(tmpPtrRef);
          stmtToGetBlockInCom.AddReference(dbNo);
          stmtToGetBlockInCom.AddReference(area);
          stmtToGetBlockInCom.AddReference(offset);
          instructionCompilerStatementList.Add(stmtToGetBlockInCom);

          IInstructionCompilerStatement stmtToGetComOutBlock = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TCB);
          stmtToGetComOutBlock.AddReference(dbPtrRef);
          stmtToGetComOutBlock.AddReference(tmpPtrRef);
          instructionCompilerStatementList.Add(stmtToGetComOutBlock);
      }
   }
}
