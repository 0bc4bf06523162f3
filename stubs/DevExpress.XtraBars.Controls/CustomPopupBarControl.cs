// Stands in for the DevExpress control library (no registry serves it): the control of a popup (menu or
// sub-menu).
namespace DevExpress.XtraBars.Controls
{
    public class CustomPopupBarControl : CustomLinksControl, IPopup
    {
        public CustomPopupBarControl(BarManager manager, BarItemLinks links) : base(manager, links)
        {
        }

        public bool IsOpened { get; private set; }

        public virtual void ShowPopup(System.Drawing.Point location)
        {
            Location = location;
            Visible = true;
            IsOpened = true;
        }

        public virtual void ClosePopup()
        {
            Visible = false;
            IsOpened = false;
        }
    }
}
