// Stand-in for the host framework: the exception of the user management when the security level asked for is not
// available (e.g. no user is signed in for it).
namespace Siemens.Automation.Umac.BL.SADS
{
    public class SecurityLevelNotAvailableException : System.Exception
    {
        public SecurityLevelNotAvailableException()
        {
        }

        public SecurityLevelNotAvailableException(string message)
            : base(message)
        {
        }
    }
}
