// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Timespan, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Timespan
    {
    }
}
