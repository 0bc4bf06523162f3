// Stands in for the host framework's Siemens.Automation.FrameApplication.ControlCommandRouting class ControlCommandMediator, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.ControlCommandRouting
{
    public class ControlCommandMediator
    {
    }
}
