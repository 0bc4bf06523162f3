/*
 * Derives the registers an STL statement reads and writes from its operation, its range, its
 * operand access mode, its condition and its first operand. The use set merges data-block register
 * reads, AR1/AR2 reads and status flag reads. The def set covers only DB and DI writes. A simple
 * or global operand without access objects counts as a read, while one with access objects counts
 * as a write. Only Operands[0] is ever inspected.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl
{
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  internal class STLOperandAnalyzer : ISTLOperandAnalyzer
  {
    public Mc7RegisterSet GetRegUse(IAwlStatement awlStatement)
    {
      return GetDXRegUse(awlStatement) | GetARUse(awlStatement) | GetSTWFlagUse(awlStatement);
    }

    public Mc7RegisterSet GetRegDef(IAwlStatement awlStatement)
    {
      return GetDXRegDef(awlStatement);
    }

    /// <summary>
    /// Collects DB, DI and ACCU1 reads from the first operand, then from the statement's own range.
    /// </summary>
    private static Mc7RegisterSet GetDXRegUse(IAwlStatement awlStatement)
    {
      Mc7RegisterSet mc7RegisterSet = Mc7RegisterSet.Empty;
      // Guards against a null or empty operand array and a null first operand before indexing it.
      if (awlStatement.Operands != null && awlStatement.Operands.Length != 0 && awlStatement.Operands[0] != null)
      {
        ISimpleAccess simpleAccess = awlStatement.Operands[0].Operand as ISimpleAccess;
        if (simpleAccess != null && simpleAccess.AccessObjects == null)
        {
          // A status-word load from the Status range also reads ACCU1. Status matches neither case
          // of the following switch, so it adds nothing more.
          if (awlStatement.Operation == AwlOperator.LoadStatusWord && simpleAccess.Range == OperandRange.Status)
          {
            mc7RegisterSet |= Mc7RegisterSet.ACCU1;
          }
          switch (simpleAccess.Range)
          {
            case OperandRange.DataBlock:
              mc7RegisterSet |= Mc7RegisterSet.DB;
              break;
            case OperandRange.DataBlockOfInstance:
              mc7RegisterSet |= Mc7RegisterSet.DI;
              break;
          }
        }
        // A global access without access objects reads DB whatever its range.
        IGlobalAccess globalAccess = awlStatement.Operands[0].Operand as IGlobalAccess;
        if (globalAccess != null && globalAccess.AccessObjects == null)
        {
          mc7RegisterSet |= Mc7RegisterSet.DB;
        }
      }
      // The statement's own range counts as a read except for LoadAddress and TransferAddress,
      // which GetDXRegDef treats as writes, and Identifier. For example, a DataBlock-range
      // statement with no operands still yields DB.
      if (awlStatement.Operation != AwlOperator.LoadAddress && awlStatement.Operation != AwlOperator.TransferAddress && awlStatement.Operation != AwlOperator.Identifier)
      {
        switch (awlStatement.Range)
        {
          case OperandRange.DataBlock:
            mc7RegisterSet |= Mc7RegisterSet.DB;
            break;
          case OperandRange.DataBlockOfInstance:
            mc7RegisterSet |= Mc7RegisterSet.DI;
            break;
        }
      }
      return mc7RegisterSet;
    }

    private static Mc7RegisterSet GetDXRegDef(IAwlStatement awlStatement)
    {
      Mc7RegisterSet mc7RegisterSet = Mc7RegisterSet.Empty;
      // For LoadAddress, DataBlock and Parameter ranges both yield DB, DataBlockOfInstance yields
      // DI, and any other range yields nothing.
      if (awlStatement.Operation == AwlOperator.LoadAddress)
      {
        switch (awlStatement.Range)
        {
          case OperandRange.DataBlock:
          case OperandRange.Parameter:
            mc7RegisterSet |= Mc7RegisterSet.DB;
            break;
          case OperandRange.DataBlockOfInstance:
            mc7RegisterSet |= Mc7RegisterSet.DI;
            break;
        }
      }
      else if (awlStatement.Operation == AwlOperator.TransferAddress)
      {
        // TransferAddress always yields DI, regardless of range.
        mc7RegisterSet |= Mc7RegisterSet.DI;
      }
      else if (HasFullQualifiedOperand(awlStatement))
      {
        // Both casts run, but simple access is checked first. An operand implementing both
        // interfaces is therefore handled only by the simple branch.
        ISimpleAccess simpleAccess = awlStatement.Operands[0].Operand as ISimpleAccess;
        IGlobalAccess globalAccess = awlStatement.Operands[0].Operand as IGlobalAccess;
        if (simpleAccess != null && simpleAccess.AccessObjects != null)
        {
          switch (simpleAccess.Range)
          {
            case OperandRange.DataBlock:
              mc7RegisterSet |= Mc7RegisterSet.DB;
              break;
            case OperandRange.DataBlockOfInstance:
              mc7RegisterSet |= Mc7RegisterSet.DI;
              break;
          }
        }
        else if (globalAccess != null && globalAccess.AccessObjects != null)
        {
          mc7RegisterSet |= Mc7RegisterSet.DB;
        }
      }
      return mc7RegisterSet;
    }

    /// <summary>
    /// Returns at most one address register. Direct and indirect access through register 1 map to
    /// AR1, those through register 2 map to AR2, and all other modes map to Empty.
    /// </summary>
    private static Mc7RegisterSet GetARUse(IAwlStatement awlStatement)
    {
      if (awlStatement.OperandAccess == AwlAccess.Direct1 || awlStatement.OperandAccess == AwlAccess.Indirect1)
      {
        return Mc7RegisterSet.AR1;
      }
      if (awlStatement.OperandAccess == AwlAccess.Direct2 || awlStatement.OperandAccess == AwlAccess.Indirect2)
      {
        return Mc7RegisterSet.AR2;
      }
      return Mc7RegisterSet.Empty;
    }

    /// <summary>
    /// Only the UnconditionalByOV and UnconditionalBySTA conditions read a flag, OV or OS. Every
    /// other condition yields Empty.
    /// </summary>
    private static Mc7RegisterSet GetSTWFlagUse(IAwlStatement awlStatement)
    {
      Mc7RegisterSet mc7RegisterSet = Mc7RegisterSet.Empty;
      switch (awlStatement.StatementCondition)
      {
        case Condition.UnconditionalByOV:
          mc7RegisterSet |= Mc7RegisterSet.OV;
          break;
        case Condition.UnconditionalBySTA:
          mc7RegisterSet |= Mc7RegisterSet.OS;
          break;
      }
      return mc7RegisterSet;
    }

    /// <summary>
    /// Repeats the null and length guards of GetDXRegUse, so GetDXRegDef can index Operands[0]
    /// without checking again. True only when that operand is a simple or global access with access
    /// objects.
    /// </summary>
    private static bool HasFullQualifiedOperand(IAwlStatement awlStatement)
    {
      return awlStatement.Operands != null && awlStatement.Operands.Length != 0 && awlStatement.Operands[0] != null && ((awlStatement.Operands[0].Operand is ISimpleAccess && (awlStatement.Operands[0].Operand as ISimpleAccess).AccessObjects != null) || (awlStatement.Operands[0].Operand is IGlobalAccess && (awlStatement.Operands[0].Operand as IGlobalAccess).AccessObjects != null));
    }
  }
}
