// Stands in for the host framework's Siemens.Automation.ObjectFrame.Events interface ICoreObjectEvents, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Events
{
    public interface ICoreObjectEvents
    {
    }
}
