/*
 * Compiles the variant-to-reference instruction into MC7plus statements. After a parameter check,
 * it builds references to the RID, DB_NUMBER, AREA, OFFSET and LENGTH members of the second actual
 * value, moves a byte 0 into AREA, and then appends one GDS_Variant_To_REF statement. The first
 * actual value is the source. When it is a write-access interface parameter of a type other than
 * VARIANT, a temporary pointer reference to its slot takes its place.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class Variant_To_Varef : VariantInstruction
  {
    internal Variant_To_Varef(
      BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    internal override bool IsENORelevant => false;

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // If the parameter check fails, the method returns before anything is added, so the
      // statement list stays unchanged.
      if (!this.CheckParameters(instructionCompilerStatementList, new int[1]))
        return;
      IReference reference1 = this.ActualValues[0];
      InstructionCompilerReference actualValue = this.ActualValues[1] as InstructionCompilerReference;
      // A write parameter whose type is not VARIANT is swapped for a temporary pointer in local
      // IEC scope at the member's slot number, keeping the original UId, so the statement receives
      // that pointer instead of the parameter access.
      if (reference1.Operand is IInterfaceAccess operand && operand.GetMember().TypeData.OperandType != TypeClass.VARIANT && operand.GetMember().ParameterAccess == ParameterAccess.Write)
        reference1 = this.CompilerTempIdentProvider.GetTempPtrRef(reference1.UId, OperandScope.LocalIec, operand.GetMember().MemoryLayout.Member.SlotNumber);
      IIdentManager identManager = this.CompileUnit.Parent.IdentManager as IIdentManager;
      ISimaticStorageExtended operand1 = this.ActualValues[1].Operand as ISimaticStorageExtended;
      // All five temporary member accesses are taken from the same storage, the second actual
      // value, one per named member.
      ISimaticStorage idWelratorStorage1 = identManager.IdentFactory.GetTempMemberAccess(identManager, operand1, "RID", null);
      ISimaticStorage idWelratorStorage2 = identManager.IdentFactory.GetTempMemberAccess(identManager, operand1, "DB_NUMBER", null);
      ISimaticStorage idWelratorStorage3 = identManager.IdentFactory.GetTempMemberAccess(identManager, operand1, "AREA", null);
      ISimaticStorage idWelratorStorage4 = identManager.IdentFactory.GetTempMemberAccess(identManager, operand1, "OFFSET", null);
      ISimaticStorage idWelratorStorage5 = identManager.IdentFactory.GetTempMemberAccess(identManager, operand1, "LENGTH", null);
      InstructionCompilerReference compilerReference1 = new InstructionCompilerReference(this.ActualValues[1].UId, (IIdent) idWelratorStorage1);
      // Copying the array index references gives each member reference the same indices as the
      // original second actual value, so all five address the same element.
      compilerReference1.ArrayIndexReferences = actualValue.ArrayIndexReferences;
      InstructionCompilerReference compilerReference2 = new InstructionCompilerReference(this.ActualValues[1].UId, (IIdent) idWelratorStorage2);
      compilerReference2.ArrayIndexReferences = actualValue.ArrayIndexReferences;
      InstructionCompilerReference compilerReference3 = new InstructionCompilerReference(this.ActualValues[1].UId, (IIdent) idWelratorStorage3);
      compilerReference3.ArrayIndexReferences = actualValue.ArrayIndexReferences;
      InstructionCompilerReference compilerReference4 = new InstructionCompilerReference(this.ActualValues[1].UId, (IIdent) idWelratorStorage4);
      compilerReference4.ArrayIndexReferences = actualValue.ArrayIndexReferences;
      InstructionCompilerReference compilerReference5 = new InstructionCompilerReference(this.ActualValues[1].UId, (IIdent) idWelratorStorage5);
      compilerReference5.ArrayIndexReferences = actualValue.ArrayIndexReferences;
      InstructionCompilerReference compilerReference6 = new InstructionCompilerReference(reference1, false);
      // Build "Area := ReferenceArea( byte#0)"
      IConstant constant = this.CompilerTempIdentProvider.CreateTempConstant(0UL, TypeClass.BYTE);
      IReference compilerReference7 = new InstructionCompilerReference(this.ActualValues[1].UId, constant);
      // The type safety of the target's accessed area is handed to the move, so writing AREA
      // follows the same setting as the storage it belongs to.
      bool isTypeSafe = operand1.AccessedArea.IsTypeSafe();
      // This move is added to the list before the GDS statement, so AREA already holds byte 0 when
      // that statement runs.
      this.GenerateMC7pToMoveData(instructionCompilerStatementList, compilerReference3, compilerReference7, TypeClass.BYTE, TypeClass.BYTE, isTypeSafe, false);
      IInstructionCompilerStatement compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GDS_Variant_To_REF);
      // The references go in this order: DB_NUMBER, AREA, OFFSET, LENGTH, RID, and last the source
      // reference from the first actual value.
      compilerStatement.AddReference(compilerReference2);
      compilerStatement.AddReference(compilerReference3);
      compilerStatement.AddReference(compilerReference4);
      compilerStatement.AddReference(compilerReference5);
      compilerStatement.AddReference(compilerReference1);
      compilerStatement.AddReference(compilerReference6);
      instructionCompilerStatementList.Add(compilerStatement);
    }
  }
}
