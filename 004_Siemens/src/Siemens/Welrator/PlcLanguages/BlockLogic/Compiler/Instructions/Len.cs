/*
 * Emits one MC7+ Len statement that writes into ActualValues[1] a value of the template's return
 * type, taken from the string ActualValues[0] after it is converted to the template's string type.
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
  /// Instruction class for instructions Len
  /// </summary>
  internal class Len : StringInstruction
  {
    #region Construction

    internal Len(BaseInstructionDependency dependency) : base(dependency)
    { }

    #endregion

    #region Methods

    #region Generation

    #region MC7+

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Both the string operand type and the return operand type must be in the template; without
      // either of them, generation throws.
      if ((InstructionTemplates.TemplateValueCount != 2) || 
          (!InstructionTemplates.OperandTypeDict.ContainsKey(CompilerConstants.TemplateStringOperandType)) ||
          (!InstructionTemplates.OperandTypeDict.ContainsKey(CompilerConstants.TemplateReturnOperandType)))
        throw new InvalidOperationException("Incorrect template parameters");

      TypeClass stringType = InstructionTemplates.OperandTypeDict[CompilerConstants.TemplateStringOperandType];
      TypeClass positionType = InstructionTemplates.OperandTypeDict[CompilerConstants.TemplateReturnOperandType];

      IReference str = ConvertToString(instructionCompilerStatementList, stringType, ActualValues[0]);

      IInstructionCompilerStatement outputInstructionCompilerStatement =
        PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Len);
      outputInstructionCompilerStatement.Cond = GenerateEn;
      outputInstructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
      // The result type comes first in Types and the string type second, which is the reverse of
      // the other string instructions here.
      outputInstructionCompilerStatement.Types = new TypeClass[] { positionType, stringType };
      // Destination first, then the converted source; any conversion statements were appended
      // before this one.
      outputInstructionCompilerStatement.AddReference(ActualValues[1]);
      outputInstructionCompilerStatement.AddReference(str); // source string

      instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
    }

    #endregion

    #endregion

    #endregion
  }
}
