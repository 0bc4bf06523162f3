// Stand-in for the host framework: the value of an OMS+ structure (its members by attribute id).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class StructValue
    {
    }
}
