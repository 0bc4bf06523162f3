/*
 * Declares a notifier for one core object: callers report its creation, deletion and attribute or
 * link changes, each with a NotificationType. Listeners subscribe to events for update start and
 * end, before deletion, after creation and after attribute or link changes, the last two carrying
 * the change lists. IsDeleted exposes the object's deletion state.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame
{
    internal interface ICoreObjectNotifier
    {
        bool IsDeleted { get; }

        void ObjectCreated(NotificationType notificationType);
        void ObjectDeleted(NotificationType notificationType);

        void AttributeChanged(IEnumerable<IAttributeChange> attributeChanges, NotificationType notificationType);
        void LinkChanged(IEnumerable<ILinkChange> linkChanges, NotificationType notificationType);

        event System.EventHandler ObjectUpdateStarted;
        event System.EventHandler ObjectUpdateEnded;
        event System.EventHandler BeforeObjectDeleted;
        event System.EventHandler AfterObjectCreated;
        event System.EventHandler<IEnumerable<IAttributeChange>> AfterAttributeChanged;
        event System.EventHandler<IEnumerable<ILinkChange>> AfterLinkChanged;
    }
}
