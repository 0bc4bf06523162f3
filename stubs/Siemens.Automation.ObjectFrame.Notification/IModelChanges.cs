// Stands in for the host framework's object frame: the changes the notification service reports at once.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IModelChanges
    {
        /// <summary>The objects whose changes the subscription <paramref name="notificationId"/> asked for.</summary>
        ObjectId[] GetChangedObjects(NotificationId notificationId);

        IObjectChanges GetObjectChanges(ObjectId objectId);
    }
}
