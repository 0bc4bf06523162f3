using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
    /// <summary>
    /// EventArgs for all public events for ifaces ISplSwUnit BusinessLogic
    /// </summary>
    public class SplSwUnitEventArgs : System.EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SplSwUnitEventArgs(NotificationType notificationType, SplSwUnitChangeType changeType, ISplSwUnit changedUnit, IList<ISwUnitChangeable> changedObjects, IDictionary<ISwUnitChangeable, IList<IBLTag>> changedSubObjects = null)
        {
            // Only changedSubObjects is optional; the other arguments are stored unchecked, so
            // null values pass straight through to the properties.
            this.ChangedUnit = changedUnit;
            this.ChangedObjects = changedObjects;
            this.ChangeType = changeType;
            // ChangedSubObjects stays null when no tag-level detail is supplied, so consumers must
            // handle null.
            this.ChangedSubObjects = changedSubObjects;
            this.NotificationType = notificationType;
        }

        /// <summary>
        /// Gets the unit for which changes are notified.
        /// </summary>
        /// <value>The unit which is changed.</value>
        public ISplSwUnit ChangedUnit { get; }

        /// <summary>
        /// Gets the changed objects
        /// </summary>
        /// <value>The changed IBLObjs or null.</value>
        public IList<ISwUnitChangeable> ChangedObjects { get; }

        /// <summary>
        /// Gets the tus instances on which the action is performed.
        /// </summary>
        /// <value>
        /// The Dictionary where the key represents the <see cref="ISwUnitChangeable"/> and the value contains a list of tags which are affected.
        /// </value>
        public IDictionary<ISwUnitChangeable, IList<IBLTag>> ChangedSubObjects { get; }

        /// <summary>
        /// Gets the change type of the notification.
        /// </summary>
        /// <value>The change type.</value>
        public SplSwUnitChangeType ChangeType { get; }

        /// <summary>
        /// Gets the type of the notification.
        /// </summary>
        /// <value>The type of the notification</value>
        public NotificationType NotificationType { get; }
    }
}
