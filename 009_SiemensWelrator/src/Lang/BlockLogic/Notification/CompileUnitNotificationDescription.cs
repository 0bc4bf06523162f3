/*
 * Records what happened to one compile unit: whether it was created or deleted, a TRef flag, and
 * the list of changed attributes. The constructor copies the given attributes into a list of its
 * own. Merge appends those attributes of another description that are not present yet, so repeated
 * merges keep each attribute once.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockLogic.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Common.Notification.Objects;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal sealed class CompileUnitNotificationDescription : ICompileUnitNotificationDescription
    {
        private readonly IList<CompileUnitAttribute> m_Attributes;

        public CompileUnitNotificationDescription(NotificationType notificationType, bool objectCreated, bool objectDeleted, bool isTRef, IEnumerable<CompileUnitAttribute> attributeChanges)
        {
            NotificationType = notificationType;
            ObjectCreated = objectCreated;
            ObjectDeleted = objectDeleted;
            IsTRef = isTRef;
            // ToList makes a new list, so Merge can add to it without touching the caller's
            // sequence.
            m_Attributes = attributeChanges.ToList();
        }

        public NotificationType NotificationType { get; }
        public bool ObjectCreated { get; }
        public bool ObjectDeleted { get; }
        public bool IsTRef { get; }
        public IEnumerable<CompileUnitAttribute> Attributes { get => m_Attributes; }

        /// <summary>
        /// Only attributes are taken over, never the other description's flags. Example: [Title]
        /// merged with [Title, Data] becomes [Title, Data].
        /// </summary>
        public void Merge(ICompileUnitNotificationDescription changes)
        {
            foreach(CompileUnitAttribute attribute in changes.Attributes)
            {
                if (!m_Attributes.Contains(attribute))
                {
                    m_Attributes.Add(attribute);
                }
            }
        }
    }
}
