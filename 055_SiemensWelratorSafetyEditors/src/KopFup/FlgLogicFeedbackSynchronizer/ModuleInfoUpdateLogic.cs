/*
 * Watches one failsafe address identifier that maps to an F-module and keeps the graphic logic
 * instances that use it. The constructor resolves the F-module through the address know-how, takes
 * its module-info core object, and makes three subscriptions: attribute changes on the module
 * info, the module's module-info-deleted event, and deletion of the identifier. When a channel
 * mask or passivation attribute changes, or the module info is deleted, UpdateDependentLocations
 * makes every tracked logic that supports forced syntax checks re-check the identifier's
 * cross-reference locations. CanDisposeAndRemove is raised when the identifier or module info is
 * deleted, or when the last tracked logic is disposed. Dispose undoes the subscriptions and
 * detaches from each tracked logic.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Editors.Common.HardwareInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Model;
using Sattrans = Siemens.Automation.ObjectFrame.Notification;
using IComponent = System.ComponentModel.IComponent;

namespace Siemens.Welrator.Safety.Editors.KopFup.FlgLogicFeedbackSynchronizer
{
   internal class ModuleInfoUpdateLogic : IDisposable
   {
      private readonly IIdentWrapper m_IdentWrapper;
      private readonly ICoreObject m_ControllerTarget;

      private INotificationService m_NotificationService;
      private NotificationId m_NotificationIdChanged;
      private IList<IFLGLogic> m_FlgLogics;

      private IIdentManagerCookie m_ReadNotificationCookie;
      private INotificationServiceIdent m_NotificationServiceIdent;

      public event EventHandler CanDisposeAndRemove;

      /// <summary>
      /// Callers should check IsRelevantForLogic first: for an irrelevant ident FModule is null,
      /// and GetModuleInfoCore then calls through a null reference.
      /// </summary>
      public ModuleInfoUpdateLogic(IIdentWrapper identWrapper, ICoreObject controllerTarget, IFailsafeKnowHowFactory knowHowFactory)
      {
         m_IdentWrapper = identWrapper;
         this.m_ControllerTarget = controllerTarget;

         FModule = GetFailsafeModuledataInfo(m_IdentWrapper, this.m_ControllerTarget, knowHowFactory);
         // ModuleInfoCore must be set before SubscribeModuleInfoChangedEvent, which uses it as the
         // object to watch.
         ModuleInfoCore = GetModuleInfoCore(FModule);

         SubscribeModuleInfoChangedEvent();
         SubscribeDeleteEvents();
         SubscribeIdentNotifications();
      }

      private IFModule FModule { get; }
      private ICoreObject ModuleInfoCore { get; }

      private bool Disposed { get; set; }

      public string ParentKey
      {
         // Key of the underlying IECPL identifier, letting an owner tell these instances apart by
         // identifier.
         get { return (IdentHelper.GetIdentKey(m_IdentWrapper.IecplIdent)); }
      }

      private IList<IFLGLogic> FlgLogics
      {
         // Created on first use; Dispose sets the field to null, and later access through this
         // property creates a new empty list.
         get { return m_FlgLogics ?? (m_FlgLogics = new List<IFLGLogic>()); }
      }

      private INotificationService NotificationService
      {
         // Fetched lazily from the controller target's context, which is cast to IServiceProvider.
         get { return m_NotificationService ?? (m_NotificationService = (INotificationService) ((IServiceProvider) m_ControllerTarget.Context).GetService(typeof(INotificationService))); }
      }

      public void AddLogic(IFLGLogic flgLogic)
      {
         // Duplicates are ignored, so the Disposed handler is attached at most once per logic.
         if (!FlgLogics.Contains(flgLogic))
         {
            FlgLogics.Add(flgLogic);

            IComponent flgsource = flgLogic as IComponent;
            if (flgsource != null)
            {
               flgsource.Disposed += OnFlgLogicDisposed;
            }
         }
      }

      void IDisposable.Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      private INotificationServiceIdent NotificationServiceIdent
      {
         get
         {
            if (m_NotificationServiceIdent == null)
            {
               // When the ident manager is no service provider this returns null without caching,
               // so the lookup is retried on the next access.
               IServiceProvider serviceProvider = m_IdentWrapper.IecplIdent.IdentManager as IServiceProvider;
               if (serviceProvider == null)
               {
                  return null;
               }
               m_NotificationServiceIdent = (INotificationServiceIdent) serviceProvider.GetService(typeof(INotificationServiceIdent));
            }
            return m_NotificationServiceIdent;
         }
      }

      private void SubscribeIdentNotifications()
      {
         // Only post-processed IdentDeleted changes for this identifier's RefId are requested.
         m_ReadNotificationCookie = NotificationServiceIdent.SubscribeForIdents(NotificationType.Postprocessed,
            ExtendedIdentChangeTypes.IdentDeleted, new List<int>() {m_IdentWrapper.RefId}, OnIdentModified);
      }

      private void UnsubscribeIdentNotifications()
      {
         NotificationServiceIdent?.UnsubscribeNotification(m_ReadNotificationCookie);
      }

      private void OnIdentModified(NotificationType notificationType, ExtendedIdentChangeTypes changeType, IIdentChanges identChanges)
      {
         // The subscription is filtered to IdentDeleted, so every callback here is treated as a
         // deletion.
         OnIdentDeleted();
      }

      private void OnFlgLogicDisposed(object sender, EventArgs e)
      {
         // Removes the disposed logic and fires CanDisposeAndRemove once none remain; e.g. with
         // two logics tracked, the first disposal leaves a count of 1 and raises nothing, and the
         // second leaves 0 and raises the event.
         IFLGLogic l = sender as IFLGLogic;
         if (l != null)
         {
            var flgsource = l as IComponent;
            if (flgsource != null)
            {
               flgsource.Disposed -= OnFlgLogicDisposed;
            }

            FlgLogics.Remove(l);
            if (FlgLogics.Count == 0)
            {
               CanDisposeAndRemove?.Invoke(this, EventArgs.Empty);
            }
         }
      }

      private void Dispose(bool disposing)
      {
         // The Disposed flag makes a second Dispose call do nothing.
         if (disposing && !Disposed)
         {
            UnsubscribeModuleInfoChangedEvent();
            UnsubscribeDeleteEvents();
            UnsubscribeIdentNotifications();

            // Handlers are detached before clearing so that disposed logics no longer call back
            // into this instance.
            foreach (IFLGLogic l in m_FlgLogics)
            {
               IComponent flgsource = l as IComponent;
               if (flgsource != null)
               {
                  flgsource.Disposed -= OnFlgLogicDisposed;
               }
            }

            m_FlgLogics.Clear();
            m_FlgLogics = null;
            Disposed = true;
         }
      }

      private ICoreObject GetModuleInfoCore(IFModule fModule)
      {
         // Assumes the F-module implements IHasAdditionalCoreObjects; the cast throws otherwise.
         return ((IHasAdditionalCoreObjects) fModule).GetAdditionalCoreObject(AdditionalCoreObjects.FModuleInfo);
      }

      private void SubscribeModuleInfoChangedEvent()
      {
         if (NotificationService != null)
         {
            // Watches attribute changes on the module-info core object only; the returned id is
            // kept for unsubscribing in Dispose.
            this.m_NotificationIdChanged =
               NotificationService.SubscribeNotification(NotificationType.Postprocessed, ModelChangeTypes.AttributeChangedDatatypeIndependent, ModuleInfoCore, OnModuleInfoModified);
         }
      }

      private  void SubscribeDeleteEvents()
      {
         FModule.OnModuleInfoDeleted += OnModuleInfoDeleted;
      }

      private  void UnsubscribeDeleteEvents()
      {
         FModule.OnModuleInfoDeleted -= OnModuleInfoDeleted;
      }

      private void OnIdentDeleted()
      {
         CanDisposeAndRemove?.Invoke(this, EventArgs.Empty);
      }

      private void OnModuleInfoDeleted(object sender, EventArgs e)
      {
         // Work runs only when someone listens, and dependent logics are refreshed before the
         // listener is told to remove this instance.
         if (CanDisposeAndRemove != null)
         {
            UpdateDependentLocations();
            CanDisposeAndRemove.Invoke(this, EventArgs.Empty);
         }
      }

      private void UnsubscribeModuleInfoChangedEvent()
      {
         NotificationService?.UnsubscribeNotification(this.m_NotificationIdChanged);
      }

      private void OnModuleInfoModified(NotificationType notificationType, ModelChangeTypes changeType, IModelChanges modelChanges)
      {
         // Scans the module info's changed attributes; the break makes one notification trigger at
         // most one update, even if several watched attributes changed.
         IObjectChanges mic = modelChanges.GetObjectChanges(ModuleInfoCore.Id);
         foreach (IAttributeChange ac in mic.GetChangedAttributes())
         {
            // The attribute set name is matched against the IFModuleInfo type name to limit the
            // check to module-info attributes.
            if (ac.AttributeSetInfo.Name == typeof(IFModuleInfo).Name)
            {
               if (ac.AttributeName == nameof(IFModuleInfo.ChannelMaskIn)
                   || ac.AttributeName == nameof(IFModuleInfo.ChannelMaskOut)
                   || ac.AttributeName == nameof(IFModuleInfo.ChannelPassivation)
                   || ac.AttributeName == nameof(IFModuleInfo.ChannelPassivationSupported))
               {
                  UpdateDependentLocations();
                  break;
               }
            }
         }
      }

      private void UpdateDependentLocations()
      {
         foreach (IFLGLogic logic in m_FlgLogics)
         {
            // Only logics implementing IForceSyntaxCheck get the update; the UId list is rebuilt
            // from the identifier's cross-reference locations for each one and sent with its
            // RefId.
            IForceSyntaxCheck itf = logic as IForceSyntaxCheck;
            if (itf != null)
            {
               List<int> uIds = new List<int>();
               foreach (CrossRefLocation refLocation in m_IdentWrapper.XRefLocations)
               {
                  uIds.Add(refLocation.UId);
               }
               itf.UpdateUId(SyntaxCheckReason.Unknown, m_IdentWrapper.RefId, uIds.ToArray());
            }
         }
      }

      public static bool IsRelevantForLogic(IIdentWrapper identWrapper, ICoreObject controllerTarget, IFailsafeKnowHowFactory knowHowFactory)
      {
         return GetFailsafeModuledataInfo(identWrapper, controllerTarget, knowHowFactory) != null;
      }

      private static IFModule GetFailsafeModuledataInfo(IIdentWrapper identWrapper, ICoreObject controllerTarget, IFailsafeKnowHowFactory knowHowFactory)
      {
         if (IsRelevantAddressIdent(identWrapper))
         {
            IAddressModuleKnowHow moduleKnowHow = knowHowFactory.GetAddressModuleKnowHow(controllerTarget);
            // Finds the F-module by the identifier's start address, using the know-how object
            // chosen for this controller.
            return moduleKnowHow.FindFModuleByPeripherieAddress(controllerTarget, moduleKnowHow.GetStartAdr(identWrapper));
         }
         return null;
      }

      private static bool IsRelevantAddressIdent(IIdentWrapper identWrapper)
      {
         // Relevant means a failsafe identifier that is either a plain variable or a
         // whole-data-block access with a data block base.
         return (identWrapper != null && identWrapper.IsFailSafe
                                      && (IsSimpleAccess(identWrapper) || IsGlobalAccess(identWrapper)));
      }

      private static bool IsGlobalAccess(IIdentWrapper identWrapper)
      {
         return identWrapper.IsAnyKindContaining(IdentKind.DataBlockWholeData) && identWrapper.HasDataBlockBase;
      }

      private static bool IsSimpleAccess(IIdentWrapper identWrapper)
      {
         return identWrapper.IsAnyKindContaining(IdentKind.Variable);
      }
   }
}
