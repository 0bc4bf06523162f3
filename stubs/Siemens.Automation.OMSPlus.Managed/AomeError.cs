// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed error codes AomeError, as the PLC languages name
// them: codes of the controller's object model. The values are the stand-in controller's (no file gives the device's):
// each a number no other error code of the stand-in holds.
namespace Siemens.Automation.OMSPlus.Managed
{
    public static class AomeError
    {
        /// <summary>The session lacks the rights to read the object (the download's online model goes on without it).</summary>
        public static readonly ErrorCode NORIGHTS = new ErrorCode { Number = -148 };

        /// <summary>An overflow inside the controller's data (the online model sets it for PLC content it can't read).</summary>
        public static readonly ErrorCode OA_TIC_INTER_OVERFLOW = new ErrorCode { Number = -149 };
    }
}
