// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface ICheckRepairHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.CheckRepair;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface ICheckRepairHook
    {
        void OnCheckRepair(ICoreObject objectToCheckRepair, bool repair, ICheckRepairInfo info);
    }
}
