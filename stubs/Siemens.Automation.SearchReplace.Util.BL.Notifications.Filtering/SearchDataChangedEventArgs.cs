// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering class SearchDataChangedEventArgs.
namespace Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering
{
    public class SearchDataChangedEventArgs : System.EventArgs
    {
    }
}
