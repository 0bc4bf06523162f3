// Stands in for the host framework's Siemens.Automation.CommonServices.GenericBrowser.StateFactories browsing state of a
// navigator: the scope keywords that name what it shows.
namespace Siemens.Automation.CommonServices.GenericBrowser.StateFactories
{
    public interface INavigationState
    {
        System.Collections.Generic.IEnumerable<string> ScopeKeywords { get; }
    }
}
