// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the host of the snap-ins: active snap-in, project, its state and path, and the
// project navigator.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_SnapInHost
    {
        void GetActiveSnapIn(ref object ppSnapIn);

        void GetProjectOnlineState(ref uint state);

        void GetProjectPath(ref string pszProjectPath);

        // The open project, and the project navigator (the tree control, which also gives the tree manager).
        void GetProject(ref object ppProject);

        void GetProjectNavigator(out object ppProjectNavigator);
    }
}
