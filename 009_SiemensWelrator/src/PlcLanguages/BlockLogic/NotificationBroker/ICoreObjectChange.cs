using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// A core object change is a type of object change specialized for notifications for a specific
    /// object and a specific notification type.
    /// </summary>
    internal interface ICoreObjectChange : IObjectChanges
    {
        /// <summary>
        /// Gets the invalidation handle associated with the core change.
        /// </summary>
        InvalidationHandle InvalidationHandle { get; }

        /// <summary>
        /// Gets the notification type to which this change set applies.
        /// </summary>
        NotificationType Notification { get; }

        /// <summary>
        /// Gets the identifier of the changed object.
        /// </summary>
        ObjectId ObjectId { get; }

        /// <summary>
        /// Gets the changed object for which this change set applies.
        /// </summary>
        ICoreObject CoreObject { get; }

        /// <summary>
        /// Gets the deleted core object coming from the notification broker.<br/>
        /// The object returned here has attribute values that represent the state at the time before deletion.<br/>
        /// But delete was already performed in IWorkingContext, so any state other than attributes might already be changed.<br/>
        /// Depending on the object type and its relations this can result in unexpected effects.
        /// </summary>
        /// <returns>The core object representing a deleted object if any object has been deleted.</returns>
        ICoreObject GetDeletedCoreObject();
    }
}
