// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ErrorCode, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ErrorCode
    {
        /// <summary>The number of the error.</summary>
        public long Number { get; set; }

        /// <summary>The number of the error (0 for none).</summary>
        public static implicit operator long(ErrorCode code) => code?.Number ?? 0;
    }
}
