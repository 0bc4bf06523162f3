/*
 * Emits an S statement that references the first actual value, then an A statement with no
 * operand. If a second actual value is present, an Assign statement that references it follows.
 * IsENORelevant returns false, so ENO is not taken into account for this instruction.
 */
using System.Collections.Generic;

using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class Not_Null : VariantInstruction
  {
    internal Not_Null(BaseInstructionDependency dependency)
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
      IInstructionCompilerStatement compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.S);
      compilerStatement.AddReference(ActualValues[0]);
      instructionCompilerStatementList.Add(compilerStatement);
      compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.A);
      instructionCompilerStatementList.Add(compilerStatement);
      // With only one actual value there is no target for the result, so generation stops after
      // the A statement and no Assign is added.
      if (this.ActualValues.Count <= 1)
        return;
      compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Assign);
      compilerStatement.AddReference(this.ActualValues[1]);
      instructionCompilerStatementList.Add(compilerStatement);
    }
  }
}
