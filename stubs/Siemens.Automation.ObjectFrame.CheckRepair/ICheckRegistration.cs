// Stands in for the host framework's Siemens.Automation.ObjectFrame.CheckRepair interface ICheckRegistration, as the PLC languages name it.
using System.Collections.Generic;
namespace Siemens.Automation.ObjectFrame.CheckRepair
{
    public interface ICheckRegistration
    {
        IEnumerable<ICheck> GetChecks();
    }
}
