// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the host of the snap-ins: active snap-in, project state and path.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_SnapInHost
    {
        void GetActiveSnapIn(ref object ppSnapIn);

        void GetProjectOnlineState(ref uint state);

        void GetProjectPath(ref string pszProjectPath);
    }
}
