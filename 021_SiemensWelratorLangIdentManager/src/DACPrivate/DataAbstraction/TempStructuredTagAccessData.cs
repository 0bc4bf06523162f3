/*
 * Adds the reference id of a type ident to simple access data.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempStructuredTagAccessData : TempSimpleAccessData
  {
    #region auto properties

    public int TypeIdentRefId { get; set; }

    #endregion

    internal TempStructuredTagAccessData TmpStructuredTagAccessData
    {
      get { return this;}
    }
    #region constructors

    /// <summary>
    /// Range, modification time, access modifier and tag reference come from the given source, and
    /// the source itself is passed on as simatic storage data, so every lower value is copied from
    /// the same instance.
    /// </summary>
    internal TempStructuredTagAccessData(
      int typeIdentRefId, TempSimpleAccessData tmpSimpleAccessData)
      :
      base(
      tmpSimpleAccessData.Range, tmpSimpleAccessData.ModificationTime,
      tmpSimpleAccessData.SimAccModifier, tmpSimpleAccessData.TagRef,
      tmpSimpleAccessData.TmpSimaticStorageData)
    {
      TypeIdentRefId = typeIdentRefId;
    }
    #endregion // end of constructors

  }
}
