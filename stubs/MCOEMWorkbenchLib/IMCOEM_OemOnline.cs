// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the online commands that the host hands to a snap-in.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_OemOnline
    {
        void EnableOnlineProject(object ICB, out uint Ret);

        void DisableOnlineProject(object ICB, out uint Ret);

        void GetDeviceInfo(out int numDevices, out System.IntPtr deviceInfo);
    }
}
