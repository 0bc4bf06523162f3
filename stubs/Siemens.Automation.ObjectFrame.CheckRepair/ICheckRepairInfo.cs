// Stands in for the host framework's Siemens.Automation.ObjectFrame.CheckRepair interface ICheckRepairInfo, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.CheckRepair
{
    public interface ICheckRepairInfo
    {
        void Output(MessageType type, Siemens.Automation.Basics.MultiLanguageString message);
    }
}
