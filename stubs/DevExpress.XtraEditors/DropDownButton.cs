// Stands in for the DevExpress control library (no registry serves it): a button with a drop-down menu.
namespace DevExpress.XtraEditors
{
    public class DropDownButton : SimpleButton
    {
        public object DropDownControl { get; set; }
    }
}
