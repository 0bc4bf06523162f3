// Stand-in for the host framework: the attributes of a package container object that an object is related to (the
// product package, by name and version, it needs).
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonModel.ReleaseManagement
{
    public interface IPackageContainerDataAttributes : IAttributeSet
    {
        string Name { get; }

        PackageContainerVersionData Version { get; }
    }
}
