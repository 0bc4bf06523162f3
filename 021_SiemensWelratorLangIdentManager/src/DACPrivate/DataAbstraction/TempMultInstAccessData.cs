/*
 * Extends interface access data with a reference id and with three absolute offsets and three bit
 * sizes named classic, retain and volatile, built from a given TempInterfaceAccessData.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal sealed class TempMultInstAccessData : TempInterfaceAccessData
  {
    #region fields

    public int MfbUDTRefId { get; set; }

    public uint ClassicAbsOffset { get; set; }

    public uint RetainAbsOffset { get; set; }

    public uint VolatileAbsOffset { get; set; }

    public uint ClassicBitSize { get; set; }

    public uint RetainBitSize { get; set; }

    public uint VolatileBitSize { get; set; }

    internal TempMultInstAccessData TmpMultInstAccessData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors
    /// <summary>
    /// The relative offset and parameter number come from the source, and its simatic storage
    /// values pass through the TempInterfaceAccessData constructor from the same instance, while
    /// the six offsets and sizes are stored as given with no check between them.
    /// </summary>
    internal TempMultInstAccessData(
      int mfbUDTRefId,
      uint classicAbsOffset,
      uint retainAbsOffset,
      uint volatileAbsOffset,
      uint classicBitSize,
      uint retainBitSize,
      uint volatileBitSize,
      TempInterfaceAccessData tmpInterfaceAccessData)
      :
      base(
      tmpInterfaceAccessData.RelOffset, tmpInterfaceAccessData.ParaNum,
      tmpInterfaceAccessData.TmpSimaticStorageData)
    {
      MfbUDTRefId = mfbUDTRefId;
      ClassicAbsOffset = classicAbsOffset;
      RetainAbsOffset = retainAbsOffset;
      VolatileAbsOffset = volatileAbsOffset;
      ClassicBitSize = classicBitSize;
      RetainBitSize = retainBitSize;
      VolatileBitSize = volatileBitSize;
    }
    #endregion // end of constructors
  }
}
