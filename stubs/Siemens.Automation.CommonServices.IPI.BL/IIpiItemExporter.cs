// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.BL interface IIpiItemExporter, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.IPI.BL
{
    public interface IIpiItemExporter
    {
    }
}
