// Stands in for the DevExpress control library (no registry serves it): a link of an edit item.
namespace DevExpress.XtraBars
{
    public class BarEditItemLink : BarItemLink
    {
        public BarEditItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }

        public new BarEditItem Item
        {
            get { return base.Item as BarEditItem; }
        }

        // The settings of the item's editor, where they are editor settings (a repository item of the
        // newer kind holds its own and gives none).
        public DevExpress.XtraEditors.Persistent.PersistentBaseEdit EditProperties
        {
            get
            {
                BarEditItem item = base.Item as BarEditItem;
                return item == null || item.Edit == null ? null : item.Edit.Properties as DevExpress.XtraEditors.Persistent.PersistentBaseEdit;
            }
        }

        public bool Enabled
        {
            get { return base.Item != null && base.Item.Enabled; }
        }

        // The width of the editor.
        public int Width
        {
            get { BarEditItem item = base.Item as BarEditItem; return item == null ? 0 : item.EditWidth; }
        }

        public BarItemPaintStyle PaintStyle
        {
            get { return base.Item == null ? BarItemPaintStyle.Standard : base.Item.PaintStyle; }
        }
    }
}
