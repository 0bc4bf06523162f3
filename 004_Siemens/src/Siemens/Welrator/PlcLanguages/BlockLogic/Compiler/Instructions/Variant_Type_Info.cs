/*
 * Compiles the variant type-info instruction into a single GDS_Variant_Type_Info statement, with
 * no parameter check, and marks ENO as not relevant.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class Variant_Type_Info : VariantInstruction
  {
    internal Variant_Type_Info(
      BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    internal override bool IsENORelevant => false;

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Create instruction compiler statement for GDS_VARIANT_TYPE_INFO operation
      IInstructionCompilerStatement compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GDS_Variant_Type_Info);
      // Actual values 1 to 4 are added first and actual value 0 last; the references are
      // positional, so changing this order changes which value fills each operand.
      compilerStatement.AddReference(this.ActualValues[1]);
      compilerStatement.AddReference(this.ActualValues[2]);
      compilerStatement.AddReference(this.ActualValues[3]);
      compilerStatement.AddReference(this.ActualValues[4]);
      compilerStatement.AddReference(this.ActualValues[0]);
      instructionCompilerStatementList.Add(compilerStatement);
    }
  }
}
