// Stands in for the host framework's identity of a user of the project's user management: the user's name.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration
{
    public class UserIdentity : IIdentity
    {
        public UserIdentity(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
    }
}
