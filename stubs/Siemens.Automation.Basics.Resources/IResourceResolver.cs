// Stands in for the host framework's Siemens.Automation.Basics.Resources interface IResourceResolver.
namespace Siemens.Automation.Basics.Resources
{
    public interface IResourceResolver
    {
        bool TryResolve(ResourceIdentifier oldResourceIdentifier, out ResourceIdentifier newResourceIdentifier);
    }
}
