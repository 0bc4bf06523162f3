// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the workbench server: named project streams, workbench properties and the main window handle.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_WBServer
    {
        void OpenReadIStreamEx(string pszName, ref IStream ppStream, int version, int flags);

        void OpenWriteIStreamEx(string pszName, ref IStream ppStream, int version, int flags);

        void GetWorkbenchProperties(OEM_UMCWorkbenchProperties property, ref object ppPropertyBag);

        void GetFrameHWND(ref System.IntPtr hwnd);
    }
}
