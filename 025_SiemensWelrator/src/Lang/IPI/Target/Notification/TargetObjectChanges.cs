using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.BL;
using Siemens.Welrator.Lang.IPI.Target.Notification;


namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// Container class for meta notifications.
    /// Is used by the <see cref="IObservationService{TSubscription, TChanges, TChange}"/> to communicate changes for
    /// a <see cref="ITargetSubscription"/>.
    /// </summary>
    internal class TargetObjectChanges : ITargetChanges
    {
        #region fields

        private readonly NotificationType m_NotificationType;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        private readonly PEDictionary<ObjectId, TargetChange> m_ObjectChanges;

        #endregion


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="notificationType">The type for which notifications have been saved.</param>
        public TargetObjectChanges(NotificationType notificationType)
        {
            m_NotificationType = notificationType;
            m_ObjectChanges = new PEDictionary<ObjectId, TargetChange>();
        }


        /// <summary>
        /// Instance properties
        /// </summary>
        public NotificationType NotificationType
        {
            get { return m_NotificationType; }
        }

        public IEnumerable<ITargetChange> ObjectChanges
        {
            // Holds one entry per object id, so each changed object appears once whatever number
            // of changes it collected.
            get { return m_ObjectChanges.Values; }
        }


        /// <summary>
        /// Add a created target.
        /// </summary>
        /// <param name="createdTargetInstanceProxy">create target.</param>
        public void AddTargetCreated(IIpiTargetInstanceProxy createdTargetInstanceProxy)
        {
            var isTRef = createdTargetInstanceProxy.CoreObject.IsTRef;

            var targetChange = new TargetChange(NotificationType, createdTargetInstanceProxy,
                new TargetNotificationDescription(
                    NotificationType,
                    notifyCreated: true,
                    notifyDeleted: false,
                    isTRef: isTRef,
                    attributes: new IpiTargetAttributes[] { }));

            // Add rejects a second entry for the same object id, so a target may be recorded as
            // created or deleted only once per change set, and only before any attribute change is
            // recorded for it.
            m_ObjectChanges.Add(targetChange.ChangedObject.CoreObject.Id, targetChange);
        }

        /// <summary>
        /// Add a deleted target.
        /// </summary>
        /// <param name="deletedTargetInstanceProxy">delete target.</param>
        public void AddTargetDeleted(IIpiTargetInstanceProxy deletedTargetInstanceProxy)
        {
            var isTRef = deletedTargetInstanceProxy.CoreObject.IsTRef;

            var targetChange = new TargetChange(NotificationType, deletedTargetInstanceProxy,
                new TargetNotificationDescription(
                    NotificationType, notifyCreated: false,
                    notifyDeleted: true, isTRef: isTRef,
                    attributes: new IpiTargetAttributes[] { }));

            m_ObjectChanges.Add(targetChange.ChangedObject.CoreObject.Id, targetChange);
        }

        /// <summary>
        /// Add an attribute change to the set of changes.
        /// </summary>
        /// <param name="changedTargetInstanceProxy">The target instance for which the attribute changed.</param>
        /// <param name="changedAttribute">The attribute which has changed.</param>
        public void AddAttributeChange(IIpiTargetInstanceProxy changedTargetInstanceProxy,
            IpiTargetAttributes changedAttribute)
        {
            var objectId = changedTargetInstanceProxy.CoreObject.Id;
            // Further attribute changes for an already recorded object merge into its existing
            // entry, including entries created by AddTargetCreated or AddTargetDeleted.
            if (m_ObjectChanges.ContainsKey(objectId))
            {
                m_ObjectChanges[objectId].AddAttributeChange(changedAttribute);
                return;
            }

            // The first attribute change for an object starts a new entry that is neither created
            // nor deleted and holds just this attribute.
            var isTRef = changedTargetInstanceProxy.CoreObject.IsTRef;
            var notificationDesc = new TargetNotificationDescription(NotificationType,
                notifyCreated: false,
                notifyDeleted: false,
                isTRef: isTRef,
                attributes: new[] { changedAttribute });

            var targetChange = new TargetChange(NotificationType, changedTargetInstanceProxy, notificationDesc);
            m_ObjectChanges.Add(objectId, targetChange);
        }
    }
}
