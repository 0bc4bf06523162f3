// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering interface ILinkChangedNotificationFilter.
namespace Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering
{
    public interface ILinkChangedNotificationFilter
    {
        bool MatchesFilter(Siemens.Automation.ObjectFrame.ICoreObject coreObject, Siemens.Automation.ObjectFrame.Notification.ILinkChange linkChange);
    }
}
