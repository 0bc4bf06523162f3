// Stands in for the host framework's list type.
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEList<T> : List<T>
    {
    }
}
