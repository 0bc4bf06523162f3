/*
 * Emits a single Norm_X statement for the normalisation instruction. The statement is gated by EN
 * and carries ENO when ENO is requested or generated automatically. The template is validated
 * first, both types are passed to the statement, and the actual values are reordered so that OUT
 * comes first.
 */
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
  /// The ^Norm_X">Norm_X ^instruction normalizes the integer input value VALUE linearly to the value range of the ^input MIN and the ^input MAX.
  /// </summary>
  internal class Norm_X : BaseInstruction
  {
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    internal Norm_X(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    #endregion

    #region Method BaseInstruction

    /// <summary>
    /// Reads every type from the template and references ActualValues at indexes 0 to 3, so four
    /// actual values must be present.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Needs exactly two template values, src_type and dest_type; otherwise the method throws
      // before emitting anything.
      if (this.InstructionTemplates.TemplateValueCount != 2 || !this.InstructionTemplates.OperandTypeDict.ContainsKey("src_type") || !this.InstructionTemplates.OperandTypeDict.ContainsKey("dest_type"))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }

      IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Norm_X);
      instructionCompilerStatement.Cond = GenerateEn;
      instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
      // The destination type comes first and the source type second, matching OUT being the first
      // reference.
      instructionCompilerStatement.Types = new[] {
        this.InstructionTemplates.OperandTypeDict["dest_type"],
        this.InstructionTemplates.OperandTypeDict["src_type"]
      };
      // ActualValues holds IN, MIN, MAX and OUT at indexes 0 to 3, while the statement takes OUT
      // first and then IN, MIN and MAX.
      instructionCompilerStatement.AddReference(ActualValues[3]);                         // OUT param
      instructionCompilerStatement.AddReference(ActualValues[0]);                         // IN param
      instructionCompilerStatement.AddReference(ActualValues[1]);                         // MIN param
      instructionCompilerStatement.AddReference(ActualValues[2]);                         // MAX param
      instructionCompilerStatementList.Add(instructionCompilerStatement);
    }

    #endregion Method BaseInstruction
  }
}
