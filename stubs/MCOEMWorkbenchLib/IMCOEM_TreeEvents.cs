// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the events of the project navigator tree that a snap-in receives.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_TreeEvents
    {
        void DblClicked(ref System.Guid item, ref System.Guid type, int keys);

        void ItemClicked(ref System.Guid item, ref System.Guid type, int keys);

        void ItemCopies(ref System.Guid item, ref System.Guid type);

        void ItemCut(ref System.Guid item, ref System.Guid type);

        void ItemDeleted(ref System.Guid item, ref System.Guid type);

        void ItemDragged(ref System.Guid item, ref System.Guid type, out int draggable);

        void ItemDraggedOver(ref System.Guid item, ref System.Guid type, ref System.Guid destination, ref System.Guid destinationType, out int draggable);

        void ItemDropped(ref System.Guid item, ref System.Guid type, ref System.Guid destination, ref System.Guid destinationType);

        void ItemExpanded(ref System.Guid item, ref System.Guid type, int expanded);

        void ItemPasted(ref System.Guid item, ref System.Guid type, ref System.Guid destination, ref System.Guid destinationType);

        void ItemRenamed(ref System.Guid item, ref System.Guid type, string newName);

        void ItemRenameReq(ref System.Guid item, ref System.Guid type, out int allowed);

        void ItemSelected(ref System.Guid item, ref System.Guid type);

        void MenuCommand(ref System.Guid item, ref System.Guid type, object pMenuItem);

        void MenuMsg(string msg);

        void MenuPopup(ref System.Guid item, ref System.Guid type, object pMenu);
    }
}
