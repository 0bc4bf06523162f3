/*
 * Invalidates the UsedTags and UsedTagsOnlyBlockInterface fingerprints of code blocks, data blocks
 * and user types when their CodeModified or LoadRelevantModified attribute changes. Startup
 * subscribes one model attribute-change handler through the infrastructure's notification service,
 * replacing any earlier subscription, and Shutdown drops it. For each change, the handler maps the
 * object Id back to a core object through the infrastructure and calls that object's fingerprint
 * container.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
    /// <summary>
    /// Invalidates the used tags fingerprint.
    /// </summary>
    internal class UsedTagsInvalidator : IFingerprintInvalidator
    {
        /// <summary>
        /// Type ids passed to the subscription in Startup.
        /// </summary>
        private readonly TypeId m_CodeBlockTypeId = CodeBlockData.TypeId;
        private readonly TypeId m_DataBlockTypeId = DataBlockData.TypeId;
        private readonly TypeId m_UsedTypeTypeId = UserTypeData.TypeId;

        /// <summary>
        /// Both ids are invalidated together on every relevant change.
        /// </summary>
        private readonly FingerprintId m_FingerprintIdUsedTags = new FingerprintId("UsedTags");
        private readonly FingerprintId m_FingerprintIdUsedTagsOnlyBlockInterface = new FingerprintId("UsedTagsOnlyBlockInterface");

        private readonly IFingerprintInvalidatorInfrastructure m_InvalidatorInfrastructure;

        /// <summary>
        /// Replaced by the result of Unsubscribe on Startup and Shutdown, and by a new subscription
        /// when Startup finds a notification service.
        /// </summary>
        private NotificationSubscriptionData m_NotificationSubscription;

        /// <summary>
        /// Initializes a new instance of the <see cref="UsedTagsInvalidator"/> class.
        /// </summary>
        /// <param name="invalidatorInfrastructure">invalidatorInfrastructure</param>
        public UsedTagsInvalidator(IFingerprintInvalidatorInfrastructure invalidatorInfrastructure)
        {
            this.m_InvalidatorInfrastructure = invalidatorInfrastructure ?? throw new ArgumentNullException(nameof(invalidatorInfrastructure));
        }

        void IFingerprintInvalidator.Startup()
        {
            // Drops any earlier subscription before creating a new one, so repeated Startup calls
            // do not stack handlers.
            this.UnsubscribeNotifications();
            INotificationService notificationService = this.m_InvalidatorInfrastructure.NotificationService;
            // Without a notification service, the invalidator stays unsubscribed and never
            // invalidates anything.
            if (notificationService != null)
            {
                var prefetchBlocksSubscription = notificationService.SubscribeNotification(
                    NotificationType.Model,
                    ModelChangeTypes.Attribute,
                    new TypeId[]
                    {
                        this.m_CodeBlockTypeId,
                        this.m_DataBlockTypeId,
                        this.m_UsedTypeTypeId,
                    },
                    this.HandleBlockAttributeChangedNotification);

                this.m_NotificationSubscription = new NotificationSubscriptionData(notificationService, prefetchBlocksSubscription);
            }
        }

        void IFingerprintInvalidator.Shutdown()
        {
            this.UnsubscribeNotifications();
        }

        private void UnsubscribeNotifications()
        {
            this.m_NotificationSubscription = this.m_NotificationSubscription.Unsubscribe();
        }

        /// <summary>
        /// Handles the notifications about changed blocks.
        /// </summary>
        /// <param name="notificationType">The <see cref="NotificationType"/> the <see cref="IModelChanges"/> belongs to.</param>
        /// <param name="modelChangeTypes">The <see cref="ModelChangeTypes"/>, which are covered by the notification.</param>
        /// <param name="modelChanges">The changes, which contain changes relating the <see cref="ModelChangeTypes"/> parameter.</param>
        public void HandleBlockAttributeChangedNotification(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // Notifications are ignored while the stored subscription data reports no active
            // subscription.
            if (!this.m_NotificationSubscription.IsSubscriptionActive)
            {
                return;
            }

            // Only objects changed under this subscription's notification id are visited.
            IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects(this.m_NotificationSubscription.NotificationID);
            foreach (ObjectId changedObjectId in changedObjects)
            {
                var objectChanges = modelChanges.GetObjectChanges(changedObjectId);

                // Objects without attribute changes, or with only other attributes changed, keep
                // their fingerprints.
                if (objectChanges.IsAttributesChanged
                    && this.RelevantAttributeChanged(objectChanges.GetChangedAttributes()))
                {
                    ICoreObject coreObject = this.m_InvalidatorInfrastructure.CoreObjectFromObjectID(changedObjectId);
                    // If the id no longer resolves to a core object, or the object offers no
                    // fingerprint container, the object is skipped.
                    IFingerprintContainer fingerprintContainer = coreObject?.GetService<IFingerprintContainer>();

                    fingerprintContainer?.InvalidateFingerprints(
                        new FingerprintId[]
                        {
                            this.m_FingerprintIdUsedTags,
                            this.m_FingerprintIdUsedTagsOnlyBlockInterface,
                        });
                }
            }
        }

        /// <summary>
        /// Matches attribute names exactly and returns true on the first hit; an empty sequence
        /// yields false.
        /// </summary>
        private bool RelevantAttributeChanged(IEnumerable<IAttributeChange> changedAttributes)
        {
            foreach (IAttributeChange changedAttribute in changedAttributes)
            {
                if (changedAttribute.AttributeName == "CodeModified" || changedAttribute.AttributeName == "LoadRelevantModified")
                {
                    return true;
                }
            }

            return false;
        }
    }
}
