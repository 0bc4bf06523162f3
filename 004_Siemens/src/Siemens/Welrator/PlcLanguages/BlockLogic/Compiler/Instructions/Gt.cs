namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  using System.Collections.Generic;

  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  using CodeGenPlus.DebugInfo;
  using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
  using Compiler.Internal;
  using MC7plus.External;
  using PLInterface;

  /// <summary>
  /// Compiles an GT instruction. 
  /// RLO = 1 if operand1 > operand2 
  /// Otherwise RLO = 0
  /// </summary>
  internal class Gt : CompareInstruction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Gt"/> class.
    /// </summary>
    /// <param name="dependency">The dependency.</param>
    internal Gt(BaseInstructionDependency dependency) : base(dependency)
    {
    }

    /// <summary>
    /// Generates MC7p code for specified instruction.
    /// </summary>
    /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // The template can only have one value!
      if ((this.InstructionTemplates.TemplateValueCount != 1)
        || (this.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType") == false))
      {
        // The SrcType key is checked first so that the indexer below cannot throw
        // KeyNotFoundException.
        throw new System.InvalidOperationException("Incorrect template parameters");
      }

      // The value read here is not used afterwards; the check above is what matters.
      var dataType = this.InstructionTemplates.OperandTypeDict["SrcType"];
      base.GenerateMC7p(instructionCompilerStatementList);
      // The enable-output jump sequence is appended after the base comparison.
      this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
    }
  }
}
