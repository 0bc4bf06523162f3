/*
 * Generates the add or subtract statement for the time instructions T_Add and T_Sub: in1
 * (ActualValues[0]) combined with in2 (ActualValues[1]), with the result in ActualValues[2]. A DT
 * or DTL first operand is converted to a temporary LDT, a TIME second operand is widened to LTIME
 * when the first is DT, DTL, LTIME, LTOD or LDT, and the result is converted back afterwards. The
 * ENO of the arithmetic comes from TimeMathCanFail on the original types. When ENO is wanted,
 * extra comparison statements bound the first operand and the result for time-of-day inputs, and
 * for LDT plus TIME or LTIME on language level 13 or higher.
 */
using System.Collections.Generic;
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.Internal.Tools;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Type of normal compiled from LAD+ instructions.
  /// </summary>
  /// <remarks>
  /// This should not be used for compiler-internal instructions.
  /// </remarks>
  internal class TimeInstruction : BaseInstruction
  {
    #region ctor

    /// <summary>
    /// Constructor fpr internal usage.
    /// </summary>
    /// <remarks>
    /// Compiler-internal instructions should not compose this.
    /// </remarks>
    /// <param name="dependency">BaseInstructionDependency</param>
    internal TimeInstruction(BaseInstructionDependency dependency) : base(dependency) { }

    #endregion
    protected override void GenerateMC7p
      (IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Exactly two template values, "date_type" and "time_type", must be present or generation
      // stops with an exception.
      if (InstructionTemplates.TemplateValueCount != 2 ||
          !InstructionTemplates.OperandTypeDict.TryGetValue("date_type", out var date_type) ||
          !InstructionTemplates.OperandTypeDict.TryGetValue("time_type", out var time_type))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }

      var in1 = ActualValues[0];
      var in2 = ActualValues[1];
      var date = ActualValues[2];
      // The major part of the PLC's ES language level decides below whether LDT plus TIME or LTIME
      // gets range checks.
      var plcMajorVersion = ((ITargetInfoProvider)CompileUnit.Parent).PLC.GetFeatureSet<IInternalFeatureSet>().GetESLanguageLevel().Major;

      // The original types are kept because date_type and time_type are replaced by math types
      // further down, while the ENO decision and the range checks need the declared types.
      var origDateType = date_type;
      var origTimeType = time_type;

      var isCombineTime = date_type == TypeClass.T_LDT &&
                          (time_type == TypeClass.T_Time ||
                           time_type == TypeClass.T_LTime);

      var dateMayBeOverflow = date_type is TypeClass.T_TimeOfDay or TypeClass.T_LTimeOfDay ||
                              (isCombineTime &&
                               plcMajorVersion >= 13);

      var convertToLdt = date_type is TypeClass.T_DT or TypeClass.T_DTL;

      if (convertToLdt) // convert date to LDT for following calculation
      {
        var tempDate = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.T_LDT);
        GenerateConvertTime(instructionCompilerStatementList, TypeClass.T_LDT, date_type,
                            tempDate, in1);
        // Forces an ENO on the DT or DTL to LDT conversion that was just appended.
        instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Eno = true;
        date_type = CompilerUtility.MathTypeFromType(TypeClass.T_LDT);
        in1       = tempDate;
        date      = CompilerTempIdentProvider.GetNativeRef(ActualValues[2].UId, TypeClass.T_LDT);
      }

      if ((origDateType is TypeClass.T_DT or TypeClass.T_DTL or TypeClass.T_LTime or TypeClass.T_LTimeOfDay or TypeClass.T_LDT) &&
          time_type == TypeClass.T_Time)
      {
        var convertedTime = CompilerTempIdentProvider.GetNativeRef(in2.UId, TypeClass.T_LTime);
        GenerateConvertTime(instructionCompilerStatementList, TypeClass.T_LTime, TypeClass.T_Time, convertedTime, in2);
        if (convertToLdt)
        {
          instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Cond = true;
        }
        time_type = CompilerUtility.MathTypeFromType(TypeClass.T_LTime);
        in2       = convertedTime;
      }

      // Only T_Add and T_Sub reach this switch; T_Combine and T_Conv override GenerateMC7p, and
      // any other subclass that does not override it throws here.
      var plusOperator = this switch
      {
        T_Add => PlusOperator.ADD_TIME,
        T_Sub => PlusOperator.SUB_TIME,
        _ => throw new InvalidOperationException("Unknown time instruction")
      };
      date_type = CompilerUtility.MathTypeFromType(date_type);
      time_type = CompilerUtility.MathTypeFromType(time_type);

      // A single operation type is chosen from both math types and is the statement's only type.
      var type = CompilerUtility.GetAutoModeType(new[] { date_type, time_type });

      // For example, TimeMathCanFail(LInt, DT, TimeOfDay) is false because DT passes
      // LessThanLDTMinus24Hours and TimeOfDay passes LessThanOrEqual24Hours; with any non-LInt
      // type the result is true.
      var canFail = TimeMathCanFail(type, origDateType, origTimeType);
      var generateTimeEno = (GenerateEno || AutomaticalENOGeneration) && canFail && !dateMayBeOverflow;

      IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator);
      if (convertToLdt)
      {
        statement.Cond = true;
      }
      else
      {
        statement.Cond = GenerateEn;
      }
      statement.Eno   = generateTimeEno;
      statement.Types = new[] { type };

      // The references are ordered result, first operand, then second operand.
      statement.AddReference(date);
      statement.AddReference(in1);
      statement.AddReference(in2);

      instructionCompilerStatementList.Add(statement);

      if (convertToLdt)
      {
        // The template dictionary is read again because date_type now holds the math type and no
        // longer the declared output type.
        GenerateConvertTime(instructionCompilerStatementList, this.InstructionTemplates.OperandTypeDict["date_type"],
                            TypeClass.T_LDT, ActualValues[2], date);
        instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Cond =  true;
        // The back-conversion keeps its ENO only when ENO generation is on.
        instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Eno  &= GenerateEno || AutomaticalENOGeneration;
      }

      if (GenerateEno || AutomaticalENOGeneration)
      {
        var tempDate = new InstructionCompilerReference(date, false);
        var in1Ref   = new InstructionCompilerReference(in1, false);

        // The first comparison uses EQ_DT_ when EN is used, an LDT conversion was emitted or the
        // arithmetic has its own ENO, and EQL_DT otherwise; the second comparison always uses
        // EQ_DT_.
        var cond    = GenerateEn | convertToLdt | generateTimeEno;
        var eqOp    = cond ? PlusOperator.EQ_DT_ : PlusOperator.EQL_DT;
        // For TimeOfDay, both the first operand and the result are compared LT against the same
        // UDInt constant.
        if (origDateType == TypeClass.T_TimeOfDay)
        {
          statement           = PlusStatementsGenerator.CreateInstructionCompilerStatement(eqOp);
          statement.Condition = Condition.LT;
          statement.Types     = new[] { TypeClass.T_UDInt };
          statement.AddReference(in1Ref);
          statement.AddReference(new InstructionCompilerReference(in1Ref.UId, CreateTempConstantForNumber(86400000L, TypeClass.T_UDInt)));

          instructionCompilerStatementList.Add(statement);

          statement           = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EQ_DT_);
          statement.Condition = Condition.LT;
          statement.Types     = new[] { TypeClass.T_UDInt };
          statement.AddReference(tempDate);
          statement.AddReference(new InstructionCompilerReference(tempDate.UId, CreateTempConstantForNumber(86400000L, TypeClass.T_UDInt)));

          instructionCompilerStatementList.Add(statement);
        }
        else if (origDateType == TypeClass.T_LTimeOfDay)
        {
          // For LTimeOfDay, the same pair of LT checks runs in ULINT with a larger constant.
          statement           = PlusStatementsGenerator.CreateInstructionCompilerStatement(eqOp);
          statement.Condition = Condition.LT;
          statement.Types     = new[] { TypeClass.T_ULInt };
          statement.AddReference(in1Ref);
          statement.AddReference(new InstructionCompilerReference(in1Ref.UId, CreateTempConstantForNumber(86400000000000L, TypeClass.T_ULInt)));

          instructionCompilerStatementList.Add(statement);

          statement           = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EQ_DT_);
          statement.Condition = Condition.LT;
          statement.Types     = new[] { TypeClass.T_ULInt };
          statement.AddReference(tempDate);
          statement.AddReference(new InstructionCompilerReference(tempDate.UId, CreateTempConstantForNumber(86400000000000L, TypeClass.T_ULInt)));

          instructionCompilerStatementList.Add(statement);
        }
        else if (isCombineTime && plcMajorVersion >= 13)
        {
          // For LDT plus TIME or LTIME on level 13 or higher, both the first operand and the
          // result are checked GE zero as LINT.
          statement           = PlusStatementsGenerator.CreateInstructionCompilerStatement(eqOp);
          statement.Condition = Condition.GE;
          statement.Types     = new[] { TypeClass.T_LInt };
          statement.AddReference(in1Ref);
          statement.AddReference(new InstructionCompilerReference(in1Ref.UId, CreateTempConstantForNumber(0L, TypeClass.T_LInt)));

          instructionCompilerStatementList.Add(statement);

          statement           = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EQ_DT_);
          statement.Condition = Condition.GE;
          statement.Types     = new[] { TypeClass.T_LInt };
          statement.AddReference(tempDate);
          statement.AddReference(new InstructionCompilerReference(tempDate.UId, CreateTempConstantForNumber(0L, TypeClass.T_LInt)));

          instructionCompilerStatementList.Add(statement);
        }
      }
    }

    /// <summary>
    /// Returns false, meaning no overflow check is needed, only for an LInt operation where one
    /// input passes LessThanLDTMinus24Hours and the other passes LessThanOrEqual24Hours, or where
    /// both pass LessThanHalfLIntMax; every other case returns true.
    /// </summary>
    protected static bool TimeMathCanFail(TypeClass mathType, TypeClass origIn1Type, TypeClass origIn2Type)
    {
      var retValue = true;
      if (mathType == TypeClass.T_LInt
          && ((LessThanLDTMinus24Hours(origIn1Type) && LessThanOrEqual24Hours(origIn2Type))
              || (LessThanOrEqual24Hours(origIn1Type) && LessThanLDTMinus24Hours(origIn2Type))
              || (LessThanHalfLIntMax(origIn1Type) && LessThanHalfLIntMax(origIn2Type))))
      {
        retValue = false;
      }
      return retValue;
    }
    private static bool LessThanHalfLIntMax(TypeClass inputTimeType)
    {
      // True for TimeOfDay, Time, DT and LTimeOfDay only.
      if (inputTimeType is TypeClass.T_TimeOfDay or TypeClass.T_Time or
          TypeClass.T_DT or TypeClass.T_LTimeOfDay)
      {
        return true;
      }
      return false;
    }
    private static bool LessThanLDTMinus24Hours(TypeClass inputTimeType)
    {
      // True for Date, TimeOfDay, Time, DT and LTimeOfDay only.
      if (inputTimeType is TypeClass.T_Date or TypeClass.T_TimeOfDay or
          TypeClass.T_Time
          or TypeClass.T_DT or TypeClass.T_LTimeOfDay)
      {
        return true;
      }
      return false;
    }
    private static bool LessThanOrEqual24Hours(TypeClass inputTimeType)
    {
      // True for TimeOfDay and LTimeOfDay only.
      if (inputTimeType == TypeClass.T_TimeOfDay || inputTimeType == TypeClass.T_LTimeOfDay)
      {
        return true;
      }
      return false;
    }
  }
}
