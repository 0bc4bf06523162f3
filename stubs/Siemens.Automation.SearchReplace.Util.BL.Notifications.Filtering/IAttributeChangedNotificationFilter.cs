// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering interface IAttributeChangedNotificationFilter.
namespace Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering
{
    public interface IAttributeChangedNotificationFilter
    {
        bool MatchesFilter(Siemens.Automation.ObjectFrame.ICoreObject coreObject, System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.Notification.IAttributeChange> changedAttributes);
    }
}
