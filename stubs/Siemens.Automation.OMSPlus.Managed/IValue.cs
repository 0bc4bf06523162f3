// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface IValue, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IValue
    {
    }
}
