/*
 * Produces the read code by calling the inherited GenerateMC7pForRead with selector value 1.
 * Read_Little is built the same way but passes 2, so that argument is the only difference between
 * the two classes. All operand handling is in Write_Read_Big_Little.
 */
using System.Collections.Generic;

using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling.DataContract;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class Read_Big : Write_Read_Big_Little
  {
    internal Read_Big(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      this.GenerateMC7pForRead(instructionCompilerStatementList, 1);
    }
  }
}
