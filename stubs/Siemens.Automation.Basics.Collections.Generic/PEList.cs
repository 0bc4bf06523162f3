// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic.PEList.
namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEList<T> : System.Collections.Generic.List<T>
    {
    }
}
