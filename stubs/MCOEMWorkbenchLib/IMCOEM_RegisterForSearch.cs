// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the host's registry of the object types a snap-in searches.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_RegisterForSearch
    {
        void Register(System.Guid snapIn, System.Guid iid, int typeCount, ref OEMsearchTypeT searchTypes, int parentCount, ref System.Guid parentTypes, int flags);

        void UnRegisterS(System.Guid snapIn, System.Guid iid);
    }
}
