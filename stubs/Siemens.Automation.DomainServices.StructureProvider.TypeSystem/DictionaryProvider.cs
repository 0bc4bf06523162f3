// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem class DictionaryProvider, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public class DictionaryProvider<T1, T2>
    {
    }
}
