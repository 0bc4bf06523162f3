// Stand-in for the host framework: a user of the central user management server (UMC) the project
// knows.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration
{
    public interface IUmcUser : IUser
    {
    }
}
