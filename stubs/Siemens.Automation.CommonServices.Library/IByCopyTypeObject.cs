// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IByCopyTypeObject: a
// library type whose versions are instantiated by copying.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IByCopyTypeObject : ITypeObject
    {
    }
}
