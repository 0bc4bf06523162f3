// Stand-in for the host framework: Siemens.Automation.CommonServices class HashedArrayList, a list of objects that
// callers add to and remove from by value.
using System.Collections;

namespace Siemens.Automation.CommonServices
{
    public class HashedArrayList : ArrayList
    {
    }
}
