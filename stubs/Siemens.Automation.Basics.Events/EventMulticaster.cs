// Stand-in for the host framework: calls the handlers added for a named event.
namespace Siemens.Automation.Basics.Events
{
    public class EventMulticaster
    {
    }
}
