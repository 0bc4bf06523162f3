using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    /// <summary>
    /// An adapter class of the <see cref="IOfflineTargetTagObserver"/> interface, which bridges between the SPL Workbench usage of
    /// callbacks for model changes notifications and the actual used notification service
    /// </summary>
    internal class OfflineTargetTagObserver : IOfflineTargetTagObserver
    {
        /// <summary>
        /// Converted once in the constructor; the subscription and the change lookup both use this
        /// same core object.
        /// </summary>
        private readonly ICoreObject m_offlineTargetCoreObj;
        private NotificationId m_notificationId;
        private readonly INotificationService m_externalNotificationService;
        private Action m_tagsChangedHandler;

        /// <summary>
        /// Event which can communicate the change notification to dependent module.
        /// TagsChanged event is activated when TagsChanged adds a Handler and deactivated when TagsChanged removes the last Handler .
        /// </summary>
        public event Action TagsChanged
        {
            //EXPLANATION
            //The subscription to the notifications is only alive as long as there are actually handlers for the observer.

            add
            {
                bool isFirstSubscriber = m_tagsChangedHandler == null;
                m_tagsChangedHandler += value;

                if (isFirstSubscriber)
                {
                    Start();
                }
            }
            remove
            {
                m_tagsChangedHandler -= value;

                if (m_tagsChangedHandler == null)
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="T:Siemens.Simatic.Lang.Online.Adapters.OfflineTargetTagObserver"></see> class.
        /// </summary>
        /// <param name="externalNotificationService">The notification service to subscribe and unsubscribe.</param>
        /// <param name="offlineTarget">The offline software block model target to observe.</param>
        public OfflineTargetTagObserver(INotificationService externalNotificationService,
            ISwControllerTarget offlineTarget)
        {
            if (externalNotificationService == null)
            {
                throw new ArgumentNullException("externalNotificationService");
            }

            if (offlineTarget == null)
            {
                throw new ArgumentNullException("offlineTarget");
            }

            m_externalNotificationService = externalNotificationService;
            m_offlineTargetCoreObj = offlineTarget.ToCoreObject();
            m_notificationId = NotificationId.InvalidId;
        }

        /// <summary>
        /// Subscribes for the tag change notification of the target static data objects.
        /// </summary>
        private void Start()
        {
            if (m_notificationId != NotificationId.InvalidId)
            {
                throw new InvalidOperationException("There is already a subscription!");
            }

            // Only attribute changes of the target object itself are subscribed, not of its
            // children; the tag times are held on the target.
            m_notificationId = m_externalNotificationService.SubscribeNotification(
                                                               NotificationType.ModelChangedNotification,
                                                               ModelChangeTypes.Attributes,
                                                               m_offlineTargetCoreObj,
                                                               OnModelChanged);
        }

        /// <summary>
        /// Unsubscribes for the model change notification.
        /// </summary>
        private void Stop()
        {
            if (m_notificationId !=  NotificationId.InvalidId)
            {
                m_externalNotificationService.UnsubscribeNotification(m_notificationId);
                m_notificationId = NotificationId.InvalidId;
            }
        }

        /// <summary>
        /// Notification handler for Model change.
        /// </summary>
        /// <param name="notificationType">The received notification type.</param>
        /// <param name="modelChangeTypes">The received model change type.</param>
        /// <param name="modelChanges">The affected model changes.</param>
        private void OnModelChanged(NotificationType notificationType,
            ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (notificationType != NotificationType.ModelChangedNotification)
            {
                throw new ArgumentException("Notified for an unexpected notification type : " + notificationType.ToString(), "notificationType");
            }

            // The flags need only overlap with Attributes for the notification to be accepted.
            if ((modelChangeTypes & ModelChangeTypes.Attributes) == ModelChangeTypes.None)
            {
                throw new ArgumentException("Notification does not contain any of the expected changes but " + modelChangeTypes.ToString());
            }

            if (modelChanges == null)
            {
                throw new ArgumentNullException("modelChanges");
            }

            // A notification delivered after Stop is ignored.
            if (m_notificationId == NotificationId.InvalidId)
            {
                return;
            }

            // Returns null when the target itself has no change in this batch, which ends
            // processing without notifying.
            IObjectChanges objectChanges = modelChanges.GetObjectChanges(m_offlineTargetCoreObj.Id);
            
            if (objectChanges == null)
            {
                return;
            }

            // Subscribers get no details, only a signal that at least one load-relevant tag time
            // changed.
            if (HasARelevantChange(objectChanges))
            {
                m_tagsChangedHandler?.Invoke();
            }
        }

        /// <summary>
        /// Checks for relevant change in the given object changes.
        /// </summary>
        /// <param name="changes">The object changes as <see cref="IObjectChanges"/> which holds the value of current changes and the previous values </param>
        /// <returns>true if a relevant change is found, false otherwise.</returns>
        private bool HasARelevantChange(IObjectChanges changes)
        {
            if (changes.IsAttributesChanged)
            {
                foreach (IAttributeChange attributeChange in changes.GetChangedAttributes())
                {
                    if (IsChangeRelevant(attributeChange))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the change is a relevant change, relevant changes are changes in the load relevant ModifiedTime 
        /// of the tag objects.
        /// </summary>
        /// <param name="attributeChange">The attribute change which holds the value of current change and the previous value before the change.</param>
        /// <returns>true if relevant change, false otherwise</returns>
        private bool IsChangeRelevant(IAttributeChange attributeChange)
        {
            // The attribute set name is compared case-sensitively, while the attribute names are
            // compared ignoring case. Only the six load-relevant modified times of the tag service
            // count: input, output, marker, timer, counter and constant.
            if (String.Equals(attributeChange.AttributeSetInfo.Name, "ICoreExpandoAttributes",
                StringComparison.InvariantCulture) &&
                (attributeChange.AttributeName.Equals("Siemens.Automation.DomainServices.TagService." + "InputLoadRelevantModifiedTime", StringComparison.InvariantCultureIgnoreCase) ||
                attributeChange.AttributeName.Equals("Siemens.Automation.DomainServices.TagService." + "OutputLoadRelevantModifiedTime", StringComparison.InvariantCultureIgnoreCase)  ||
                attributeChange.AttributeName.Equals("Siemens.Automation.DomainServices.TagService." + "MarkerLoadRelevantModifiedTime", StringComparison.InvariantCultureIgnoreCase) ||
                attributeChange.AttributeName.Equals("Siemens.Automation.DomainServices.TagService." + "TimerLoadRelevantModifiedTime", StringComparison.InvariantCultureIgnoreCase) ||
                attributeChange.AttributeName.Equals("Siemens.Automation.DomainServices.TagService." + "CounterLoadRelevantModifiedTime", StringComparison.InvariantCultureIgnoreCase) ||
                attributeChange.AttributeName.Equals("Siemens.Automation.DomainServices.TagService." + "ConstantLoadRelevantModifiedTime", StringComparison.InvariantCultureIgnoreCase)))
            {
                return true;
            }
            return false;
        }
    }
}
