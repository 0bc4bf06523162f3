// Stands in for the host framework's Siemens.Automation.FrameApplication class CctAccess, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public class CctAccess
    {
    }
}
