/*
 * Holds one pending change to a compile unit: the notification type, the object id, the unit
 * itself and a description of what changed. Merge folds a later change for the same id into the
 * stored description, so several changes to one object add up to a single entry.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockLogic.Notification;
using Siemens.Welrator.Lang.Common.Notification.Objects;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal sealed class CompileUnitChange : ICompileUnitChange
    {
        /// <summary>
        /// Kept as the concrete type so Merge can call the description's own Merge; Changes hands
        /// it out only through the interface.
        /// </summary>
        private readonly CompileUnitNotificationDescription m_Changes;

        public CompileUnitChange(NotificationType notificationType, ObjectId id, ICompileUnit changedObject, CompileUnitNotificationDescription changes)
        {
            NotificationType = notificationType;
            Id = id;
            ChangedObject = changedObject;
            m_Changes = changes;
        }

        public NotificationType NotificationType { get; }
        public ObjectId Id { get; }
        public ICompileUnit ChangedObject { get; }

        public ICompileUnitNotificationDescription Changes { get => m_Changes; }

        /// <summary>
        /// Merges a different change into this one
        /// </summary>
        /// <param name="other">change to be merged</param>
        internal void Merge(CompileUnitChange other)
        {
            // A change for a different id is ignored without notice, so one description never
            // mixes two objects.
            if (other.Id == Id)
            {
                // Only the attribute list grows here; this change's created and deleted flags stay
                // as they were.
                m_Changes.Merge(other.Changes);
            }
        }
    }
}
