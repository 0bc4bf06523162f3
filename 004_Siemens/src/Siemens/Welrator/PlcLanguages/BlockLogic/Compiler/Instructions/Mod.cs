#region Using Directives

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Base;
using System;
using System.Collections.Generic;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// The ^Mod">Mod ^instruction divides the ^value with ^integer data types from the ^input IN1 with the ^value from the ^input IN2 and writes the remainder of the division to the ^output OUT.
  /// </summary>
  internal class Mod : BaseInstruction
  {
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    internal Mod(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    #endregion

    #region Method BaseInstruction

    /// <summary>
    /// Emits one MOD statement with operands ordered OUT, IN1, IN2; the instruction's own order is
    /// IN1, IN2, OUT.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Only SrcType is read; any other template count is rejected.
      if (this.InstructionTemplates.TemplateValueCount != 1 || !this.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType"))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }

      IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Mod);
      instructionCompilerStatement.Cond = GenerateEn;
      instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
      instructionCompilerStatement.Types = new[] { this.InstructionTemplates.OperandTypeDict["SrcType"] };
      instructionCompilerStatement.AddReference(ActualValues[2]);                      // OUT param
      instructionCompilerStatement.AddReference(ActualValues[0]);                      // IN1 param
      // IN2, the divisor.
      instructionCompilerStatement.AddReference(ActualValues[1]);
      instructionCompilerStatementList.Add(instructionCompilerStatement);
    }

    #endregion Method BaseInstruction
  }
}
