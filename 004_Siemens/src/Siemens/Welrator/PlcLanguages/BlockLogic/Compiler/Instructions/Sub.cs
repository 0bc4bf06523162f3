#region Using Directives

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Base;
using System;
using System.Collections.Generic;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// The Sub">Sub ^instruction subtracts the integer ^value from the ^input IN2 from the integer ^value in the ^input IN1 and writes the difference to the ^parameter OUT.
  /// </summary>
  internal class Sub : BaseInstruction
  {
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    internal Sub(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    /// <param name="isENORelevant">Determine if need consider EN ENO in processing an instruction.</param>
    internal Sub(BaseInstructionDependency dependency, bool isENORelevant)
      : base(dependency)
    {
      // This constructor also turns off automatic ENO generation on the dependency, so a Sub built
      // this way adds ENO only when GenerateEno is set.
      m_IsENORelevant = isENORelevant;
      dependency.SetAutomaticalEnoGenerationFalse();
    }

    #endregion

    #region Method BaseInstruction

    /// <summary>
    /// Emits SUB as OUT = IN1 - IN2; the order of the last two references decides the sign.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      TypeClass eSrcType;

      if (this.InstructionTemplates.TemplateValueCount != 1 || !this.InstructionTemplates.OperandTypeDict.TryGetValue("SrcType", out eSrcType))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }
      // convert DWORD to DINT|LREAL|TIME_OF_DAY|TIME
      eSrcType = CompilerUtility.MathTypeFromType(eSrcType);

      // Uses the mapped math type for the statement.
      IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Sub);
      instructionCompilerStatement.Cond = GenerateEn;
      instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
      instructionCompilerStatement.Types = new[] { eSrcType };
      instructionCompilerStatement.AddReference(ActualValues[2]);                      // OUT param
      instructionCompilerStatement.AddReference(ActualValues[0]);                      // IN1 param
      instructionCompilerStatement.AddReference(ActualValues[1]);                      // IN2 param
      instructionCompilerStatementList.Add(instructionCompilerStatement);
    }

    #endregion Method BaseInstruction
  }
}
