// Stands in for the host framework's Siemens.Automation.CommonServices.GenericBrowser.StateFactories.NavigationTreeViewMode:
// which tree a navigator shows.
namespace Siemens.Automation.CommonServices.GenericBrowser.StateFactories
{
    public enum NavigationTreeViewMode
    {
        ProjectNavigator
    }
}
