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
    /// Outer array index is the operand number passed to GetAllowedTypes; each inner array lists
    /// the type classes that operand accepts. A null inner array means the operand's type is not
    /// restricted here.
    /// </summary>
    private readonly static Dictionary<S7Enums.PlusOperator, Lang.Types.DOLExternal.TypeSystem.TypeClass[][]> s_AllowedTypes =
    new Dictionary<S7Enums.PlusOperator, TypeSystem.TypeClass[][]>
    {
      { S7Enums.PlusOperator.D_TO_S5TIME, new TypeSystem.TypeClass[][]{
        new TypeSystem.TypeClass[2]{TypeSystem.TypeClass.DInt, TypeSystem.TypeClass.Dword}, // Source
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.S5Time}, // Destination
      } },
      { S7Enums.PlusOperator.PEEK, new TypeSystem.TypeClass[][]{
        // Source -> Peek in any kind of memory.
        null,
        // Offset. Address area will be read from this byte (Memory address as OFFSET + BYTE).
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.Byte}, // Offset
        // Data access size (byte, word, dword).
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.Byte}, // Size
        // Destination, its type should correspond to the size.
        null,
      } },
      { S7Enums.PlusOperator.POKE, new TypeSystem.TypeClass[][]{
        // Source -> Peek in any kind of memory.
        null,
        // Offset. Address area will be read from this byte (Memory address as OFFSET + BYTE).
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.Byte}, // Offset
        // Data access size (byte, word, dword).
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.Byte}, // Size
        // Destination, its type should correspond to the size.
        null,
      } },
      { S7Enums.PlusOperator.DT_TO_DATE, new TypeSystem.TypeClass[][]{
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.DTime}, // Source
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.Date}, // Destination
      } },
      { S7Enums.PlusOperator.DT_TO_TOD, new TypeSystem.TypeClass[][]{
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.DTime}, // Source
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.Tod}, // Destination
      } },
      { S7Enums.PlusOperator.DT_TO_DT_DAY, new TypeSystem.TypeClass[][]{
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.DTime}, // Source
        new TypeSystem.TypeClass[1]{TypeSystem.TypeClass.DtDay}, // Destination
      } },
    };
    #endregion

    /// <summary>
    /// Filled nowhere in this file; until something assigns it, GetStatementInfo fails with a
    /// NullReferenceException on the dictionary access.
    /// </summary>
    private static Dictionary<S7Enums.PlusOperator, PlusStatementInfo> s_PlusStatementInfoList = null;

    public static PlusStatementInfo GetStatementInfo(S7Enums.PlusOperator operation)
    {
      // The indexer throws KeyNotFoundException for an operator with no entry; there is no
      // fallback description.
      PlusStatementInfo statementInfo = s_PlusStatementInfoList[operation];
      // Guards against a table entry stored under the wrong key, so a caller never expands an
      // instruction with another instruction's description.
      if (statementInfo.Operation != operation)
      {
        throw new PlusExpandException("Wrong instruction info returned for operation: " + operation.ToString());
      }
      return statementInfo;
    }

    public static List<Lang.Types.DOLExternal.TypeSystem.TypeClass> GetAllowedTypes(S7Enums.PlusOperator plusOperation, int typeOpdNumber)
    {
      // Throws KeyNotFoundException for an operator not in the table, and IndexOutOfRangeException
      // when typeOpdNumber is outside its operand list (for example 2 for DT_TO_DATE, which has
      // only operands 0 and 1).
      TypeSystem.TypeClass[] allowedTypes = s_AllowedTypes[plusOperation][typeOpdNumber];
      if (allowedTypes == null)
      {
        // Null passes on "no restriction" for operands such as the PEEK/POKE source and
        // destination.
        return null;
      }
      // A new list is returned each call so callers cannot alter the shared static table.
      List<TypeSystem.TypeClass> list = new List<TypeSystem.TypeClass>();
      list.AddRange(allowedTypes);
      return list;
    }

    #region IInstructionInfoManagerInternal
    IList<Lang.Types.DOLExternal.TypeSystem.TypeClass> IInstructionInfoManagerInternal.GetAllowedTypes(S7Enums.PlusOperator plusOperation, int typeOpdNumber)
    {
      return GetAllowedTypes(plusOperation, typeOpdNumber);
    }

    IPlusStatementInfo IInstructionInfoManagerInternal.GetStatementInfo(S7Enums.PlusOperator operation)
    {
      return GetStatementInfo(operation);
    }
    #endregion
  }
}
