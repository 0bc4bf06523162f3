// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering class
// ModelChangedNotificationFilters: the filters a search data change service applies to each kind of change (none set:
// every change of that kind is reported).
namespace Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering
{
    public class ModelChangedNotificationFilters
    {
        public IObjectCreatedNotificationFilter ObjectCreated { get; set; }

        public IObjectDeletedNotificationFilter ObjectDeleted { get; set; }

        public ILinkChangedNotificationFilter LinkChanged { get; set; }

        public IAttributeChangedNotificationFilter AttributeChanged { get; set; }
    }
}
