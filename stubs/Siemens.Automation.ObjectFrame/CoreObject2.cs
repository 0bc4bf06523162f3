// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreObject2, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public class CoreObject2
    {
    }
}
