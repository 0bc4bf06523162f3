// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering interface
// IObjectCreatedNotificationFilter: whether the creation of an object is reported to the global search.
namespace Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering
{
    public interface IObjectCreatedNotificationFilter
    {
        bool MatchesFilter(Siemens.Automation.ObjectFrame.ICoreObject coreObject);
    }
}
