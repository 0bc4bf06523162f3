// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum RequestCode, as the PLC languages name it:
// what a download of a subscription asks the device to do with it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum RequestCode
    {
        CreateAndDownload,
    }
}
