// Stand-in for the host framework: a user local to the project.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal
{
    public interface IProjectUser : Siemens.Automation.Umac.BL.UserManagement.Administration.IUser
    {
    }
}
