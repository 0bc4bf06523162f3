/*
 * Watches one code block for model changes and drops the stored know-how protection information of
 * its plain source block when a relevant attribute changes. The constructor subscribes at once to
 * ObjectModified notifications for the block's core object, so a live instance means an active
 * subscription, and Dispose ends it. Each notification is narrowed to this block's changes and to
 * the attribute names in s_RelevantProperties. Only then does ResetIfNeeded ask the storage
 * service to remove plain and coded information.
 */
namespace Siemens.Welrator.Safety.Core.UserKnowHowProtection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.KnowHowProtection;

    internal class BlockModificationChangeRegistration : IBlockModificationChangeRegistration, IDisposable
    {
        private readonly INotificationService m_NotificationService;

        private readonly ICodeBlock m_CodeBlock;

        /// <summary>
        /// Not readonly because Dispose resets it to default after unsubscribing.
        /// </summary>
        private NotificationId m_NotificationId;

        private readonly IUserKnowHowProtectionStorageService m_Service;

        /// <summary>
        /// Gets the plain source block.
        /// </summary>
        /// <value>
        /// The plain source block.
        /// </value>
        public IFPlainSourceBlock PlainSourceBlock { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockModificationChangeRegistration"/> class.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <param name="plainSourceBlock">The plain source block.</param>
        /// <param name="notificationService">The notification service.</param>
        /// <param name="service">The service.</param>
        public BlockModificationChangeRegistration(
            ICodeBlock codeBlock,
            IFPlainSourceBlock plainSourceBlock,
            INotificationService notificationService,
            IUserKnowHowProtectionStorageService service)
        {
            m_NotificationService = notificationService;
            m_CodeBlock = codeBlock;
            PlainSourceBlock = plainSourceBlock;
            m_Service = service;

            m_NotificationId = m_NotificationService.SubscribeNotification(
                NotificationType.ModelChanged,
                ModelChangeTypes.ObjectModified,
                m_CodeBlock.CoreObject,
                OnBlockAttributeChanged);
        }

        private void OnBlockAttributeChanged(
            NotificationType notificationtype,
            ModelChangeTypes modelchangetypes,
            IModelChanges modelchanges)
        {
            // A change set can cover several objects, so only the entries for this block's core
            // object Id are checked; for example, a rename reports Name and leads to the reset,
            // while a change to an attribute outside the set is ignored.
            if (modelchanges.GetObjectChanges(
                    this.m_CodeBlock.CoreObject.Id).GetChangedAttributes().Any(t =>
                    s_RelevantProperties.Contains(t.AttributeName)))
            {
                this.ResetIfNeeded();
            }
        }

        private void ResetIfNeeded()
        {
            // Removal happens only while KhpStoreConsistent reports true; otherwise the
            // notification has no effect.
            if (PlainSourceBlock.KhpStoreConsistent)
            {
                m_Service.RemoveKnowHowProtectionInformationPlainAndCoded(PlainSourceBlock);
            }
        }

        /// <summary>
        /// Uses the default string comparison, so attribute names must match these entries exactly,
        /// including case.
        /// </summary>
        private static readonly HashSet<string> s_RelevantProperties = new HashSet<string>
                                                                       {
                                                                           "Name",
                                                                           "CodeModified",
                                                                           "InterfaceModified"
                                                                       };

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Uses the id that the constructor's subscription returned.
            m_NotificationService.UnsubscribeNotification(this.m_NotificationId);
            this.m_NotificationId = default(NotificationId);
        }
    }
}
