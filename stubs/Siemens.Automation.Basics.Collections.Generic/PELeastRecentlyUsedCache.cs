// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic class PELeastRecentlyUsedCache, as the PLC languages name it.
namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PELeastRecentlyUsedCache
    {
    }
}
