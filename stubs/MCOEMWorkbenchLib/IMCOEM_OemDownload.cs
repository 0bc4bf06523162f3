// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the download commands that the host hands to a snap-in.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_OemDownload
    {
        void DownloadProject(object ICB, out uint Ret);

        void DownloadObject(object ICB, string objID, out uint Ret);
    }
}
