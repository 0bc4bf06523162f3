/*
 * Emits one MC7+ Left statement that writes ActualValues[2] from the string ActualValues[0],
 * converted to the template string type, and the integer ActualValues[1], passed through
 * unchanged.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction class for instructions Left
  /// </summary>
  internal class Left : StringInstruction
  {
    #region Construction

    internal Left(BaseInstructionDependency dependency) : base(dependency)
    { }

    #endregion

    #region Methods

    #region Generation

    #region MC7+

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      if ((InstructionTemplates.TemplateValueCount != 1) || (!InstructionTemplates.OperandTypeDict.ContainsKey(CompilerConstants.TemplateStringOperandType)))
        throw new InvalidOperationException("Incorrect template parameters");

      TypeClass stringType = InstructionTemplates.OperandTypeDict[CompilerConstants.TemplateStringOperandType];

      // The count operand is not converted, so the statement's second type is that operand's own
      // signed type.
      TypeClass positionType = (ActualValues[1].Operand).SignedTypeFromIdent();

      // Any conversion statements that ConvertToString appends come before the Left statement,
      // which is added last.
      IReference str = ConvertToString(instructionCompilerStatementList, stringType, ActualValues[0]);

      IInstructionCompilerStatement outputInstructionCompilerStatement =
        PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Left);
      outputInstructionCompilerStatement.Cond = GenerateEn;
      outputInstructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
      outputInstructionCompilerStatement.Types = new TypeClass[] { stringType, positionType };
      // The destination comes first, then the converted source and the count.
      outputInstructionCompilerStatement.AddReference(ActualValues[2]);
      outputInstructionCompilerStatement.AddReference(str); // source string
      outputInstructionCompilerStatement.AddReference(ActualValues[1]); // p

      instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
    }

    #endregion

    #endregion

    #endregion
  }
}
