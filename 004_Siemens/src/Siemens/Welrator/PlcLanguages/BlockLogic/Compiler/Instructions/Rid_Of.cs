/*
 * Builds a CheckTypeIdentRid statement. Its first reference is the second actual value, and its
 * second reference stands for the first actual value. An output parameter of type DTL is handed to
 * that statement as it is. For any other operand, the RID is read from the interface member's type
 * data at compile time and moved into a temporary pointer with MoveRID. CheckTypeIdentRid then
 * receives that pointer.
 */
using System.Collections.Generic;


using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling.DataContract;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class Rid_Of : VariantInstruction
  {
    internal Rid_Of(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    internal override bool IsENORelevant
    {
      get
      {
        return false;
      }
    }

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      bool isDtlOutput = false;
      IInstructionCompilerStatement compilerStatement = (IInstructionCompilerStatement) null;
      IMember member = (IMember) null;
      IReference actualValue = this.ActualValues[0];
      IInterfaceAccess operand = actualValue.Operand as IInterfaceAccess;
      // member is set only when the operand is an interface access, and the else branch below
      // reads member.TypeData, so that branch relies on this case.
      if (operand != null)
      {
        member = ((ISimaticStorage) operand).GetMember();
        if (member.TypeData.OperandType == TypeClass.DTL && member.ParameterAccess == ParameterAccess.Output)
          isDtlOutput = true;
      }
      // For an output DTL, the operand itself goes to CheckTypeIdentRid and no RID constant is
      // built.
      if (isDtlOutput)
      {
        compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CheckTypeIdentRid);
        compilerStatement.AddReference(this.ActualValues[1]);
        compilerStatement.AddReference(actualValue);
        instructionCompilerStatementList.Add(compilerStatement);
      }
      else
      {
        // The RID returned by GetCurrentRId is fixed at compile time as an Int constant. MoveRID
        // then moves it into a local temporary pointer, and CheckTypeIdentRid reads that pointer
        // instead of the operand.
        IConstant constant = this.CompilerTempIdentProvider.CreateTempConstant((ulong) (uint) member.TypeData.GetCurrentRId(), TypeClass.Int);
        IReference src1Ref = (IReference) new InstructionCompilerReference(actualValue.UId, constant);
        IReference tempPtrRef = this.CompilerTempIdentProvider.GetTempPtrRef(actualValue.UId, OperandScope.LocalWhole, -1);
        compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveRID);
        compilerStatement.AddReference(tempPtrRef);
        compilerStatement.AddReference(src1Ref);
        instructionCompilerStatementList.Add(compilerStatement);
        compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CheckTypeIdentRid);
        compilerStatement.AddReference(this.ActualValues[1]);
        compilerStatement.AddReference(tempPtrRef);
        instructionCompilerStatementList.Add(compilerStatement);
      }
    }
  }
}
