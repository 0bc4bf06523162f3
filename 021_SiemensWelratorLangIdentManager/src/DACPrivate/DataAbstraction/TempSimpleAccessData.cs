/*
 * Adds an operand range, a modification time, a simple access modifier and a tag reference to
 * simatic storage data, and is the base of structured tag access data.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempSimpleAccessData : TempSimaticStorageData
  {
    #region fields

    public OperandRange Range { get; set; }

    public DateTime ModificationTime { get; set; }

    public SimpleAccessModifier SimAccModifier { get; set; }

    /// <summary>
    /// Stored by reference, so the core object is not copied.
    /// </summary>
    public ICoreObject TagRef { get; set; }

    internal TempSimpleAccessData TmpSimpleAccessData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// Every simatic storage value is copied from the given source, sharing its arrays, and the
    /// four new values are stored as given, so a null TagRef stays null.
    /// </summary>
    internal TempSimpleAccessData(
      OperandRange range, DateTime modificationTime,
      SimpleAccessModifier simAccModifier,
      ICoreObject tagRef,
      TempSimaticStorageData tmpSimaticStorageData)
      :
      base(
      tmpSimaticStorageData.AbsOffset, tmpSimaticStorageData.IdPath,
      tmpSimaticStorageData.Section, tmpSimaticStorageData.AccessedArea,
      tmpSimaticStorageData.AccessModifier, tmpSimaticStorageData.AccessObjects,
      tmpSimaticStorageData.IsSymbolicOnly, tmpSimaticStorageData.IsReadOnly,
      tmpSimaticStorageData.Accessibility,
      tmpSimaticStorageData.TmpSimaticStorageData)
    {
      Range = range;
      ModificationTime = modificationTime;
      SimAccModifier = simAccModifier;
      TagRef = tagRef;
    }
    #endregion // end of constructors

  }
}
