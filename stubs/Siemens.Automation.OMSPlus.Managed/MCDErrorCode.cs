// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class MCDErrorCode, as the PLC languages name it:
// error codes of the controller's meta model. A class the model does not know is -38, the code the download's block
// creation gives a block of no class (and its caller skips, as this one's caller does).
namespace Siemens.Automation.OMSPlus.Managed
{
    public static class MCDErrorCode
    {
        public static readonly ErrorCode UnknownMetaObject = new ErrorCode { Number = -38 };
    }
}
