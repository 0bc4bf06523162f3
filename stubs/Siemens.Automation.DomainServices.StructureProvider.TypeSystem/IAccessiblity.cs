// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IAccessiblity, as the PLC languages name it.
using Siemens.Automation.DomainServices.StructureProvider;
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IAccessiblity
    {
        Accessiblity this[Consumer consumer] { get; }
    }
}
