/*
 * Emits one MC7+ Insert statement that writes ActualValues[3] from the two strings ActualValues[0]
 * and ActualValues[1] and the integer ActualValues[2], after both strings have gone through
 * ConvertToString.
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
  /// Instruction class for instructions Insert
  /// </summary>
  internal class Insert : StringInstruction
  {
    #region Construction

    internal Insert(BaseInstructionDependency dependency) : base(dependency)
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

      // The position operand is passed through unconverted, so the statement's second type is its
      // own signed type.
      TypeClass positionType = (ActualValues[2].Operand).SignedTypeFromIdent();

      // ConvertToString receives the statement list, so any conversions it appends come before the
      // Insert statement added at the end.
      IReference str1 = ConvertToString(instructionCompilerStatementList, stringType, ActualValues[0]);
      IReference str2 = ConvertToString(instructionCompilerStatementList, stringType, ActualValues[1]);

      IInstructionCompilerStatement outputInstructionCompilerStatement =
        PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Insert);
      outputInstructionCompilerStatement.Cond = GenerateEn;
      outputInstructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
      outputInstructionCompilerStatement.Types = new TypeClass[] { stringType, positionType };
      // The destination comes first, then the two strings, and the integer operand last.
      outputInstructionCompilerStatement.AddReference(ActualValues[3]);
      outputInstructionCompilerStatement.AddReference(str1); // source string
      outputInstructionCompilerStatement.AddReference(str2); // inserted string
      outputInstructionCompilerStatement.AddReference(ActualValues[2]);

      instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
    }

    #endregion

    #endregion

    #endregion
  }
}
