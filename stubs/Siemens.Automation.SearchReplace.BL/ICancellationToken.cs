// Stands in for the host framework's Siemens.Automation.SearchReplace.BL interface ICancellationToken: the token the
// global search hands a search data provider with a request (GetUpdatableDocuments); the safety providers read nothing of it.
namespace Siemens.Automation.SearchReplace.BL
{
    public interface ICancellationToken
    {
    }
}
