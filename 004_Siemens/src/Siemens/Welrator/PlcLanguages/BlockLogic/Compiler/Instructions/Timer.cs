#region Using Directives

using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Absolute base for all Timer instructions
  /// </summary>
  internal abstract class Timer : BaseInstruction
  {
    #region Construction

    /// <summary>
    /// Base for the classic timer instructions; derived classes carry no code and are told apart
    /// only by their runtime type in GenerateMC7p.
    /// </summary>
    internal Timer(BaseInstructionDependency dependency) : base(dependency)
    { }

    #endregion

    /// <summary>
    /// Timer templates must hold exactly one template value, keyed "src_type"; anything else stops
    /// code generation with an exception.
    /// </summary>
    protected void CheckTemplateValues()
    {
      if ((InstructionTemplates.TemplateValueCount != 1) || (!InstructionTemplates.OperandTypeDict.ContainsKey("src_type")))
        throw new InvalidOperationException("Incorrect template parameters");
    }

    /// <summary>
    /// Returns false, so the ENO output is not treated as relevant for this timer family.
    /// </summary>
    internal override bool IsENORelevant
    {
      get { return false; }
    }

    #region Methods

    #region Generation

    #region MC7+

    /// <summary>
    /// Emits the optional output steps in a fixed order: timer start, reset, DS, StrtInside, then
    /// Load. Each optional step is emitted only when its actual value is non-null.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      CheckTemplateValues();
      PlusOperator plusOperatorToGenerate;
      // The operator is chosen from the concrete class. A new timer subclass must be added to this
      // chain, or it throws.
      if (this is S_Pulse)
      {
        plusOperatorToGenerate = PlusOperator.Pulse;
      }
      else if (this is S_Pext)
      {
        plusOperatorToGenerate = PlusOperator.Pext;
      }
      else if (this is S_Odt)
      {
        plusOperatorToGenerate = PlusOperator.Odt;
      }
      else if (this is S_Odts)
      {
        plusOperatorToGenerate = PlusOperator.Odts;
      }
      else if (this is S_Offdt)
      {
        plusOperatorToGenerate = PlusOperator.Ofdt;
      }
      else
      {
        throw new InvalidOperationException("Unknown welrator timer instruction");
      }

      //generates timescal
      IInstructionCompilerStatement outputInstructionCompilerStatement = null;
      // ActualValues[1] is optional. When it is null, no Tas statement is emitted before the timer
      // operator.
      if (ActualValues[1] != null) outputInstructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Tas);
      if (ActualValues[1] != null) outputInstructionCompilerStatement.AddReference(ActualValues[1]);
      if (ActualValues[1] != null) instructionCompilerStatementList.Add(outputInstructionCompilerStatement);

      //generate output assignment
      var timerReference = ActualValues[0];
      // ActualValues[2] is the preset time. When it is absent, an S5Time constant of 0 is used so
      // the timer operator always gets two references.
      var bcdTime = ActualValues[2];

      var timeType = PlusExpandUtilities.GetBasicType(TypeClass.S5Time);
      if(bcdTime== null)
      {
        IConstant ctemp = CompilerTempIdentProvider.CreateTempConstant(0, timeType);
        // The constant reference reuses the timer's UId so it is tied to the same instruction
        // element.
        bcdTime= new InstructionCompilerReference(timerReference.UId, ctemp);
      }

      outputInstructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperatorToGenerate);
      // The timer operator is always typed as S5Time, whatever type the preset operand has.
      outputInstructionCompilerStatement.Types = new TypeClass[] { timeType };
      
      outputInstructionCompilerStatement.AddReference(timerReference);
      outputInstructionCompilerStatement.AddReference(bcdTime);
      instructionCompilerStatementList.Add(outputInstructionCompilerStatement);

      //generates R_ID
      if (ActualValues[3] != null)
      {
        // ActualValues[3] is the reset input. A Tas on it comes first, then an ExitR on the timer.
        outputInstructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Tas);
        outputInstructionCompilerStatement.AddReference(ActualValues[3]);
        instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
        // Each follow-up statement gets a new reference built from the previous timer reference,
        // with false as the second argument.
        timerReference = new InstructionCompilerReference(timerReference, false);
        outputInstructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ExitR);
        outputInstructionCompilerStatement.AddReference(timerReference);
        instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
      }

      //generates DS
      if (ActualValues[5] != null)
      {
        // The DS value (ActualValues[5]) is adapted as a Word, with the timer as the second
        // reference.
        var dsType = TypeClass.Word;
        timerReference = new InstructionCompilerReference(timerReference, false);
        outputInstructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Tadapt);
        outputInstructionCompilerStatement.Types = new TypeClass[] { dsType };
        outputInstructionCompilerStatement.AddReference(ActualValues[5]);
        outputInstructionCompilerStatement.AddReference(timerReference);
        instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
      }

      //generates StrtInside
      if (ActualValues[4] != null)
      {
        // StrtInside takes ActualValues[4] as an S5Time value.
        var s5TimeType = PlusExpandUtilities.GetBasicType(TypeClass.S5Time);
        timerReference = new InstructionCompilerReference(timerReference, false);
        outputInstructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.StrtInside);
        outputInstructionCompilerStatement.Types = new TypeClass[] { s5TimeType };
        outputInstructionCompilerStatement.AddReference(ActualValues[4]);
        outputInstructionCompilerStatement.AddReference(timerReference);
        instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
      }

      //generates Load
      if(ActualValues[6] != null)
      {
        // Tmr on the timer is emitted before Load, then ActualValues[6] is loaded. These two
        // statements must stay in this order.
        timerReference = new InstructionCompilerReference(timerReference, false);
        outputInstructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Tmr);
        outputInstructionCompilerStatement.AddReference(timerReference);
        instructionCompilerStatementList.Add(outputInstructionCompilerStatement);

        outputInstructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
        outputInstructionCompilerStatement.AddReference(ActualValues[6]);

        instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
      }

      // jumps onto ENO assignment
      GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
    }

    #endregion

    #endregion

    #endregion
  }
}
