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
  /// The ^Neg">Neg ^instruction negates the ^value from the ^input IN (i.e. inverts the sign) and writes the result to the ^parameter OUT.
  /// </summary>
  internal class Neg : BaseInstruction
  {
    #region Constructor (Neg)

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    internal Neg(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    #endregion

    #region Method BaseInstruction

    /// <summary>
    /// Emits a NEG statement with operands ordered OUT, IN.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      TypeClass eSrcType;

      if (this.InstructionTemplates.TemplateValueCount != 1 || !this.InstructionTemplates.OperandTypeDict.TryGetValue("SrcType", out eSrcType))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }
      //convert DWORD to DINT|LREAL
      eSrcType = CompilerUtility.MathTypeFromType(eSrcType);

      // The mapped math type is used, not the raw template type.
      IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Neg);
      instructionCompilerStatement.Cond = GenerateEn;
      instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
      instructionCompilerStatement.Types = new[] { eSrcType };
      instructionCompilerStatement.AddReference(ActualValues[1]);                       // OUT param
      instructionCompilerStatement.AddReference(ActualValues[0]);                       // IN1 param
      instructionCompilerStatementList.Add(instructionCompilerStatement);
    }

    #endregion Method BaseInstruction
  }
}
