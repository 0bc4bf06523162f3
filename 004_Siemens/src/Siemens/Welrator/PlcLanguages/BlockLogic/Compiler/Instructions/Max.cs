/*
 * Emits code-generator statements that write the greatest of the cardinality inputs to OUT.
 * GenerateMC7p reads the cardinality and value type from the template and then takes one of two
 * paths. Types flagged by NeedDTLMacro go through the base compare macro, wrapped by an optional
 * EN jump and a closing label. All other types become a chain of Max statements that folds the
 * inputs through a temporary into OUT. Date and Date_And_Time operands are first routed through
 * LDT temporaries, with input conversions emitted before the chain and output conversions emitted
 * after it.
 */
#region Using Directives

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Base;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Linq;
using System.Collections.Generic;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// The ^Max">Max ^instruction searches for the greatest ^value in the ^input data.
  /// The ^Max instruction writes the greatest ^value to the ^parameter OUT.
  /// </summary>
  internal class Max : MinMaxLimitBase
  {
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    internal Max(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    #endregion

    #region Method BaseInstruction

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      int cardinality;
      TypeClass eSrcType;

      // Requires exactly two template values: the cardinality under "card" and the operand type
      // under "value_type". If either is missing, the method throws before it emits any statement.
      if (
        (this.InstructionTemplates.TemplateValueCount != 2) ||
        !this.InstructionTemplates.CardinalityDict.TryGetValue("card", out cardinality) ||
        !this.InstructionTemplates.OperandTypeDict.TryGetValue("value_type", out eSrcType))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }
      
      // some types could not be handled by CodeGen+ (MAX/MIN/LIMIT) and should be handled by compiler
      bool needDtlMacro = NeedDTLMacro(eSrcType);

      // convert DWORD to DINT|REAL|TIME_OF_DAY|DTL|TIME
      eSrcType = CompilerUtility.MathTypeFromType(eSrcType);

      // At this point eSrcType holds the mapped math type, while needDtlMacro was decided from the
      // template's original type, so the path choice does not depend on the mapping.
      IInstructionCompilerStatement instructionCompilerStatement;

      // The label and its reference are created on both paths, but only the macro path uses them:
      // the EN jump targets the label and the closing Nop carries it.
      var instrMnemonicLabel = CompilerTempIdentProvider.CreateTempLabel();
      var instrMnemonicIdentRef = new InstructionCompilerReference(GetEnUid(), instrMnemonicLabel);

      // IF WE SHOULD GENERATE MACRO FOR DTL->|TOD->|TIME->DWORD
      if (needDtlMacro)
      {
        // "NET ( en == 0 )"
        // "JMP instr_mnemonic; "
        if (GenerateEn)
        {
          // When EN is used, a negated conditional jump skips to the closing label, so with EN
          // false neither the OUT initialisation nor the comparisons run.
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Jump);
          instructionCompilerStatement.Cond = true;
          instructionCompilerStatement.Negated = true;
          instructionCompilerStatement.AddReference(instrMnemonicIdentRef);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        // init OUT param
        InitializeOutputAsNeeded(instructionCompilerStatementList, cardinality, eSrcType);

        // comparing operands
        GenerateMinMaxMacro(instructionCompilerStatementList, Condition.GreaterThan, cardinality, instrMnemonicIdentRef);

        // instr_mnemonic:
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Nop);
        // The Nop only carries the jump label. It must come after the macro so that a skipped
        // instruction lands past all of the comparison code.
        instructionCompilerStatement.AddReference(instrMnemonicIdentRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }
      else
      {
        // convert input types from DTL|TOD|TIME to DINT|TIME_OF_DAY|TIME
        var eMathType = CompilerUtility.MathTypeFromType(eSrcType);

        // We should pass another types to the cg+ as original types, because cg doesn't support comparison for some types natively
        var outputConvertAmount = 0;
        // Becomes true only when some Output or InOut is given a temporary; it gates the output
        // conversion pass that follows the chain.
        var outputNeedConvert = false;
        IList<IReference> processValues = new List<IReference>();

        // Only Date and Date_And_Time are widened; they are compared as DateTime. processValues
        // receives exactly one entry per actual value, in the same order, so later indexes line up
        // with ActualValues and LibParamInfos.
        if (eSrcType == TypeClass.Date || eSrcType == TypeClass.Date_And_Time)
        {
          // convert types to DINT|TIME_OF_DAY|TIME
          eMathType = CompilerUtility.MathTypeFromType(TypeClass.DateTime);
          var paraIndex = 0;
          foreach (var actualValue in ActualValues)
          {
            // LibParamInfos is read with the same index as ActualValues, so both must describe the
            // same parameters in the same order.
            var libPara = LibParamInfos[paraIndex];
            switch (libPara.Section)
            {
              case Section.Input:
                if (actualValue.Operand.AsIOperand().Type.TypeClass != TypeClass.DateTime)
                {
                  // An input that is not already DateTime is replaced by an LDT temporary that
                  // shares the original UId. Its conversion is emitted before any Max statement,
                  // so the temporary already holds the value when it is compared.
                  var reference = CompilerTempIdentProvider.GetTempRef(actualValue.UId, GetSplType(0, TypeClass.DateTime, "LDT"), false);
                  reference.UId = actualValue.UId;
                  ImplicitConvertHelper.GenerateImplicitInputConvert(instructionCompilerStatementList,
                    GenerateEn,
                    EnIdent,
                    GenerateEno,
                    EnoIdent,
                    actualValue,
                    reference,
                    TypeClass.DateTime,
                    out _,
                    reference.UId);
                  processValues.Add(reference);
                }
                else
                {
                  processValues.Add(actualValue);
                }
                break;
              case Section.InOut:
              case Section.Output:
              {
                if (ImplicitConvertHelper.NeedsInputConversion((IOperand)actualValue.Operand, TypeClass.DateTime))
                {
                  // An output gets a temporary here but no conversion yet. Max writes into the
                  // temporary, and the conversion to the real output is emitted at the end; each
                  // such output increments outputConvertAmount.
                  var reference = CompilerTempIdentProvider.GetTempRef(actualValue.UId, GetSplType(0, TypeClass.DateTime, "LDT"), false);
                  reference.UId = actualValue.UId;
                  processValues.Add(reference);
                  outputNeedConvert = true;
                  outputConvertAmount++;
                }
                else
                {
                  processValues.Add(actualValue);
                }
                break;
              }
              default:
                processValues.Add(actualValue);
                break;
            }

            paraIndex++;
          }

          // Publishes how many outputs were routed through temporaries; for example, it is 1 when
          // only OUT needed one.
          ImplicitConvertHelper.OutputConverts = outputConvertAmount;
        }
        else
        {
          // Other types use ActualValues directly, so processValues refers to the same list rather
          // than a copy.
          processValues = ActualValues;
        }

        // this variable used in the following for cycle
        IReference lastInputInMacro = null;

        // EnableEno depends on support of Eno for the types inside the pstring block
        var isPString = eSrcType == TypeClass.PString || eSrcType == TypeClass.String;

        // Local ENO chaining between the intermediate steps is enabled only for PString and String
        // operands, and only when ENO is wanted at all.
        bool bGenerateLocalEno = (GenerateEno || AutomaticalENOGeneration) && isPString;

        // "MAX|MIN 3IN0|3IN0O IN3 = IN4;"
        if (cardinality > 2)
        {
          // With more than two inputs, the running maximum lives in a fresh native temporary, and
          // this first step stores max(processValues[0], processValues[1]) in it.
          var result = CompilerTempIdentProvider.GetNativeIdent(eMathType);
          lastInputInMacro = new InstructionCompilerReference(0, result);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Max);
          instructionCompilerStatement.Cond = GenerateEn;
          instructionCompilerStatement.Eno = bGenerateLocalEno;
          instructionCompilerStatement.Types = new[] { eMathType };
          instructionCompilerStatement.AddReference(lastInputInMacro);
          instructionCompilerStatement.AddReference(processValues[0]);
          instructionCompilerStatement.AddReference(processValues[1]);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        // "NET ( ENO )"
        // "MAX|MIN 3IN0|3IN0O IN3 = IN3; "
        for (var i = 0; i < (cardinality - 3); i++)
        {
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Max);
          // Each loop step folds one more input into the temporary. For cardinality 4 the loop
          // runs once, with processValues[2]; for cardinality 3 it does not run. A step is
          // conditional when EN is used or when local ENO from the previous step gates it.
          instructionCompilerStatement.Cond = (bGenerateLocalEno || GenerateEn);
          instructionCompilerStatement.Eno = bGenerateLocalEno;
          instructionCompilerStatement.Types = new[] { eMathType };
          instructionCompilerStatement.AddReference(lastInputInMacro);
          instructionCompilerStatement.AddReference(lastInputInMacro);
          instructionCompilerStatement.AddReference(processValues[i + 2]);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        // "NET"
        // "MAX|MIN ENO OUT = IN5|IN3="
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Max);
        // Because && binds tighter than ||, the final step is conditional either when EN is used,
        // or when local ENO chaining is on and at least one earlier step exists.
        instructionCompilerStatement.Cond = (GenerateEn || bGenerateLocalEno && cardinality > 2);
        instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
        instructionCompilerStatement.Types = new[] { eMathType };
        // OUT sits right after the inputs, at index cardinality. For cardinality 2, OUT =
        // max(processValues[0], processValues[1]) with no temporary. For cardinality 3, OUT =
        // max(temp, processValues[2]), where temp = max(processValues[0], processValues[1]).
        instructionCompilerStatement.AddReference(processValues[cardinality]);  // OUT param
        instructionCompilerStatement.AddReference(lastInputInMacro ?? processValues[cardinality - 2]);
        instructionCompilerStatement.AddReference(processValues[cardinality - 1]);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // instead of converted as implicit IN variable in OUT section we should put OUT value to intermediate variable
        // to be automatically converted (by CG+ compiler) to OUT
        if (outputNeedConvert)
        {
          // Walks processValues and LibParamInfos by the same index. For each Output or InOut
          // whose type differs from eSrcType, it emits a conversion from the temporary back into
          // the matching ActualValues entry; inputs fall outside the switch and are skipped.
          var i = 0;
          foreach (var processValue in processValues)
          {
            var currentRef = processValues[i];
            var libPara = LibParamInfos[i];
            switch (libPara.Section)
            {
              case Section.InOut:
              case Section.Output:
              {
                if (processValue.Operand.AsIOperand().Type.TypeClass != eSrcType)
                {
                  ImplicitConvertHelper.GenerateImplicitOutputConvert(instructionCompilerStatementList,
                    GenerateEn,
                    EnIdent,
                    GenerateEno,
                    EnoIdent,
                    currentRef,
                    ActualValues[i],
                    TypeClass.DateTime,
                    out _,
                    currentRef.UId);
                }
                break;
              }
            }

            i++;
          }
        }
      }
    }

    #endregion Method BaseInstruction
  }
}
