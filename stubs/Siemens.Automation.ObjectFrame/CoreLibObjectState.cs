// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreLibObjectState, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public class CoreLibObjectState
    {
    }
}
