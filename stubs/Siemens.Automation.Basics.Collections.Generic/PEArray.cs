// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic.PEArray: a growing array.
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEArray<T> : List<T>
    {
    }
}
