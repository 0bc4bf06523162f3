// Stand-in for the host framework: a user of the project's user management.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration
{
    public interface IUser
    {
        string Name { get; }
    }
}
