// Stands in for the host framework's Siemens.Automation.ObjectFrame.CheckRepair interface ICheck, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.CheckRepair
{
    public interface ICheck
    {
    }
}
