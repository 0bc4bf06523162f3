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

        // An item of the manager's own (customization, lists), which the user does not see in the lists.
        public BarButtonItem(BarManager manager, bool privateItem) : base(manager)
        {
            isPrivateItem = privateItem;
        }

        // Whether a check button of a group may be released, leaving none of the group pressed.
        public bool AllowAllUp { get; set; } = true;
    }
}
