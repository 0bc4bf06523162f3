// Stands in for the DevExpress control library (no registry serves it): the context menu of a document
// view, built from its commands.
using DevExpress.Utils.Menu;
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class BaseViewControllerMenu : DXPopupMenu
    {
        // Removes the item of the command.
        public void Remove(BaseViewControllerCommand command)
        {
            Items.RemoveAll(item => item.Tag == command);
        }

        // Puts an item for the command at the index; clicking it runs the command on the view.
        public void Insert(int index, BaseViewControllerCommand command, BaseView view)
        {
            DXMenuItem item = new DXMenuItem(command.Caption) { Tag = command };
            item.Click += (s, e) => view.Controller.Execute(command, view.ActiveDocument);
            Items.Insert(index, item);
        }

        public void Add(BaseViewControllerCommand command, BaseView view)
        {
            Insert(Items.Count, command, view);
        }
    }
}
