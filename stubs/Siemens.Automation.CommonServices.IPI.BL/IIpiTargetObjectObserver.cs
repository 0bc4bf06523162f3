// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.BL interface IIpiTargetObjectObserver, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.IPI.BL
{
    public interface IIpiTargetObjectObserver
    {
    }
}
