namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  using System.Collections.Generic;

  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  using CodeGenPlus.DebugInfo;
  using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
  using Compiler.Internal;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using MC7plus.External;
  using PLInterface;

  /// <summary>
  /// Compiles an EQ instruction. 
  /// RLO = 1 if operand1 == operand2 
  /// Otherwise RLO = 0
  /// </summary>
  internal class Eq : CompareInstruction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Eq"/> class.
    /// </summary>
    /// <param name="dependency">The dependency.</param>
    internal Eq(BaseInstructionDependency dependency) : base(dependency)
    {
    }

    /// <summary>
    /// Generates MC7p code for specified instruction.
    /// </summary>
    /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Holds the template's source type; the pointer-to-NULL path later passes it on, so the
      // lookup must succeed before anything is generated.
      TypeClass type;
      if (this.InstructionTemplates.TemplateValueCount != 1
        || !this.InstructionTemplates.OperandTypeDict.TryGetValue("SrcType", out type))
      {
        // Exactly one template value with a SrcType entry is required; any other template shape
        // stops compilation before any statement is emitted.
        throw new System.InvalidOperationException("Incorrect template parameters");
      }

      IInstructionCompilerStatement instructionStatement = null;
      // The switch follows the comparison type, not the SrcType template value, so the two may
      // differ.
      var comparisonType = this.GetComparisonType();

      switch (comparisonType)
      {
        // S5TIME operands are compared by their value only: operand 0 is loaded as a word and
        // compared against operand 1 as a word.
        case TypeClass.s5time:
          // As per Bug 21309, need only value of S5TIMEs to be used while comparison
          // Hence converting S5TIMEs to WORDs to get only value.
          instructionStatement = PlusStatementsGenerator
                  .CreateInstructionCompilerStatement(PlusOperator.L_SpO);
          // The load must come before the compare, because the compare works on what this load
          // leaves behind.
          instructionStatement.AddReference(this.ActualValues[0]);
          instructionCompilerStatementList.Add(instructionStatement);

          instructionStatement = PlusStatementsGenerator
                  .CreateInstructionCompilerStatement(
                  PlusOperator.CompareEq_WToWWord);
          instructionStatement.AddReference(this.ActualValues[1]);
          instructionCompilerStatementList.Add(instructionStatement);

          // A third actual value is optional; when it is present and not null, it is ANDed in as
          // the ENO-relevant operand after the comparison.
          if (this.ActualValues.Count > 2 && this.ActualValues[2] != null)
          {
            instructionStatement = PlusStatementsGenerator
                      .CreateInstructionCompilerStatement(PlusOperator.A_ENORelevant);
            instructionStatement.AddReference(this.ActualValues[2]);
            instructionCompilerStatementList.Add(instructionStatement);
          }

          break;

        // For these types, if either operand is a constant, the code compares the non-constant
        // side against NULL instead of doing a full load and compare.
        case TypeClass.String:
        case TypeClass.UInt:
        case TypeClass.dint:
        case TypeClass.any:
        case TypeClass.pointer:
        case TypeClass.variant:
          // If any operand is constant, need to generate optimized code, to avoid loading+comparing non-reqd bytes that result in unnecessary load address in DB 
          // and inconsistency with V15 SP1
          // Bug[17855]
          // Also, one more optimization identified to take advantage of always-NULL last 2 bytes of Pointer to compare pointers in optimal way
          if ((this.ActualValues[0].Operand is IConstant) || (this.ActualValues[1].Operand is IConstant))
          {
            // Checks whether any of the operand is pointer as well one of them is constant.
            if ((this.ActualValues[0].Operand as IOperand).Type.TypeClass ==
                  TypeClass.dint || (this.ActualValues[0].Operand as IOperand).Type.TypeClass ==
                  TypeClass.String || (this.ActualValues[0].Operand as IOperand).Type.TypeClass ==
                  TypeClass.UInt || (this.ActualValues[0].Operand as IOperand).Type.TypeClass ==
                  TypeClass.any ||
                  (this.ActualValues[0].Operand as IOperand).Type.TypeClass ==
                  TypeClass.variant || (this.ActualValues[0].Operand as IOperand).Type.TypeClass ==
                  TypeClass.pointer)
            {
              // Compares if one operand is pointer - whether it is NULL or not.
              this.GenerateComparePointerWithNULL(
                      instructionCompilerStatementList, this.ActualValues[0], type, Condition.EQ);
            }
            else
            {
              // Operand 0 is not of a listed type, so operand 1 is taken as the side to test
              // against NULL.
              this.GenerateComparePointerWithNULL(
                      instructionCompilerStatementList, this.ActualValues[1], type, Condition.EQ);
            }
          }
          else
          {
            // If neither operand is a constant, the general comparison in the base class is used.
            base.GenerateMC7p(instructionCompilerStatementList);
          }

          break;
        // Composite-array and identifier operands use a separate identifier comparison with the EQ
        // condition.
        case TypeClass.adt_comp_arr:
        case TypeClass.aom_identifier:
          this.GenerateCompareAOMAndTypeIDIdents(instructionCompilerStatementList, Condition.EQ);
          break;
        default:
          base.GenerateMC7p(instructionCompilerStatementList);
          break;
      }

      // This runs after every branch, so the enable-output jump sequence is always appended last.
      this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
    }
  }
}
