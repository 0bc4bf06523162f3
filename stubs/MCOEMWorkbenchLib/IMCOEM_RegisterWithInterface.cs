// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the host's registry of the interfaces a snap-in serves.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_RegisterWithInterface
    {
        void Register(System.Guid snapIn, System.Guid iid, int flags);
    }
}
