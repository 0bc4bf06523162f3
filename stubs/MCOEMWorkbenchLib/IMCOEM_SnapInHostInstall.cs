// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the host's install face, where a snap-in takes responsibility for an object type.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_SnapInHostInstall
    {
        void SetObjectTypeResponsibility(IMCOEM_SnapIn snapIn, string objectType);
    }
}
