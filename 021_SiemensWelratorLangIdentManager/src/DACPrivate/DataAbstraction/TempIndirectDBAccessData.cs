/*
 * Adds an interface access reference id to simatic storage data, copying every value of a given
 * TempSimaticStorageData and storing the id beside it.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal sealed class TempIndirectDBAccessData : TempSimaticStorageData
  {
    #region fields

    internal int InterfaceAcesssRefId { get; set; }
    internal TempIndirectDBAccessData TmpIndirectDBAccessData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// The source object itself is passed on as the storage data, so the base constructors read its
    /// parent statement, byte-bool flag, operand and ident values from the same instance, and the
    /// new object shares its arrays, such as IdPath and AccessObjects, rather than copying them.
    /// </summary>
    internal TempIndirectDBAccessData(
      int interfaceAcesssRefId, TempSimaticStorageData tmpSimaticStorageData)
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
      InterfaceAcesssRefId = interfaceAcesssRefId;
    }
    #endregion // end of constructors
  }
}
