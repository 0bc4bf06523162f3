// Stands in for the host framework's Siemens.Automation.SearchReplace.BL interface IDocument: the search document of one
// browsable object (its fields), as a search data provider hands it to the global search.
namespace Siemens.Automation.SearchReplace.BL
{
    public interface IDocument
    {
    }
}
