// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed error codes EncoderError, as the PLC languages
// name them. The values are the stand-in controller's (no file gives the device's): each a number no other error code of
// the stand-in holds.
namespace Siemens.Automation.OMSPlus.Managed
{
    public static class EncoderError
    {
        /// <summary>An object could not be transformed into the controller's object model.</summary>
        public static readonly ErrorCode TransformFailed = new ErrorCode { Number = -151 };
    }
}
