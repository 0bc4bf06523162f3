// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic.PEArray.
namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEArray<T> : System.Collections.Generic.List<T>
    {
    }
}
