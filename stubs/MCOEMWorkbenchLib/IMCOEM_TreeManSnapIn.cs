// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the tree manager that holds the navigator's items by object id.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_TreeManSnapIn
    {
        void AddItemWithGUIDs(ref OEM_UMCTreeManItemData pItemData, ref System.Guid parent);

        void DelItemWithGUIDs(ref System.Guid item);

        void GetDataFromObjGUID(ref System.Guid item, out System.IntPtr ppItemData);

        void SetDataFromObjGUID(ref System.Guid item, OEM_UMCTreeManItemData itemData);
    }
}
