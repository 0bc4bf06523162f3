// Stands in for the DevExpress control library (no registry serves it): a popup of the bars (menu,
// sub-menu, popup container).
namespace DevExpress.XtraBars
{
    public interface IPopup
    {
        // The link whose popup this is, or null.
        BarItemLink OwnerLink { get; }
    }
}
