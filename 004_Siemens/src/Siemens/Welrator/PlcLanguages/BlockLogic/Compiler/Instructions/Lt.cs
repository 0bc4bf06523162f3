namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  using System.Collections.Generic;

  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  using CodeGenPlus.DebugInfo;
  using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
  using MC7plus.External;
  using PLInterface;

  /// <summary>
  /// Compiles an LT instruction. 
  /// RLO = 1 if operand1 < operand2 
  /// Otherwise RLO = 0
  /// </summary>
  internal class Lt : CompareInstruction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Lt"/> class.
    /// </summary>
    /// <param name="dependency">The dependency.</param>
    internal Lt(BaseInstructionDependency dependency) : base(dependency)
    {
    }

    /// <summary>
    /// Generates MC7p code for specified instruction.
    /// </summary>
    /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Anything other than a single template value with a SrcType entry is rejected.
      if ((this.InstructionTemplates.TemplateValueCount != 1) || (this.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType") == false))
      {
        throw new System.InvalidOperationException("Incorrect template parameters");
      }

      // The value is not used; the comparison is generated entirely by the base class.
      var dataType = this.InstructionTemplates.OperandTypeDict["SrcType"];

      base.GenerateMC7p(instructionCompilerStatementList);
      // The enable-output jump sequence must come after the comparison.
      this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
    }
  }
}
