// Stands in for the host framework's Siemens.Automation.CommonServices.GenericBrowser.StateFactories factory of the project
// navigator's browsing states.
namespace Siemens.Automation.CommonServices.GenericBrowser.StateFactories
{
    public interface IProjectNavigationStateFactory
    {
        INavigationState CreateStateForTreeView(NavigationTreeViewMode mode);
    }
}
