/*
 * Forwards NotifyUpdatePlcToLatestVersion to every registered handler in registration order, such
 * as LibraryVersionHandler, which registers itself on attach. The handlers' results are ignored,
 * and OK is always returned.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
   internal class UpdatePlcToLatestVersionNotificationAdapter : DlcBase, IUpdatePlcToLatestVersionNotification, IUpdatePlcToLatestVersionNotificationAdapter
   {
      private readonly List<IUpdatePlcToLatestVersionNotification> m_Handlers = new List<IUpdatePlcToLatestVersionNotification>();

      public void Register(IUpdatePlcToLatestVersionNotification handler)
      {
         if (handler is null)
         {
            throw new ArgumentNullException(nameof(handler));
         }
         // Duplicates are not checked, so a handler registered twice is notified twice, and one
         // Unregister call removes only one of its entries.
         m_Handlers.Add(handler);
      }

      public void Unregister(IUpdatePlcToLatestVersionNotification handler)
      {
         if (handler is null)
         {
            throw new ArgumentNullException(nameof(handler));
         }
         m_Handlers.Remove(handler);
      }

      public CommandResult NotifyUpdatePlcToLatestVersion(ICoreObject controllerTarget)
      {
         //delegate to each uc version specific adapter
         foreach (var adapter in m_Handlers)
         {
            // A handler that registers or unregisters during this loop changes the list being
            // enumerated, which makes the enumeration throw InvalidOperationException.
            adapter.NotifyUpdatePlcToLatestVersion(controllerTarget);
         }
         return new CommandResult(CommandReturnCodes.OK);
      }
   }
}
