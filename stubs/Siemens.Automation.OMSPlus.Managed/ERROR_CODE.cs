// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed enum ERROR_CODE, as the parts name it:
// the OMS+ error numbers; the parts cast them to ErrorCode to build an Error.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum ERROR_CODE : long
    {
        Success = 0,
    }
}
