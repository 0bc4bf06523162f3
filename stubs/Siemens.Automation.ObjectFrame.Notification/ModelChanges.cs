// Stands in for the host framework's object frame: the change of one object that the notification
// service reports to one subscription.
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Notification
{
    internal sealed class ModelChanges : IModelChanges
    {
        readonly NotificationId m_NotificationId;
        readonly ObjectId m_ObjectId;
        readonly ObjectChanges m_Changes;

        internal ModelChanges(NotificationId notificationId, ObjectId objectId, ObjectChanges changes)
        {
            m_NotificationId = notificationId;
            m_ObjectId = objectId;
            m_Changes = changes;
        }

        internal ModelChangeTypes Kinds => m_Changes.Kinds;

        public ObjectId[] GetChangedObjects(NotificationId notificationId)
        {
            return notificationId == m_NotificationId ? new[] { m_ObjectId } : new ObjectId[0];
        }

        public IObjectChanges GetObjectChanges(ObjectId objectId)
        {
            return objectId == m_ObjectId ? m_Changes : null;
        }
    }
}
