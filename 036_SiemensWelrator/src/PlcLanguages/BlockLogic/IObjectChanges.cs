using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Describes a batch of object change messages for a certain event messages and subscription request.
    /// </summary>
    /// <typeparam name="T">The type of object which the request subscribes to.</typeparam>
    public interface IObjectChanges<T>
    {
        /// <summary>
        /// Gets the notification type of the related NotificationMessageContainer.
        /// </summary>
        NotificationType NotificationType { get; }

        /// <summary>
        /// Gets the IEnumerable object which iterates over all the IObjectChange instances describing the object changes.
        /// </summary>
        /// <returns>An IEnumerate object over the description of all object changes.</returns>
        IEnumerable<IObjectChange<T>> GetObjectChanges();

        /// <summary>
        /// Gets the all the abject property changes. This method will determine the abject property changed domain object of
        /// the concrete domain object which changed and retrieve all the abject property changes from it.
        /// </summary>
        /// <param name="changedObject">The concrete domain object which changed and for which we collect the abject property changes and which we
        /// classify as of the domain object type subscribed to.</param>
        /// <returns>An IEnumerate object over the changed properties.</returns>
        IEnumerable<IObjectPropertyChange<T>> GetChangedProperties(T changedObject);

        /// <summary>
        /// Gets the all the abject link changes. This method will determine the abject link changes domain object of
        /// the concrete domain object which changed and retrieve all the abject link changes from it.
        /// </summary>
        /// <param name="changedObject">The concrete domain object which changed and for which we collect the abject link changes and which we
        /// classify as of the domain object type subscribed to.</param>
        /// <returns>An IEnumerate object over the changed properties.</returns>
        IEnumerable<ILinkDestinationChange<T>> GetChangedLinks(T changedObject);
    }
}
