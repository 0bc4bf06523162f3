// Stands in for the host framework's Siemens.Automation.CommonServices.Library enum LibraryDependencyRole: the role a
// dependency of a library type's version has (kept as its number in the dependency's additional information).
namespace Siemens.Automation.CommonServices.Library
{
    public enum LibraryDependencyRole
    {
        TypeDependency,
    }
}
