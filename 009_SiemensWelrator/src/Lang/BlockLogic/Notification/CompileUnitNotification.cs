using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockLogic.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Common.Notification.Objects;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    /// <summary>
    /// Collects changes during one notification and passes all of them to the handler in a single
    /// Notify call.
    /// </summary>
    internal sealed class CompileUnitNotification : IMetaNotification
    {
        private readonly CompileUnitChanges m_Changes;

        private Func<ObjectId, ICompileUnit> CompileUnitLookup { get; }

        private CompileUnitNotificationConverter Converter { get; }

        public NotificationType NotificationType { get; }

        private ICompileUnitNotificationCallbackTarget NotificationHandler { get; }

        /// <summary>
        /// Create a new CompileUnit Notification which manages Notification to CompileUnit subscribers
        /// </summary>
        /// <param name="compileUnitLookup">Function which is used to lookup a CompileUnit for a given ObjectId</param>
        /// <param name="notificationType">NotificationType for which Notification shall be done</param>
        /// <param name="notificationHandler">Handler which is used to call the subscription callback</param>
        /// <param name="converter">CompileUnitNotificationConverter used to create notifications</param>
        public CompileUnitNotification(Func<ObjectId, ICompileUnit> compileUnitLookup,
            CompileUnitNotificationConverter converter, NotificationType notificationType,
            ICompileUnitNotificationCallbackTarget notificationHandler)
        {
            CompileUnitLookup = compileUnitLookup;
            Converter = converter;
            NotificationType = notificationType;
            NotificationHandler = notificationHandler;
            m_Changes = new CompileUnitChanges(NotificationType);
        }

        /// <summary>
        /// CompileUnit got created
        /// </summary>
        /// <param name="createdObject">ObjectId of created CompileUnit</param>
        public void AddCreation(ObjectId createdObject)
        {
            ICompileUnit compileUnit = CompileUnitLookup(createdObject);
            if (compileUnit == null || compileUnit == PlcLanguages.BlockLogic.CompileUnit.NullCompileUnit.Invalid)
            {
                return;
            }
            // Flags are created, not deleted, not a type reference, with no attributes.
            var notificationDescription = new CompileUnitNotificationDescription(NotificationType, true, false, false,
                new CompileUnitAttribute[] { });
            var change = new CompileUnitChange(NotificationType, createdObject, compileUnit, notificationDescription);
            m_Changes.Add(change);
        }

        /// <summary>
        /// CompileUnit got deleted
        /// </summary>
        /// <param name="deletedObject">ObjectId of deleted CompileUnit</param>
        public void AddDeletion(ObjectId deletedObject)
        {
            ICompileUnit compileUnit = CompileUnitLookup(deletedObject);
            if (compileUnit == null || compileUnit == PlcLanguages.BlockLogic.CompileUnit.NullCompileUnit.Invalid)
            {
                return;
            }
            var notificationDescription = new CompileUnitNotificationDescription(NotificationType, false, true, false,
                new CompileUnitAttribute[] { });
            var change = new CompileUnitChange(NotificationType, deletedObject, compileUnit, notificationDescription);
            m_Changes.Add(change);
        }

        /// <summary>
        /// CompileUnit had changes within its attributes
        /// </summary>
        /// <param name="objectId">ObjectId of CompileUnit</param>
        /// <param name="attributeChange">Changed attribute name</param>
        public void AddAttributeChange(ObjectId objectId, IAttributeChange attributeChange)
        {
            ICompileUnit compileUnit = CompileUnitLookup(objectId);
            if (compileUnit == null || compileUnit == PlcLanguages.BlockLogic.CompileUnit.NullCompileUnit.Invalid)
            {
                return;
            }
            // An attribute outside the known set converts to None and is still recorded.
            CompileUnitAttribute compileUnitAttribute = Converter.Convert(attributeChange);
            var notificationDescription = new CompileUnitNotificationDescription(NotificationType, false, false, false,
                new[] { compileUnitAttribute });
            var change = new CompileUnitChange(NotificationType, objectId, compileUnit, notificationDescription);
            m_Changes.Add(change);
        }

        /// <summary>
        /// Link changes are accepted and ignored.
        /// </summary>
        public void AddLinkChange(ObjectId objectId, ILinkChange linkChange)
        {
            return;
        }

        /// <summary>
        /// Core Text object related to the CompileUnit had changes within its attributes
        /// </summary>
        public void AddCoreTextChange(ObjectId notificationObjectId, RelationId coreTextBackwardRelationId)
        {
            ICompileUnit compileUnit = CompileUnitLookup(notificationObjectId);
            if (compileUnit == null || compileUnit == PlcLanguages.BlockLogic.CompileUnit.NullCompileUnit.Invalid)
            {
                return;
            }
            CompileUnitAttribute compileUnitAttribute = Converter.ConvertCoreTextChange(coreTextBackwardRelationId);
            var notificationDescription = new CompileUnitNotificationDescription(NotificationType, false, false, false,
                new[] { compileUnitAttribute });
            var change = new CompileUnitChange(NotificationType, notificationObjectId, compileUnit, notificationDescription);
            m_Changes.Add(change);
        }

        /// <summary>
        /// Notify the subscription callback
        /// </summary>
        public void Notify()
        {
            NotificationHandler.Callback(m_Changes);
        }
    }
}
