/*
 * Turns notifications from the library version service, the MDD service factory, the target data
 * service and the update notification adapter into three events about library versions per target.
 * Attach resolves the services and subscribes to each source, and Detach undoes those
 * subscriptions before calling base.Detach. Incoming core controller objects are turned into
 * ISwTarget through GetSwTarget, and a notification whose target cannot be resolved is dropped
 * without raising an event. GetElementPredicate is separate from the events: it answers version
 * queries by building a major/minor predicate from the version provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.DataService;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
   internal class LibraryVersionHandler : DlcBase, ILibraryVersionHandler, ISwTargetDataChangeHandler, IUpdatePlcToLatestVersionNotification
   {
      #region Members Fields

      //Support for conversion between core and domain objects
      private ICoreToDomainObjectSupport m_CoreToDomainObjectSupport;

      /// <summary>
      /// These fields are set in Attach, and Detach uses the version service and the factory
      /// without null checks, so Detach relies on Attach having run.
      /// </summary>
      private ILibraryVersionService m_LibraryVersionService;
      private IMDDServiceFactory m_MddServiceFactory;
      private ISwTargetDataService m_SwTargetDataService;
      /// <summary>
      /// Token returned by SubscribeForTargetDataChanges, which Detach hands back to unsubscribe;
      /// it stays zero when no target data service was resolved.
      /// </summary>
      private int m_TargetDataChangesSubscriptionCookie;
      private IUpdatePlcToLatestVersionNotificationAdapter m_NotificationAdapter;
      private ILibraryVersionProvider m_LibraryVersionProvider;
      #endregion

      //<summary> Event indicating library version changes of an element available in a target. </summary>
      public event EventHandler<LibraryVersionChangedEventArgs> LibraryVersionChanged;

      //<summary> Event indicating changes to all library version elements of an PLC target at the same time. </summary>
      public event EventHandler<LibraryTargetResetEventArgs> LibraryTargetReset;

      //<summary> Event indicating that a target's context of library elements was lost and must be rebuild. </summary>
      public event EventHandler<LibraryTargetDeletedEventArgs> LibraryTargetDeleted;

      /// <summary>Called when [on attach].</summary>
      protected override void Attach()
      {
         base.Attach();

         //resolve dependencies
         m_CoreToDomainObjectSupport = WorkingContext.DlcResolver.Get<ICoreToDomainObjectSupport>("Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
         m_LibraryVersionProvider = WorkingContext.DlcResolver.Get<ILibraryVersionProvider>();

         m_LibraryVersionService = WorkingContext.DlcResolver.Get<ILibraryVersionService>();
         ((ILibraryVersionChangesEvent)m_LibraryVersionService).LibraryVersionChangesEvent += LibraryVersionService_LibraryVersionChangedEvent;

         m_MddServiceFactory = WorkingContext.DlcResolver.Get<IMDDServiceFactory>();
         m_MddServiceFactory.PLCExchangedEvent += MddServiceFactory_PlcExchangedEvent;

         // The target data service is optional: when it cannot be resolved, deleted targets are
         // never reported, and Detach skips it through the null-conditional call.
         if (WorkingContext.DlcResolver.TryGet(out m_SwTargetDataService))
         {
            m_TargetDataChangesSubscriptionCookie = m_SwTargetDataService.SubscribeForTargetDataChanges(this);
         }

         m_NotificationAdapter = WorkingContext.DlcResolver.Get<IUpdatePlcToLatestVersionNotificationAdapter>();
         // Registering lets the adapter forward NotifyUpdatePlcToLatestVersion calls to this
         // handler, which then raises LibraryTargetReset.
         m_NotificationAdapter.Register(this);
      }

      /// <summary>Called when [on detach].</summary>
      protected override void Detach()
      {
         ((ILibraryVersionChangesEvent)m_LibraryVersionService).LibraryVersionChangesEvent -= LibraryVersionService_LibraryVersionChangedEvent;
         m_MddServiceFactory.PLCExchangedEvent -= MddServiceFactory_PlcExchangedEvent;
         m_SwTargetDataService?.UnSubscribeForTargetDataChanges(m_TargetDataChangesSubscriptionCookie);
         m_NotificationAdapter?.Unregister(this);

         base.Detach();
      }

      /// <summary>
      /// Determines library predicate for a given target context.
      /// </summary>
      /// <param name="target">Container of target environment to resolve from.</param>
      /// <param name="libraryName">Library name to access.</param>
      /// <returns>Instance defining a library element predicate in a target context.</returns>
      public LibraryElementPredicate GetElementPredicate(ISwTarget target, string libraryName)
      {
         var version = m_LibraryVersionProvider.GetSystemLibraryVersion(target, libraryName);
         // When the provider has no system library version for this target and name, the caller
         // gets null rather than a predicate.
         if (version == null)
         {
            return null;
         }
         // Only major and minor go into the predicate, so versions that differ only in later parts
         // cannot be told apart by it.
         return new DisplayVersionPredicate(version.Major, version.Minor);
      }

      #region Service Event Handling

      private void MddServiceFactory_PlcExchangedEvent(object sender, PLCExchangedEventArgs e)
      {
         var target = GetSwTarget(e.ControllerTarget);
         if (target is null)
         {
            return;
         }
   
         // UpdateBL true maps to an update to the latest version; otherwise the target's library
         // elements are reported as replaced completely.
         var changedAction = e.UpdateBL ? LibraryChangedAction.UpdateToLatestLastVersion : LibraryChangedAction.ReplaceCompletely;
         FireTargetResetEvent(new LibraryTargetResetEventArgs(target, changedAction));
      }

      private void LibraryVersionService_LibraryVersionChangedEvent(object sender, LibraryVersionChangesEventArgs args)
      {
         var target = GetSwTarget(args.ControllerTarget);
         if (target is null)
         {
            return;
         }

         foreach (var versionChange in args.LibraryVersionChanges)
         {
            var name = LibraryGuidMapper.GetName(versionChange.Guid);
            // A change is skipped when its GUID maps to no library name or when either the
            // previous or the new display version fails to parse, so one unusable entry does not
            // stop the rest; each valid change raises its own event carrying the action of the
            // whole batch.
            if (string.IsNullOrEmpty(name) ||
                !LibraryDisplayVersion.TryParse(versionChange.PreviousDisplayVersion, out var previousVersion) ||
                !LibraryDisplayVersion.TryParse(versionChange.DisplayVersion, out var version))
            {
               continue;
            }
            LibraryVersionChangedEventArgs e = new LibraryVersionChangedEventArgs(target, name, new DisplayVersionPredicate(previousVersion), new DisplayVersionPredicate(version), args.Action);
            FireVersionChangedEvent(e);
         }
      }

      /// <summary>
      /// Only deleted targets are reported; added and renamed targets and the read-only flag are
      /// ignored.
      /// </summary>
      void ISwTargetDataChangeHandler.OnTargetChanged(IEnumerable<SwTargetData> added, IEnumerable<ISwTargetId> deleted, IEnumerable<ISwTargetId> renamed, bool readOnlyContext)
      {
         if (deleted == null)
         {
            return;
         }

         //Inform consumers about deleted PLC targets.
         foreach (var d in deleted)
         {
            if (d is null)
            {
               continue;
            }
            FireTargetDeletedEvent(new LibraryTargetDeletedEventArgs(d));
         }
      }

      /// <summary>
      /// Reached through the adapter; returns OK even when the controller cannot be mapped to a
      /// target and no event is raised.
      /// </summary>
      CommandResult IUpdatePlcToLatestVersionNotification.NotifyUpdatePlcToLatestVersion(ICoreObject controllerTarget)
      {
         var target = GetSwTarget(controllerTarget);
         if (target is not null)
         {
            FireTargetResetEvent(new LibraryTargetResetEventArgs(target, LibraryChangedAction.UpdateToLatestLastVersion));
         }
         return new CommandResult(CommandReturnCodes.OK);
      }

      #endregion

      #region Fire Events

      /// <summary>
      /// The events are raised synchronously on the caller's thread, and the null-conditional
      /// invoke makes raising one with no subscribers a no-op.
      /// </summary>
      private void FireVersionChangedEvent(LibraryVersionChangedEventArgs e)
      {
         LibraryVersionChanged?.Invoke(this, e);
      }

      private void FireTargetResetEvent(LibraryTargetResetEventArgs e)
      {
         LibraryTargetReset?.Invoke(this, e);
      }

      private void FireTargetDeletedEvent(LibraryTargetDeletedEventArgs e)
      {
         LibraryTargetDeleted?.Invoke(this, e);
      }

      #endregion

      /// <summary>
      /// A null core object gives null without calling the conversion support.
      /// </summary>
      private ISwTarget GetSwTarget(ICoreObject target)
      {
         if (target == null)
         {
            return null;
         }

         // The domain object is requested as ISplSwTarget and cast to ISwTarget; a null lookup
         // result casts to null, while a non-null object that does not implement ISwTarget would
         // throw InvalidCastException.
         return (ISwTarget)m_CoreToDomainObjectSupport.TryGetDomainObject(typeof(ISplSwTarget), target);
      }
   }
}
