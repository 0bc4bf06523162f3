// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic.PEDictionary.
namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEDictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
    }
}
