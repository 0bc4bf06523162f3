namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  using System.Collections.Generic;

  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  using CodeGenPlus.DebugInfo;
  using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
  using MC7plus.External;
  using Compiler.Internal;

  /// <summary>
  /// Compiles a Ld_In instruction. This command loads a range of bits from an array to RLO
  /// </summary>
  internal class Ld_In : BaseInstruction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Ld_In"/> class.
    /// </summary>
    /// <param name="dependency">The dependency.</param>
    public Ld_In(BaseInstructionDependency dependency) : base(dependency)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Ld_In"/> class.
    /// </summary>
    /// <param name="dependency">The dependency.</param>
    /// <param name="isENORelevant">ENO relevancy flag</param>
    internal Ld_In(BaseInstructionDependency dependency, bool isENORelevant) : base(dependency)
    {
        // Only this constructor sets the ENO flag; the public constructor leaves it at its
        // default.
        m_IsENORelevant = isENORelevant;
    }

    /// <summary>
    /// Generates MC7p code for specified instruction.
    /// </summary>
    /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Exactly three operands are required, and all three are passed to the single emitted
      // statement.
      if (this.ActualValues.Count != 3)
      {
        throw new BlockLogicException("Wrong amount of operands");
      }

      // The template can only have one value!
      if ((this.InstructionTemplates.TemplateValueCount != 1) || (this.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType") == false))
      {
        // The statement's Types array is built from SrcType, so that entry has to be present.
        throw new BlockLogicException("Incorrect template parameters");
      }

      var dataType = this.InstructionTemplates.OperandTypeDict["SrcType"];

      // SrcType must be one of the bit-addressable types listed in IsValidType, or compilation
      // stops here.
      if (this.IsValidType(dataType) == false)
      {
        throw new BlockLogicException("Operands type: " + dataType.ToString() + " does not match BOOL");
      }

      var instructionStatement = PlusStatementsGenerator
              .CreateInstructionCompilerStatement(PlusOperator.X_ENORelevant);

      // The operands are added in order 0, 1, 2; the statement depends on this position.
      instructionStatement.AddReference(this.ActualValues[0]);
      instructionStatement.AddReference(this.ActualValues[1]);
      instructionStatement.AddReference(this.ActualValues[2]);
      // The statement carries exactly one type, the template's SrcType.
      instructionStatement.Types = new TypeClass[] { dataType };

      instructionCompilerStatementList.Add(instructionStatement);
    }

    /// <summary>
    /// Determines whether [is valid type] [the specified type].
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns>
    ///   <c>true</c> if [is valid type] [the specified type]; otherwise, <c>false</c>.
    /// </returns>
    private bool IsValidType(TypeClass type)
    {
      // Only these type classes are accepted as the source of a bit-range load; every other type
      // returns false.
      switch (type)
      {
        case TypeClass.bit:
        case TypeClass.word:
        case TypeClass.dword:
        case TypeClass.lword:
        case TypeClass.array:
        case TypeClass.byte_str:
        case TypeClass.date_and_time:
        case TypeClass.date_and_time_long:
        case TypeClass.dt:
        case TypeClass.timer:
          return true;
      }

      return false;
    }
  }
}
