// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum PLMEvtalinbility, as the PLC languages name it:
// how a type member can be accessed.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum PLMEvtalinbility
    {
        PLM_NO_ACCESS,
        PLM_READ_ONLY,
        PLM_READ_ONLY_BY_INTERNAL_ACCESS,
        PLM_READABLE_AND_WRITEABLE,
        Consistent
    }
}
