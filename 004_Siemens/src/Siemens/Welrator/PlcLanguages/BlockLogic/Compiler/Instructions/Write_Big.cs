/*
 * Generates code for the big write instruction by delegating to the shared write generation in
 * Write_Read_Big_Little.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class Write_Big : Write_Read_Big_Little
  {
    internal Write_Big(
      BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // This passes 4 where Write_Little passes 8; that argument is the only difference between
      // the two classes.
      GenerateMC7pForWrite(instructionCompilerStatementList, 4);
    }
  }
}
