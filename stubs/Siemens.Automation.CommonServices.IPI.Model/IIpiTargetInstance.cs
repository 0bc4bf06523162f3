// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.Model interface IIpiTargetInstance, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.IPI.Model
{
    public interface IIpiTargetInstance
    {
    }
}
