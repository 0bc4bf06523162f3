// Stand-in for the host framework: how a project is opened.
namespace Siemens.Automation.ProjectManager
{
    public enum TiaProjectAccess
    {
        ReadOnly,
        ReadWrite,
    }
}
