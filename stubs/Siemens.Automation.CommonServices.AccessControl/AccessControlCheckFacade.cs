// Stand-in for the host framework: its access control check, which asks whether the user signed in to the project holds a
// right. Here no one is signed in: every check fails, and CheckAndThrow throws as for a missing login.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AccessControlCheckFacade : IAccessControlCheckFacade
    {
        public bool Check(string operation) => false;

        public void CheckAndThrow(string operation)
        {
            throw new AccessControlCheckFailedDueToMissingLoginException();
        }
    }
}
