// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed interface IMember, as the parts name it:
// a member of an OMS+ type info (plain, structure reference, array of structures ...).
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IMember
    {
    }
}
