// Stands in for the host framework's Siemens.Automation.SearchReplace.BL interface ISearchDataChangeNotificationService.
namespace Siemens.Automation.SearchReplace.BL
{
    public interface ISearchDataChangeNotificationService
    {
        /// <summary>Raised when search data of the watched objects changed.</summary>
        event System.EventHandler<Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering.SearchDataChangedEventArgs> SearchDataChanged;
    }
}
