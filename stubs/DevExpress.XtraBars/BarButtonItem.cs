// Stands in for the DevExpress control library (no registry serves it): a bar item shown as a button, that
// can stay pressed.
namespace DevExpress.XtraBars
{
    public class BarButtonItem : BarItem
    {
        public BarButtonItem()
        {
        }

        public BarButtonItem(BarManager manager, string caption) : base(manager)
        {
            Caption = caption;
        }

        public virtual bool Down { get; set; }
    }
}
