/*
 * Watches, on behalf of one deleted block, every object of the same object type for creation or
 * Name changes, and reports each object whose name equals the deleted block's name captured at
 * construction. Both subscriptions are made in the constructor and stay active until Dispose,
 * which the owner calls when the current command finishes. The callback can therefore run more
 * than once, for example when one object is created with the old name and another is renamed to
 * it.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Safety.Tia.ChangeConsumer
{
    internal class RecreationWithSameNameChecker : IDisposable
    {
        private readonly NotificationId m_AttributeChangedNotificationId;
        private readonly INotificationService m_NotificationService;
        private readonly ICoreContext m_CoreContext;
        private readonly Action<ICoreObject?> m_ActionToCallWithAddedObject;
        private readonly string m_OldBlockName;
        private readonly NotificationId m_CreateNotificationId;
        private readonly string m_NameAttributeSetName;
        private readonly string m_NameAttributeName;

        internal RecreationWithSameNameChecker(INotificationService notificationService,
            string nameAttributeSetName,
            ICoreObject oldBlockCore,
            string nameAttributeName,
            ICoreContext coreContext,
            Action<ICoreObject?> actionToCallWithAddedObject)
        {
            m_NotificationService = notificationService;
            m_NameAttributeSetName = nameAttributeSetName;
            m_NameAttributeName = nameAttributeName;
            // Captured once; every later comparison uses this string rather than the old object.
            m_OldBlockName = oldBlockCore.GetName();
            m_CoreContext = coreContext;
            m_ActionToCallWithAddedObject = actionToCallWithAddedObject;

            // Subscriptions are by object type id, so they report every object of that type, not
            // only the old block.
            var typeId = oldBlockCore.GetObjectType().Id;
            m_AttributeChangedNotificationId = notificationService
                .SubscribeNotification(NotificationType.ModelChanged, ModelChangeTypes.AttributeChanged,
                    typeId, AttributeChanged);
            m_CreateNotificationId = notificationService
                .SubscribeNotification(NotificationType.ModelChanged,
                    ModelChangeTypes.ObjectCreated, typeId,
                    ObjectCreated);
        }


        private void ObjectCreated(NotificationType notificationType,
            ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            if (modelChanges == null)
            {
                return;
            }
            foreach (var id in modelChanges.GetChangedObjects(m_CreateNotificationId))
            {
                var objectChanges = modelChanges.GetObjectChanges(id);
                if (objectChanges == null)
                {
                    // A null change record returns from the handler, skipping any remaining
                    // objects.
                    return;
                }

                if (objectChanges.IsCreated)
                {
                    var refObj = m_CoreContext.LookupInstance(id);
                    // string.Equals here is an exact, case-sensitive ordinal comparison with the
                    // captured name.
                    if (refObj.GetName().Equals(m_OldBlockName))
                    {
                        m_ActionToCallWithAddedObject(refObj);
                    }
                }
            }
        }

        private void AttributeChanged(NotificationType notificationType,
            ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            if (modelChanges == null)
            {
                return;
            }

            var coreNewGroup = NameWasChanged(modelChanges, m_AttributeChangedNotificationId);
            if (coreNewGroup != null)
            {
                m_ActionToCallWithAddedObject(coreNewGroup);
            }
        }

        public void Dispose()
        {
            m_NotificationService.UnsubscribeNotification(m_CreateNotificationId);
            m_NotificationService.UnsubscribeNotification(m_AttributeChangedNotificationId);
        }

        /// <summary>
        /// Returns the first object whose Name attribute in the configured set changed and whose
        /// current name equals the old block name; renaming some block to the deleted block's name
        /// returns that block. Later matches in the same notification are not reported.
        /// </summary>
        private ICoreObject? NameWasChanged(IModelChanges? modelChanges, NotificationId notificationId)
        {
            if (modelChanges == null)
            {
                return null;
            }

            foreach (var changedId in modelChanges.GetChangedObjects(notificationId))
            {
                IObjectChanges? objectChanges = modelChanges.GetObjectChanges(changedId);
                if (objectChanges == null)
                {
                    // A null change record ends the scan over all remaining objects, and the
                    // method returns null.
                    break;
                }

                foreach (var attributeChange in objectChanges.GetChangedAttributes())
                {
                    if (attributeChange.AttributeSetInfo.Name.Equals(m_NameAttributeSetName) &&
                        attributeChange.AttributeName.Equals(m_NameAttributeName))
                    {
                        var refObj = m_CoreContext.LookupInstance(changedId);
                        if (refObj.GetName().Equals(m_OldBlockName))
                        {
                            return refObj;
                        }
                    }
                }
            }

            return null;
        }
    }
}
