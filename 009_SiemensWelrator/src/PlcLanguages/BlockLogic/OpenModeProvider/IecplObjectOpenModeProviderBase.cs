/*
 * Base for open-mode providers bound to one non-null object, exposed as IecplObject, with the
 * caching choice handed on to OpenModeProviderBase. Derived providers call ExecuteOpenModeHook so
 * that a hook loaded by DLC id can override the mode a block would otherwise get.
 */
using System;

using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.CoreServices.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
  /// <summary>
  /// Provides methods calcuating available open modes for blocks
  /// </summary>
  internal abstract class IecplObjectOpenModeProviderBase<TIecplObject> : OpenModeProviderBase
  where TIecplObject : IecplObjectBase
  {
    protected IecplObjectOpenModeProviderBase(TIecplObject iecplObject, OpenModeCaching openModeCaching = OpenModeCaching.None)
      : base(openModeCaching)
    {
      if (iecplObject == null)
      {
        throw new ArgumentNullException("iecplObject");
      }
      this.IecplObject = iecplObject;
    }

    public TIecplObject IecplObject
    {
      get;
      private set;
    }


    /// <summary>
    /// Defaults to ReadWrite, which the callers treat as no restriction. It returns that default
    /// for objects that are not IBlockBase or whose compiler description names no hook (null or
    /// empty id); otherwise it returns the loaded hook's answer as is.
    /// </summary>
    protected OpenMode ExecuteOpenModeHook()
    {
      OpenMode result = OpenMode.ReadWrite;
      IBlockBase blockBase = this.IecplObject as IBlockBase;
      if (blockBase == null)
      {
        return result;
      }
      DlcLocater dlcLocator = blockBase.DlcLocater();
      ICompilerDescriptionService descriptionService = dlcLocator.GetCommonService<ICompilerDescriptionService>();
      string openModeHookDlcId = descriptionService.GetOpenModeHook(blockBase);
      if (!string.IsNullOrEmpty(openModeHookDlcId))
      {
        IIECPLOpenModeHook openModeHook = dlcLocator.LoadDlc<IIECPLOpenModeHook>(openModeHookDlcId);
        result = openModeHook.GetOpenMode(blockBase);
      }
      return result;
    }
  }
}
