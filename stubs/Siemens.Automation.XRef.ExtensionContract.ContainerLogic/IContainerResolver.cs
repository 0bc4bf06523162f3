// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.ContainerLogic interface
// IContainerResolver: gives the objects a container (folder, controller ...) holds for the cross-reference.
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    public interface IContainerResolver
    {
        IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable);
    }
}
