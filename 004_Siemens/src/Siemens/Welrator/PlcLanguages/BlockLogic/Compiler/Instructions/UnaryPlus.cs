/*
 * Emits unary plus as a single Move statement that copies IN to OUT. The statement is gated by EN
 * and carries ENO when ENO is requested or generated automatically.
 */
#region Using Directives

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOLExternal.CodeClasses;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Base;
using System;
using System.Collections.Generic;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  ///  The ^Unary_+">Unary_+ ^instruction copies the unmodified ^value from the ^input IN to the ^parameter OUT.
  /// </summary>
  internal class UnaryPlus : BaseInstruction
  {
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    internal UnaryPlus(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    #endregion

    #region Method BaseInstruction

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Exactly one template value, SrcType, is required; anything else throws before a statement
      // is built.
      if (this.InstructionTemplates.TemplateValueCount != 1 || !this.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType"))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }

      // The Move is typed with the result of IdentInfo.UnorderedTypeFromType applied to SrcType,
      // not with SrcType itself.
      TypeClass eSrcType = IdentInfo.UnorderedTypeFromType(this.InstructionTemplates.OperandTypeDict["SrcType"]);

      IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
      instructionCompilerStatement.Cond = GenerateEn;
      instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
      instructionCompilerStatement.Types = new[] { eSrcType };
      // The destination comes first: ActualValues[1] is OUT and ActualValues[0] is IN, so at least
      // two actual values must exist.
      instructionCompilerStatement.AddReference(ActualValues[1]);    // OUT param
      instructionCompilerStatement.AddReference(ActualValues[0]);    // IN param
      instructionCompilerStatementList.Add(instructionCompilerStatement);
    }

    #endregion Method BaseInstruction
  }
}
