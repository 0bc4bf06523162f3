// Stands in for the host framework's Siemens.Automation.SearchReplace.BL interface ISearchDataProvider.
namespace Siemens.Automation.SearchReplace.BL
{
    public interface ISearchDataProvider
    {
        System.Version GetDocumentModelVersion();

        string NavigationAreaId { get; }
    }
}
