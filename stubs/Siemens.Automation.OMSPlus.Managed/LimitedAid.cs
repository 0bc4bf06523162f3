// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum LimitedAid, as the PLC languages name it:
// attribute ids of a configured type, with the values the download reads them by on the online side (time stamp 529,
// checksum 410).
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum LimitedAid : uint
    {
        SWT_CHECKSUM = 410u,
        SWT_TIMESTAMP_CF = 529u,
    }
}
