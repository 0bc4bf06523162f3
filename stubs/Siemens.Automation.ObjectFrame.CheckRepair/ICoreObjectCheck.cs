// Stands in for the host framework's Siemens.Automation.ObjectFrame.CheckRepair interface ICoreObjectCheck, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.CheckRepair
{
    public interface ICoreObjectCheck
    {
    }
}
