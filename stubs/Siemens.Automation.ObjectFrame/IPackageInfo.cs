// Stand-in for the host framework: a meta package loaded into a project.
namespace Siemens.Automation.ObjectFrame
{
    public interface IPackageInfo
    {
        string Name { get; }
    }
}
