/*
 * Two converters whose InitChangeBucket and Notify have empty bodies, so neither method ever sets
 * ChangeBucket. TypeNotificationConverter always reports creation and deletion and starts with
 * empty relation and subscription maps, while its descriptor still comes from the caller.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class TypeNotificationConverter : NotificationConverter
    {
        public TypeNotificationConverter(ModelTypeDescriptor modelTypeDescriptor) : base(true, true, modelTypeDescriptor,
            new Dictionary<int, RelationDescriptor>(), new Dictionary<int, IList<string>>())
        {
        }

        public override void InitChangeBucket(NotificationType notificationType)
        {
        }

        public override void Notify()
        {
        }
    }

    /// <summary>
    /// Unlike the type converter, every setting comes from the caller and goes unchanged to the
    /// base constructor, so the relation and property maps are shared with it.
    /// </summary>
    internal class TrefNotificationConverter : NotificationConverter
    {
        public TrefNotificationConverter(bool notifyCreation, bool notifyDeletion,
            ModelTypeDescriptor modelTypeDescriptor, IDictionary<int, RelationDescriptor> relationDescriptors,
            IDictionary<int, IList<string>> subscriptionProperties)
            : base(notifyCreation, notifyDeletion, modelTypeDescriptor, relationDescriptors, subscriptionProperties)
        {
        }

        public override void InitChangeBucket(NotificationType notificationType)
        {
        }

        public override void Notify()
        {
        }
    }
}
