/*
 * Online variant of the block provider: before any offline rule, it asks the block itself whether
 * it can be opened, running CanOpen(true) through the platform's online command invoker. A
 * returned message means DoNotOpen with that message. Otherwise the inherited result is used, with
 * every mode whose State is ReadWrite replaced by OpenReadOnly.
 */
using System.Collections.Generic;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.DlcServices.Online.Classic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Welrator.Lang.Toolbox.CoreServices.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
  internal class OnlineBlockOpenModeProvider<TBlock> : BlockOpenModeProvider<TBlock>
    where TBlock : Block
  {
    /// <summary>
    /// Fixes the caching mode to Online and passes no support state.
    /// </summary>
    public OnlineBlockOpenModeProvider(TBlock block, IIdentConsistencyManager identConsistencyManager)
      : base(block, OpenModeCaching.Online, identConsistencyManager)
    {
    }

    protected override IOpenMode DetermineOpenMode()
    {
      IMessageCell message = null;

      // The message is captured from the delegate; if the invoker does not run it, message stays
      // null and the inherited rules decide.
      DlcIdExtensions.LoadByDlcId<Siemens.Automation.DomainServices.IOnlineCommandInvoke>(this.IecplObject.BlockWorkingContext.DlcManager, Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.DomainServices.OnlineCommandInvoke).Invoke(() =>
        {
          message = this.IecplObject.CanOpen(true);
        });

      if (message != null)
      {
        return new DoNotOpen(new MessageBasedOpenModeDescriptor(message));
      }
      IOpenMode openMode = base.DetermineOpenMode();
      // Example: an inherited mode with State ReadWrite becomes a fresh OpenReadOnly, dropping its
      // descriptor; any other state passes through unchanged.
      if (openMode.State == OpenMode.ReadWrite)
      {
        return new OpenReadOnly();
      }
      return openMode;
    }

    protected override IEnumerable<IOpenMode> DetermineAllOpenModes()
    {
      IMessageCell message = null;

      DlcIdExtensions.LoadByDlcId<Siemens.Automation.DomainServices.IOnlineCommandInvoke>(this.IecplObject.BlockWorkingContext.DlcManager, Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.DomainServices.OnlineCommandInvoke).Invoke(() =>
      {
        message = this.IecplObject.CanOpen(true);
      });

      if (message != null)
      {
        yield return new DoNotOpen(new MessageBasedOpenModeDescriptor(message));
        yield break;
      }

      IEnumerable<IOpenMode> openModes = base.DetermineAllOpenModes();
      foreach (IOpenMode openMode in openModes)
      {
        // Each inherited mode is mapped one to one, so the number of modes is kept and only
        // ReadWrite entries change.
        yield return (openMode.State == OpenMode.ReadWrite) ? new OpenReadOnly() : openMode;
      }
    }
  }
}
