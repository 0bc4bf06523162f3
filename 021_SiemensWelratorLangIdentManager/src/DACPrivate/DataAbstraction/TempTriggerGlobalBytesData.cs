/*
 * Adds TisJobNo and an offset to storage data.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempTriggerGlobalBytesData : TempStorageData
  {
    #region fields

    internal uint TisJobNo { get; set; }
    internal uint Offset { get; set; }

    internal TempTriggerGlobalBytesData TmpTriggerGlobalBytesData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// Parent statement, byte-bool flag and operand data come from the given TempStorageData, and
    /// both numbers are stored as given with no range check.
    /// </summary>
    internal TempTriggerGlobalBytesData(
      uint tisJobNo, uint offset, TempStorageData tempStorageData)
      :
      base(
      tempStorageData.ParentSpecificStatement, tempStorageData.IsByteBool,
      tempStorageData.TmpOperandData)
    {
      TisJobNo = tisJobNo;
      Offset = offset;
    }
    #endregion // end of constructors
  }
}
