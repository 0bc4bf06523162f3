// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ErrorCode, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ErrorCode
    {
        private readonly int m_Code;

        public ErrorCode(int code)
        {
            m_Code = code;
        }

        public static implicit operator ErrorCode(int code) => new ErrorCode(code);

        /// <summary>The number of the code (0 for no code).</summary>
        public static explicit operator int(ErrorCode code) => code?.m_Code ?? 0;

        public static bool operator ==(ErrorCode left, ErrorCode right) => (int)left == (int)right;

        public static bool operator !=(ErrorCode left, ErrorCode right) => !(left == right);

        public override bool Equals(object obj) => obj is ErrorCode other && this == other;

        public override int GetHashCode() => m_Code;

        public override string ToString() => m_Code.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
