/*
 * Emits one MC7+ ExitR statement whose only reference is the timer operand ActualValues[0], after
 * CheckTemplateValues has run. Unlike the string instructions, it sets no EN condition or ENO on
 * the statement.
 */
#region Using Directives

using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;


#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction class for instructions S_G7_Tr
  /// </summary>
  internal class S_G7_Tr : G7_Timer
  {
    #region Construction

    internal S_G7_Tr(BaseInstructionDependency dependency)
      : base(dependency)
    { }

    #endregion

    #region Methods

    #region Generation

    #region MC7+

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      CheckTemplateValues();

      // generates reset
      var timerReference = ActualValues[0];

      // Only the timer reference is added, and it is added before the statement is put in the
      // list.
      IInstructionCompilerStatement outputInstructionCompilerStatement =
        PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ExitR);
      outputInstructionCompilerStatement.AddReference(timerReference);
      instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
    }

    #endregion

    #endregion

    #endregion
  }
}
