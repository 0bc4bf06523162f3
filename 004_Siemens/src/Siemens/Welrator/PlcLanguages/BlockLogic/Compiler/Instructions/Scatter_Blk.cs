/*
 * Builds a single Move_Block statement for a block scatter, taking the source and count types from
 * the instruction's template parameters. GenerateMC7p checks the template shape, applies EN and
 * ENO handling, and appends the one statement to the caller's list. If the check throws, the list
 * gets nothing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Diagnostics;
using Siemens.Welrator.Lang.Types.DOLExternal.Literals;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DesignInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.DesignInterface.Data;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instructions;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions {
  internal class Scatter_Blk : BaseInstruction {
    internal Scatter_Blk(BaseInstructionDependency dependency) : base(dependency) { }

    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Larger parameter list, values of different instructions can't be accessed like enum")]
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
      // The template must hold exactly three values, and all three keys must be present even
      // though only src_type and count_type are read below. Any other shape stops code generation
      // with InvalidOperationException.
      if (InstructionTemplates.TemplateValueCount != 3 ||
          !InstructionTemplates.OperandTypeDict.ContainsKey("src_type") ||
          !InstructionTemplates.OperandTypeDict.ContainsKey("dest_type") ||
          !InstructionTemplates.OperandTypeDict.ContainsKey("count_type") ) {
        throw new System.InvalidOperationException("Incorrect template parameters");
      }

      TypeClass srcIndexType = InstructionTemplates.OperandTypeDict["src_type"];
      // The destination element type is fixed to Bool instead of being taken from dest_type.
      TypeClass destIndexType = TypeClass.Bool;
      TypeClass countValueType = InstructionTemplates.OperandTypeDict["count_type"];
      IInstructionCompilerStatement moveStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move_Block);
      moveStatement.Cond = GenerateEn;
      // ENO is produced when it was requested or when automatic ENO generation is on.
      moveStatement.Eno = GenerateEno || AutomaticalENOGeneration;
      moveStatement.Types = new[] { destIndexType, srcIndexType, countValueType };
      // References are appended as actual values 2, 0 and then 1, so the emitted operand order
      // differs from the instruction's parameter order. The three type slots above are given in a
      // matching three-slot order.
      moveStatement.AddReference(ActualValues[2]);
      moveStatement.AddReference(ActualValues[0]);
      moveStatement.AddReference(ActualValues[1]);
      instructionCompilerStatementList.Add(moveStatement);
    }
  }
}
