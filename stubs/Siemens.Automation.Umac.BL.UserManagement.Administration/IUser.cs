// Stand-in for the host framework: a user of the project's user management.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration
{
    public interface IUser
    {
        string Name { get; }

    System.Collections.Generic.IEnumerable<Siemens.Automation.Umac.BL.AccessControl.Administration.IRole> Roles { get; }

    void AddRole(Siemens.Automation.Umac.BL.AccessControl.Administration.IRole role);

    void RemoveRole(Siemens.Automation.Umac.BL.AccessControl.Administration.IRole role);
    }
}
