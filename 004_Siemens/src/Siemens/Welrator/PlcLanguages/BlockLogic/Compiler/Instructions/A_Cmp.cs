/*
 * Emits the code-generator statements for a two-operand comparison. GenerateMC7p first checks the
 * operands and the template. It then reads the source type and the relation from the template and
 * builds one ACmp statement over the first two actual values. When a third, non-null actual value
 * is present, it also appends an A statement that references that value.
 */
#region Using Directives

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.PLInterface;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// The ^A_Cmp">A_Cmp ^instruction compares the two ^input values IN1 and IN2 based on the ^comparison operation set in the drop-down list. If the ^result of the comparison operation is ^TRUE, the ^logical operation RLO is set to ^1.   
  /// </summary>
  internal class A_Cmp : BaseInstruction
  {
    #region Field
    /// <summary>
    /// Holds the relation used by the comparison. It starts as Condition.Unknown, and GenerateMC7p
    /// writes the template's Relation entry into it through the out parameter, so a value set
    /// through the Condition setter is replaced once that lookup succeeds.
    /// </summary>
    private Condition m_Condition;
    #endregion Field

    #region Properties

    protected Condition Condition { set => m_Condition = value; }
    #endregion Property

    #region Constructor (A_Cmp)

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    public A_Cmp(BaseInstructionDependency dependency)
      : base(dependency)
    {
      m_Condition = Condition.Unknown;
      // Marks ENO as not relevant for this instruction; the ACmp statement built below sets no
      // Cond or Eno flag.
      m_IsENORelevant = false;
    }

    #endregion

    #region Method BaseInstruction

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // IN1 and IN2 are mandatory; a third value is optional and is handled at the end of the
      // method.
      if (ActualValues.Count < 2)
      {
        throw new BlockLogicException("Wrong amount of operands");
      }
      // Requires exactly two template values: SrcType gives the operand type and Relation gives
      // the condition. If either is missing, the method throws before it emits anything.
      if (this.InstructionTemplates.TemplateValueCount != 2 || 
        !this.InstructionTemplates.OperandTypeDict.TryGetValue("SrcType", out TypeClass eSrcType) || 
        !this.InstructionTemplates.OperationDict.TryGetValue("Relation", out m_Condition))
      {
        throw new BlockLogicException("Incorrect template parameters");
      }

      // Rejects a template whose relation resolves to Unknown, so an ACmp statement is never
      // emitted without a concrete relation.
      if (m_Condition == Condition.Unknown)
      {
        throw new BlockLogicException("Wrong condition type selected");
      }

      // References are added in operand order, IN1 then IN2, and the statement carries the single
      // source type and the chosen relation.
      IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ACmp);
      instructionCompilerStatement.AddReference(ActualValues[0]);
      instructionCompilerStatement.AddReference(ActualValues[1]);
      instructionCompilerStatement.Types = new[] { eSrcType };
      instructionCompilerStatement.Condition = m_Condition;
      instructionCompilerStatementList.Add(instructionCompilerStatement);

      // "NET"
      // "A""resultStatusWord"; "
      if (ActualValues.Count > 2 && ActualValues[2] != null)
      {
        // Emitted only when a third value exists and is not null. For example, three actual values
        // with a non-null third one produce two statements: ACmp followed by A.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.A);
        instructionCompilerStatement.AddReference(ActualValues[2]); // error bit
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }
    }
    #endregion Method BaseInstruction
  }
}
