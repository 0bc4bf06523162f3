/*
 * Subscribes to ident changes under a parent through the ident manager's INotificationServiceIdent
 * and, instead of passing them on at once, queues each notification as a map from resolved ident
 * to its extended change types together with the change mask. FireNotifications later replays the
 * queue in arrival order to the stored handler with the configured notification type and then
 * clears it. Subscribe must run before Dispose, which ends the subscription through the stored
 * cookie and releases the held references.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    internal sealed class SplIdentNotificationManager : ISplIdentNotificationManager, IDisposable
    {
        private List<Tuple<Dictionary<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent,ExtendedIdentChangeTypes>,IdentChangeTypes>>
            m_IdentChanges;

        private readonly IdentChangeTypes m_IdentChangeType;
        private readonly NotificationType m_NotificationType;
        private IIdentManager m_IdentManager;

        private Action<NotificationType, IdentChangeTypes, Dictionary<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent, ExtendedIdentChangeTypes>> m_NotificationHandler;
        private IIdentManagerCookie m_IdentNotificationCookie;

        internal SplIdentNotificationManager(IIdentManager identManager,NotificationType notificationType,IdentChangeTypes identChangeType,Action<NotificationType, IdentChangeTypes, Dictionary<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent, ExtendedIdentChangeTypes>> notificationHandler)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException(nameof(identManager));
            }

            if (notificationHandler == null)
            {
                throw new ArgumentNullException(nameof(notificationHandler));
            }

            m_IdentManager = identManager;

            m_NotificationType = notificationType;
            m_IdentChangeType = identChangeType;
            m_NotificationHandler = notificationHandler;

            m_IdentChanges =
                new List<Tuple<Dictionary<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent, ExtendedIdentChangeTypes>,IdentChangeTypes>>();
        }

        IIdentManagerCookie ISplIdentNotificationManager.Subscribe()
        {
            INotificationServiceIdent identNotification =
                m_IdentManager.GetService(typeof(INotificationServiceIdent)) as INotificationServiceIdent;

            // The cookie is kept because Dispose ends the subscription with it, and it is also
            // returned to the caller.
            m_IdentNotificationCookie = identNotification.SubscribeForIdentsOfParent(m_NotificationType,
                m_IdentChangeType, IdentChangedNotificationHandlerForUpdateBL);

            return m_IdentNotificationCookie;
        }

        /// <summary>
        /// Runs for each ident notification; ref ids that m_IdentManager.Get cannot resolve are
        /// dropped, and even an empty map is still queued with the mask.
        /// </summary>
        private void IdentChangedNotificationHandlerForUpdateBL(NotificationType notificationType,
            IdentChangeTypes changeTypes, IIdentChanges changes)
        {
            // Get a list of changed idents based on the mask then convert them into a read-only list
            IEnumerable<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> changedIdents =
                changes.GetChangedIdents(changeTypes).Select(refId => new
                        {refId, ident = m_IdentManager.Get(refId)})
                    .Where(a => a.ident != null).Select(a => a.ident);

            // IIdentChanges.GetChangedIdents returns set of identsIds
            // Now we must see what kind of changes occurred to that ident
            // we need this if other handler
            // are only interested in the changes of a specific ident,
            // is only possible with the IIdentChanges

            Dictionary<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent, ExtendedIdentChangeTypes> changedIdentToChangeType =
                new Dictionary<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent, ExtendedIdentChangeTypes>();
            // Dictionary.Add requires each resolved ident to be distinct; a repeated ident would
            // throw ArgumentException.
            foreach (var changedIdent in changedIdents)
            {
                // to get the set of changes for a specific ident
                ExtendedIdentChangeTypes identChangeType =
                    changes.GetExtendedChangeTypes(changedIdent.RefId);
                changedIdentToChangeType.Add(changedIdent, identChangeType);
            }

            // Nothing reaches the handler here; for example, two notifications before a Read give
            // two queue entries and later two handler calls in that order.
            m_IdentChanges.Add(
                new Tuple<Dictionary<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent, ExtendedIdentChangeTypes>,IdentChangeTypes>(changedIdentToChangeType,
                    changeTypes));
        }

        void ISplIdentNotificationManager.FireNotifications()
        {
            // Count is read on every pass, so an entry added during a handler call is delivered
            // before the Clear.
            for (int i = 0; i < m_IdentChanges.Count; i++)
            {
                Tuple<Dictionary<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent, ExtendedIdentChangeTypes>, IdentChangeTypes>
                    changes = m_IdentChanges[i];

                m_NotificationHandler.Invoke(m_NotificationType, changes.Item2, changes.Item1);
            }

            // With an empty queue the handler is not called at all.
            m_IdentChanges.Clear();
        }

        void IDisposable.Dispose()
        {
            // Changes still queued at this point are dropped without reaching the handler.
            m_IdentNotificationCookie.Dispose();

            m_IdentNotificationCookie = null;
            m_IdentManager = null;
            m_NotificationHandler = null;
            m_IdentChanges = null;
        }
    }
}
