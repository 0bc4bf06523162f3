/*
 * Generates code for the little write instruction by delegating to the shared write generation in
 * Write_Read_Big_Little.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class Write_Little : Write_Read_Big_Little
  {
    internal Write_Little(
      BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // This passes 8 where Write_Big passes 4; that argument is the only difference between the
      // two classes.
      GenerateMC7pForWrite(instructionCompilerStatementList, 8);
    }
  }
}
