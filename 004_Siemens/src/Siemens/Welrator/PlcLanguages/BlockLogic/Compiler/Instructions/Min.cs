/*
 * Emits code-generator statements that write the smallest of the cardinality inputs to OUT.
 * GenerateMC7p reads the cardinality and value type from the template and takes one of two paths.
 * Types flagged by NeedDTLMacro use the base compare macro with LessThan, wrapped by an optional
 * EN jump and a closing label. All other types become a chain of Min statements that folds the
 * inputs through a temporary into OUT. Date and Date_And_Time operands pass through LDT
 * temporaries, with input conversions emitted before the chain and output conversions after it.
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
  /// The ^Min">Min ^instruction searches for the smallest ^value in the ^input data.
  /// The ^Min instruction writes the smallest ^Value of the ^parameter IN1..Card to the ^parameter OUT.
  /// </summary>
  internal class Min : MinMaxLimitBase
  {
    #region Constructor (Min)

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dependency">Instruction dependency.</param>
    internal Min(BaseInstructionDependency dependency)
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
      // under "value_type". If either is absent, the method throws before emitting anything.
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

      // eSrcType now holds the mapped math type, but needDtlMacro was already computed from the
      // unmapped template type, so the path choice ignores the mapping.
      IInstructionCompilerStatement instructionCompilerStatement;

      // Created on both paths but used only by the macro path, as the target of the EN jump and as
      // the operand of the closing Nop.
      var instrMnemonicLabel = CompilerTempIdentProvider.CreateTempLabel();
      var instrMnemonicIdentRef = new InstructionCompilerReference(GetEnUid(), instrMnemonicLabel);

      // IF WE SHOULD GENERATE MACRO FOR DTL->|TOD->|TIME->DWORD
      if (needDtlMacro)
      {
        // "NET ( en == 0 )"
        // "JMP instr_mnemonic; "
        if (GenerateEn)
        {
          // When EN is used, this negated conditional jump skips to the label, so with EN false
          // neither the OUT initialisation nor the comparisons execute.
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Jump);
          instructionCompilerStatement.Cond = true;
          instructionCompilerStatement.Negated = true;
          instructionCompilerStatement.AddReference(instrMnemonicIdentRef);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        // init OUT param
        InitializeOutputAsNeeded(instructionCompilerStatementList, cardinality, eSrcType);

        // comparing operands
        GenerateMinMaxMacro(instructionCompilerStatementList, Condition.LessThan, cardinality, instrMnemonicIdentRef);

        // instr_mnemonic:
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Nop);
        // The Nop only carries the label. Emitting it after the macro makes a skipped instruction
        // resume past every comparison statement.
        instructionCompilerStatement.AddReference(instrMnemonicIdentRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }
      else
      {
        // convert input types from DTL|TOD|TIME to DINT|TIME_OF_DAY|TIME
        var eMathType = CompilerUtility.MathTypeFromType(eSrcType);

        // We should pass another types to the cg+ as original types, because cg doesn't support comparison for some types natively
        var outputConvertAmount = 0;
        // Set only when an Output or InOut receives a temporary; the final conversion pass runs
        // only when it is true.
        var outputNeedConvert = false;
        IList<IReference> processValues = new List<IReference>();

        // Only Date and Date_And_Time are compared as DateTime. processValues gets one entry per
        // actual value, in the same order, so later indexes match ActualValues and LibParamInfos.
        if (eSrcType == TypeClass.Date || eSrcType == TypeClass.Date_And_Time)
        {
          // convert types to DINT|TIME_OF_DAY|TIME
          eMathType = CompilerUtility.MathTypeFromType(TypeClass.DateTime);
          var paraIndex = 0;
          foreach (var actualValue in ActualValues)
          {
            // LibParamInfos shares the index with ActualValues, so the two lists must describe the
            // same parameters in the same order.
            var libPara = LibParamInfos[paraIndex];
            switch (libPara.Section)
            {
              case Section.Input:
                if (actualValue.Operand.AsIOperand().Type.TypeClass != TypeClass.DateTime)
                {
                  // A non-DateTime input is swapped for an LDT temporary with the same UId. Its
                  // conversion is emitted before any Min statement, so the temporary is filled
                  // before it is compared.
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
                  // An output receives a temporary with no conversion yet. Min writes into the
                  // temporary, the conversion to the real output follows at the end, and
                  // outputConvertAmount counts each such output.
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

          // Publishes how many outputs go through temporaries; for example, it is 2 when both OUT
          // and one InOut needed one.
          ImplicitConvertHelper.OutputConverts = outputConvertAmount;
        }
        else
        {
          // For every other type, processValues refers to the ActualValues list itself rather than
          // a copy.
          processValues = ActualValues;
        }

        // this variable used in the following for cycle
        IReference lastInputInMacro = null;

        // EnableEno depends on support of Eno for the types inside the pstring block
        var isPString = eSrcType == TypeClass.PString || eSrcType == TypeClass.String;

        // Local ENO chaining between steps is used only for PString and String operands, and only
        // when ENO is requested or generated automatically.
        bool bGenerateLocalEno = (GenerateEno || AutomaticalENOGeneration) && isPString;

        // "MIN 3IN0 IN3 = IN4"
        if (cardinality > 2)
        {
          // With more than two inputs, the running minimum is kept in a new native temporary,
          // which this first step sets to min(processValues[0], processValues[1]).
          var result = CompilerTempIdentProvider.GetNativeIdent(eMathType);
          lastInputInMacro = new InstructionCompilerReference(0, result);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Min);
          instructionCompilerStatement.Cond = GenerateEn;
          instructionCompilerStatement.Eno = bGenerateLocalEno;
          instructionCompilerStatement.Types = new[] { eMathType };
          instructionCompilerStatement.AddReference(lastInputInMacro);
          instructionCompilerStatement.AddReference(processValues[0]);
          instructionCompilerStatement.AddReference(processValues[1]);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        // "NET ( ENO )"
        // "MIN 3INO3 IN3 = IN3;"
        for (var i = 0; i < (cardinality - 3); i++)
        {
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Min);
          // Each loop step folds the next input into the temporary. For cardinality 5 the loop
          // runs twice, with processValues[2] and processValues[3]; for cardinality 3 it runs zero
          // times.
          instructionCompilerStatement.Cond = (bGenerateLocalEno || GenerateEn);
          instructionCompilerStatement.Eno = bGenerateLocalEno;
          instructionCompilerStatement.Types = new[] { eMathType };
          instructionCompilerStatement.AddReference(lastInputInMacro);
          instructionCompilerStatement.AddReference(lastInputInMacro);
          instructionCompilerStatement.AddReference(processValues[i + 2]);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        // "NET"
        // "MIN ENO OUT4 = IN5|IN2=" 
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Min);
        // Because && binds tighter than ||, the final step is conditional either when EN is used,
        // or when local ENO chaining is on and an earlier step exists.
        instructionCompilerStatement.Cond = (GenerateEn || bGenerateLocalEno && cardinality > 2);
        instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
        instructionCompilerStatement.Types = new[] { eMathType };
        // OUT is at index cardinality, directly after the inputs. For cardinality 2, OUT =
        // min(processValues[0], processValues[1]). For cardinality 4, OUT = min(temp,
        // processValues[3]), where temp has already folded in processValues[0] to
        // processValues[2].
        instructionCompilerStatement.AddReference(processValues[cardinality]);  // OUT param
        instructionCompilerStatement.AddReference(lastInputInMacro ?? processValues[cardinality - 2]);
        instructionCompilerStatement.AddReference(processValues[cardinality - 1]);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // instead of converted as implicit IN variable in OUT section we should put OUT value to intermediate variable
        // to be automatically converted (by CG+ compiler) to OUT
        if (outputNeedConvert)
        {
          // Iterates processValues and LibParamInfos by one shared index. For each Output or InOut
          // whose type is not eSrcType, it emits a conversion from the temporary into the matching
          // ActualValues entry; inputs are skipped.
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
