/*
 * Emits a serialize operation by handing it to the shared sequence in SerializeDeserializeBase.
 * Actual value 0 is passed as the source and actual value 2 as the destination, with the last flag
 * set to true. Actual value 1 is not referenced here.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Types.DOLExternal.Literals;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DesignInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions {
  internal class Serialize : SerializeDeserializeBase {
    internal Serialize(BaseInstructionDependency dependency) : base(dependency) { }

    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Larger parameter list, values of different instructions can't be accessed like enum")]
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
      // The positions are fixed, so the instruction must supply at least three actual values.
      IReference source = new InstructionCompilerReference(ActualValues[0], false);
      IReference destination = new InstructionCompilerReference(ActualValues[2], false);
      GenerateSerializeDeserializeSequence(instructionCompilerStatementList, source, destination, true);
    }
  }
}
