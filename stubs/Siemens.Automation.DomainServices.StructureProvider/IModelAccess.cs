// Stands in for the host framework's IModelAccess: a structure item that gives access to the model
// object behind it; the items hand it out as a service.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IModelAccess
    {
    }
}
