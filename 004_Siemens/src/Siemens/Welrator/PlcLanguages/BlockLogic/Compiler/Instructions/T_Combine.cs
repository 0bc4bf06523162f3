/*
 * Builds the statement list for combining a date input (ActualValues[0]) and a time or time-of-day
 * input (ActualValues[1]) into the output ActualValues[2]. Both template types are read first; the
 * pair TimeOfDay plus DTL sends both CONVERT statements straight to the output with no addition.
 * Every other pair converts the date to a temporary LDT and the time to a temporary LTOD or LTIME,
 * adds them with ADD_TIME as LINT, and converts the sum back when the output is not LDT. The
 * temporaries come from CompilerTempIdentProvider, keyed on the output's UId.
 */
using System.Collections.Generic;
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.PLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Type of normal compiled from LAD+ instructions.
  /// </summary>
  /// <remarks>
  /// This should not be used for compiler-internal instructions.
  /// </remarks>
  internal class T_Combine : TimeInstruction
  {
    #region ctor

    /// <summary>
    /// Constructor fpr internal usage.
    /// </summary>
    /// <remarks>
    /// Compiler-internal instructions should not compose this.
    /// </remarks>
    /// <param name="dependency">BaseInstructionDependency</param>
    internal T_Combine(BaseInstructionDependency dependency) : base(dependency) { }

    #endregion
    protected override void GenerateMC7p
      (IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Exactly two template values, "time_type" and "date_type", must be present or generation
      // stops with an exception.
      if (InstructionTemplates.TemplateValueCount != 2 ||
          !InstructionTemplates.OperandTypeDict.TryGetValue("time_type", out var time_type) ||
          !InstructionTemplates.OperandTypeDict.TryGetValue("date_type", out var date_type))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }

      var convertDateTimeToLTime = time_type == TypeClass.T_TimeOfDay && date_type == TypeClass.T_DTL;

      // All three targets start as the output itself and are replaced by temporaries only in the
      // non-direct path below.
      var out1 = ActualValues[2];
      var out2 = ActualValues[2];
      var out3 = ActualValues[2];

      var tempInTimeType   = date_type;
      var tempInLTimeType  = date_type;

      if (!convertDateTimeToLTime)
      {
        //1. the date is converted into a temporary LDT
        tempInTimeType = TypeClass.T_LDT;
        out1           = CompilerTempIdentProvider.GetNativeRef(ActualValues[2].UId, tempInTimeType);
        //2. the time of day is converted into a temporary LTOD or LTIME
        tempInLTimeType = time_type == TypeClass.T_TimeOfDay ? TypeClass.T_LTimeOfDay : TypeClass.T_LTime;
        out2            = CompilerTempIdentProvider.GetNativeRef(ActualValues[2].UId, tempInLTimeType);
      }

      //IN1 - the date
      IInstructionCompilerStatement statement =
        PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CONVERT);
      statement.Cond  = GenerateEn;
      statement.Eno   = ConvertTimeCanFail(tempInTimeType, TypeClass.T_Date);
      statement.Types = new[] { tempInTimeType, TypeClass.T_Date };
      statement.AddReference(new InstructionCompilerReference(out1, false));
      statement.AddReference(ActualValues[0]);
      instructionCompilerStatementList.Add(statement);

      //IN2 - the time of day
      statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CONVERT);
      statement.Cond = GenerateEn;
      statement.Eno = true;
      statement.Types = new[] { tempInLTimeType, time_type };
      statement.AddReference(out2);
      statement.AddReference(ActualValues[1]);
      instructionCompilerStatementList.Add(statement);

      if (!convertDateTimeToLTime)
      {
        //If the output is not LDT, the sum is built as LINT and converted afterwards
        var convertResult = !(date_type == TypeClass.T_LDT);
        if (convertResult)
        {
          out3 = CompilerTempIdentProvider.GetNativeRef(ActualValues[2].UId, TypeClass.T_LInt);
        }

        var mathType = TypeClass.T_LInt;

        statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ADD_TIME);
        statement.Cond = true;
        // For example, with time_type TimeOfDay, TimeMathCanFail(LInt, Date, TimeOfDay) is false
        // because Date passes LessThanLDTMinus24Hours and TimeOfDay passes LessThanOrEqual24Hours,
        // so no ENO is emitted; with time_type Time, none of the three clauses holds, so the ENO
        // follows GenerateEno.
        statement.Eno = GenerateEno && TimeInstruction.TimeMathCanFail(mathType, TypeClass.T_Date, time_type);
        statement.Types = new[] { mathType };
        statement.AddReference(out3);
        statement.AddReference(out1);
        statement.AddReference(out2);
        instructionCompilerStatementList.Add(statement);

        if (convertResult)
        {
          statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CONVERT);
          statement.Cond = true;
          statement.Eno = true;
          // Converts the LINT sum in out3 back to the requested output type, treating it as LDT.
          statement.Types = new[] { date_type, TypeClass.T_LDT };
          statement.AddReference(ActualValues[2]);
          statement.AddReference(out3);
          instructionCompilerStatementList.Add(statement);
        }
      }
    }
  }
}
