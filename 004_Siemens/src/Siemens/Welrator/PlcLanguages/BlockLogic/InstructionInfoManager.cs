/*
 * Holds a fixed table of the operand types accepted by a few Plus operators and serves lookups of
 * that table and of per-operator statement info. Both are reached through static methods, and the
 * explicit interface members only forward to them. Each operator maps to an array with one slot
 * per operand position, in operand order. A slot holds the accepted type classes, or null where
 * the table sets no type list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.ModelInternal;
using S7Enums = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal sealed partial class InstructionInfoManager : IInstructionInfoManagerInternal
  {
    #region Allowed types for the operands in Plus instructions
    /// <summary>
    /// Keys are operators and the inner index is the operand position. For example, D_TO_S5TIME
    /// slot 0 accepts DInt or Dword and slot 1 accepts S5Time. PEEK and POKE use four slots, and
    /// only slots 1 and 2 (offset and size) are fixed to Byte.
    /// </summary>
    private readonly static Dictionary<S7Enums.PlusOperator, Lang.Types.DOLExternal.TypeSystem.TypeClass[][]> s_AllowedTypes =
    new Dictionary<S7Enums.PlusOperator, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[][]>
    {
      { S7Enums.PlusOperator.D_TO_S5TIME, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[][]{
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[2]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DInt, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Dword}, // Source
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.S5Time}, // Destination
      } },
      { S7Enums.PlusOperator.PEEK, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[][]{
        // Source -> Peek in any kind of memory.
        null,
        // Offset. Address area will be read from this byte (Memory address as OFFSET + BYTE).
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Byte}, // Offset
        // Data access size (byte, word, dword).
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Byte}, // Size
        // Destination, its type should correspond to the size.
        null,
      } },
      { S7Enums.PlusOperator.POKE, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[][]{
        // Source -> Peek in any kind of memory.
        null,
        // Offset. Address area will be read from this byte (Memory address as OFFSET + BYTE).
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Byte}, // Offset
        // Data access size (byte, word, dword).
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Byte}, // Size
        // Destination, its type should correspond to the size.
        null,
      } },
      { S7Enums.PlusOperator.DT_TO_DATE, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[][]{
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DTime}, // Source
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Date}, // Destination
      } },
      { S7Enums.PlusOperator.DT_TO_TOD, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[][]{
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DTime}, // Source
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Tod}, // Destination
      } },
      { S7Enums.PlusOperator.DT_TO_DT_DAY, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[][]{
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DTime}, // Source
        new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[1]{Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DtDay}, // Destination
      } },
    };
    #endregion

    /// <summary>
    /// Starts as null, so it must be filled before GetStatementInfo is called, or the indexer
    /// throws a NullReferenceException.
    /// </summary>
    private static Dictionary<S7Enums.PlusOperator, PlusStatementInfo> s_PlusStatementInfoList = null;

    public static PlusStatementInfo GetStatementInfo(S7Enums.PlusOperator operation)
    {
      // An operator missing from the dictionary throws KeyNotFoundException rather than returning
      // null.
      PlusStatementInfo statementInfo = s_PlusStatementInfoList[operation];
      // Guards against an entry stored under the wrong key, so a caller never gets info that
      // describes a different operation.
      if (statementInfo.Operation != operation)
      {
        throw new PlusExpandException("Wrong instruction info returned for operation: " + operation.ToString());
      }
      return statementInfo;
    }

    public static List<Lang.Types.DOLExternal.TypeSystem.TypeClass> GetAllowedTypes(S7Enums.PlusOperator plusOperation, int typeOpdNumber)
    {
      // Throws KeyNotFoundException for an operator not in the table and IndexOutOfRangeException
      // for a position past the operator's slot count, for example position 2 for DT_TO_DATE.
      Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes = s_AllowedTypes[plusOperation][typeOpdNumber];
      // A null slot, such as PEEK position 0 or 3, is passed on to the caller as null rather than
      // as an empty list.
      if (allowedTypes == null)
      {
        return null;
      }
      // Copies the slot into a new list, so a caller that edits the result cannot change the
      // shared static table.
      List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> list = new List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>();
      list.AddRange(allowedTypes);
      return list;
    }

    #region IInstructionInfoManagerInternal
    /// <summary>
    /// Forwards to the static method. The returned List is exposed only as IList, and null slots
    /// still come back as null.
    /// </summary>
    IList<Lang.Types.DOLExternal.TypeSystem.TypeClass> IInstructionInfoManagerInternal.GetAllowedTypes(S7Enums.PlusOperator plusOperation, int typeOpdNumber)
    {
      return GetAllowedTypes(plusOperation, typeOpdNumber);
    }

    /// <summary>
    /// Forwards to the static lookup, so the same null-dictionary, missing-key and mismatch
    /// exceptions reach interface callers.
    /// </summary>
    IPlusStatementInfo IInstructionInfoManagerInternal.GetStatementInfo(S7Enums.PlusOperator operation)
    {
      return GetStatementInfo(operation);
    }
    #endregion
  }
}
