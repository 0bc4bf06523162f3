// Stands in for the host framework's Siemens.Automation.CommonServices.GenericBrowser.StateFactories.IStateFactoryProvider:
// the factories of the browsing states of the program's navigators.
namespace Siemens.Automation.CommonServices.GenericBrowser.StateFactories
{
    public interface IStateFactoryProvider
    {
        IProjectNavigationStateFactory ProjectNavigation { get; }
    }
}
