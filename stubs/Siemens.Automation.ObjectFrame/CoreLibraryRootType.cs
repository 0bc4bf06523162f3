// Stand-in for the host framework: Siemens.Automation.ObjectFrame enum CoreLibraryRootType, as the parts name it:
// the kind of library root an object belongs to (ICoreLibAttributes.LibraryType). The parts name the same kinds
// with and without the "Root" suffix (GlobalLibrary/GlobalLibraryRoot, Project/ProjectLibrary/ProjectLibraryRoot);
// the shorter names stand for the same values.
namespace Siemens.Automation.ObjectFrame
{
    public enum CoreLibraryRootType
    {
        None = 0,
        ProjectLibraryRoot = 1,
        GlobalLibraryRoot = 2,
        SystemLibraryRoot = 3,
        Project = ProjectLibraryRoot,
        ProjectLibrary = ProjectLibraryRoot,
        GlobalLibrary = GlobalLibraryRoot,
    }
}
