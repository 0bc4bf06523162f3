namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  using System.Collections.Generic;

  using CodeGenPlus.DebugInfo;
  using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
  using PLInterface;


  /// <summary>
  /// Compiles an NE instruction (TypeOfDB). 
  /// RLO = 1 if operand1 != operand2 
  /// Otherwise RLO = 0
  /// </summary>
  internal class NE_TypeOfDB : TypeOfDB
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="NE_TypeOfDB"/> class.
    /// </summary>
    /// <param name="dependency">The dependency.</param>
    internal NE_TypeOfDB(BaseInstructionDependency dependency) : base(dependency)
    {
    }

    /// <summary>
    /// Generates MC7p code for specified instruction.
    /// </summary>
    /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Generation is handed off completely to the shared TypeOfDB comparison, with NEQ as the
      // only thing that varies.
      GenerateMC7pToCompareTypeOfDB(instructionCompilerStatementList, Condition.NEQ);     
    }
  }
}
