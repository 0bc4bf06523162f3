/*
 * Adds a parameter area, a member container and the bit size of the widest member to native ident
 * data.
 */
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal sealed class TempVirtualResourceData : TempNativeIdentData
  {
    #region auto properties

    internal ParameterArea Area { get; set; }

    internal IMemberContainer NavigatorItem { get; set; }

    /// <summary>
    /// The bit size of the largest member inside the virtual resource
    /// </summary>
    internal uint WidestMemberBitSize { get; set; }
    #endregion //auto properties

    /// <summary>
    /// Returns the instance itself typed as TempVirtualResourceData.
    /// </summary>
    internal TempVirtualResourceData TmpNativeIndirectData
    {
      get { return this; }
    }

    #region constructors
    /// <summary>
    /// Location, number, the Used and Reserved flags and all storage values come from the given
    /// TempNativeIdentData, and WidestMemberBitSize is taken as given rather than computed from
    /// NavigatorItem.
    /// </summary>
    internal TempVirtualResourceData(
      ParameterArea area, IMemberContainer navigatorItem,
      uint widestMemberBitSize, TempNativeIdentData tempNativeIdentData)
      :
      base(
      tempNativeIdentData.Location, tempNativeIdentData.Number,
      tempNativeIdentData.Used, tempNativeIdentData.Reserved,
      tempNativeIdentData.TmpStorageData)
    {
      Area = area;
      NavigatorItem = navigatorItem;
      WidestMemberBitSize = widestMemberBitSize;
    }
    #endregion
  }
}
