// Stand-in for the host framework: a role the project defines itself.
namespace Siemens.Automation.Umac.BL.AccessControl.Administration
{
    public interface ICustomRole : IRole
    {
    }
}
