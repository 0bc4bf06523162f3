// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed error codes OmsError, as the PLC languages name
// them. The values are the stand-in controller's (no file gives the device's): each a number no other error code of the
// stand-in holds.
namespace Siemens.Automation.OMSPlus.Managed
{
    public static class OmsError
    {
        /// <summary>The connection to the controller was lost during the request.</summary>
        public static readonly ErrorCode OMS_ERROR_REMOTE_CONNECTION_LOST = new ErrorCode { Number = -150 };
    }
}
