/*
 * Emits one typed Swap statement after checking that the template carries exactly one value, named
 * value_type. The operand type comes from that template entry, EN and ENO come from the
 * instruction flags, and the single statement is appended to the caller's list.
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
  internal class Swap : BaseInstruction {
    internal Swap(BaseInstructionDependency dependency) : base(dependency) { }

    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Larger parameter list, values of different instructions can't be accessed like enum")]
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
      // A different template count or a missing key throws InvalidOperationException before
      // anything is added, so the caller's list is left unchanged.
      if (InstructionTemplates.TemplateValueCount != 1 ||
          !InstructionTemplates.OperandTypeDict.ContainsKey("value_type")) {
        throw new System.InvalidOperationException("Incorrect template parameters");
      }
      IInstructionCompilerStatement swapStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Swap);
      swapStatement.Cond = GenerateEn;
      // ENO is emitted when it was requested or when automatic ENO generation is on.
      swapStatement.Eno = GenerateEno || AutomaticalENOGeneration;
      swapStatement.Types = new TypeClass[] { InstructionTemplates.OperandTypeDict["value_type"] };
      // Actual value 1 is added before actual value 0, so the reference order is the reverse of
      // the actual-value order.
      swapStatement.AddReference(ActualValues[1]);
      swapStatement.AddReference(ActualValues[0]);
      instructionCompilerStatementList.Add(swapStatement);
    }
  }
}
