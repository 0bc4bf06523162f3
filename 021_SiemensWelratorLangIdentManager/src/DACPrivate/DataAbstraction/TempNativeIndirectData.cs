/*
 * Adds granted and type-safe flags, the reference id of a slot offset ident and a constant offset
 * to native ident data.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal sealed class TempNativeIndirectData : TempNativeIdentData
  {
    #region auto properties

    internal bool Granted { get; set; }

    internal bool TypeSafe { get; set; }

    internal int SlotOffsetIdentRefId { get; set; }

    internal uint ConstOffset { get; set; }

    #endregion

    internal TempNativeIndirectData TmpNativeIndirectData
    {
      get { return this;}
    }
    #region constructors

    /// <summary>
    /// Passes the source's Used and Reserved flags to the base constructor, so both survive the
    /// copy along with the location, the number and the storage values read from the same source
    /// instance.
    /// </summary>
    internal TempNativeIndirectData(
      bool granted, bool typeSafe,
      int slotOffsetIdentRefId, uint constOffset,
      TempNativeIdentData tempNativeIdentData)
      :
      base(
      tempNativeIdentData.Location, tempNativeIdentData.Number,
      tempNativeIdentData.Used, tempNativeIdentData.Reserved,
      tempNativeIdentData.TmpStorageData)
    {
      Granted = granted;
      TypeSafe = typeSafe;
      SlotOffsetIdentRefId = slotOffsetIdentRefId;
      ConstOffset = constOffset;
    }
    #endregion // end of constructors

  }
}
