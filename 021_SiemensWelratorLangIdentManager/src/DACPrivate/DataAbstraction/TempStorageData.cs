/*
 * Adds a parent specific statement and a byte-bool flag to operand data, and is the base of the
 * simatic storage, native ident, register and trigger global bytes data classes.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempStorageData : TempOperandData
  {
    #region fields

    public ParentSpecificStatement ParentSpecificStatement { get; set; }

    public bool IsByteBool { get; set; }

    internal TempStorageData TmpStorageData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors
    /// <summary>
    /// Operand and ident values come from the given TempOperandData, its StorageId included.
    /// </summary>
    internal TempStorageData(
      ParentSpecificStatement parentSpecificStatement, bool isByteBool,
      TempOperandData tempOperandData)
      :
      base(
      tempOperandData.SwType, tempOperandData.DataTypeReference,
      tempOperandData.BitSize, tempOperandData.TmpIdentData)
    {
      ParentSpecificStatement = parentSpecificStatement;
      IsByteBool = isByteBool;
    }
    #endregion
  }
}
