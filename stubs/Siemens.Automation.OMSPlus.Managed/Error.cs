// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Error, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Error
    {
        public Error()
        {
        }

        /// <summary>An error with the code (code 0 is success).</summary>
        public Error(ErrorCode code)
        {
            Code = code;
            CodeNumber = code?.Number ?? 0;
        }

        /// <summary>An error with the code of that number.</summary>
        public Error(long code)
            : this((ErrorCode)code)
        {
        }

        public ErrorCode Code { get; set; }

        public long CodeNumber { get; set; }

        public long CompleteCode { get; set; }

        public string DebugInfo { get; set; }

        /// <summary>The number of the part of the device that reported the error (its callers compare it with their source numbers).</summary>
        public byte ErrorSource { get; set; }

        public GenericErrorCode GenericCode { get; set; }

        public long GenericCodeNumber { get; set; }

        public bool IsResponseExtension { get; set; }

        public bool IsServerError { get; set; }

        public string OMSErrorFileName { get; set; }

        public int OMSErrorFileNumber { get; set; }

        public int OMSErrorLineNumber { get; set; }

        /// <summary>Whether the operation failed (an error number other than 0).</summary>
        public bool Failed => CodeNumber != 0;

        public bool Succeeded => !Failed;

        /// <summary>The error of a lookup of an object id that names no object (code -12).</summary>
        internal static Error NoSuchObject(uint rid)
        {
            return new Error { Code = new ErrorCode { Number = -12 }, CodeNumber = -12, DebugInfo = "No object of the id " + rid + "." };
        }
    }
}
