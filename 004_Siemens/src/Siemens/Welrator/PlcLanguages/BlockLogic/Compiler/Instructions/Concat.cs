/*
 * Emits the MC7+ ConCat statements that join string inputs into one output. With one template
 * value, ActualValues[0] and [1] are joined into [2]. With a cardinality template of N inputs at
 * indices 0 to N-1, N-1 ConCat statements are chained through a temporary and the last one writes
 * ActualValues[N]. Each statement lists its destination first and its two sources after it. Any
 * other template shape throws.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInternal;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction class for instructions Concat
  /// </summary>
  internal class Concat : StringInstruction
  {
    #region Construction

    internal Concat(BaseInstructionDependency dependency)
      : base(dependency)
    { }

    #endregion

    #region Methods

    #region Generation

    #region MC7+

    /// <summary>
    /// The template picks the layout: one value with a string operand type gives the fixed
    /// two-input form, and two values with a string type and a cardinality give the variable-input
    /// form.
    /// </summary>
    protected override void GenerateMC7p(
      IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      if (InstructionTemplates.TemplateValueCount == 1 &&
          InstructionTemplates.OperandTypeDict.ContainsKey(CompilerConstants.TemplateStringOperandType))
      {
        TypeClass stringType =
          InstructionTemplates.OperandTypeDict[CompilerConstants.TemplateStringOperandType];

        IInstructionCompilerStatement outputInstructionCompilerStatement =
          PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConCat);
        outputInstructionCompilerStatement.Cond = GenerateEn;
        outputInstructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
        outputInstructionCompilerStatement.Types = new TypeClass[] { stringType };
        outputInstructionCompilerStatement.AddReference(ActualValues[2]);

        // ConvertToString receives the statement list, so any statements it appends come before
        // this ConCat, which is added last.
        outputInstructionCompilerStatement.AddReference(
          ConvertToString(instructionCompilerStatementList, stringType, ActualValues[0]));
        outputInstructionCompilerStatement.AddReference(
          ConvertToString(instructionCompilerStatementList, stringType, ActualValues[1]));

        instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
      }
      else if ((InstructionTemplates.TemplateValueCount == 2) &&
               (InstructionTemplates.OperandTypeDict.ContainsKey(CompilerConstants.TemplateStringOperandType) &&
                (InstructionTemplates.CardinalityDict.ContainsKey(CompilerConstants.TemplateCardinalityCard))))
      {
        TypeClass stringType = InstructionTemplates.OperandTypeDict[CompilerConstants.TemplateStringOperandType];
        // stringCardinality counts the string inputs, so ActualValues[stringCardinality] is the
        // output; with 3 inputs the output is at index 3.
        int stringCardinality = InstructionTemplates.CardinalityDict[CompilerConstants.TemplateCardinalityCard];

        IInstructionCompilerStatement outputInstructionCompilerStatement =
          PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConCat);

        // The temporary stays null when there are only two inputs, and the final statement then
        // joins those two directly.
        IReference tempRef = null;

        // Example with 4 inputs: temp = in0 + in1 here, temp = temp + in2 in the loop, then output
        // = temp + in3 in the final statement.
        if (stringCardinality > 2)
        {
          // find a temporary reference for the intermediate result
          ISplSwType tempType = GetSplType(0, stringType, string.Empty);
          // For a String or Wstring output held in a virtual resource, the temporary is sized from
          // that output's own character capacity.
          if ((stringType == TypeClass.Wstring || stringType == TypeClass.String) &&
               (ActualValues[stringCardinality] != null && ActualValues[stringCardinality].Operand is IVirtualResource))
          {
            IOperand op = ActualValues[stringCardinality].Operand as IOperand;

            uint sizeOfVar = op.BitSize;
            // Example: a String output of 2048 bits with an 8-bit widest member gives 256 - 2 =
            // 254 characters.
            uint contentWidestBitSize = (op as IVirtualResource).WidestMemberBitSize;
            // two chars for the maxLen and curLen
            uint strLen = (uint)(sizeOfVar / contentWidestBitSize) - 2;
           
            IIdent tempIdent;
            if (stringType == TypeClass.Wstring)
            {
              tempIdent = CompilerTempIdentProvider.GetTempWStringIdent(strLen, LocalStackStorageType.PoolVarMemCstRam, null);
            }
            else
            {
              tempIdent = CompilerTempIdentProvider.GetTempStringIdent(
                strLen, LocalStackStorageType.PoolVarMemCstRam, null);
            }

            tempRef = new InstructionCompilerReference(ActualValues[stringCardinality].UId, tempIdent);
          }
          else
          {
            tempRef = CompilerTempIdentProvider.GetTempRef(ActualValues[stringCardinality].UId, tempType, false);
          }

          outputInstructionCompilerStatement =
            PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConCat);
          // Only this first statement of the chain carries the EN condition, and its ENO is set no
          // matter what the instruction's ENO settings are.
          outputInstructionCompilerStatement.Cond = GenerateEn;
          outputInstructionCompilerStatement.Eno = true;
          outputInstructionCompilerStatement.Types = new TypeClass[] { stringType };
          // The temporary is the destination here and the left source of every later step.
          outputInstructionCompilerStatement.AddReference(tempRef);

          outputInstructionCompilerStatement.AddReference(ConvertToString(instructionCompilerStatementList, stringType, ActualValues[0]));
          outputInstructionCompilerStatement.AddReference(ConvertToString(instructionCompilerStatementList, stringType, ActualValues[1]));

          instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
        }

        // Runs stringCardinality - 3 times and appends inputs 2 through stringCardinality - 2; it
        // runs zero times for 3 inputs and appends inputs 2 and 3 for 5 inputs.
        for (int i = 0; i < stringCardinality - 3; i++)
        {
          outputInstructionCompilerStatement =
            PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConCat);
          outputInstructionCompilerStatement.Cond = true;
          outputInstructionCompilerStatement.Eno = true;
          outputInstructionCompilerStatement.Types = new TypeClass[] { stringType };
          outputInstructionCompilerStatement.AddReference(tempRef);

          outputInstructionCompilerStatement.AddReference(tempRef);
          outputInstructionCompilerStatement.AddReference(ConvertToString(instructionCompilerStatementList, stringType, ActualValues[i + 2]));

          instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
        }

        outputInstructionCompilerStatement =
          PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConCat);
        // EN goes on this statement only when no chain comes before it, and the instruction's ENO
        // setting is applied at this last step.
        outputInstructionCompilerStatement.Cond = stringCardinality > 2 ? true : GenerateEn;
        outputInstructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
        outputInstructionCompilerStatement.Types = new TypeClass[] { stringType };
        outputInstructionCompilerStatement.AddReference(ActualValues[stringCardinality]);

        // With a temporary, this step appends the last input to it; with two inputs,
        // stringCardinality - 2 is 0, so inputs 0 and 1 are joined.
        outputInstructionCompilerStatement.AddReference(tempRef ?? ConvertToString(instructionCompilerStatementList, stringType, ActualValues[stringCardinality - 2]));
        outputInstructionCompilerStatement.AddReference(ConvertToString(instructionCompilerStatementList, stringType, ActualValues[stringCardinality - 1]));

        instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
      }
      else
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }
    }

    #endregion

    #endregion

    #endregion
  }
}
