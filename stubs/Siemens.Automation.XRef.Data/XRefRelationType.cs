// Stands in for the host framework's Siemens.Automation.XRef.Data enum XRefRelationType, as the PLC languages name it.
namespace Siemens.Automation.XRef.Data
{
    public enum XRefRelationType
    {
    }
}
