// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum ServiceTimeoutType, as the PLC languages name
// it: which time-out of a client session is set.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum ServiceTimeoutType
    {
        OMS_RUBBERJIT_TIMEOUT,
    }
}
