// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic class GenericCollectionExtensions, as the PLC languages name it.
namespace Siemens.Automation.Basics.Collections.Generic
{
    public class GenericCollectionExtensions
    {
    }
}
