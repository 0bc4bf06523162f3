// Stands in for the host framework's Siemens.Automation.Basics.NameObjectCollection.
namespace Siemens.Automation.Basics
{
    public class NameObjectCollection
    {
    }
}
