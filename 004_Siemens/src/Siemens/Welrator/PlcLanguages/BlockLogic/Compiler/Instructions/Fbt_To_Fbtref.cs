/*
 * Fills a reference structure in the destination operand ActualValues[1] from the source operand
 * ActualValues[0] by writing its RID, AREA, DB_NUMBER, CLASSIC_OFFSET, VOLATILE_OFFSET and
 * RETAIN_OFFSET members. GenerateMC7p first validates the parameters, then chooses one of two
 * paths for every member. When the source is an ISimaticStorage, GetFBTPointersForFBT supplies
 * rid, area and db_num references, and Amd, Amda, Amdb and Amw statements copy from them.
 * Otherwise constants are moved in: zero for RID and the offsets, a fixed area value, and the
 * source block number for DB_NUMBER. Each statement is appended in order to the caller's list.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions {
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

  internal class Fbt_To_Fbtref: VariantInstruction {
    internal Fbt_To_Fbtref(BaseInstructionDependency dependency) : base(dependency) { }

    internal override bool IsENORelevant => false;

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
      // If the parameter check fails, the method returns before adding anything to the list.
      if (!CheckParameters(instructionCompilerStatementList, new int[1])) {
        return;
      }

      // The internal ident manager is needed for its IdentFactory, which builds the member
      // accesses on the destination below.
      Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager
          = ((IIECPLObject)CompileUnit.Parent).IdentManager as Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;

      
      // These three stay null unless the storage branch below fills them, and they are read only
      // inside the isGlobalIntern branches.
      IReference rid            = null;
      IReference area           = null;
      IReference db_num         = null;
      bool       isGlobalIntern = false;

      if(ActualValues[0].Operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage) {
        // if FB is INTERN_acess then GetTempMemberAccess fails here in DOL in GetNativePointer --> use local intern pointers instead
        GetFBTPointersForFBT(ActualValues[0], out rid, out area, out db_num);
        // This flag is set only here, and it selects the branch taken for every member written
        // below.
        isGlobalIntern = true;
      
      }
      
      // Set <ref> CLASSIC - REFERENCE
      
      var srcRegister = ActualValues[1].Operand as ISimaticStorageExtended;

      // The destination's array index references are copied onto each member reference built
      // below.
      var op = ActualValues[1] as InstructionCompilerReference;


      // <refOp>.RID0 := (SrcFBT.RID0) 
      var rid_field       = identManager.IdentFactory.GetTempMemberAccess(identManager, srcRegister, "RID", null);
      // These calls name the remaining members of the destination, giving six member accesses in
      // all, each built on the same source register.
      var area_field      = identManager.IdentFactory.GetTempMemberAccess(identManager, srcRegister, "AREA", null);
      var db_num_field    = identManager.IdentFactory.GetTempMemberAccess(identManager, srcRegister, "DB_NUMBER", null);
      var offset_field    = identManager.IdentFactory.GetTempMemberAccess(identManager, srcRegister, "CLASSIC_OFFSET", null);
      var offset_v_field  = identManager.IdentFactory.GetTempMemberAccess(identManager, srcRegister, "VOLATILE_OFFSET", null);
      var offset_r_field  = identManager.IdentFactory.GetTempMemberAccess(identManager, srcRegister, "RETAIN_OFFSET", null);


      // Each member reference reuses the destination's UId and array index references, so when the
      // destination is an array element, every member write lands in that same element.
      var ridOp = new InstructionCompilerReference(ActualValues[1].UId, rid_field);
      ridOp.ArrayIndexReferences = op.ArrayIndexReferences;

      var areaOp = new InstructionCompilerReference(ActualValues[1].UId, area_field);
      areaOp.ArrayIndexReferences = op.ArrayIndexReferences;

      var dbnumOp = new InstructionCompilerReference(ActualValues[1].UId, db_num_field);
      dbnumOp.ArrayIndexReferences = op.ArrayIndexReferences;

      var offsetOp = new InstructionCompilerReference(ActualValues[1].UId, offset_field);
      offsetOp.ArrayIndexReferences = op.ArrayIndexReferences;

      var offsetVOp = new InstructionCompilerReference(ActualValues[1].UId, offset_v_field);
      offsetVOp.ArrayIndexReferences = op.ArrayIndexReferences;

      var offsetROp = new InstructionCompilerReference(ActualValues[1].UId, offset_r_field);
      offsetROp.ArrayIndexReferences = op.ArrayIndexReferences;



      // The WORD zero clears AREA on both paths; the DWORD zero created next is reused for RID and
      // all three offsets on the non-storage path.
      var zeroConst = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.WORD);
      IReference zeroValue = new InstructionCompilerReference(ActualValues[1].UId, zeroConst);

      var zero = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.DWORD);

      // set rid
      var valueRef = new InstructionCompilerReference(ridOp.UId, zero);

      IInstructionCompilerStatement instr = null;
      // On the storage path, RID is written by an Amd statement whose source is the db_num
      // reference; otherwise a DWORD zero is moved into it.
      if(isGlobalIntern) {
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Amd);
        instr.AddReference(ridOp);
        instr.AddReference(db_num);
        instructionCompilerStatementList.Add(instr);
      }
      else {
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
        instr.Types = new TypeClass[] { TypeClass.DWORD };
        instr.AddReference(ridOp);
        instr.AddReference(valueRef);
        instructionCompilerStatementList.Add(instr);
      }

      // AREA is first cleared with the WORD zero on both paths. The destination area's type safety
      // is passed along, and the branch below then writes the actual area value.
      bool typeSafe = PlusExpandUtilities.IsTypeSafe(srcRegister.AccessedArea);
      GenerateMC7pToMoveData(instructionCompilerStatementList, areaOp, zeroValue, TypeClass.WORD, TypeClass.WORD, typeSafe, false);


      // set area
      if (isGlobalIntern) {
        // On the storage path, AREA is filled by Amda from the rid reference.
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Amda);
        instr.AddReference(areaOp);
        instr.AddReference(rid);
        instructionCompilerStatementList.Add(instr);
      }
      else {
        // ParameterArea for CLASSIC_REFERENCE is 0x84
        var srcParameterArea = CompilerTempIdentProvider.CreateTempConstant(132, TypeClass.BYTE);
        IReference srcParameterAreaRef = new InstructionCompilerReference(areaOp.UId, srcParameterArea);
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
        instr.Types = new TypeClass[] { TypeClass.BYTE };
        instr.AddReference(areaOp);
        instr.AddReference(srcParameterAreaRef);
        instructionCompilerStatementList.Add(instr);
      }

      // set db_number
      if(isGlobalIntern) {
        // On the storage path, DB_NUMBER is filled by Amdb from db_num.
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Amdb);
        instr.AddReference(dbnumOp);
        instr.AddReference(db_num);
        instructionCompilerStatementList.Add(instr);
      }
      else {
        // This path relies on the source being an IAufDBBlock. Its Number becomes an INT constant
        // that is moved as a WORD, so block number 5 gives DB_NUMBER 5.
        var aufDB_number = (ActualValues[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock);
        var srcDB_number = CompilerTempIdentProvider.CreateTempConstant((ulong)((ITypeOperand)aufDB_number).Number, TypeClass.INT);
        IReference srcDB_numberRef = new InstructionCompilerReference(dbnumOp.UId, srcDB_number);
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
        instr.Types = new TypeClass[] { TypeClass.WORD };
        instr.AddReference(dbnumOp);
        instr.AddReference(srcDB_numberRef);
        instructionCompilerStatementList.Add(instr);
      }


      // <refOp>.CLASSIC_OFFSET:
      // <refOp>.VOLATILE_OFFSET:
      // <refOp>.RETAIN_OFFSET :

      if (isGlobalIntern) {
        // Minix FW23: "Warning: Offset address out of ranges" - due to use of AMD, AMRD or AMDB 
        // - so using AMW works OK for Minix FW23.

        // classic
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Amw);
        // The three Amw statements fill CLASSIC_OFFSET from rid, VOLATILE_OFFSET from db_num and
        // RETAIN_OFFSET from area, in that order.
        instr.AddReference(offsetOp);
        instr.AddReference(rid);
        instructionCompilerStatementList.Add(instr);

        // volatile
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Amw);
        instr.AddReference(offsetVOp);
        instr.AddReference(db_num);
        instructionCompilerStatementList.Add(instr);

        // retain
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Amw);
        instr.AddReference(offsetROp);
        instr.AddReference(area);
        instructionCompilerStatementList.Add(instr);
      }
      else {
        // init all offsets with 0
        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
        // All three offsets get the same DWORD zero reference that was used for RID.
        instr.Types = new TypeClass[] { TypeClass.DWORD };
        instr.AddReference(offsetOp);
        instr.AddReference(valueRef);
        instructionCompilerStatementList.Add(instr);

        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
        instr.Types = new TypeClass[] { TypeClass.DWORD };
        instr.AddReference(offsetVOp);
        instr.AddReference(valueRef);
        instructionCompilerStatementList.Add(instr);

        instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
        instr.Types = new TypeClass[] { TypeClass.DWORD };
        instr.AddReference(offsetROp);
        instr.AddReference(valueRef);
        instructionCompilerStatementList.Add(instr);
      }
    }

  }
}
