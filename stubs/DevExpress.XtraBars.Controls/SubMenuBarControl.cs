// Stands in for the DevExpress control library (no registry serves it): the control of a sub-menu.
namespace DevExpress.XtraBars.Controls
{
    public class SubMenuBarControl : CustomPopupBarControl
    {
        // The link whose sub-menu this is.
        public BarCustomContainerItemLink ContainerLink { get; set; }

        public override BarItemLink OwnerLink
        {
            get { return ContainerLink; }
            set { ContainerLink = value as BarCustomContainerItemLink; }
        }

        // The brush of the menu's background.
        public System.Drawing.Brush RealBackBrush
        {
            get { return new System.Drawing.SolidBrush(BackColor); }
        }

        public SubMenuBarControl(BarManager manager, BarItemLinks links) : base(manager, links)
        {
        }
    }
}
