// Stands in for the host framework's Siemens.Automation.SearchReplace.BL interface ISearchDataChangeNotificationService.
namespace Siemens.Automation.SearchReplace.BL
{
    public interface ISearchDataChangeNotificationService
    {
    }
}
