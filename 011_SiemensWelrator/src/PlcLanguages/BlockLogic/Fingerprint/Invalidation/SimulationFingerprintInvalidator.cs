/*
 * Clears the General fingerprint on the parent of a plus code block when that block's simulation
 * link changes. Startup subscribes one handler for created objects and relation attribute changes
 * on LoadablePlusCodeBlockData, and any earlier subscription is dropped first. For each changed
 * object with link changes, the handler checks whether a ToSimulation link now points at a
 * destination that is not a TRef. If so, it resolves the object through the infrastructure and
 * invalidates the fingerprint on its parent. Shutdown unsubscribes only while the stored
 * subscription is active.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Siemens.Welrator.PlcLanguages.Fingerprints;
   using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Automation.ObjectFrame.Meta;
   using Siemens.Automation.ObjectFrame.Notification;
   using Siemens.Welrator.Lang.Model.Blocks;
   using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

   internal class SimulationFingerprintInvalidator : IFingerprintInvalidator
   {
      /// <summary>
      /// The simulation fingerprint is the General fingerprint ID.
      /// </summary>
      private static readonly FingerprintId s_SimulationFingerprintId = FingerprintId.General;
      /// <summary>
      /// Only link changes on this relation count.
      /// </summary>
      private static readonly IEnumerable<RelationId> s_LinksOfInterest = new List<RelationId>() { LoadablePlusCodeBlockData.ToSimulation };

      private readonly IFingerprintInvalidatorInfrastructure m_InvalidatorInfrastructure;
      /// <summary>
      /// Holds the service and ID of the current subscription, and has its default value until
      /// Startup subscribes.
      /// </summary>
      private NotificationSubscriptionData m_NotificationSubscriptionForLinkChanges;

      internal SimulationFingerprintInvalidator (IFingerprintInvalidatorInfrastructure invalidatorInfrastructure)
      {
         if (invalidatorInfrastructure == null)
         {
            throw new ArgumentNullException (nameof(invalidatorInfrastructure), "The parameter must not be NULL!");
         }

         this.m_InvalidatorInfrastructure = invalidatorInfrastructure;
      }

      public void Shutdown ()
      {
         this.UnsubscribeFromNotificationService ();
      }

      /// <summary>
      /// When the service is null, Startup returns without touching an existing subscription.
      /// </summary>
      public void Startup ()
      {
         INotificationService notificationService = this.m_InvalidatorInfrastructure.NotificationService;
         if (notificationService != null)
         {
            this.SubscribeToNotificationService (notificationService);
         }
      }

      private void SubscribeToNotificationService (INotificationService notificationService)
      {
         // Drops the earlier subscription, so repeated calls leave a single handler.
         this.UnsubscribeFromNotificationService ();

         if (notificationService != null)
         {
            // Changed notifications for created objects and relation attribute changes, limited to
            // the plus code block type.
            NotificationId notificationSubscriptionForLinkChanges = notificationService.
               SubscribeNotification (
                  NotificationType.Changed,
                  ModelChangeTypes.Created | ModelChangeTypes.RelationAttributeChanged,
                  LoadablePlusCodeBlockData.TypeId,
                  this.NotificationHandlerForLinkChanges);

            this.m_NotificationSubscriptionForLinkChanges = new NotificationSubscriptionData (notificationService,
                                                                                              notificationSubscriptionForLinkChanges);
         }
      }

      private void UnsubscribeFromNotificationService ()
      {
         // Unsubscribe is called only while active, and the stored value is replaced by its
         // result.
         if (this.m_NotificationSubscriptionForLinkChanges.IsSubscriptionActive)
         {
            this.m_NotificationSubscriptionForLinkChanges = this.m_NotificationSubscriptionForLinkChanges.Unsubscribe ();
         }
      }

      private void NotificationHandlerForLinkChanges (NotificationType notificationType,
                                                      ModelChangeTypes modelChangeTypes,
                                                      IModelChanges modelChanges)
      {
         // Calls that arrive when the stored subscription is no longer active are ignored.
         if (this.m_NotificationSubscriptionForLinkChanges.IsSubscriptionActive)
         {
            IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects (this.m_NotificationSubscriptionForLinkChanges.NotificationID);
            foreach (ObjectId changedObjectID in changedObjects)
            {
               IObjectChanges objectChanges = modelChanges.GetObjectChanges (changedObjectID);
               if (objectChanges.IsLinksChanged)
               {
                  // Stays null unless a relevant link change is found, and only then is the object
                  // resolved.
                  FingerprintId? fpId = null;

                  IEnumerable<ILinkChange> ichanges = objectChanges.GetChangedLinks ();
                  if (this.IsRelevantLinkChange (ichanges))
                  {
                     fpId = s_SimulationFingerprintId;
                  }

                  if (fpId.HasValue)
                  {
                     // The fingerprint lives on the changed object's parent. Nothing happens if
                     // the object or its parent cannot be resolved.
                     ICoreObject parent = this.m_InvalidatorInfrastructure.CoreObjectFromObjectID (changedObjectID)?.GetParent ();
                     if (parent != null)
                     {
                         parent?.InvalidateFingerprint (fpId.Value);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Returns true on the first ToSimulation change whose destination is not a TRef. For
      /// example, changes that all point at TRef destinations give false.
      /// </summary>
      private bool IsRelevantLinkChange (IEnumerable<ILinkChange> linkChanges)
      {
         foreach (ILinkChange linkChange in linkChanges)
         {
            if (s_LinksOfInterest.Contains (linkChange.Relation.Id))
            {
               if (!linkChange.LinkDestination.IsTRef)
               {
                  return true;
               }
            }
         }

         return false;
      }

   }
}
