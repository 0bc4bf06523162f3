// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the project navigator tree control.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_Tree
    {
        void GetTreeMan(out object ppTreeMan);

        void ExpandTreeItemByObjectID(System.Guid objectId);
    }
}
