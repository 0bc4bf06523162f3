// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the host's choice of the devices that go online.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_DeviceOnlineSelection
    {
        void GetDeviceList(out int listSize, out System.IntPtr deviceNames, out System.IntPtr icons, out System.IntPtr selected);

        void SetDeviceOnlineSelected(string deviceName, int Selected);
    }
}
