namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  using System.Collections.Generic;

  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  using CodeGenPlus.DebugInfo;
  using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
  using MC7plus.External;
  using PLInterface;

  /// <summary>
  /// Compiles an GE instruction. 
  /// RLO = 1 if operand1 >= operand2 
  /// Otherwise RLO = 0
  /// </summary>
  internal class Ge : CompareInstruction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Ge"/> class.
    /// </summary>
    /// <param name="dependency">The dependency.</param>
    internal Ge(BaseInstructionDependency dependency) : base(dependency)
    {
    }

    /// <summary>
    /// Generates MC7p code for specified instruction.
    /// </summary>
    /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // The value is read here only to check the template; the code generation below does not use
      // it.
      TypeClass type;
      // The template can only have one value!
      if (this.InstructionTemplates.TemplateValueCount != 1
          || !this.InstructionTemplates.OperandTypeDict.TryGetValue("SrcType", out type))
      {
        // Any template other than a single SrcType entry is rejected before code generation
        // starts.
        throw new System.InvalidOperationException("Incorrect template parameters");
      }

      // Ordering comparisons have no special type handling, so the whole comparison comes from the
      // base class.
      base.GenerateMC7p(instructionCompilerStatementList);

      // The enable-output jump sequence must follow the comparison code.
      this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
    }
  }
}
