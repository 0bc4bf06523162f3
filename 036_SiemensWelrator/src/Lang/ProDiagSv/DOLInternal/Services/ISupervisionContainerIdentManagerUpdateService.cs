using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services
{
  /// <summary>
  /// Keeps the ident manager of a supervision container matching the block's idents. It is
  /// registered under ProDiagPublicDlcIds.SupervisionContainerIdentManagerUpdateServiceDlcId.
  /// </summary>
  public interface ISupervisionContainerIdentManagerUpdateService
  { 
    /// <summary>
    /// Updates the given IProDiagFB depending on the idents of it.
    /// Unneeded idents were deleted and missing one will be added.
    /// </summary>
    /// <param name="userFB">The user function block.</param>
    void UpdateIdentManager(IIECPLObject userFB);

    /// <summary>
    /// Adapts the block supervisions from online by executing the queued IDeferredActions invalidating the block supervisions
    /// where the block fingerprints mismatch between the history library and the online idb.  
    /// </summary>
    /// <param name="dataBlock">Idb with which idb and fb's fingerprint comparison is done.</param>
    /// <param name="func">Delegate to GetBlock with UID and Type</param>
    void ProDiagIdentManagerAdaptFromOnline(IDataBlock dataBlock, Func<BlockClass, int, IIECPLObject> func);
  }
}
