/*
 * Adds a location, a number and a reserved flag to storage data, and sets the Used flag from a
 * parameter.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempNativeIdentData : TempStorageData
  {
    #region fields

    internal Location Location { get; set; }

    internal uint Number { get; set; }

    internal bool Reserved { get; set; }

    internal TempNativeIdentData TmpNativeIdentData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// Used is set after the base chain, which starts it as false, so the given used value wins and
    /// the source's own Used is not read.
    /// </summary>
    internal TempNativeIdentData(
      Location location, uint number, bool used, bool reserved, TempStorageData tempStorageData)
      :
      base(
      tempStorageData.ParentSpecificStatement, tempStorageData.IsByteBool,
      tempStorageData.TmpOperandData)
    {
      Location = location;
      Number = number;
      Used = used;
      Reserved = reserved;
    }
    #endregion // end of constructors
  }
}
