/*
 * Adds an area, an offset and a length to ident data.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal sealed class TempNativeAreaAccessData : TempIdentData
  {
    #region fields

    internal Area Area { get; set; }
    internal uint Offset { get; set; }
    internal uint Length { get; set; }

    internal TempNativeAreaAccessData TmpNativeAreaData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// Only the name, scope, reference id and failsafe flag come from the source, so the state is
    /// default(IdentStates), dependencies and cross-reference locations are empty, and StorageId is
    /// new.
    /// </summary>
    internal TempNativeAreaAccessData(
      Area area, uint offset, uint length, TempIdentData tempIdentData)
      :
      base(
      tempIdentData.Name, tempIdentData.Scope,
          tempIdentData.RefId, tempIdentData.Failsafe)
    {
      Area = area;
      Length = length;
      Offset = offset;
    }
    #endregion // end of constructors

  }
}
