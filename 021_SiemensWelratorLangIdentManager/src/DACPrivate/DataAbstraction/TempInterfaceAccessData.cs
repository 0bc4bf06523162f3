/*
 * Extends simatic storage data with a relative offset and a parameter number, copying every
 * simatic storage value from a given TempSimaticStorageData, and TempMultInstAccessData builds on
 * it.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempInterfaceAccessData : TempSimaticStorageData
  {
    #region fields

    public uint RelOffset { get; set; }

    public uint ParaNum { get; set; }

    internal TempInterfaceAccessData TmpInterfaceAccessData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// The source's arrays are shared, not copied, and its parent statement, byte-bool flag and
    /// operand values reach the lower base classes through the same source instance.
    /// </summary>
    internal TempInterfaceAccessData(
      uint relOffset, uint paraNum, TempSimaticStorageData tmpSimaticStorageData)
      : base(
      tmpSimaticStorageData.AbsOffset,
      tmpSimaticStorageData.IdPath,
      tmpSimaticStorageData.Section,
      tmpSimaticStorageData.AccessedArea,
      tmpSimaticStorageData.AccessModifier,
      tmpSimaticStorageData.AccessObjects,
      tmpSimaticStorageData.IsSymbolicOnly,
      tmpSimaticStorageData.IsReadOnly,
      tmpSimaticStorageData.Accessibility,
      tmpSimaticStorageData.TmpSimaticStorageData)
    {
      RelOffset = relOffset;
      ParaNum = paraNum;
    }
    #endregion // end of constructors
  }
}
