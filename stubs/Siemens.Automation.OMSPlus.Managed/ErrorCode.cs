// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ErrorCode, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ErrorCode
    {
        /// <summary>The number of the error.</summary>
        public long Number { get; set; }

        /// <summary>The number of the error (0 for none).</summary>
        public static implicit operator long(ErrorCode code) => code?.Number ?? 0;

        /// <summary>The code of the OMS+ error number.</summary>
        public static explicit operator ErrorCode(ERROR_CODE code) => new ErrorCode { Number = (long)code };

        /// <summary>Codes are equal when their numbers are (no code counts as 0).</summary>
        public static bool operator ==(ErrorCode left, ErrorCode right) => (long)left == (long)right;

        public static bool operator !=(ErrorCode left, ErrorCode right) => !(left == right);

        public override bool Equals(object obj) => obj is ErrorCode other && this == other;

        public override int GetHashCode() => Number.GetHashCode();
    }
}
