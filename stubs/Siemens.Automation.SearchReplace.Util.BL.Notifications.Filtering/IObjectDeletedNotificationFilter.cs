// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering interface
// IObjectDeletedNotificationFilter: whether the deletion of an object is reported to the global search.
namespace Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering
{
    public interface IObjectDeletedNotificationFilter
    {
        bool MatchesFilter(Siemens.Automation.ObjectFrame.ICoreObject coreObject);
    }
}
