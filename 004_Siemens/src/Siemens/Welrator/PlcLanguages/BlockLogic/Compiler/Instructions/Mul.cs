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
  /// The ^Mul">Mul ^instruction multiplies the ^value from the ^input IN1:Card with the ^value from the ^input IN2..Card- 1.1>Card and writes the product to the ^destination OUT.
  /// </summary>
  internal class Mul : BaseInstruction
  {
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    internal Mul(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    #endregion

    #region Method BaseInstruction

    /// <summary>
    /// Emits a single two-input MUL with operands ordered OUT, IN1, IN2.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // A template without "Card" or "SrcType" is rejected before the indexer lookups below, which
      // would otherwise throw on a missing key.
      if (this.InstructionTemplates.TemplateValueCount != 2 || !this.InstructionTemplates.CardinalityDict.ContainsKey("Card") || !this.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType"))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }

      int iCardinality = this.InstructionTemplates.CardinalityDict["Card"];

      // according to internal regulations this instruction used only with cardinality 2
      if (iCardinality != 2)
      {
        // More than two factors are refused here, so ActualValues[2] is always OUT.
        throw new NotSupportedException("MULL with cardinality !=2 is not supported");
      }

      IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Mul);
      instructionCompilerStatement.Cond = GenerateEn;
      instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
      instructionCompilerStatement.Types = new[] { this.InstructionTemplates.OperandTypeDict["SrcType"] };
      instructionCompilerStatement.AddReference(ActualValues[2]);                      // OUT param
      instructionCompilerStatement.AddReference(ActualValues[0]);                      // IN1 param
      instructionCompilerStatement.AddReference(ActualValues[1]);                      // IN2 param
      instructionCompilerStatementList.Add(instructionCompilerStatement);
    }

    #endregion Method BaseInstruction
  }
}
