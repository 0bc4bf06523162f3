// Stands in for the host framework's Siemens.Automation.ObjectFrame.CheckRepair interface ICheckRepairGlobal, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
namespace Siemens.Automation.ObjectFrame.CheckRepair
{
    public interface ICheckRepairGlobal
    {
        void CheckRepairGlobal(ICorePersistence persistence, bool repair, ICheckRepairInfo info);
    }
}
