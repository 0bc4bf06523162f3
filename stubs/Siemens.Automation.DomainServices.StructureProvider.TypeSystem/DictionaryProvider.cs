// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem class DictionaryProvider, as the PLC languages name it:
// values by key, filled by its owner and read as a read-only dictionary.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public class DictionaryProvider<T1, T2> : System.Collections.Generic.Dictionary<T1, T2>
    {
    }
}
