/*
 * Routes access-qualifier change events into a collector helper and later reports what was
 * gathered. The object registers for the access-qualifier-changed subscription key through its
 * base class. Callers feed event arguments through CollectRelevantNotifications, which collects in
 * tag mode. When the queue entry is handled, the gathered tag changes and global-constant changes
 * are passed to the notification handler inside a single handler transaction.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
   internal class AccessQualifierChangedManager : NotificationQueueEntry
   {
      private readonly IUnitCodeElementNotificationArgsHelper m_NotificationCollectorHelper;

      public AccessQualifierChangedManager(IUnitCodeElementNotificationArgsHelper collectorHelper)
         : base(SubscriptionKeys.OnUnitCodeElementAccessQualifierChanged)
      {
         if (collectorHelper == null)
         {
            throw new ArgumentNullException("collectorHelper");
         }
         m_NotificationCollectorHelper = collectorHelper;
      }

      /// <summary>
      /// Both lists are read from the helper inside one handler transaction. Each list is forwarded
      /// only when it holds at least one entry, so an event that touched no tags makes no handler
      /// call.
      /// </summary>
      public override void HandleNotification(IIdentNotificationHandler notificationHandler)
      {
         using (notificationHandler.Transaction())
         {
            var tagsToNotify = m_NotificationCollectorHelper.TagChanged;
            if (tagsToNotify.Count > 0)
            {
               notificationHandler.OnTagModified(tagsToNotify);
            }

            var gcsToNotify = m_NotificationCollectorHelper.GlobalConstantChanged;
            if (gcsToNotify.Count > 0)
            {
               // Unlike tag changes, constant changes also carry the handler's currently active
               // event dispatcher.
               notificationHandler.OnTagConstantModified(gcsToNotify, notificationHandler.GetActiveEventDispatcher());
            }
         }
      }

      /// <summary>
      /// Tag mode is fixed here, so this entry never asks the helper for any other collector mode.
      /// </summary>
      public void CollectRelevantNotifications(SplSwUnitEventArgs args)
      {
         m_NotificationCollectorHelper.CollectRelevantNotifications(args, CollectorMode.Tags);
      }
   }
}
