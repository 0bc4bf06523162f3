// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.ContainerLogic class
// CommonContainerResolver: the framework's resolvers of containers (a device, a folder, a structured element); here each
// gives the objects the container's browsable relates to.
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    public static class CommonContainerResolver
    {
        public static IContainerResolver CreateGenericResolver(IGenericBrowser genericBrowser)
        {
            return new RelatedObjectsContainerResolver();
        }

        public static IContainerResolver CreateFolderResolver()
        {
            return new RelatedObjectsContainerResolver();
        }

        public static IContainerResolver CreateStructuredResolver()
        {
            return new RelatedObjectsContainerResolver();
        }
    }
}
