// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.ContainerLogic enum XRefOptimization:
// how the cross-reference may shorten its search through a container.
namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    public enum XRefOptimization
    {
        None = 0,
        UnResolvedElement = 1
    }
}
