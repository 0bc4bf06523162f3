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
  /// The Scale_X">Scale_X ^instruction maps the integer input value VALUE linearly to the value range of the ^input parameter MIN and the ^input parameter MAX.
  /// </summary>
  internal class Scale_X : BaseInstruction
  {
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    internal Scale_X(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    #endregion

    #region Method BaseInstruction

    /// <summary>
    /// Emits SCALE_X; the statement order OUT, MIN, MAX, VALUE differs from the instruction's own
    /// order MIN, VALUE, MAX, OUT.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      if (this.InstructionTemplates.TemplateValueCount != 2 || !this.InstructionTemplates.OperandTypeDict.ContainsKey("src_type") || !this.InstructionTemplates.OperandTypeDict.ContainsKey("dest_type"))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }

      IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Scale_X);
      instructionCompilerStatement.Cond = GenerateEn;
      instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
      instructionCompilerStatement.Types = new[] {
        this.InstructionTemplates.OperandTypeDict["dest_type"],
        this.InstructionTemplates.OperandTypeDict["src_type"]
      };// first type is needed for OUT ident; second type is needed for both INs
      instructionCompilerStatement.AddReference(ActualValues[3]);                         // OUT param
      // Index 0 is MIN and index 1 is VALUE, so VALUE goes last.
      instructionCompilerStatement.AddReference(ActualValues[0]);                         // MIN
      instructionCompilerStatement.AddReference(ActualValues[2]);                         // MAX
      instructionCompilerStatement.AddReference(ActualValues[1]);                         // IN param
      instructionCompilerStatementList.Add(instructionCompilerStatement);
    }

    #endregion Method BaseInstruction
  }
}
