// Stands in for the host framework's Siemens.Automation.OMSPlus interface IDs, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus
{
    public interface IDs
    {
    }
}
