// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum InternalErrorCode, as the PLC languages
// name it: the internal transformation error, the code the later download transformator sets for the same missing
// program or configured types (-263).
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum InternalErrorCode : long
    {
        InternalError = -263L,
    }
}
