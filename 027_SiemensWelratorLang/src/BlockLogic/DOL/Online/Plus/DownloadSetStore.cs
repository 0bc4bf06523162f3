/*
 * Reads and writes the download log as an XML blob in an expando attribute named DownloadLog on a
 * program blocks folder, and reports changes to that attribute. The constructor resolves the
 * folder either from a controller target or by taking a folder object directly. The
 * AttributeChanged event subscribes to persistence notifications for the folder only when its
 * first handler is added and unsubscribes when the last one is removed. Incoming notifications are
 * filtered down to changes of the DownloadLog attribute and raised as a plain event.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Xml.Linq;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    internal class DownloadSetStore : IDownloadSetStore
    {
        #region Private Constants and Data Members
        private const string DownloadLogAttributeName = "DownloadLog";
        /// <summary>
        /// Holds the stored log; every read, write, validity check and notification goes through
        /// this object.
        /// </summary>
        private readonly ICoreObject m_ProgramFolder;
        /// <summary>
        /// Backing delegate for the explicit AttributeChanged event; null means no handlers and no
        /// notification subscription.
        /// </summary>
        private EventHandler<EventArgs> m_AttributeChanged;

        #endregion

        #region Constructor
        public DownloadSetStore(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // A controller target is mapped to its program blocks folder, an object named
            // ProgramBlocksFolder is used as is, and anything else is rejected.
            if (coreObject.IsTypeOf(S7ControllerTargetData.FullName))
            {
                var velvoTroInfo = IecplUtilities.GetTargetInfo(coreObject);
                m_ProgramFolder = velvoTroInfo.ProgramBlocksFolder;
                if (m_ProgramFolder == null)
                {
                    throw new InvalidOperationException("Fatal: Unable to load system folder program blocks.");
                }
            }
            else if (coreObject.GetName() == @"ProgramBlocksFolder")
            {
                m_ProgramFolder = coreObject;
            }
            else
            {
                throw new BlockLogicException("Cannot handle core object");
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Becomes false once the folder is deleted or being deleted; the service checks it before
        /// every read and write.
        /// </summary>
        public bool IsValid => m_ProgramFolder != null && !m_ProgramFolder.IsDeleted && !m_ProgramFolder.IsDeleting;

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a new empty DownloadLog element when the attribute is absent or not an XML blob;
        /// otherwise it parses the blob stream into a new element tree on each call.
        /// </summary>
        public XElement GetDownloadLog()
        {
            if (!(m_ProgramFolder.GetAttributeSet(typeof(ICoreExpandoAttributes)) is IGenericAttributeSet coreExpandoAttributes))
            {
                throw new BlockLogicException("ICoreExpandoAttributes is null");
            }

            var downloadLogAttribute = coreExpandoAttributes.GetAttribute(DownloadLogAttributeName);

            if (!(downloadLogAttribute is CoreXmlBlob))
            {
                return new XElement("DownloadLog");
            }

            using (var stream = (downloadLogAttribute as CoreXmlBlob).GetStream(BlobMode.Read))
            {
                var result = XElement.Load(stream);
                return result;
            }
        }

        /// <summary>
        /// Serializes the whole log to a string and replaces the attribute with a new blob; it
        /// returns false, saving nothing, when the folder has no expando attribute set.
        /// </summary>
        public bool SetDownloadLog(XElement currentDownloadLog)
        {
            if (m_ProgramFolder.GetAttributeSet(typeof(ICoreExpandoAttributes)) is IGenericAttributeSet coreExpandoAttributes)
            {
                var downloadLogAttribute = new CoreXmlBlob(currentDownloadLog.ToString());
                coreExpandoAttributes.SetAttribute(DownloadLogAttributeName, downloadLogAttribute);
                return true;
            }
            return false;
        }
        #endregion

        #region Explicit Interface Implementation

        event EventHandler<EventArgs> IDownloadSetStore.AttributeChanged
        {
            add
            {
                if (value == null)
                {
                    return;
                }

                // Captured before adding, so the notification subscription is made only on the
                // step from no handlers to one.
                var useNotificationService = m_AttributeChanged == null;
                m_AttributeChanged += value;

                if (useNotificationService)
                {
                    SubscribeToNotificationService();
                }
            }
            remove
            {
                if (value == null)
                {
                    return;
                }

                // Unsubscribes only when this removal took the handler list from non-empty to
                // empty; removing a handler while none are registered does nothing.
                var useNotificationService = m_AttributeChanged != null;
                m_AttributeChanged -= value;

                if (useNotificationService && m_AttributeChanged == null)
                {
                    UnsubscribeFromNotificationService();
                }
            }
        }

        #endregion

        #region Handle Notification Service

        /// <summary>
        /// Handle returned by SubscribeNotification, needed both to unsubscribe and to ask the
        /// change set which objects changed under this subscription.
        /// </summary>
        private NotificationId m_NotificationId;

        private void SubscribeToNotificationService()
        {
            var notificationService = (INotificationService)((IServiceProvider)m_ProgramFolder.Persistence).GetService(typeof(INotificationService));
            m_NotificationId = notificationService.SubscribeNotification(NotificationType.Persistence,
                ModelChangeTypes.Changed, m_ProgramFolder, OnAttributeChanges);
        }

        private void UnsubscribeFromNotificationService()
        {
            var notificationService = (INotificationService)((IServiceProvider)m_ProgramFolder.Persistence).GetService(typeof(INotificationService));
            notificationService.UnsubscribeNotification(m_NotificationId);
        }

        /// <summary>
        /// Raises AttributeChanged once for each reported change of the DownloadLog attribute on
        /// the folder and ignores other attributes. A change reported for any other object, or a
        /// notification type other than Persistence, throws NotSupportedException.
        /// </summary>
        private void OnAttributeChanges(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (notificationType == NotificationType.Persistence)
            {
                if ((modelChangeTypes & ModelChangeTypes.Changed) != 0)
                {
                    foreach (var changedObjectId in modelChanges.GetChangedObjects(m_NotificationId))
                    {
                        if (m_ProgramFolder.Id != changedObjectId)
                        {
                            throw new NotSupportedException(
                                @"Changed event not for subscribed object.");
                        }
                        var objectChanges = modelChanges.GetObjectChanges(changedObjectId);
                        foreach (var attributeChange in objectChanges.GetChangedAttributes())
                        {
                            if (attributeChange.AttributeName == DownloadLogAttributeName)
                            {
                                m_AttributeChanged(this, EventArgs.Empty);
                            }
                        }
                    }
                }
            }
            else
            {
                throw new NotSupportedException("Not supported NotificationType");
            }
        }
        #endregion
    }
}
