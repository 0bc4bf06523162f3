// Stand-in for the host framework: a role of the project's access control.
namespace Siemens.Automation.Umac.BL.AccessControl.Administration
{
    public interface IRole
    {
        string Name { get; }

        string Id { get; }
    }
}
