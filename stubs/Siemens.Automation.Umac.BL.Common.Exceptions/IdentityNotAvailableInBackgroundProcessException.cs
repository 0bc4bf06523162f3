// Stand-in for the host framework: the exception of the user management when a background process asks for the
// signed-in user's identity, which such a process does not have.
namespace Siemens.Automation.Umac.BL.Common.Exceptions
{
    public class IdentityNotAvailableInBackgroundProcessException : System.Exception
    {
    }
}
