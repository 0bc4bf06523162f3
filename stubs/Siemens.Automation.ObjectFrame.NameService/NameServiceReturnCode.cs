// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService: the outcome a name service result holds.
// The parts read it in two forms: as NameServiceReturn (succeeded, unchanged, replaced by a unique version) and as
// ReturnCode (valid or not). A succeeded outcome is the valid one; every other outcome compares equal to each code
// that is not Valid.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public struct NameServiceReturnCode
    {
        readonly NameServiceReturn m_Return;

        public NameServiceReturnCode(NameServiceReturn nameServiceReturn) { m_Return = nameServiceReturn; }

        public static implicit operator NameServiceReturn(NameServiceReturnCode code) => code.m_Return;

        public static implicit operator NameServiceReturnCode(NameServiceReturn nameServiceReturn) => new NameServiceReturnCode(nameServiceReturn);

        /// <summary>The code of the outcome as NameServiceReturn numbers it.</summary>
        public static explicit operator int(NameServiceReturnCode code) => (int)code.m_Return;

        public static bool operator ==(NameServiceReturnCode code, NameServiceReturn nameServiceReturn) => code.m_Return == nameServiceReturn;

        public static bool operator !=(NameServiceReturnCode code, NameServiceReturn nameServiceReturn) => code.m_Return != nameServiceReturn;

        public static bool operator ==(NameServiceReturnCode code, ReturnCode returnCode) => (code.m_Return == NameServiceReturn.Succeeded) == (returnCode == ReturnCode.Valid);

        public static bool operator !=(NameServiceReturnCode code, ReturnCode returnCode) => !(code == returnCode);

        public static bool operator ==(ReturnCode returnCode, NameServiceReturnCode code) => code == returnCode;

        public static bool operator !=(ReturnCode returnCode, NameServiceReturnCode code) => !(code == returnCode);

        public override bool Equals(object obj) => obj is NameServiceReturnCode other && other.m_Return == m_Return;

        public override int GetHashCode() => m_Return.GetHashCode();

        public override string ToString() => m_Return.ToString();
    }
}
