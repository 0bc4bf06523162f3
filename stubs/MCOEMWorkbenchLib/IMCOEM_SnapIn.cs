// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): a snap-in of the host.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_SnapIn
    {
        void GetCLSID(out string clsid);

        void IsDirty(out int isDirty);
    }
}
