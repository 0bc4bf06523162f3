/*
 * Online variant of the user-datatype provider: it fixes caching to Online and runs the inherited
 * single-mode decision inside the platform's online command invoker. The result is forced to
 * read-only whenever it is null or has State ReadWrite, and DetermineAllOpenModes yields exactly
 * one mode built the same way.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Welrator.Lang.Toolbox.CoreServices.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
  internal sealed class OnlineUserDatatypeOpenModeProvider : UserDatatypeOpenModeProvider
  {
    public OnlineUserDatatypeOpenModeProvider(UserDatatypeBase userDatatype, IIdentConsistencyManager identConsistencyManager)
      : base(userDatatype, identConsistencyManager, OpenModeCaching.Online)
    {
    }

    protected override IOpenMode DetermineOpenMode()
    {
      IOpenMode openMode = null;

      DlcIdExtensions.LoadByDlcId<Siemens.Automation.DomainServices.IOnlineCommandInvoke>(this.IecplObject.CoreObject.GetWorkingContext().DlcManager, Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.DomainServices.OnlineCommandInvoke).Invoke(() =>
      {
        openMode = base.DetermineOpenMode();
      });

      // A null result, whether from the base or because the delegate never ran, is treated as
      // read-only rather than as an error.
      if (openMode == null || openMode.State == OpenMode.ReadWrite)
      {
        return new OpenReadOnly();
      }
      return openMode;
    }

    protected override IEnumerable<IOpenMode> DetermineAllOpenModes()
    {
      IOpenMode openMode = null;

      DlcIdExtensions.LoadByDlcId<Siemens.Automation.DomainServices.IOnlineCommandInvoke>(this.IecplObject.CoreObject.GetWorkingContext().DlcManager, Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.DomainServices.OnlineCommandInvoke).Invoke(() =>
      {
        // The list is built from base.DetermineOpenMode, not base.DetermineAllOpenModes, so it
        // always holds exactly one entry.
        openMode = base.DetermineOpenMode();
      });
      yield return (openMode == null || openMode.State == OpenMode.ReadWrite) ? new OpenReadOnly() : openMode;
    }
  }
}
